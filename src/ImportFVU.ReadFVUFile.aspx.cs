/*
 * Turns the caret-separated lines of an imported TDS return file into one eReturnBatchHeader, with
 * its challans, their deductees and, for 24Q fourth-quarter returns, employee salary details. The
 * deductor type, tax section and bank reference lists are loaded once, before the rows are read.
 * Each non-blank row is split on '^', and field 1, the record type, picks the branch that fills
 * the matching object. A shared field cursor walks each row. Challan and salary rows pass the row
 * index by reference to helpers that read the child rows beneath them. On any error the result is
 * discarded, an alert is shown, reading stops and null is returned.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects.EReturn;
using Ionic.Zip;
using System.Collections.Generic;

public partial class ImportExport_ImportFVU : BasePage
{
    /// <summary>
    /// Reads the rows in file order and returns the batch header built from them, or null if a row
    /// fails. The page's _formType, _quarter and hdnFinYear values and the session's selected
    /// branch shape the result, so they must be set before the call.
    /// </summary>
    private eReturnBatchHeader ReadFVUFile(string[] objectList)
    {
        // Once set, this flag ends the loop at the end of the current row, so it never needs to be
        // reset inside the loop.
        bool isError = false;
        // isthirdDot24Cor is recomputed for every row and is read only by the BH branch.
        // isThirdDot24CPacket is never assigned after this line.
        bool isthirdDot24Cor = false, isThirdDot24CPacket = false;
        // InValidBanksList stays null unless a challan's BSR code is missing from the bank list.
        // The error handler checks it to choose which alert to show.
        List<string> InValidBanksList = null; eReturnFileHeader ReturnFileHeader = null;
        // j is the field cursor, shared by every record branch and declared outside the loop. The
        // FH and CD branches set it back to 0, and so does the SD branch. BH reads from whatever
        // value it finds on entry.
        string[] dataRowPair; int j = 0;

        // The lookup lists are fetched once per import, so each row's searches run in memory
        // against the same snapshot.
        List<DeductorType> lstDeductorType = new DeductorFacade().GetDeductorType();
        List<Jalsano.TDS.BusinessObjects.TaxSections> taxSections = new TaxSectionFacade().GetTaxSections();
        List<Bank> bankList = (List<Bank>)new BankFacade().GetBanksDetail();

        // Stays null until a BH row is read. Each BH row replaces it, so with several batches the
        // returned object holds only the last batch and the challans that follow it.
        eReturnBatchHeader batchHeader = null;
        for (int i = 0; i < objectList.Length; i++)
        {
            dataRowPair = null;
            // Blank or whitespace-only rows are skipped. dataRowPair stays null for them, and they
            // never reach the switch.
            if (objectList[i].Trim().Length > 0)
            {
                dataRowPair = objectList[i].Split('^');
                // Rows with 16 or fewer fields set the flag. Rows with more clear it. Since the
                // flag is recomputed here, a BH row always sees the value worked out from its own
                // field count.
                if (dataRowPair.Length > 16) 
                {
                    isthirdDot24Cor = false;
                }
                else 
                {
                    isthirdDot24Cor = true;
                }
                int returnIndex = -1;

                // Field 1 holds the record type. A row with only one field (no '^') throws here
                // before the default case can flag it.
                switch (dataRowPair[1])
                {
                    case "FH":
                        // The header fields are read from fixed positions: field 0, then fields 2
                        // to 16 in order, with field 1 (the record type) skipped.
                        ReturnFileHeader = new eReturnFileHeader();
                        // FileNumber is first taken from field 0, then set again from field 5
                        // below, so the field 5 value is the one that stays.
                        ReturnFileHeader.FileNumber = Common.ConvertToInt(dataRowPair[j]);
                        j++;
                        j++;

                        ReturnFileHeader.Filetype = dataRowPair[j];
                        j++;
                        ReturnFileHeader.FileCreatedDate = dataRowPair[j];
                        j++;
                        ReturnFileHeader.UploadType = dataRowPair[j];
                        j++;
                        ReturnFileHeader.FileNumber = Common.ConvertToInt(dataRowPair[j]);
                        j++;
                        ReturnFileHeader.UploaderType = dataRowPair[j];
                        j++;
                        ReturnFileHeader.TAN = dataRowPair[j];
                        j++;
                        ReturnFileHeader.BatchCount = Common.ConvertToInt(dataRowPair[j]);
                        j++;
                        ReturnFileHeader.NameOfTDSPreparationTool = dataRowPair[j];
                        j++;
                        ReturnFileHeader.RecordHash = dataRowPair[j];
                        j++;
                        ReturnFileHeader.FUVVersion = dataRowPair[j];
                        j++;
                        ReturnFileHeader.FileHash = dataRowPair[j];
                        j++;
                        ReturnFileHeader.SamVersion = dataRowPair[j];
                        j++;
                        ReturnFileHeader.SamHash = dataRowPair[j];
                        j++;
                        ReturnFileHeader.ScmVersion = dataRowPair[j];
                        j++;
                        ReturnFileHeader.ScmHash = dataRowPair[j];
                        j++;
                        // Setting the cursor back to 0 lets the BH branch, which does not reset j
                        // itself, start reading at field 0 when it follows this header row.
                        j = 0;
                        break;
                    case "BH":
                        // A new batch gets an empty challan list at once, so CD rows can append
                        // without a null check.
                        batchHeader = new eReturnBatchHeader();
                        batchHeader.LinkedChallans = new List<eReturnChallan>();
                        // The salary list exists only for Form 24Q in Q4 on this page. SD rows add
                        // to it, so they rely on this condition having been true.
                        if (_formType == Jalsano.Framework.FormType.Form24Q && _quarter == Jalsano.Framework.Quarter.Q4)
                        {
                            batchHeader.SalaryDetails = new List<eReturnSalaryDetail>();
                        }
                        // Like the file header, field 0 is read first and then replaced by field
                        // 2, after the record type in field 1 is skipped.
                        batchHeader.BatchNumber = Common.ConvertToInt(dataRowPair[j]);
                        j++;
                        j++;

                        batchHeader.BatchNumber = Common.ConvertToInt(dataRowPair[j]);
                        j++;
                        batchHeader.ChallanCount = Common.ConvertToInt(dataRowPair[j]);
                        j++;

                        // The form code maps "24Q" to Form24Q and "26Q" to Form26Q. Any other
                        // text, including an empty field, becomes Form27Q.
                        batchHeader.FormNumber = dataRowPair[j] == "24Q" ? FormType.Form24Q : dataRowPair[j] == "26Q" ? FormType.Form26Q : FormType.Form27Q;
                        j++;
                        batchHeader.TransactionType = dataRowPair[j];
                        j++;
                        batchHeader.BatchUpdationIndicator = dataRowPair[j];
                        j++;
                        batchHeader.OriginalRRRNo = dataRowPair[j];
                        j++;
                        batchHeader.PreviousRRRNo = dataRowPair[j];
                        j++;
                        batchHeader.RRRNo = dataRowPair[j];
                        j++;
                        batchHeader.RRRDate = dataRowPair[j];
                        j++;
                        batchHeader.LastTAN = dataRowPair[j];
                        j++;
                        batchHeader.TAN = dataRowPair[j];
                        j++;
                        batchHeader.Filler1 = dataRowPair[j];
                        j++;
                        batchHeader.PAN = dataRowPair[j];
                        j++;
                        // Only the first four characters are kept as the year. For example,
                        // "201011" gives 2010. A value shorter than four characters throws.
                        batchHeader.AssesmentYear = Common.ConvertToInt((dataRowPair[j]).Substring(0, 4));
                        j++;
                        batchHeader.FinancialYear = Common.ConvertToInt((dataRowPair[j]).Substring(0, 4));
                        j++;
                        // "Q1" to "Q3" map directly, and any other value falls through to Q4.
                        // Quarter is then copied from Period, so both always agree.
                        batchHeader.Period = dataRowPair[j] == "Q1" ? Jalsano.Framework.Quarter.Q1 : dataRowPair[j] == "Q2" ? Jalsano.Framework.Quarter.Q2 : dataRowPair[j] == "Q3" ? Jalsano.Framework.Quarter.Q3 : Jalsano.Framework.Quarter.Q4;
                        batchHeader.Quarter = batchHeader.Period;
                        j++;
                        batchHeader.DeductorName = dataRowPair[j];
                        j++;
                        batchHeader.DeductorBranch = dataRowPair[j];
                        // The branch comes from the user's current session, not from the file, and
                        // the challans below copy it from here.
                        batchHeader.BranchID = SessionHelper.Current.SelectedBranchID;
                        j++;
                        batchHeader.Address1 = dataRowPair[j];
                        j++;
                        batchHeader.Address2 = dataRowPair[j];
                        j++;
                        batchHeader.Address3 = dataRowPair[j];
                        j++;
                        batchHeader.Address4 = dataRowPair[j];
                        j++;
                        batchHeader.Address5 = dataRowPair[j];
                        j++;
                        batchHeader.StateID = Common.ConvertToInt(dataRowPair[j]);
                        j++;
                        batchHeader.PinCode = dataRowPair[j];
                        j++;
                        batchHeader.EmailAddress = dataRowPair[j];
                        j++;
                        batchHeader.STDCode = dataRowPair[j];
                        j++;
                        batchHeader.PhoneNumber = dataRowPair[j];
                        j++;
                        batchHeader.AddressChange = dataRowPair[j].ToUpper() == "Y" ? true : false;
                        j++;


                        // Field 31 holds the deductor category code, which is then checked against
                        // the loaded deductor types.
                        batchHeader.DeductorType = dataRowPair[j];
                        // For rows flagged as the shorter layout, the codes C and O are rewritten
                        // to G and K before the lookup.
                        if (isthirdDot24Cor)
                        {
                            if (batchHeader.DeductorType == "C")
                            {
                                batchHeader.DeductorType = "G";
                            }
                            else if (batchHeader.DeductorType == "O")
                            {
                                batchHeader.DeductorType = "K";
                            }
                        }
                        returnIndex = -1;
                        returnIndex = lstDeductorType.FindIndex(delegate(DeductorType item)
                        {
                            return item.CategoryCode == batchHeader.DeductorType;
                        });
                        // A code not found in the list falls back to "K" and is looked up again.
                        // This fallback relies on a "K" category existing, since the index is used
                        // without a further check.
                        if (returnIndex == -1)
                        {
                            batchHeader.DeductorType = "K";
                            returnIndex = lstDeductorType.FindIndex(delegate(DeductorType item)
                            {
                                return item.CategoryCode == batchHeader.DeductorType;
                            });
                        }
                        batchHeader.DeductorTypeID = lstDeductorType[returnIndex].DeductorTypeID;
                        // The matched category's IsGovernment flag sets the status: 1 for a
                        // government deductor, 2 for any other.
                        if (lstDeductorType[returnIndex].IsGovernment)
                        {
                            batchHeader.StatusID = 1;
                        }
                        else
                        {
                            batchHeader.StatusID = 2;
                        }
                        j++;
                        // The responsible person's fields begin at field 32 and follow the
                        // deductor's address block in the same order.
                        batchHeader.ResponsiblePersons = new ResponsiblePerson();
                        batchHeader.ResponsiblePersons.PersonName = dataRowPair[j];
                        j++;
                        batchHeader.ResponsiblePersons.Designation = dataRowPair[j];
                        j++;
                        batchHeader.ResponsiblePersons.Address1 = dataRowPair[j];
                        j++;
                        batchHeader.ResponsiblePersons.Address2 = dataRowPair[j];
                        j++;
                        batchHeader.ResponsiblePersons.Address3 = dataRowPair[j];
                        j++;
                        batchHeader.ResponsiblePersons.Address4 = dataRowPair[j];
                        j++;
                        batchHeader.ResponsiblePersons.Address5 = dataRowPair[j];
                        j++;
                        batchHeader.ResponsiblePersons.StateID = Common.ConvertToInt(dataRowPair[j]);
                        j++;
                        batchHeader.ResponsiblePersons.PinCode = dataRowPair[j];
                        j++;
                        batchHeader.ResponsiblePersons.EmailAddress = dataRowPair[j];
                        j++;
                        // When the hidden financial year field reads 2009, field 42 is stored as
                        // the batch remarks. Otherwise it is the responsible person's mobile
                        // number.
                        if (Common.ConvertToInt(hdnFinYear.Value) == 2009)
                        {
                            batchHeader.remarks = dataRowPair[j];
                        }
                        else
                        {
                            batchHeader.ResponsiblePersons.MobileNumber = dataRowPair[j];
                        }
                        // In the 2009 case the mobile number was never set, so null becomes an
                        // empty string before the header is used.
                        batchHeader.ResponsiblePersons.MobileNumber = batchHeader.ResponsiblePersons.MobileNumber != null ? batchHeader.ResponsiblePersons.MobileNumber : "";
                        j++;
                        batchHeader.ResponsiblePersons.STDCode = dataRowPair[j];
                        j++;
                        batchHeader.ResponsiblePersons.PhoneNumber = dataRowPair[j];
                        j++;
                        batchHeader.ResponsiblePersons.AddressChange = dataRowPair[j].ToUpper() == "Y" ? true : false;
                        j++;
                        // Amount fields go through the Common converters rather than direct
                        // parsing. Challan totals are read as long, and the salary total as
                        // double.
                        batchHeader.TotalChallanAmount = Common.ConvertToLong(dataRowPair[j]);
                        j++;
                        batchHeader.TDSCircle = dataRowPair[j];
                        j++;
                        batchHeader.SalaryCount = Common.ConvertToInt(dataRowPair[j]);
                        j++;
                        batchHeader.TotalSalaryAmount = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        batchHeader.IsAOApproved = dataRowPair[j].ToUpper() == "Y" ? true : false;
                        j++;
                        batchHeader.AOApprovalNumber = dataRowPair[j];
                        j++;
                        batchHeader.LastDeductorType = dataRowPair[j];
                        j++;

                        // Fields 53 to 60 hold the government deductor's additional details:
                        // state, PAO and DDO codes, ministry, other name, a filler, and the two
                        // registration numbers.
                        batchHeader.GovtAddStateID = Common.ConvertToInt(dataRowPair[j]);
                        j++;
                        batchHeader.GovtAddPAOCode = dataRowPair[j];
                        j++;
                        batchHeader.GovtAddDDOCode = dataRowPair[j];
                        j++;
                        batchHeader.GovtAddMinistry = Common.ConvertToInt(dataRowPair[j]);
                        j++;
                        batchHeader.GovtAddOtherName = dataRowPair[j];
                        j++;
                        batchHeader.Filler2 = dataRowPair[j];
                        j++;
                        batchHeader.GovtAddPAORegnNo = dataRowPair[j];
                        j++;
                        batchHeader.GovtAddDDORegnNo = dataRowPair[j];
                        j++;
                        // After the record hash, j is left at 62 and is not reset. The next CD or
                        // SD row resets it itself.
                        batchHeader.RecordHash = dataRowPair[j];
                        j++;

                        #region Dummy Insertion
                        // Every imported batch is marked Regular. The fax and father-name values
                        // the file does not carry are set to empty strings when null, so later
                        // code gets strings rather than nulls.
                        batchHeader.ReturnType = ReturnType.Regular;
                        batchHeader.ResponsiblePersons.FaxNumber = batchHeader.ResponsiblePersons.FaxNumber != null ? batchHeader.ResponsiblePersons.FaxNumber : "";
                        batchHeader.ResponsiblePersons.FatherName = batchHeader.ResponsiblePersons.FatherName != null ? batchHeader.ResponsiblePersons.FatherName : "";
                        #endregion
                        break;
                    case "CD":
                        eReturnChallan challan = new eReturnChallan();
                        // The cursor is reset here, and fields 0 and 1 (row number and record
                        // type) are skipped before the batch number in field 2.
                        j = 0;
                        j++;
                        j++;
                        challan.BatchNumber = Common.ConvertToInt(dataRowPair[j]);
                        j++;
                        challan.EReturnID = Common.ConvertToInt(dataRowPair[j]);
                        j++;
                        challan.DeducteeCount = Common.ConvertToInt(dataRowPair[j]);
                        j++;
                        challan.IsNillChallan = dataRowPair[j];
                        j++;
                        // An empty field or "0" means the challan is not an update (0). Any other
                        // value is stored as 1.
                        challan.IsUpdateChallan = dataRowPair[j]==""?(short)0 : dataRowPair[j] == "0" ? (short)0 : (short)(1);
                        j++;

                        challan.Filler3 = dataRowPair[j];
                        j++;
                        challan.Filler4 = dataRowPair[j];
                        j++;
                        challan.Filler5 = dataRowPair[j];
                        j++;

                        challan.LastBankChallanNumber = dataRowPair[j];
                        j++;
                        challan.BankChallanNumber = dataRowPair[j];
                        j++;
                        challan.LastTransferVoucherNumber = dataRowPair[j];

                        j++;
                        challan.TransferVoucherNumber = dataRowPair[j];
                        j++;
                        // A non-empty bank challan number selects the bank layout: fields 14 and
                        // 15 hold the previous and current BSR codes. Otherwise field 15 is read
                        // as the transfer voucher receipt number.
                        if(challan.BankChallanNumber !="")
                        {
                            returnIndex = -1;
                            challan.LastBankBSRCode = dataRowPair[j];
                            // A non-empty previous BSR code is looked up without a not-found
                            // check, so this lookup relies on that code being in the bank list.
                            // Empty gives -1.
                            challan.LastBankID = challan.LastBankBSRCode != "" ? bankList[bankList.FindIndex(item => item.BankCode == challan.LastBankBSRCode)].BankId : -1;
                            j++;
                            challan.BankBSRCode = dataRowPair[j];
                            if (challan.BankBSRCode != "")
                            {
                                // An unknown current BSR code marks the import as failed. It also
                                // collects the invalid banks and leaves the switch at once,
                                // skipping the rest of this challan.
                                returnIndex = bankList.FindIndex(item => item.BankCode == challan.BankBSRCode);
                                if (returnIndex > -1)
                                {
                                    challan.BankID = bankList[returnIndex].BankId;
                                }
                                else
                                {
                                    isError = true;
                                    // Only the list's count is used afterwards, to choose the BSR
                                    // alert over the row-number alert.
                                    InValidBanksList = GetInvalidBanks(objectList, i, bankList);
                                    break;
                                }
                            }
                            else
                            {
                                // -1 marks an empty BSR code, the same marker used when no bank is
                                // involved.
                                challan.BankID = -1;
                            }
                            challan.TVReceiptNo = "";
                        }
                        else
                        {
                            j++;
                            challan.TVReceiptNo = dataRowPair[j];
                            challan.LastBankID = -1;
                            challan.BankID = -1;
                        }
                        
                        // Both layouts end with j at 15 here, so this step moves the cursor to
                        // field 16, the previous challan paid date.
                        j++;

                        // Dates are ddMMyyyy. For example, "15072010" gives year 2010 from
                        // characters 4 to 7, month 07 from characters 2 to 3, and day 15 from
                        // characters 0 to 1, which is 15 July 2010. An empty field gives
                        // Common.DefaultDate.
                        challan.LastChallanPaidDate = dataRowPair[j] != "" ? new DateTime(Common.ConvertToInt(dataRowPair[j].Substring(4, 4)), Common.ConvertToInt(dataRowPair[j].Substring(2, 2)), Common.ConvertToInt(dataRowPair[j].Substring(0, 2))) : Common.DefaultDate;
                        j++;

                        challan.ChallanPaidDate = dataRowPair[j] != "" ? new DateTime(Common.ConvertToInt(dataRowPair[j].Substring(4, 4)), Common.ConvertToInt(dataRowPair[j].Substring(2, 2)), Common.ConvertToInt(dataRowPair[j].Substring(0, 2))) : Common.DefaultDate;
                        j++;

                        challan.Filler6 = dataRowPair[j];
                        j++;
                        challan.Filler7 = dataRowPair[j];
                        j++;
                        challan.SectionName = dataRowPair[j];
                        // The section name in field 20 must match a TaxName in the loaded
                        // sections, since the found index is used without a check.
                        challan.SectionID = taxSections[taxSections.FindIndex(item => item.TaxName == challan.SectionName)].SectionId;
                        j++;
                        challan.IncomeTax = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        challan.Surcharge = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        challan.EducationCess = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        challan.Interest = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        challan.Others = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        challan.TotalChallanAmount = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        challan.LastTotalChallanAmount = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        challan.ChallanDeducteeTaxDeductedAmount = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        challan.ChallanDeducteeIncomeTaxAmount = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        challan.ChallanDeducteeSurchargeAmount = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        challan.ChallanDeducteeCessAmount = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        // Field 32 is read into the same property as field 28, so after this line
                        // it holds field 32's value.
                        challan.ChallanDeducteeTaxDeductedAmount = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        challan.ChallanDeducteeInterestAmount = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        challan.ChallanDeducteeOtherAmount = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        challan.ChequeNumber = dataRowPair[j];
                        j++;
                        challan.EntryType = dataRowPair[j];
                        j++;
                        challan.Remarks = dataRowPair[j];
                        j++;
                        challan.RecordHash = dataRowPair[j];
                        j++;
                        // Challans take their branch from the current batch header, so a BH row
                        // must come before any CD row.
                        challan.BranchID = batchHeader.BranchID;
                        challan.FormType = _formType;
                        challan.Quarter = _quarter;
                        // For bank challans, a cheque number of "0" means electronic payment and
                        // the stored cheque number is cleared. Any other cheque number means
                        // payment by cheque. Challans paid by transfer voucher get NA.
                        if (challan.BankChallanNumber != "")
                        {
                            if (challan.ChequeNumber == "0")
                            {
                                challan.ModeOfPayment = ModeOfPayment.EPayment;
                                challan.ChequeNumber = "";
                            }
                            else
                            {
                                challan.ModeOfPayment = ModeOfPayment.Cheque;
                            }
                        }
                        else
                        {
                            challan.ModeOfPayment = ModeOfPayment.NA;
                        }
                        // The row index is moved to the first row after the challan and passed by
                        // reference. Wherever GetDeductees leaves i, the loop's own i++ then moves
                        // on from there.
                        i = i + 1;
                        challan.LinkedDeductees = GetDeductees(ref i, objectList);
                        // A null deductee list marks the import as failed. The challan is still
                        // added below, but the whole batch header is set to null at the end of
                        // this row anyway.
                        if (challan.LinkedDeductees == null)
                        {
                            isError = true;
                        }
                        batchHeader.LinkedChallans.Add(challan);
                        break;
                    case "SD":
                        eReturnSalaryDetail addSalary = new eReturnSalaryDetail();
                        // The salary row is read from field 1 onward. The record type is kept on
                        // the detail, unlike in the other branches.
                        j = 0;
                        j++;
                        addSalary.RecordType = dataRowPair[j];
                        j++;
                        addSalary.BatchNumber = Common.ConvertToInt(dataRowPair[j]);
                        j++;
                        // Field 3 fills both the serial number and its corrected copy, so they
                        // start out equal.
                        addSalary.EmployeeSerialNo = Common.ConvertToInt(dataRowPair[j]);
                        addSalary.CorrEmployeeSerialNo = Common.ConvertToInt(dataRowPair[j]);
                        j++;
                        addSalary.Mode = dataRowPair[j];
                        j++;
                        addSalary.Filler7 = dataRowPair[j];
                        j++;
                        addSalary.EmployeePAN = dataRowPair[j];
                        j++;
                        addSalary.EmployeePANReference = dataRowPair[j];
                        j++;
                        addSalary.EmployeeName = dataRowPair[j];
                        j++;
                        addSalary.EmployeeGender = dataRowPair[j];
                        j++;
                        addSalary.EmploymentFrom = dataRowPair[j] != "" ? new DateTime(Common.ConvertToInt(dataRowPair[j].Substring(4, 4)), Common.ConvertToInt(dataRowPair[j].Substring(2, 2)), Common.ConvertToInt(dataRowPair[j].Substring(0, 2))) : Common.DefaultDate;
                        j++;
                        addSalary.EmploymentTo = dataRowPair[j] != "" ? new DateTime(Common.ConvertToInt(dataRowPair[j].Substring(4, 4)), Common.ConvertToInt(dataRowPair[j].Substring(2, 2)), Common.ConvertToInt(dataRowPair[j].Substring(0, 2))) : Common.DefaultDate;
                        j++;
                        addSalary.GrossSalary = Common.ConvertToDouble(dataRowPair[j]);
                        // BasicSalary is set equal to the gross salary, since the row carries only
                        // the gross figure.
                        addSalary.BasicSalary = addSalary.GrossSalary;
                        j++;
                        addSalary.Filler8 = dataRowPair[j];
                        j++;
                        addSalary.SalaryCountSection16 = Common.ConvertToInt(dataRowPair[j]);
                        // The section 16 and Chapter VI-A lists are created only when their counts
                        // are above zero. With a zero count they stay unset, so later code must
                        // allow for that.
                        if (addSalary.SalaryCountSection16 > 0)
                        {
                            addSalary.SalarySection16 = new List<eReturnSection16>();
                        }
                        j++;
                        addSalary.TotalDeductionSection16 = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        addSalary.IncomeFromSalary = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        addSalary.OtherIncome = Common.ConvertToDouble(dataRowPair[j]);
                        // Field 17 is split by sign. For example, -50000 is stored as house
                        // property income, while 12000, or 0, goes to income from other sources.
                        if (addSalary.OtherIncome < 0)
                        {
                            addSalary.IncomeFromHouseProperty = addSalary.OtherIncome;
                        }
                        else
                        {
                            addSalary.IncomeFormOtherSources = addSalary.OtherIncome;
                        }
                        j++;
                        addSalary.GrossTotalIncome = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        addSalary.LastGrossTotalIncome = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        addSalary.SalaryCountVIA = Common.ConvertToInt(dataRowPair[j]);
                        if (addSalary.SalaryCountVIA > 0)
                        {
                            addSalary.SalarySectionVIA = new List<eReturnChapterVIA>();
                        }
                        j++;
                        addSalary.TotalDeductionVIA = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        addSalary.TotalTaxableIncome = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        addSalary.TaxOnTotalIncome = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        addSalary.Surcharge = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        addSalary.EducationCess = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        addSalary.ReliefUnderSection89 = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        addSalary.NetTaxPayable = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        addSalary.TotalTDS = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        addSalary.TaxPayable = Common.ConvertToDouble(dataRowPair[j]);
                        j++;
                        addSalary.Remarks1 = dataRowPair[j];
                        j++;
                        addSalary.Remarks2 = dataRowPair[j];
                        j++;
                        addSalary.Remarks3 = dataRowPair[j];
                        j++;
                        // As with challans, i moves to the next row and is passed by reference, so
                        // the helper can read the section 16 and Chapter VI-A rows under this
                        // employee. The loop carries on after wherever it stops.
                        i = i + 1;
                        GetSection16SectionVIA(ref i,ref addSalary, objectList);
                        // The helper gets addSalary by reference as well, and the null check here
                        // treats a null result as a failure for this employee.
                        if (addSalary != null)
                        {
                            addSalary.BranchID = SessionHelper.Current.SelectedBranchID;
                            // Derived totals: for example, a gross salary of 300000 minus a
                            // section 16 deduction of 20000 gives salary income of 280000. Tax of
                            // 50000, surcharge of 0 and cess of 1500 give total IT payable of
                            // 51500.
                            addSalary.IncomeFromSalaries = addSalary.GrossSalary - addSalary.DeductionUnderSection16;
                            addSalary.TotalITPayable = addSalary.TaxOnTotalIncome + addSalary.Surcharge + addSalary.EducationCess;
                            batchHeader.SalaryDetails.Add(addSalary);
                        }
                        else
                        {
                            isError = true;
                            break;
                        }
                        break;
                    default:
                        // Any record type other than FH, BH, CD or SD stops the import at this
                        // row.
                        isError = true;
                        break;
                }

            }
            if (isError)
            {
                // Whatever was built so far is discarded, so a caller never gets a partly read
                // batch.
                batchHeader = null;
                if (InValidBanksList != null && InValidBanksList.Count > 0)
                {
                    // Field 15 is where a bank challan's current BSR code sits in the CD layout,
                    // so the alert quotes the code that failed the lookup.
                    BasePage.ShowAlertMessage("BSR Code- " + dataRowPair[15] + ", not found in Remitting Bank Details");
                }
                else
                {
                    // The shown row number is i plus one, which makes it 1-based. After a CD or SD
                    // row, i has already been moved forward by the child-row helper.
                    BasePage.ShowAlertMessage("Invalid RecordType found in rownumber: " + (i + 1));
                }
                break;
            }
        }
        // Null means no BH row was read or an error happened. Otherwise it is the last batch read,
        // with its challans and any salary details attached.
        return batchHeader;
    }
}
