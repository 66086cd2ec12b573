/*
 * Plain data classes, with no behavior of their own, that hold one e-return as a tree. A batch
 * header carries the deductor and its responsible person, a list of challans each with its
 * deductee rows, and a list of salary details each with its section 16 and chapter VI-A lines.
 * ImportFVUFacade.ImportFvu walks this tree top-down and writes each level to its table, linking
 * each child to the ID returned when its parent row was inserted. No list is created by these
 * classes, so each starts null until a caller assigns it.
 */
using System;
using System.Collections.Generic;
using Jalsano.Framework;

namespace Jalsano.TDS.BusinessObjects.EReturn
{
    /// <summary>
    /// File-level values kept apart from the batches; ImportFvu takes an eReturnBatchHeader and
    /// reads nothing from this class.
    /// </summary>
    public class eReturnFileHeader
    {
        public int FileNumber { get; set; }
        public string Filetype { get; set; }
        public string FileCreatedDate { get; set; }
        public string UploadType { get; set; }
        public string UploaderType { get; set; }
        public string TAN { get; set; }
        public int BatchCount { get; set; }
        public string NameOfTDSPreparationTool { get; set; }
        public string RecordHash { get; set; }
        public string FUVVersion { get; set; }
        public string FileHash { get; set; }
        public string SamVersion { get; set; }
        public string SamHash { get; set; }
        public string ScmVersion { get; set; }
        public string ScmHash { get; set; }
    }

    /// <summary>
    /// Root of the tree that ImportFvu stores. BranchID, FormNumber and Quarter together key the
    /// rows it writes, and the deductor row for that key is replaced on each import.
    /// </summary>
    public class eReturnBatchHeader
    {
        /// <summary>
        /// ImportFvu enumerates this without a null check, so it must hold a list, empty when there
        /// are no challans; a null list makes the import return false.
        /// </summary>
        public List<eReturnChallan> LinkedChallans { get; set; }
        /// <summary>
        /// May be null; ImportFvu then stores no salary details.
        /// </summary>
        public List<eReturnSalaryDetail> SalaryDetails { get; set; }
        public int BatchNumber { get; set; }
        /// <summary>
        /// ImportFvu goes by the lists themselves, not by ChallanCount or SalaryCount.
        /// </summary>
        public int ChallanCount { get; set; }
        /// <summary>
        /// Its int value is stored as formid or formtype. Form24Q makes ImportFvu treat every
        /// deductee as an employee with code 0.
        /// </summary>
        public FormType FormNumber { get; set; }
        public string TransactionType { get; set; }
        public string BatchUpdationIndicator { get; set; }
        public string OriginalRRRNo { get; set; }
        public string PreviousRRRNo { get; set; }
        public string RRRNo { get; set; }
        public string RRRDate { get; set; }
        public string LastTAN { get; set; }
        public string TAN { get; set; }
        public string Filler1 { get; set; }
        public string PAN { get; set; }
        public int AssesmentYear { get; set; }
        public int FinancialYear { get; set; }
        /// <summary>
        /// ImportFvu does not read Period; the quarter it stores comes from Quarter, cast to int.
        /// </summary>
        public Quarter Period { get; set; }
        public Quarter Quarter { get; set; }
        public string DeductorName { get; set; }
        public string DeductorBranch { get; set; }
        /// <summary>
        /// The branch under which the import writes its deductor, challans, deductions, deductees
        /// and salary details; it also scopes the deductee lookups.
        /// </summary>
        public int BranchID { get; set; }
        /// <summary>
        /// Of the five address lines, only Address1 is stored in the deductor row.
        /// </summary>
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Address4 { get; set; }
        public string Address5 { get; set; }
        /// <summary>
        /// Stored on the deductor and copied onto every deductee the import creates.
        /// </summary>
        public int StateID { get; set; }
        public string PinCode { get; set; }
        public string EmailAddress { get; set; }
        public string STDCode { get; set; }
        public string PhoneNumber { get; set; }
        public bool AddressChange { get; set; }
        public string DeductorType { get; set; }
        /// <summary>
        /// The deductor row stores DeductorTypeID and StatusID, not the DeductorType text.
        /// </summary>
        public int DeductorTypeID { get; set; }
        public int StatusID { get; set; }
        /// <summary>
        /// May be null. Only PersonName is stored, as the deductor's responsibleperson, and null is
        /// stored when this object is missing.
        /// </summary>
        public ResponsiblePerson ResponsiblePersons { get; set; }
        public string remarks { get; set; }
        public long TotalChallanAmount { get; set; }
        public string TDSCircle { get; set; }
        public int SalaryCount { get; set; }
        public double TotalSalaryAmount { get; set; }
        public bool IsAOApproved { get; set; }
        public string AOApprovalNumber { get; set; }
        public string LastDeductorType { get; set; }
        public int GovtAddStateID { get; set; }
        public string GovtAddPAOCode { get; set; }
        public string GovtAddDDOCode { get; set; }
        public int GovtAddMinistry { get; set; }
        public string GovtAddOtherName { get; set; }
        public string Filler2 { get; set; }
        public string GovtAddPAORegnNo { get; set; }
        public string GovtAddDDORegnNo { get; set; }
        public string RecordHash { get; set; }
        public int ReturnType { get; set; }
        public string AlternateSTDCode { get; set; }
        public string AlternatePhoneNumber { get; set; }
        public string AlternateEmailAddress { get; set; }
        public string GovtAddAIN { get; set; }
        public string GSTIN { get; set; }
    }

