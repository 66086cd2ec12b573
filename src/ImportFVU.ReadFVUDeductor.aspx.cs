/*
 * Turns the lines of an FVU e-return text file into a batch header object, and routes a whole
 * import to one of two import methods. ReadFVUDeductor walks every non-blank line, splits it on
 * '^', and fills an eReturnFileHeader from an FH record or an eReturnBatchHeader from a BH record.
 * Each record's fields are read in a fixed order through one shared position counter,
 * numberOfAttributes, which is set back to zero after each record. A flag set from the field count
 * of FH or BH lines switches the BH parse between a shorter and a longer layout. Import picks
 * ImportFileForObc or ImportFileForOthers from a licence feature flag.
 */
using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Web.UI.WebControls;
using Ionic.Zip;
using System.Web.UI;

public partial class ImportExport_ImportFVU : BasePage
{
    #region FVU EReturn File

    /// <summary>
    /// Returns the batch header built from the last BH line in objectList, or null if no line has
    /// record type BH. Deductor types are loaded once before the loop, and each BH line's deductor
    /// category code is turned into a DeductorTypeID and a StatusID from that list.
    /// </summary>
    private eReturnBatchHeader ReadFVUDeductor(string[] objectList)
    {
        // Starts false and is not assigned again in this method, so the responsible person's
        // mobile number comes from the field after the total challan amount, not from position 42.
        bool mobileVersion = false;
        // Once a short FH or BH line sets this, it stays true for every later line, because
        // nothing in the loop sets it back to false.
        bool isCsiValid = false;

        eReturnFileHeader fileHeader = null;
        eReturnBatchHeader batchHeader = null;

        // Shared read cursor into Detail. Both record parsers start at zero and return it to zero
        // when done, so each line is read from its own first field.
        int numberOfAttributes = 0;
        string[] Detail = null;

        // Both lists are fetched once per call, not per line. deductorTypes is searched by
        // category code in the BH parse.
        List<DeductorType> deductorTypes = new DeductorFacade().GetDeductorType(); ;
        List<TaxSections> taxSections = new TaxSectionFacade().GetTaxSections();

        for (int totalRow = 0; totalRow < objectList.Length; totalRow++)
        {
            // Blank or whitespace-only lines are skipped. Every other line needs at least two
            // '^'-separated fields, because position 1 is read as the record type.
            if (objectList[totalRow].Trim().Length > 0)
            {
                #region Assigning the value to Object

                // String.Split keeps empty entries between consecutive separators, so a blank
                // field still takes its slot and later positions stay fixed.
                Detail = objectList[totalRow].Split('^');

                #region Check CSI version

                // A short layout sets the flag: an FH line with 16 or fewer fields, or a BH line
                // with fewer than 69. For example, a BH line of 62 fields sets it and one of 70
                // does not.
                if (Detail[1] == "FH" && Detail.Length <= 16)
                {
                    isCsiValid = true;

                }
                else if (Detail[1] == "BH" && Detail.Length < 69)
                {
                    isCsiValid = true;
                }
                #endregion

                // Only FH and BH records are parsed; any other record type falls through the
                // switch with no effect.
                switch (Detail[1])
                {
                    case "FH":

                        #region FileHeader

                        fileHeader = new eReturnFileHeader();

                        // FH fields are read from positions 0 through 16. Position 1 holds the
                        // record type and is passed over by the double increment below.
                        fileHeader.FileNumber = Common.ConvertToInt(Detail[numberOfAttributes]);
                        numberOfAttributes++;
                        numberOfAttributes++;
                        fileHeader.Filetype = Detail[numberOfAttributes];
                        numberOfAttributes++;
                        fileHeader.FileCreatedDate = Detail[numberOfAttributes];
                        numberOfAttributes++;
                        fileHeader.UploadType = Detail[numberOfAttributes];
                        numberOfAttributes++;
                        fileHeader.FileNumber = Common.ConvertToInt(Detail[numberOfAttributes]);
                        numberOfAttributes++;
                        fileHeader.UploaderType = Detail[numberOfAttributes];
                        numberOfAttributes++;
                        fileHeader.TAN = Detail[numberOfAttributes];
                        numberOfAttributes++;
                        fileHeader.BatchCount = Common.ConvertToInt(Detail[numberOfAttributes]);
                        numberOfAttributes++;
                        fileHeader.NameOfTDSPreparationTool = Detail[numberOfAttributes];
                        numberOfAttributes++;
                        fileHeader.RecordHash = Detail[numberOfAttributes];
                        numberOfAttributes++;
                        fileHeader.FUVVersion = Detail[numberOfAttributes];
                        numberOfAttributes++;
                        fileHeader.FileHash = Detail[numberOfAttributes];
                        numberOfAttributes++;
                        fileHeader.SamVersion = Detail[numberOfAttributes];
                        numberOfAttributes++;
                        fileHeader.SamHash = Detail[numberOfAttributes];
                        numberOfAttributes++;
                        fileHeader.ScmVersion = Detail[numberOfAttributes];
                        numberOfAttributes++;
                        fileHeader.ScmHash = Detail[numberOfAttributes];
                        numberOfAttributes++;


                        // Puts the cursor back at position 0 so that the next record, such as a
                        // following BH line, reads from its first field.
                        numberOfAttributes = 0;

                        #endregion


                        break;
                    case "BH":
                        #region Batch Header FVU
                        batchHeader = new eReturnBatchHeader();

                        batchHeader.LinkedChallans = new List<eReturnChallan>();

                        // The salary detail list is created only when the page's selected form and
                        // quarter, held in _formType and _quarter, are Form 24Q and Q4. The form
                        // number read from this line plays no part.
                        if (_formType == Jalsano.Framework.FormType.Form24Q && _quarter == Jalsano.Framework.Quarter.Q4)
                        {
                            batchHeader.SalaryDetails = new List<eReturnSalaryDetail>();
                        }

                        batchHeader.BatchNumber = Common.ConvertToInt(Detail[numberOfAttributes]);

                        // The second increment skips position 1, the BH record type, so the next
                        // read is position 2.
                        numberOfAttributes++;
                        numberOfAttributes++;

                        batchHeader.BatchNumber = Common.ConvertToInt(Detail[numberOfAttributes]);
                        numberOfAttributes++;

                        batchHeader.ChallanCount = Common.ConvertToInt(Detail[numberOfAttributes]);

                        numberOfAttributes++;

                        // Any value other than 24Q, 26Q or 27Q, an empty field included, maps to
                        // Form27EQ.
                        batchHeader.FormNumber = Detail[numberOfAttributes] == "24Q" ? Jalsano.Framework.FormType.Form24Q : Detail[numberOfAttributes] == "26Q" ? Jalsano.Framework.FormType.Form26Q :
                                                                                     Detail[numberOfAttributes] == "27Q" ? Jalsano.Framework.FormType.Form27Q : FormType.Form27EQ;
                        numberOfAttributes++;

                        batchHeader.TransactionType = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.BatchUpdationIndicator = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.OriginalRRRNo = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.PreviousRRRNo = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.RRRNo = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.RRRDate = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.LastTAN = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.TAN = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.Filler1 = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.PAN = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        // Only the first four characters are used, so 201920 becomes 2019. The
                        // field needs at least four characters for Substring to succeed.
                        batchHeader.AssesmentYear = Common.ConvertToInt(Detail[numberOfAttributes].Substring(0, 4));
                        numberOfAttributes++;

                        batchHeader.FinancialYear = Common.ConvertToInt(Detail[numberOfAttributes].Substring(0, 4));
                        numberOfAttributes++;

                        // Q1 to Q3 map directly and any other text falls back to Q4. Quarter is
                        // given the same value as Period.
                        batchHeader.Period = Detail[numberOfAttributes] == "Q1" ? Jalsano.Framework.Quarter.Q1 : Detail[numberOfAttributes] == "Q2" ? Jalsano.Framework.Quarter.Q2 : Detail[numberOfAttributes] == "Q3" ? Jalsano.Framework.Quarter.Q3 : Jalsano.Framework.Quarter.Q4;
                        batchHeader.Quarter = batchHeader.Period;
                        numberOfAttributes++;


                        batchHeader.DeductorName = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.DeductorBranch = Detail[numberOfAttributes];
                        // BranchID comes from the current session's selected branch, not from the
                        // file.
                        batchHeader.BranchID = SessionHelper.Current.SelectedBranchID;
                        numberOfAttributes++;

                        batchHeader.Address1 = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.Address2 = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.Address3 = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.Address4 = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.Address5 = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.StateID = Common.ConvertToInt(Detail[numberOfAttributes]);
                        numberOfAttributes++;

                        batchHeader.PinCode = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.EmailAddress = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        // The STD code and phone number are trimmed; the other text fields are
                        // stored as read.
                        batchHeader.STDCode = Detail[numberOfAttributes].Trim();
                        numberOfAttributes++;

                        batchHeader.PhoneNumber = Detail[numberOfAttributes].Trim();
                        numberOfAttributes++;

                        // Only Y or y counts as an address change; any other text, blank included,
                        // gives false.
                        batchHeader.AddressChange = Detail[numberOfAttributes].ToUpper() == "Y" ? true : false;
                        numberOfAttributes++;

                        batchHeader.DeductorType = Detail[numberOfAttributes];

                        // Under the short layout, category codes C and O are mapped to G and K
                        // before the lookup.
                        if (isCsiValid)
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


                        int index = -1;

                        index = deductorTypes.FindIndex(item => item.CategoryCode == batchHeader.DeductorType);

                        // A code not found among the loaded deductor types is replaced by K and
                        // looked up again. The list must contain K, since index is used directly
                        // below to read the ID.
                        if (index == -1)
                        {
                            batchHeader.DeductorType = "K";
                            index = deductorTypes.FindIndex(item => item.CategoryCode == batchHeader.DeductorType);
                        }
                        batchHeader.DeductorTypeID = deductorTypes[index].DeductorTypeID;

                        // StatusID is 1 for a government deductor type and 2 otherwise.
                        if (deductorTypes[index].IsGovernment)
                        {
                            batchHeader.StatusID = 1;
                        }
                        else
                        {
                            batchHeader.StatusID = 2;
                        }

                        // The increment comes after the deductor type lookup, so the responsible
                        // person's details start at position 32.
                        numberOfAttributes++;


                        batchHeader.ResponsiblePersons = new ResponsiblePerson();

                        batchHeader.ResponsiblePersons.PersonName = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.ResponsiblePersons.Designation = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.ResponsiblePersons.Address1 = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.ResponsiblePersons.Address2 = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.ResponsiblePersons.Address3 = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.ResponsiblePersons.Address4 = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.ResponsiblePersons.Address5 = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.ResponsiblePersons.StateID = Common.ConvertToInt(Detail[numberOfAttributes]);
                        numberOfAttributes++;

                        batchHeader.ResponsiblePersons.PinCode = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.ResponsiblePersons.EmailAddress = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        // Position 42 is consumed in every case. It becomes remarks when the
                        // page's hidden financial year is 2009, becomes the mobile number only
                        // when mobileVersion is true, and is otherwise passed over.
                        if (Common.ConvertToInt(hdnFinYear.Value) == 2009)
                        {
                            batchHeader.remarks = Detail[numberOfAttributes];
                        }
                        else if (mobileVersion)
                        {
                            batchHeader.ResponsiblePersons.MobileNumber = Detail[numberOfAttributes];
                        }
                        numberOfAttributes++;

                        batchHeader.ResponsiblePersons.STDCode = Detail[numberOfAttributes].Trim();
                        numberOfAttributes++;

                        batchHeader.ResponsiblePersons.PhoneNumber = Detail[numberOfAttributes].Trim();
                        numberOfAttributes++;

                        batchHeader.ResponsiblePersons.AddressChange = Detail[numberOfAttributes].ToUpper() == "Y" ? true : false;
                        numberOfAttributes++;

                        batchHeader.TotalChallanAmount = Common.ConvertToLong(Detail[numberOfAttributes]);
                        numberOfAttributes++;

                        // With mobileVersion false, position 47 supplies both the responsible
                        // person's mobile number and TDSCircle.
                        if (!mobileVersion)
                        {
                            batchHeader.ResponsiblePersons.MobileNumber = Detail[numberOfAttributes];
                        }
                        batchHeader.TDSCircle = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.SalaryCount = Common.ConvertToInt(Detail[numberOfAttributes]);
                        numberOfAttributes++;

                        batchHeader.TotalSalaryAmount = Common.ConvertToDouble(Detail[numberOfAttributes]);
                        numberOfAttributes++;

                        // Same test as AddressChange: only Y or y gives true.
                        batchHeader.IsAOApproved = Detail[numberOfAttributes].ToUpper() == "Y" ? true : false;
                        numberOfAttributes++;

                        batchHeader.AOApprovalNumber = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.LastDeductorType = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.GovtAddStateID = Common.ConvertToInt(Detail[numberOfAttributes]);
                        numberOfAttributes++;

                        batchHeader.GovtAddPAOCode = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.GovtAddDDOCode = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.GovtAddMinistry = Common.ConvertToInt(Detail[numberOfAttributes]);
                        numberOfAttributes++;

                        batchHeader.GovtAddOtherName = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.Filler2 = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.GovtAddPAORegnNo = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.GovtAddDDORegnNo = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        batchHeader.RecordHash = Detail[numberOfAttributes];
                        numberOfAttributes++;

                        // Only the long layout carries these seven fields at positions 62 to 68:
                        // alternate contacts for the deductor and for the responsible person, then
                        // the AIN. The short layout ends with the record hash at position 61.
                        if (!isCsiValid)
                        {
                            batchHeader.AlternateSTDCode = Detail[numberOfAttributes];
                            numberOfAttributes++;

                            batchHeader.AlternatePhoneNumber = Detail[numberOfAttributes];
                            numberOfAttributes++;

                            batchHeader.AlternateEmailAddress = Detail[numberOfAttributes];
                            numberOfAttributes++;

                            batchHeader.ResponsiblePersons.AlternateSTDCode = Detail[numberOfAttributes];
                            numberOfAttributes++;

                            batchHeader.ResponsiblePersons.AlternatePhoneNumber = Detail[numberOfAttributes];
                            numberOfAttributes++;

                            batchHeader.ResponsiblePersons.AlternateEmailAddress = Detail[numberOfAttributes];
                            numberOfAttributes++;


                            batchHeader.GovtAddAIN = Detail[numberOfAttributes];
                            numberOfAttributes++;
                        }


                        // GSTIN is read only when the line has exactly 70 fields. In the long
                        // layout the cursor is then at 69, the last field.
                        if (Detail.Length == 70 && numberOfAttributes < Detail.Length)
                        {
                            batchHeader.GSTIN = Detail[numberOfAttributes];
                            numberOfAttributes++;
                        }

                        // ReturnType is set to 1 for every parsed batch.
                        batchHeader.ReturnType = 1;
                        // Resets the field position, as after the "FH" parse.
                        numberOfAttributes = 0;

                        #endregion
                        // batchHeader is replaced by each BH line, so with several BH lines the
                        // method returns the last one.
                        break;

                }


                #endregion

            }
        }
        return batchHeader;
    }

    


    #endregion

    /// <summary>
    /// Chooses the import method from the licence. When the EnableTCS access control is on for the
    /// session's financial year, the rows go to ImportFileForObc; otherwise they go to
    /// ImportFileForOthers. Passing by ref lets the chosen method replace the array the caller
    /// holds.
    /// </summary>
    bool Import(string[] partAllRows)
    {
        if (Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.EnableTCS])
            return ImportFileForObc(ref partAllRows);
        else
            return ImportFileForOthers(ref partAllRows);
    }
}
