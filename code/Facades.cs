/*
 * Data-access classes that run SQL through DB.Query and DB.Execute, whose trailing arguments fill
 * @p0, @p1 and so on in order; the SQL uses PostgreSQL forms such as RETURNING, ANY and :: casts.
 * ImportFVUFacade writes a parsed e-return batch in a fixed order: the deductor first, then each
 * challan with the ID it gets back, then each deduction with a deductee found or created by
 * GetOrAddDeductee, then the salary details and their section lines under their returned IDs. Its
 * read methods give next serial numbers, deductee lookups, challan links and gap checks over the
 * same tables. The other facades read lookup lists and lock and acknowledgement state, and save
 * acknowledgements.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;
using Jalsano.TDS.DataLayer.DataObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Holds no state; each method runs one or a few statements against tables keyed by branch,
    /// form and quarter.
    /// </summary>
    public class ImportFVUFacade
    {
        /// <summary>
        /// Stores the deductor of the batch header for its branch, form and quarter, replacing an
        /// earlier one. True when stored.
        /// </summary>
        public bool ImportFvuDeductor(eReturnBatchHeader header)
        {
            // Any exception from the command, such as a database error, is turned into false.
            try
            {
                // Deletes and then inserts in one command, so re-importing a quarter leaves one
                // deductor row from this path. The call counts as stored when DB.Execute returns
                // more than 0.
                return DB.Execute("DELETE FROM deductor WHERE branchid = @p0 AND formid = @p1 AND quarterid = @p2;"
                    + " INSERT INTO deductor (branchid, formid, quarterid, tan, pan, deductorname, deductorbranch, address1, pincode, stateid,"
                    + " emailaddress, deductortypeid, statusid, financialyear, assesmentyear, responsibleperson)"
                    + " VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15)",
                    header.BranchID, (int)header.FormNumber, (int)header.Quarter, header.TAN, header.PAN, header.DeductorName,
                    header.DeductorBranch, header.Address1, header.PinCode, header.StateID, header.EmailAddress, header.DeductorTypeID,
                    header.StatusID, header.FinancialYear, header.AssesmentYear,
                    header.ResponsiblePersons == null ? null : header.ResponsiblePersons.PersonName) > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Stores a batch read by ReadFVUFile: the deductor, each challan with its deductions (and
        /// their deductees when new), and the salary details with their section 16 and chapter
        /// VI-A lines. True when all is stored.
        /// </summary>
        public bool ImportFvu(eReturnBatchHeader header)
        {
            // The deductor is written before anything else; if that fails, no challan or salary
            // row is attempted.
            if (!ImportFvuDeductor(header))
            {
                return false;
            }
            try
            {
                // The enum values become the int IDs stored in the formtype and quarter columns.
                int formId = (int)header.FormNumber;
                int quarterId = (int)header.Quarter;
                // For Form24Q, deductees are looked up among employees with code 0; for other
                // forms, among non-employees using their DeducteeCode.
                bool salaryForm = header.FormNumber == FormType.Form24Q;
                foreach (eReturnChallan challan in header.LinkedChallans)
                {
                    // RETURNING gives the new challanid in a one-row result, and each deduction
                    // below stores it. EReturnID is kept as text in challanno, the value
                    // LinkedDeduction matches against.
                    int challanId = Convert.ToInt32(DB.Query("INSERT INTO challandetail (branchid, formtype, quarter, challanno, bankid,"
                        + " bankchallandate, chequeno, modeofpayment, sectioncode, incometax, surcharge, educationcess, interest, others, challantotal)"
                        + " VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14) RETURNING challanid",
                        header.BranchID, formId, quarterId, challan.EReturnID.ToString(), challan.BankID, challan.ChallanPaidDate,
                        challan.ChequeNumber, challan.ModeOfPayment, challan.SectionID, challan.IncomeTax, challan.Surcharge,
                        challan.EducationCess, challan.Interest, challan.Others, challan.TotalChallanAmount).Rows[0][0]);
                    foreach (eReturnDeductee deductee in challan.LinkedDeductees)
                    {
                        // Finds the deductee by normalized name, PAN, reference and code, or
                        // creates and links one. A PAN repeated across challans therefore shares
                        // one row when all four agree.
                        int deducteeId = GetOrAddDeductee(header, deductee.DeducteeName, deductee.DeducteePAN, deductee.DeducteePANReference,
                            salaryForm ? 0 : Common.ConvertToInt(deductee.DeducteeCode), salaryForm);
                        // Each deduction gets the direct challanId and also, in rate15g15h (@p14),
                        // the file's EreturnChallanNo, which LinkedDeduction can later use to
                        // relink it by number.
                        DB.Execute("INSERT INTO deductiondetail (serialno, quarter, branchid, formtype, deducteeid, deducteecode, deducteename,"
                            + " panpanholderreferencenumber, sectioncode, totalpaymentamount, amountofpayment, tds, excesstdsdeposited,"
                            + " representativeassesseeamountofpayment, rate15g15h, challanid)"
                            + " VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15)",
                            deductee.DeductionSerialNo, quarterId, header.BranchID, formId, deducteeId, deductee.DeducteeCode,
                            deductee.DeducteeName, deductee.DeducteePAN, challan.SectionID.ToString(), deductee.IncomeTax, deductee.Surcharge,
                            deductee.EducationCess, deductee.TaxDeducted, deductee.PaymentMade, deductee.EreturnChallanNo, challanId);
                    }
                }
                // Only the salary list is null-checked; the challan and deductee lists are
                // enumerated as given.
                if (header.SalaryDetails != null)
                {
                    foreach (eReturnSalaryDetail salary in header.SalaryDetails)
                    {
                        // Salary records always resolve to employees with code 0, whatever the
                        // form.
                        int deducteeId = GetOrAddDeductee(header, salary.EmployeeName, salary.EmployeePAN, salary.EmployeePANReference, 0, true);
                        // The amounts go to the columns that ImportFileForOthers fills from the same fields.
                        int salaryDetailId = Convert.ToInt32(DB.Query("INSERT INTO salarydetail (batchid, deducteeid, deductorbranchid, allemp,"
                            + " amountdeductor, amountdeductorother, totaltaxableincome, incometaxpaidbydeductor, surchageontaxreported,"
                            + " surchagedeductor, edcationcessontaxreported, secondaryeducationreported, secondaryheadeducationreported,"
                            + " totaltaxreported, column26amount, column27amount, column28amount, column29amount)"
                            + " VALUES (@p0, @p1, @p2, @p3, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16)"
                            + " RETURNING salarydetailid",
                            salary.BatchNumber, deducteeId, header.BranchID, salary.GrossSalary, salary.TotalDeductionSection16,
                            salary.GrossSalary - salary.TotalDeductionSection16, salary.OtherIncome, salary.GrossTotalIncome,
                            salary.TotalDeductionVIA, salary.TotalTaxableIncome, salary.TaxOnTotalIncome, salary.Surcharge, salary.EducationCess,
                            salary.ReliefUnderSection89, salary.NetTaxPayable, salary.TotalTDS, salary.TaxPayable).Rows[0][0]);
                        // Each line is tied to its salary detail by the salaryDetailId returned
                        // from the insert above.
                        foreach (eReturnSection16 line in salary.SalarySection16)
                        {
                            DB.Execute("INSERT INTO section16detail (serialno, salarydetailid, sectionwiseid, salaryamount) VALUES (@p0, @p1, @p2, @p3)",
                                line.Salary16Number, salaryDetailId, line.Section16SectionID, line.DeductionAmount);
                        }
                        // Linked the same way as the section 16 lines; an empty list adds no rows.
                        foreach (eReturnChapterVIA line in salary.SalarySectionVIA)
                        {
                            DB.Execute("INSERT INTO chapterviadetail (serialno, salarydetailid, salarysectionid, viadeductionamount) VALUES (@p0, @p1, @p2, @p3)",
                                line.SalaryVIANumber, salaryDetailId, line.ChapterVIaSectionID, line.DeductionAmount);
                        }
                    }
                }
                // Reached only when every insert above ran without throwing.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The branch's deductee of that name, PAN, reference and code among employees or
        /// non-employees; a new one, linked as such, when there is none.
        /// </summary>
        private int GetOrAddDeductee(eReturnBatchHeader header, string name, string pan, string panReference, int code, bool employee)
        {
            // Trim and ToUpper throw on null, and ImportFvu turns that into false. New deductees
            // store these normalized values, so later lookups compare like with like.
            name = name.Trim().ToUpper();
            pan = pan.Trim().ToUpper();
            panReference = panReference.Trim().ToUpper();
            // The PAN serves as a one-item list. Only deductees already linked as employee or
            // non-employee, matching the flag, are candidates.
            foreach (DataRow row in GetDeducteeID(header.BranchID, !employee, pan).Rows)
            {
                // All three values must match exactly, and the query returns '' and 0 for nulls.
                // For example, the same PAN with name RAM in one row and RAMA in another gives no
                // match, so a new deductee is created.
                if (row.Field<string>("NAME") == name && row.Field<string>("PANREFERENCE") == panReference && row.Field<int>("CODE") == code)
                {
                    return row.Field<int>("DEDUCTEEID");
                }
            }
            // Taken before the insert: with employees numbered 1, 2 and 5 in the branch, the new
            // one gets 6.
            int serialNo = GetSerialNo(header.BranchID, !employee);
            // Arguments fill @p0 to @p5 in order, so code (@p5) lands in deducteecode even though
            // it is passed last. The new deducteeid comes back through RETURNING.
            int deducteeId = Convert.ToInt32(DB.Query("INSERT INTO deductee (deductorid, branchid, deducteecode, name, pan, panrefno, stateid, creationdate)"
                + " VALUES (1, @p0, @p5, @p1, @p2, @p3, @p4, current_date) RETURNING deducteeid",
                header.BranchID, name, pan, panReference, header.StateID, code).Rows[0][0]);
            // This link row decides whether later lookups see the deductee as an employee or a
            // non-employee.
            DB.Execute("INSERT INTO " + (employee ? "employee" : "nonemployee") + " (serialno, deductorid, deducteeid) VALUES (@p0, 1, @p1)",
                serialNo, deducteeId);
            return deducteeId;
        }

        /// <summary>
        /// Runs the same query as GetDeducteeDetail; panList may still be null here.
        /// </summary>
        public DataTable GetDeducteeDetailForTdsImport(int branchId, bool isNonEmployee, bool existing, string panList)
        {
            return GetDeducteeDetail(branchId, isNonEmployee, existing, panList);
        }

        /// <summary>
        /// NAME, PAN, CODE, PANREFERENCE and DEDUCTEEID of the branch's deductees whose PAN is in the
        /// comma-separated list (every PAN when it is null). existing: only those linked as
        /// non-employees (isNonEmployee) or employees; otherwise also those not linked yet.
        /// </summary>
        public DataTable GetDeducteeDetail(int branchId, bool isNonEmployee, bool existing, string panList = null)
        {
            // A deductee counts as linked when it has a row in the employee or non-employee table,
            // chosen by the flag.
            string linked = "EXISTS (SELECT 1 FROM " + (isNonEmployee ? "nonemployee" : "employee") + " l WHERE l.deducteeid = d.deducteeid)";
            // Deductees in neither table; they are added to the result only when existing is
            // false.
            string notLinked = "NOT EXISTS (SELECT 1 FROM nonemployee l WHERE l.deducteeid = d.deducteeid)"
                + " AND NOT EXISTS (SELECT 1 FROM employee l WHERE l.deducteeid = d.deducteeid)";
            // coalesce turns null text into '' and a null code into 0. The quoted aliases keep
            // their upper case, which the Field calls in GetOrAddDeductee rely on.
            string sql = "SELECT coalesce(d.name, '') AS \"NAME\", coalesce(d.pan, '') AS \"PAN\", coalesce(d.deducteecode, 0) AS \"CODE\","
                + " coalesce(d.panrefno, '') AS \"PANREFERENCE\", d.deducteeid AS \"DEDUCTEEID\""
                + " FROM deductee d WHERE d.branchid = @p0 AND (" + linked + (existing ? "" : " OR " + notLinked) + ")";
            if (panList == null)
            {
                return DB.Query(sql, branchId);
            }
            // The list is split on commas into an array bound to ANY. Parts are not trimmed, so
            // 'A,B' and 'A, B' give different second entries.
            return DB.Query(sql + " AND d.pan = ANY(@p1)", branchId, panList.Split(','));
        }

        /// <summary>
        /// The branch's deductees of those PANs that are linked as non-employees or employees.
        /// </summary>
        public DataTable GetDeducteeID(int branchId, bool isNonEmployee, string panList)
        {
            // existing is true, so deductees not yet linked are left out.
            return GetDeducteeDetail(branchId, isNonEmployee, true, panList);
        }

        /// <summary>
        /// The next serial number of the branch's non-employees or employees.
        /// </summary>
        public int GetSerialNo(int branchId, bool isNonEmployee)
        {
            // max over no rows is null, so coalesce gives 0 and the result is 1. Serials are
            // counted across the whole branch through the deductee join.
            return Convert.ToInt32(DB.Query("SELECT coalesce(max(l.serialno), 0) + 1 FROM " + (isNonEmployee ? "nonemployee" : "employee")
                + " l JOIN deductee d ON d.deducteeid = l.deducteeid WHERE d.branchid = @p0", branchId).Rows[0][0]);
        }

        /// <summary>
        /// The next challan serial number of the branch, form and quarter: the highest stored + 1;
        /// 1 when none.
        /// </summary>
        public int GetChallanSNo(int branchId, int formId, int quarterId)
        {
            // challanserialno is cast to int, so every stored value for the key must be numeric
            // text or null for the query to run. With no rows the result is 1.
            return Convert.ToInt32(DB.Query("SELECT coalesce(max(challanserialno::int), 0) + 1 FROM challandetail"
                + " WHERE branchid = @p0 AND formtype = @p1 AND quarter = @p2", branchId, formId, quarterId).Rows[0][0]);
        }

        /// <summary>
        /// The highest deduction serial number stored for the branch, form and quarter (0 when none),
        /// and the next part-payment ID: the highest stored + 1; 1 when none.
        /// </summary>
        public Deduction GetDeductionSNo(int branchId, int formId, int quarterId)
        {
            // Column 0 is the current highest serial (12 stays 12); column 1 is the next
            // part-payment ID (a highest of 3 gives 4).
            DataRow row = DB.Query("SELECT coalesce(max(serialno), 0), coalesce(max(split_status_fvu7), 0) + 1 FROM deductiondetail"
                + " WHERE branchid = @p0 AND formtype = @p1 AND quarter = @p2", branchId, formId, quarterId).Rows[0];
            return new Deduction { DeductionSerialNo = Convert.ToInt32(row[0]), PartPaymentID = Convert.ToInt32(row[1]) };
        }

        /// <summary>
        /// Whether the deduction serial numbers of every branch, form and quarter run without gaps.
        /// </summary>
        public bool IsSequenceCorrect()
        {
            // A group has a gap when its span differs from its distinct count: 1, 2, 4 spans 4
            // with 3 distinct, so the result is false. Repeats such as 1, 1, 2 span 2 with 2
            // distinct and pass. Null serials are left out, and no rows gives true.
            return (bool)DB.Query("SELECT NOT EXISTS (SELECT 1 FROM deductiondetail WHERE serialno IS NOT NULL GROUP BY branchid, formtype, quarter"
                + " HAVING max(serialno) - min(serialno) + 1 <> count(DISTINCT serialno))").Rows[0][0];
        }

        /// <summary>
        /// Links each deduction of those PANs to the challan of the same branch, form and quarter
        /// whose record number (CD field 3, challanno) equals its own (DD field 3, rate15g15h).
        /// </summary>
        public void LinkedDeduction(int branchId, int formId, int quarterId, string panList)
        {
            // Challans are grouped by trimmed number and the highest challanid wins. For example,
            // ' 3' (ID 10) and '3' (ID 14) both give 14 for a deduction whose rate15g15h is 3.
            // Deductions with no matching challan keep their current challanid.
            DB.Execute("UPDATE deductiondetail dd SET challanid = c.challanid"
                + " FROM (SELECT trim(challanno) AS challanno, max(challanid) AS challanid FROM challandetail"
                + " WHERE branchid = @p0 AND formtype = @p1 AND quarter = @p2 GROUP BY trim(challanno)) c, deductee d"
                + " WHERE dd.branchid = @p0 AND dd.formtype = @p1 AND dd.quarter = @p2 AND c.challanno = dd.rate15g15h::text"
                + " AND d.deducteeid = dd.deducteeid AND d.pan = ANY(@p3)",
                branchId, formId, quarterId, panList.Split(','));
        }

        /// <summary>
        /// NAME, PAN, PANREFERENCE and SALARYDETAILID of the branch's salary details.
        /// </summary>
        public DataTable GetSalaryDetailID(int branchId)
        {
            // The branch is taken from the deductee, not from the salary detail's
            // deductorbranchid.
            return DB.Query("SELECT coalesce(d.name, '') AS \"NAME\", coalesce(d.pan, '') AS \"PAN\", coalesce(d.panrefno, '') AS \"PANREFERENCE\","
                + " s.salarydetailid AS \"SALARYDETAILID\" FROM salarydetail s JOIN deductee d ON d.deducteeid = s.deducteeid"
                + " WHERE d.branchid = @p0", branchId);
        }

        /// <summary>
        /// The branch's setting; 1 lets a user who is not super admin import. 0 when none is stored.
        /// </summary>
        public int GetNoChallanPay(int branchId)
        {
            DataTable table = DB.Query("SELECT coalesce(nochallanpay, 0) FROM branchsetting WHERE branchid = @p0", branchId);
            // A missing branchsetting row gives 0, as does a null value.
            return table.Rows.Count == 0 ? 0 : Convert.ToInt32(table.Rows[0][0]);
        }
    }

    public class CommonFacade
    {
        /// <summary>
        /// True once a return (acknowledgement) is saved for the branch, form and quarter.
        /// </summary>
        public bool IsEReturnGenerated(int branchId, int formId, int quarterId)
        {
            // EXISTS always returns one boolean row, so the cast never meets null.
            return (bool)DB.Query("SELECT EXISTS (SELECT 1 FROM acknowledgement WHERE branchid = @p0 AND formid = @p1 AND quarterid = @p2)",
                branchId, formId, quarterId).Rows[0][0];
        }
    }

    public class ChallanFacade
    {
        /// <summary>
        /// True when the quarter is locked in bulk challan.
        /// </summary>
        public bool LockUnlock(int branchId, int formId, int quarterId)
        {
            // A quarter counts as locked when a quarterlock row exists for the key; no flag column
            // is read.
            return (bool)DB.Query("SELECT EXISTS (SELECT 1 FROM quarterlock WHERE branchid = @p0 AND formid = @p1 AND quarterid = @p2)",
                branchId, formId, quarterId).Rows[0][0];
        }
    }

    public class DeductorFacade
    {
        public List<DeductorType> GetDeductorType()
        {
            // Rows come back in deductortypeid order and are read by column name.
            return DB.Query("SELECT deductortypeid, categorycode, isgovernment FROM deductortype ORDER BY deductortypeid").AsEnumerable()
                .Select(row => new DeductorType
                {
                    DeductorTypeID = row.Field<int>("deductortypeid"),
                    CategoryCode = row.Field<string>("categorycode"),
                    IsGovernment = row.Field<bool>("isgovernment")
                }).ToList();
        }

        /// <summary>
        /// The deductor stored for the branch, form and quarter, or an empty one (TAN null).
        /// </summary>
        public Deductor GetDeductorDetail(int branchId, int formId, Quarter quarter)
        {
            // A null statusid reads as 0; tan is returned as stored and may be null.
            DataTable table = DB.Query("SELECT tan, coalesce(statusid, 0) AS statusid FROM deductor WHERE branchid = @p0 AND formid = @p1 AND quarterid = @p2",
                branchId, formId, (int)quarter);
            if (table.Rows.Count == 0)
            {
                return new Deductor();
            }
            return new Deductor { TAN = table.Rows[0].Field<string>("tan"), StatusID = table.Rows[0].Field<int>("statusid") };
        }

        /// <summary>
        /// True when a deductor of another branch has that TAN.
        /// </summary>
        public bool IsTANAlreadyExists(string tan, int branchId)
        {
            // Only the column is trimmed and upper-cased, so tan must already be in that form: '
            // abc' does not match a stored 'ABC'.
            return (bool)DB.Query("SELECT EXISTS (SELECT 1 FROM deductor WHERE upper(trim(tan)) = @p0 AND branchid <> @p1)",
                tan, branchId).Rows[0][0];
        }
    }

    public class BankFacade
    {
        public List<Bank> GetBanksDetail()
        {
            return DB.Query("SELECT bankid, bankcode, bankbsrcode FROM bank ORDER BY bankid").AsEnumerable()
                .Select(row => new Bank
                {
                    BankId = row.Field<int>("bankid"),
                    BankCode = row.Field<string>("bankcode"),
                    BankBSRCode = row.Field<string>("bankbsrcode")
                }).ToList();
        }
    }

    public class TaxSectionFacade
    {
        public List<TaxSections> GetTaxSections()
        {
            // formtype is read as an int and cast to FormType.
            return DB.Query("SELECT sectionid, taxname, formtype FROM taxsection ORDER BY sectionid").AsEnumerable()
                .Select(row => new TaxSections
                {
                    SectionId = row.Field<int>("sectionid"),
                    TaxName = row.Field<string>("taxname"),
                    FormType = (FormType)row.Field<int>("formtype")
                }).ToList();
        }
    }

    public class SalaryDetailsFacade
    {
        public List<SalarySections> GetSalarySections()
        {
            return DB.Query("SELECT sectionid, sectionname, salarytype, sectioncode, salarysectionid FROM salarysection ORDER BY sectionid").AsEnumerable()
                .Select(row => new SalarySections
                {
                    SectionID = row.Field<int>("sectionid"),
                    SectionName = row.Field<string>("sectionname"),
                    SalaryType = row.Field<string>("salarytype"),
                    SectionCode = row.Field<string>("sectioncode"),
                    SalarySectionID = row.Field<int>("salarysectionid")
                }).ToList();
        }
    }

    public class AcknowledgementFacade
    {
        /// <summary>
        /// The acknowledgements of the form for the branch, by quarter.
        /// </summary>
        public List<Acknowledgement> GetAcknowledgementDetails(int formId, int branchId)
        {
            // Sorted by quarter, then by ackid within each quarter.
            return DB.Query("SELECT ackid, branchid, formid, quarterid, ereturngenerateddate, isvalid, isnillreturn, isuploaded"
                + " FROM acknowledgement WHERE formid = @p0 AND branchid = @p1 ORDER BY quarterid, ackid", formId, branchId).AsEnumerable()
                .Select(row => new Acknowledgement
                {
                    AckID = row.Field<int>("ackid"),
                    BranchID = row.Field<int>("branchid"),
                    FormID = row.Field<int>("formid"),
                    QuarterID = row.Field<int>("quarterid"),
                    EReturnGeneratedDate = row.Field<DateTime>("ereturngenerateddate"),
                    IsValid = row.Field<bool>("isvalid"),
                    IsNillReturn = row.Field<bool>("isnillreturn"),
                    IsUploaded = row.Field<bool>("isuploaded")
                }).ToList();
        }

        /// <summary>
        /// AckID -1 adds the acknowledgement; any other AckID updates that one.
        /// </summary>
        public void SaveAcknowledgementDetail(Acknowledgement ack)
        {
            // An AckID of -1 marks a new acknowledgement. Neither the insert nor the update writes
            // isuploaded.
            if (ack.AckID == -1)
            {
                DB.Execute("INSERT INTO acknowledgement (branchid, formid, quarterid, ereturngenerateddate, isvalid, isnillreturn)"
                    + " VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                    ack.BranchID, ack.FormID, ack.QuarterID, ack.EReturnGeneratedDate, ack.IsValid, ack.IsNillReturn);
            }
            else
            {
                // @p0 is the AckID used in the WHERE clause; every other listed column is
                // overwritten from ack.
                DB.Execute("UPDATE acknowledgement SET branchid = @p1, formid = @p2, quarterid = @p3, ereturngenerateddate = @p4, isvalid = @p5,"
                    + " isnillreturn = @p6 WHERE ackid = @p0",
                    ack.AckID, ack.BranchID, ack.FormID, ack.QuarterID, ack.EReturnGeneratedDate, ack.IsValid, ack.IsNillReturn);
            }
        }
    }

    public class DeducteeFacade
    {
        /// <summary>
        /// The highest NOPAN reference among the branch's employees or non-employees; null when
        /// none.
        /// </summary>
        public string GetMaxPanReference(int branchId, bool isEmployee)
        {
            // max compares the references as text, character by character; LIKE 'NOPAN%' keeps
            // other references out.
            object reference = DB.Query("SELECT max(d.panrefno) FROM deductee d WHERE d.branchid = @p0 AND d.panrefno LIKE 'NOPAN%'"
                + " AND EXISTS (SELECT 1 FROM " + (isEmployee ? "employee" : "nonemployee") + " l WHERE l.deducteeid = d.deducteeid)",
                branchId).Rows[0][0];
            // With no match, max yields one row holding DBNull, and the as cast turns that into
            // null.
            return reference as string;
        }
    }

    public class UserRolesFacade
    {
        /// <summary>
        /// The user's features.
        /// </summary>
        public UserRoles GetLicences(int userId)
        {
            // A user with no rows gets an empty Features list.
            return new UserRoles
            {
                Features = DB.Query("SELECT featurename, isassigned FROM userfeature WHERE userid = @p0", userId).AsEnumerable()
                    .Select(row => new UserFeature { FeatureName = row.Field<string>("featurename"), IsAssigned = row.Field<bool>("isassigned") })
                    .ToList()
            };
        }
    }
}