    /// <summary>
    /// Hangs off eReturnBatchHeader.ResponsiblePersons; its contact fields mirror the deductor's
    /// own.
    /// </summary>
    public class ResponsiblePerson
    {
        public string PersonName { get; set; }
        public string Designation { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Address4 { get; set; }
        public string Address5 { get; set; }
        public int StateID { get; set; }
        public string PinCode { get; set; }
        public string EmailAddress { get; set; }
        public string MobileNumber { get; set; }
        public string STDCode { get; set; }
        public string PhoneNumber { get; set; }
        public bool AddressChange { get; set; }
        public string FaxNumber { get; set; }
        public string FatherName { get; set; }
        public string AlternateSTDCode { get; set; }
        public string AlternatePhoneNumber { get; set; }
        public string AlternateEmailAddress { get; set; }
    }

    /// <summary>
    /// One challan of a batch and the deductee rows paid through it. ImportFvu inserts the challan
    /// first and gets back the challanid that each of its deduction rows stores.
    /// </summary>
    public class eReturnChallan
    {
        public int BatchNumber { get; set; }
        /// <summary>
        /// Stored as text in challanno. LinkedDeduction matches deductions to this challan by
        /// comparing it with each deduction's EreturnChallanNo: EReturnID 3 is stored as "3", and
        /// EreturnChallanNo 3 is also read back as "3".
        /// </summary>
        public int EReturnID { get; set; }
        public int DeducteeCount { get; set; }
        public string IsNillChallan { get; set; }
        public short IsUpdateChallan { get; set; }
        public string Filler3 { get; set; }
        public string Filler4 { get; set; }
        public string Filler5 { get; set; }
        public string LastBankChallanNumber { get; set; }
        public string BankChallanNumber { get; set; }
        public string LastTransferVoucherNumber { get; set; }
        public string TransferVoucherNumber { get; set; }
        public string LastBankBSRCode { get; set; }
        public int LastBankID { get; set; }
        public string BankBSRCode { get; set; }
        /// <summary>
        /// The challan row stores this bank ID; the BSR code text is not written.
        /// </summary>
        public int BankID { get; set; }
        public string TVReceiptNo { get; set; }
        public DateTime LastChallanPaidDate { get; set; }
        /// <summary>
        /// Stored as the challan's bankchallandate.
        /// </summary>
        public DateTime ChallanPaidDate { get; set; }
        public string Filler6 { get; set; }
        public string Filler7 { get; set; }
        public string SectionName { get; set; }
        /// <summary>
        /// Stored as the challan's sectioncode and, as text, on each of its deduction rows.
        /// </summary>
        public int SectionID { get; set; }
        public double IncomeTax { get; set; }
        public double Surcharge { get; set; }
        public double EducationCess { get; set; }
        public double Interest { get; set; }
        public double Others { get; set; }
        /// <summary>
        /// Stored as challantotal exactly as given; it is not recomputed from IncomeTax through
        /// Others.
        /// </summary>
        public double TotalChallanAmount { get; set; }
        public double LastTotalChallanAmount { get; set; }
        public double ChallanDeducteeTaxDeductedAmount { get; set; }
        public double ChallanDeducteeIncomeTaxAmount { get; set; }
        public double ChallanDeducteeSurchargeAmount { get; set; }
        public double ChallanDeducteeCessAmount { get; set; }
        public double ChallanDeducteeInterestAmount { get; set; }
        public double ChallanDeducteeOtherAmount { get; set; }
        public string ChequeNumber { get; set; }
        public string EntryType { get; set; }
        public string Remarks { get; set; }
        public string RecordHash { get; set; }
        public int BranchID { get; set; }
        public FormType FormType { get; set; }
        public Quarter Quarter { get; set; }
        public ModeOfPayment ModeOfPayment { get; set; }
        /// <summary>
        /// Must not be null when ImportFvu runs, because it is enumerated directly. An empty list
        /// stores the challan with no deductions.
        /// </summary>
        public List<eReturnDeductee> LinkedDeductees { get; set; }
    }

    /// <summary>
    /// One deduction under a challan, together with its deductee. ImportFvu finds or creates the
    /// deductee from name, PAN, PAN reference and code, then stores the deduction.
    /// </summary>
    public class eReturnDeductee
    {
        public int BatchNumber { get; set; }
        /// <summary>
        /// Written to rate15g15h, where LinkedDeduction compares it with the challan numbers.
        /// </summary>
        public int EreturnChallanNo { get; set; }
        /// <summary>
        /// Stored as the deduction's serialno, the number that IsSequenceCorrect checks for gaps.
        /// </summary>
        public int DeductionSerialNo { get; set; }
        public int EReturnID { get; set; }
        public string Mode { get; set; }
        public int DeducteeSerialNo { get; set; }
        /// <summary>
        /// On forms other than Form24Q this is converted to an int for the deductee lookup; on
        /// Form24Q, 0 is used. The text itself is also stored on the deduction row.
        /// </summary>
        public string DeducteeCode { get; set; }
        public string LastDeducteePAN { get; set; }
        /// <summary>
        /// DeducteeName, DeducteePAN and DeducteePANReference must be non-null, because they are
        /// trimmed and upper-cased before matching. For example, "abcde1234f " and "ABCDE1234F"
        /// both become the key ABCDE1234F.
        /// </summary>
        public string DeducteePAN { get; set; }
        public string LastDeducteePANReference { get; set; }
        public string DeducteePANReference { get; set; }
        public string DeducteeName { get; set; }
        public double IncomeTax { get; set; }
        public double Surcharge { get; set; }
        public double EducationCess { get; set; }
        public double TaxDeducted { get; set; }
        public double LastTaxDeducted { get; set; }
        public double TotalTaxDeposited { get; set; }
        public double LastTotalTaxDeposited { get; set; }
        public double TotalValueofPurchase { get; set; }
        public double PaymentMade { get; set; }
        public DateTime PaymentDate { get; set; }
        public DateTime TaxDeductedDate { get; set; }
        public DateTime DateOfDeposit { get; set; }
        public double TaxDeductedRate { get; set; }
        public string GrossingUpIndicator { get; set; }
        public bool GrossingUp { get; set; }
        public string EntryMode { get; set; }
        public bool BookEntry { get; set; }
        public int EntryType { get; set; }
        public string TaxDeductionCertificate { get; set; }
        public string Remarks1 { get; set; }
        public int NonDeductionReason { get; set; }
        public string Remarks3 { get; set; }
        public string Remarks4 { get; set; }
        public string RecordHash { get; set; }
        public bool IsTaxInfoEditable { get; set; }
        public int BranchId { get; set; }
        public FormType FormType { get; set; }
        public Quarter Quarter { get; set; }
    }

    /// <summary>
    /// One employee's salary record. ImportFvu finds or creates the employee from name, PAN and
    /// reference with code 0, inserts the record, and stores its section lines under the returned
    /// salarydetailid.
    /// </summary>
    public class eReturnSalaryDetail
    {
        public string RecordType { get; set; }
        /// <summary>
        /// Stored as the salary detail's batchid.
        /// </summary>
        public int BatchNumber { get; set; }
        public int EmployeeSerialNo { get; set; }
        public int CorrEmployeeSerialNo { get; set; }
        public string Mode { get; set; }
        public string Filler7 { get; set; }
        public string EmployeePAN { get; set; }
        public string EmployeePANReference { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeeGender { get; set; }
        public DateTime EmploymentFrom { get; set; }
        public DateTime EmploymentTo { get; set; }
        /// <summary>
        /// Written to two columns, and GrossSalary minus TotalDeductionSection16 goes to a third:
        /// 500000 and 50000 give 450000.
        /// </summary>
        public double GrossSalary { get; set; }
        public double BasicSalary { get; set; }
        public string Filler8 { get; set; }
        public int SalaryCountSection16 { get; set; }
        /// <summary>
        /// Must be non-null when imported, empty for none. Each line is linked through the new
        /// salarydetailid, not through the line's SalaryDetailNo.
        /// </summary>
        public List<eReturnSection16> SalarySection16 { get; set; }
        public double TotalDeductionSection16 { get; set; }
        public double IncomeFromSalary { get; set; }
        public double OtherIncome { get; set; }
        public double IncomeFromHouseProperty { get; set; }
        public double IncomeFormOtherSources { get; set; }
        public double GrossTotalIncome { get; set; }
        public double LastGrossTotalIncome { get; set; }
        public int SalaryCountVIA { get; set; }
        /// <summary>
        /// Follows the same rule as SalarySection16: non-null, linked by the returned
        /// salarydetailid.
        /// </summary>
        public List<eReturnChapterVIA> SalarySectionVIA { get; set; }
        public double TotalDeductionVIA { get; set; }
        public double TotalTaxableIncome { get; set; }
        public double TaxOnTotalIncome { get; set; }
        public double Surcharge { get; set; }
        public double EducationCess { get; set; }
        public double ReliefUnderSection89 { get; set; }
        public double NetTaxPayable { get; set; }
        public double TotalTDS { get; set; }
        public double TaxPayable { get; set; }
        public string Remarks1 { get; set; }
        public string Remarks2 { get; set; }
        public string Remarks3 { get; set; }
        public int BranchID { get; set; }
        public double IncomeFromSalaries { get; set; }
        public double TotalITPayable { get; set; }
        public double DeductionUnderSection16 { get; set; }
        public double TotalDedUnderChapter6A { get; set; }
    }

    /// <summary>
    /// A section 16 deduction line of a salary detail; ImportFvu stores Salary16Number,
    /// Section16SectionID and DeductionAmount.
    /// </summary>
    public class eReturnSection16
    {
        public string RecordType { get; set; }
        public int BatchNumber { get; set; }
        /// <summary>
        /// Not used to link the line; the stored row takes the salarydetailid returned for its
        /// parent.
        /// </summary>
        public int SalaryDetailNo { get; set; }
        public int Salary16Number { get; set; }
        public string Section16SectionName { get; set; }
        public double DeductionAmount { get; set; }
        public string RecordHash { get; set; }
        public int Section16SectionID { get; set; }
    }

    /// <summary>
    /// A chapter VI-A deduction line; ImportFvu stores SalaryVIANumber, ChapterVIaSectionID and
    /// DeductionAmount under its parent's salarydetailid.
    /// </summary>
    public class eReturnChapterVIA
    {
        public string RecordType { get; set; }
        public int BatchNumber { get; set; }
        /// <summary>
        /// Like Section 16 lines, the stored row links by the parent's returned ID, not by this
        /// number.
        /// </summary>
        public int SalaryDetailNo { get; set; }
        public int SalaryVIANumber { get; set; }
        public string SectionVIASectionName { get; set; }
        public int ChapterVIaSectionID { get; set; }
        public double DeductionAmount { get; set; }
        public string RecordHash { get; set; }
    }
}
