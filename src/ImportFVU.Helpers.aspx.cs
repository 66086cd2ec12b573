/*
 * Helpers for an FVU import page: they read rows of a caret-delimited file, where column 1 holds
 * the record type, and turn them into deductee, Section 16 and Chapter VIA objects. The deductee
 * and salary parsers share the caller's row index by ref; each moves it forward and leaves it one
 * row before the CD or SD record that ends its block. An unexpected record type makes the deductee
 * parser return null and the salary parser set its detail to null. Other helpers list challan BSR
 * codes missing from a bank list, extract a one-entry zip into a folder, trim the quarter
 * dropdown, warn when correction has begun, and copy lists into DataTables.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Jalsano.Framework;
using System.IO;
using Jalsano.TDS.BusinessObjects;
using System.Collections.Generic;
using Jalsano.TDS.BusinessLayer.Facade;
using System.Linq;
using Jalsano.TDS.BusinessObjects.EReturn;
using System.Data.SqlClient;
using Ionic.Zip;
using System.ComponentModel;
using System.Reflection;

public partial class ImportExport_ImportFVU : BasePage
{
    #region Methods
    private List<eReturnDeductee> GetDeductees(ref int currentRowIndex, string[] objectListRow)
    {
        // The list collects DD rows until a CD or SD row or the end of the array; it becomes null
        // if any other non-blank record type appears, and the rows already parsed are dropped.
        List<eReturnDeductee> deducteeList = new List<eReturnDeductee>();
        eReturnDeductee deductee = null;
        int columnIndex = 0;
        string[] columns = null;
        // Blank rows are skipped, but the index still advances past them at the bottom of the
        // loop.
        while (currentRowIndex < objectListRow.Length)
        {
            if (objectListRow[currentRowIndex].Trim().Length > 0)
            {
                columns = objectListRow[currentRowIndex].Split('^');
                // Column 0 is never read; fields are taken by position, so a DD row needs every
                // column up to Record Hash or the indexing throws.
                if (columns[1].Equals("DD"))
                {
                    deductee = new eReturnDeductee();
                    columnIndex = 0;
                    columnIndex++;//record type
                    columnIndex++; //Batch No.
                    deductee.BatchNumber = Common.ConvertToInt(columns[columnIndex]);
                    columnIndex++; //Challan No.
                    deductee.EreturnChallanNo = Common.ConvertToInt(columns[columnIndex]);
                    columnIndex++; //Deduction Serial No
                    deductee.DeductionSerialNo = Common.ConvertToInt(columns[columnIndex]);
                    // EReturnID and DeductionSerialNo are both read from the same column.
                    deductee.EReturnID = Common.ConvertToInt(columns[columnIndex]);
                    columnIndex++; //Mode
                    deductee.Mode = columns[columnIndex];
                    columnIndex++; //Deductee Serial No
                    deductee.DeducteeSerialNo = Common.ConvertToInt(columns[columnIndex]);
                    columnIndex++; //Deductee Code
                    // The conditional yields the column text in both branches, so the code is the
                    // raw column value.
                    deductee.DeducteeCode = (columns[columnIndex] == "" ? "" : columns[columnIndex]);
                    columnIndex++; //Last Deductee PAN
                    deductee.LastDeducteePAN = columns[columnIndex];
                    columnIndex++; //Deductee PAN
                    deductee.DeducteePAN = columns[columnIndex];
                    columnIndex++; //Last Deductee PAN Reference
                    deductee.LastDeducteePANReference = columns[columnIndex];
                    columnIndex++; //Deductee PAN Reference
                    deductee.DeducteePANReference = columns[columnIndex];
                    columnIndex++; //Deductee Name
                    deductee.DeducteeName = columns[columnIndex];
                    columnIndex++; //Income Tax
                    deductee.IncomeTax = Common.ConvertToDouble(columns[columnIndex]);
                    columnIndex++; //Surcharge
                    deductee.Surcharge = Common.ConvertToDouble(columns[columnIndex]);
                    columnIndex++; //Education Cess
                    deductee.EducationCess = Common.ConvertToDouble(columns[columnIndex]);
                    columnIndex++; //Total Deducted
                    deductee.TaxDeducted = Common.ConvertToDouble(columns[columnIndex]);
                    columnIndex++; //Last Total Deducted
                    deductee.LastTaxDeducted = Common.ConvertToDouble(columns[columnIndex]);
                    columnIndex++; //Total tax deducted
                    deductee.TotalTaxDeposited = Common.ConvertToDouble(columns[columnIndex]);
                    columnIndex++; //Last Total tax deposited
                    deductee.LastTotalTaxDeposited = Common.ConvertToDouble(columns[columnIndex]);
                    columnIndex++; //Total Value of purchase
                    deductee.TotalValueofPurchase = Common.ConvertToDouble(columns[columnIndex]);
                    columnIndex++; //amount paid
                    deductee.PaymentMade = Common.ConvertToDouble(columns[columnIndex]);

                    columnIndex++; //Payment/credit Date
                    // Dates are ddMMyyyy text: characters 0–1 are the day, 2–3 the month and 4–7
                    // the year. An empty column gives Common.DefaultDate.
                    deductee.PaymentDate = columns[columnIndex] != "" ? new DateTime(Common.ConvertToInt(columns[columnIndex].Substring(4, 4)), Common.ConvertToInt(columns[columnIndex].Substring(2, 2)), Common.ConvertToInt(columns[columnIndex].Substring(0, 2))) : Common.DefaultDate;

                    columnIndex++; //Tax Deducted Date
                    // Only this date is trimmed before the empty check, so a column holding only
                    // spaces becomes DefaultDate here.
                    deductee.TaxDeductedDate = columns[columnIndex].Trim() != "" ? new DateTime(Common.ConvertToInt(columns[columnIndex].Substring(4, 4)), Common.ConvertToInt(columns[columnIndex].Substring(2, 2)), Common.ConvertToInt(columns[columnIndex].Substring(0, 2))) : Common.DefaultDate;
                    columnIndex++; //Date of Deposit
                    deductee.DateOfDeposit = columns[columnIndex] != "" ? new DateTime(Common.ConvertToInt(columns[columnIndex].Substring(4, 4)), Common.ConvertToInt(columns[columnIndex].Substring(2, 2)), Common.ConvertToInt(columns[columnIndex].Substring(0, 2))) : Common.DefaultDate;
                    columnIndex++; //Tax Deducted Rate
                    deductee.TaxDeductedRate = Common.ConvertToDouble(columns[columnIndex]);
                    columnIndex++; //Grossing Up Indicator
                    deductee.GrossingUpIndicator = (columns[columnIndex] == "" ? "" : columns[columnIndex]);
                    // Only an exact upper-case "Y" sets GrossingUp; any other value, including "y"
                    // or empty, gives false.
                    deductee.GrossingUp = (deductee.GrossingUpIndicator == "Y" ? true : false);

                    columnIndex++; //Entry Mode
                    deductee.EntryMode = columns[columnIndex];
                    // BookEntry follows the same rule, and every imported deductee is marked as an
                    // Online entry whatever the file holds.
                    deductee.BookEntry = (deductee.EntryMode == "Y" ? true : false);
                    deductee.EntryType = (int)EntryType.Online;

                    columnIndex++; //Deductee Certificate
                    deductee.TaxDeductionCertificate = columns[columnIndex];
                    columnIndex++; //Remarks 1
                    deductee.Remarks1 = columns[columnIndex];

                    // Maps the Remarks 1 letter to a NonDeductionReason value. Any letter not
                    // listed, and an empty column, gives 0.
                    switch (deductee.Remarks1)
                    {
                        case "A":
                            deductee.NonDeductionReason = (int)NonDeductionReason.Nil;
                            break;
                        case "B":
                            deductee.NonDeductionReason = (int)NonDeductionReason.FromLowerRate;
                            break;
                        case "C":
                            deductee.NonDeductionReason = (int)NonDeductionReason.OwnUpperRate;
                            break;
                        case "T":
                            deductee.NonDeductionReason = (int)NonDeductionReason.ThresholdLimitNotReached;
                            break;
                        case "Y":
                            deductee.NonDeductionReason = (int)NonDeductionReason.SupplierNotResidentInIndia;
                            break;
                        case "S":
                            deductee.NonDeductionReason = (int)NonDeductionReason.ReasonforNIL;
                            break;
                        case "Z":
                            deductee.NonDeductionReason = (int)NonDeductionReason.OtherRemarks;
                            break;
                        case "R":
                            deductee.NonDeductionReason = (int)NonDeductionReason.RemarkNotApplicable;
                            break;
                        default:
                            deductee.NonDeductionReason = 0;
                            break;
                    }

                    // The column after Remarks 1 is stored as Remarks3, so no value is kept under
                    // a Remarks 2 name.
                    columnIndex++; //Remarks 3
                    deductee.Remarks3 = columns[columnIndex];
                    columnIndex++; //Remarks 4
                    deductee.Remarks4 = columns[columnIndex];
                    columnIndex++; //Record Hash
                    deductee.RecordHash = columns[columnIndex];

                    deductee.IsTaxInfoEditable = true;
                    // Branch, form type and quarter come from the session and the page, not from
                    // the file, so each deductee is tied to the current selection.
                    deductee.BranchId = SessionHelper.Current.SelectedBranchID;
                    deductee.FormType = _formType;
                    deductee.Quarter = _quarter;

                    deducteeList.Add(deductee);
                }
                else
                {
                    // A CD or SD record ends the deductee block. The case-insensitive test differs
                    // from the exact "DD" match above, so "dd" falls to the null branch.
                    if (columns[1].ToUpper() == "CD" || columns[1].ToUpper() == "SD")
                    {
                        // Stepping back one and breaking skips the increment at the loop's end, so
                        // the index is left just before the CD or SD row.
                        currentRowIndex = currentRowIndex - 1;
                        break;
                    }
                    else
                    {
                        deducteeList = null;
                        break;
                    }
                }
            }
            currentRowIndex = currentRowIndex + 1;
        }
        // Reaching the end of the array returns the list with currentRowIndex equal to the array
        // length.
        return deducteeList;
    }

    /// <summary>
    /// Reads S16 and C6A rows into salaryDetail until an SD row or the end of the array, then sets
    /// both lists and their totals. Because salaryDetail is passed by ref, a row of any other type
    /// sets the caller's variable to null.
    /// </summary>
    private void GetSection16SectionVIA(ref int currentRowIndex, ref eReturnSalaryDetail salaryDetail, string[] objectListRow)
    {
        List<eReturnSection16> salary16List = new List<eReturnSection16>();
        List<eReturnChapterVIA> chapterVIAList = new List<eReturnChapterVIA>();

        // The section lookup is fetched once per call and used for every S16 row in the block.
        List<SalarySections> salarySectionsList = new SalaryDetailsFacade().GetSalarySections();

        int columnIndex = 0;
        string[] columns = null;
        while (currentRowIndex < objectListRow.Length)
        {
            if (objectListRow[currentRowIndex].Trim().Length > 0)
            {
                columns = objectListRow[currentRowIndex].Split('^');
                // SD is accepted here only so the loop can stop on it; S16 and C6A rows may come
                // in any order.
                if ((columns[1] == "S16") || (columns[1] == "C6A") || (columns[1] == "SD"))
                {
                    if (columns[1].Equals("S16"))
                    {
                        columnIndex = 0;
                        eReturnSection16 salary16 = new eReturnSection16();
                        columnIndex++; //Record Type
                        salary16.RecordType = columns[columnIndex];
                        columnIndex++; //Batch No.
                        salary16.BatchNumber = Common.ConvertToInt(columns[columnIndex]);
                        columnIndex++; //Deduction Serial No.
                        salary16.SalaryDetailNo = Common.ConvertToInt(columns[columnIndex]);
                        columnIndex++; //Section16 No.
                        salary16.Salary16Number = Common.ConvertToInt(columns[columnIndex]);
                        columnIndex++; //Section16Section Name
                        salary16.Section16SectionName = columns[columnIndex];
                        columnIndex++; //Deduction Amount
                        salary16.DeductionAmount = Common.ConvertToDouble(columns[columnIndex]);
                        columnIndex++; //Record Hash
                        salary16.RecordHash = columns[columnIndex];

                        // The section name must match a SalarySections entry, ignoring case and
                        // surrounding spaces.
                        salary16.Section16SectionID = salarySectionsList[salarySectionsList.FindIndex(item => item.SectionName.Trim().ToUpper() == salary16.Section16SectionName.Trim().ToUpper())].SectionID;

                        salary16List.Add(salary16);
                    }
                    if (columns[1].Equals("C6A"))
                    {
                        columnIndex = 0;
                        eReturnChapterVIA c6A = new eReturnChapterVIA();
                        columnIndex++; //Record Type
                        c6A.RecordType = columns[columnIndex];
                        columnIndex++; //Batch No.
                        c6A.BatchNumber = Common.ConvertToInt(columns[columnIndex]);
                        columnIndex++; //Deduction Serial No.
                        c6A.SalaryDetailNo = Common.ConvertToInt(columns[columnIndex]);
                        columnIndex++; //ChapterVIA No.
                        c6A.SalaryVIANumber = Common.ConvertToInt(columns[columnIndex]);
                        columnIndex++; //ChapterVIASection Name
                        c6A.SectionVIASectionName = columns[columnIndex];
                        // Only the exact text "80CCE" gives ID 3 and "80CCF" gives 15; every other
                        // section name, including empty, gets 10.
                        if (c6A.SectionVIASectionName == "80CCE")
                            c6A.ChapterVIaSectionID = 3;
                        else if (c6A.SectionVIASectionName == "80CCF")
                            c6A.ChapterVIaSectionID = 15;
                        else
                            c6A.ChapterVIaSectionID = 10;
                        columnIndex++; //Deduction Amount
                        c6A.DeductionAmount = Common.ConvertToDouble(columns[columnIndex]);
                        columnIndex++; //Record Hash
                        c6A.RecordHash = columns[columnIndex];

                        chapterVIAList.Add(c6A);
                    }

                    if (columns[1].Equals("SD"))
                    {
                        // As in GetDeductees, the index is left one row before the SD record, and
                        // the totals below are still set.
                        currentRowIndex = currentRowIndex - 1;
                        break;
                    }
                }
                else
                {
                    salaryDetail = null;
                    // Returning here skips the list and total assignments, so the caller receives
                    // null rather than a partly filled detail.
                    return;
                }
            }
            currentRowIndex = currentRowIndex + 1;
        }
        salaryDetail.SalarySection16 = salary16List;
        // The totals are sums of the parsed rows. An empty block gives empty lists and totals of
        // 0. For example, S16 amounts 2500 and 40000 give DeductionUnderSection16 = 42500.
        salaryDetail.DeductionUnderSection16 = salary16List.Sum(item => item.DeductionAmount);

        salaryDetail.SalarySectionVIA = chapterVIAList;
        salaryDetail.TotalDedUnderChapter6A = chapterVIAList.Sum(item => item.DeductionAmount);
    }

    /// <summary>
    /// Looks up the acknowledgements for the selected form and branch, then the one for the
    /// selected quarter. If it is uploaded, the method only shows an alert; it returns nothing and
    /// throws nothing.
    /// </summary>
    private void IsCorrectionStarted()
    {
        List<Acknowledgement> ackDetails = new AcknowledgementFacade().GetAcknowledgementDetails(Common.ConvertToInt(ddlForm.SelectedValue), SessionHelper.Current.SelectedBranchID);
        if (ackDetails.Count > 0)
        {
            // When several acknowledgements share the quarter, FindIndex takes the first.
            int index = ackDetails.FindIndex(item => item.QuarterID == Common.ConvertToInt(ddlQuarter.SelectedValue));
            if (index >= 0)
            {
                if (ackDetails[index].IsUploaded)
                {
                    ShowAlertMessage("Correction is started;so you cannot upload fvu file");
                }
            }
        }
    }

    private void LoadQuarter()
    {
        // Quarters are trimmed only when the session's financial year, read as a number, is at
        // least the current calendar year; earlier years keep every quarter.
        if (Common.ConvertToInt(SessionHelper.Current.FinYear) >= DateTime.Now.Year)
        {
            int currentQuarter;
            int currentMonth = DateTime.Now.Month;

            // Quarters follow an April start: April–June is Q1, July–September Q2,
            // October–December Q3, and January–March Q4.
            if ((currentMonth >= 4) && (currentMonth <= 6))
                currentQuarter = (int)Quarter.Q1;
            else if ((currentMonth >= 7) && (currentMonth <= 9))
                currentQuarter = (int)Quarter.Q2;
            else if ((currentMonth >= 10) && (currentMonth <= 12))
                currentQuarter = (int)Quarter.Q3;
            else
                currentQuarter = (int)Quarter.Q4;
            List<int> quarterLst = new List<int>();

            quarterLst.Add((int)Quarter.Q1);
            quarterLst.Add((int)Quarter.Q2);
            quarterLst.Add((int)Quarter.Q3);
            quarterLst.Add((int)Quarter.Q4);

            // Quarters are compared by their enum integer values, and every dropdown item whose
            // value is greater than the current quarter's is removed.
            var result = quarterLst.Where(item => item > currentQuarter);
            foreach (int item in result)
            {
                // Items are found by their value string, so this relies on the dropdown values
                // being the enum integers as text.
                ddlQuarter.Items.Remove(ddlQuarter.Items.FindByValue(item.ToString()));
            }
        }
    }

    #endregion

    #region InvalidBank Code


    /// <summary>
    ///Get the list of BSR codes from the challan records of the FVU file
    ///that are not found in the given bank list.
    /// </summary>     
    private List<string> GetInvalidBanks(string[] objectList,int rowIndex,List<Bank> bankList)
    {
        // rowIndex is passed by value, so scanning from it to the end does not move the caller's
        // index.
        List<string> bsrCodeList = new List<string>();
       
        string[] rowRecord;
        int result=-1;
        for (; rowIndex < objectList.Length; rowIndex++)
        {
            string bsrCode = "";
            if (objectList[rowIndex].Trim().Length > 0)
            {
                rowRecord = objectList[rowIndex].Split('^');
                if (rowRecord[1] == "CD")
                {
                    // In a CD row the BSR code sits at column 15; a shorter row throws here. Empty
                    // codes are skipped.
                    bsrCode = rowRecord[15];
                    if (bsrCode != "")
                    {
                        // The match is exact and case-sensitive against BankCode, with no
                        // trimming.
                        result = bankList.FindIndex(item => item.BankCode == bsrCode);
                        if (result == -1)
                        {
                            bsrCodeList.Add(bsrCode);
                        }
                    }
                }
            }
        }
        // A code missing from several challans is reported once; an empty result means every
        // non-empty code was found.
        return bsrCodeList.Distinct().ToList();
    } 

    #endregion

    #region Upload FVU File

    private void CreateFolder(string fielPath)
    {
        if (!Directory.Exists(fielPath))
        {
            // CreateDirectory also creates any missing parent folders.
            Directory.CreateDirectory(fielPath);
        }
    }

    /// <summary>
    /// This function is used to unzip folder to destination path..
    /// </summary>
    /// <param name="zipPathAndFile"> Contain Source Path and Zip File Name.</param>
    /// <param name="outputFolder">Contains Destination Path.</param>
    /// <param name="password">Not in use.</param>
    /// <param name="deleteZipFile">Not in use; the zip file is always deleted.</param>
    /// <param name="fileName">returns unzip file name.</param>
    /// <returns>sucess or exception.</returns>
    public static string UnZipFiles(string zipPathAndFile, string outputFolder
                                   , string password, bool deleteZipFile,out string fileName)
    {
        string err = string.Empty;
        // CheckExtension opens the zip first. If it fails, for example with two entries, a wrong
        // extension or an unreadable file, the method returns an empty string and the zip is
        // neither extracted nor deleted.
        if (CheckExtension(zipPathAndFile, "zip", out fileName))
        {
            try
            {
                using (ZipFile zip = ZipFile.Read(zipPathAndFile))
                {

                    int zipCount = zip.Entries.Count;
                    // Extraction happens only for exactly one entry whose resolved path stays
                    // inside outputFolder; otherwise err stays empty and the zip is still deleted.
                    if (zipCount == 1 && zip.Entries.All(entry => IsInsideFolder(outputFolder, entry.FileName)))
                    {
                        // An existing file with the same name in outputFolder is overwritten
                        // without notice.
                        zip.ExtractAll(outputFolder, ExtractExistingFileAction.OverwriteSilently);
                        err = "sucess";
                    }
                }

            }
            catch (Exception ex)
            {
                // The caller gets the full exception text instead of "sucess", so any other
                // non-empty result means failure.
                err = ex.ToString();
            }
            finally
            {
                // Runs after both success and failure once the extension check has passed, so the
                // uploaded zip is removed either way.
                File.Delete(zipPathAndFile);
            }
        }

        return err;
    }

    private static bool IsInsideFolder(string folder, string entryName)
    {
        // An empty or null folder resolves against the process's current directory.
        string basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
        // The trailing separator stops a sibling folder from matching by prefix: "C:\out" alone
        // would also match "C:\outer\x.fvu", while "C:\out\" does not.
        if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            basePath += Path.DirectorySeparatorChar;
        }
        // GetFullPath collapses ".." segments. With folder "C:\out", an entry "..\x.fvu" resolves
        // to "C:\x.fvu", which does not start with "C:\out\", so the result is false.
        string targetPath = Path.GetFullPath(Path.Combine(basePath, entryName));
        // The comparison ignores case.
        return targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// This function is used to check extension file..
    /// </summary>
    /// <param name="zipPathAndFile"> Contain Source Path and Zip File Name.</param>
    /// <param name="ext">Not in use.</param>
    /// <param name="fileName">returns unzip file name.</param>
    /// <returns>true or false.</returns>
    public static bool CheckExtension(string zipPathAndFile,string ext,out string fileName)
    {
        fileName = string.Empty;
        bool err = false;

        try
        {
            // Any failure to read the archive, such as a missing file or a non-zip file, is caught
            // below, and the method returns false.
            using (ZipFile zip = ZipFile.Read(zipPathAndFile))
            {
                int zipCount = zip.Entries.Count;
                if (zipCount == 1)
                {
                    // A name with no dot splits into one piece, so the whole name is compared with
                    // TDS and FVU.
                    string[] zipFileName=zip.Entries.ElementAt(0).FileName.Split('.');
                    int zipFileNameCount = zipFileName.Length;

                    // fileName is the entry's whole name, so "a.b.fvu" gives "a.b.fvu".
                    fileName = zip.Entries.ElementAt(0).FileName;

                    // Only the text after the last dot counts, ignoring case: "return.FVU" and
                    // "a.b.tds" pass, while "return.txt" fails even though fileName was already
                    // set.
                    if ((zipFileName[zipFileNameCount - 1].ToUpper() == "TDS") ||
                        (zipFileName[zipFileNameCount - 1].ToUpper() == "FVU"))
                    {
                        err = true;
                    }
                }
            }
        }
        catch 
        {
        }

        return err;
    }

    #endregion

    #region ListToDataTable
    /// <summary>
    ///Convert list to datatable 
    /// </summary>
    /// <param name="data">generic list</param>
    /// <returns>datatable</returns>
    public static DataTable GetTableFromList<T>(IList<T> data)
    {
        // Columns come from TypeDescriptor's view of T, in that collection's order, and the same
        // indexes are used to read each item's values, so columns and values stay aligned.
        PropertyDescriptorCollection props =
            TypeDescriptor.GetProperties(typeof(T));
        DataTable table = new DataTable();
        for (int i = 0; i < props.Count; i++)
        {
            PropertyDescriptor prop = props[i];
            // A nullable property such as int? gets a column of its underlying type, int, because
            // DataTable columns cannot be Nullable<T>.
            table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
        }
        // One array is reused for every row; Rows.Add copies its contents into the new row, so
        // later items do not change earlier rows.
        object[] values = new object[props.Count];
        foreach (T item in data)
        {
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = props[i].GetValue(item);
            }
            table.Rows.Add(values);
        }
        // An empty list gives a table with the columns and no rows.
        return table;
    }

    /// <summary>
    /// This function converts any IEnumerable to a DataTable.Shortcut usefull for List collection classes.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="items"></param>
    /// <returns></returns>
    public static DataTable ToNullDataTable<T>(IEnumerable<T> items)
    {
        // Unlike GetTableFromList, the table is named after T, and properties come from reflection
        // over public instance properties rather than TypeDescriptor.
        DataTable tb = new DataTable(typeof(T).Name);

        PropertyInfo[] props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

        foreach (var prop in props)
        {
            Type t = prop.PropertyType;
            if (t.IsGenericType && t.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
            {
                // The nullable unwrapping gives the same column types as GetTableFromList, so int?
                // becomes an int column.
                t = new NullableConverter(t).UnderlyingType;
            }
            tb.Columns.Add(prop.Name, t);
        }

        foreach (var item in items)
        {
            // A fresh array is built for each item, and props gives the column order and the value
            // order alike.
            var values = new object[props.Length];
            for (int i = 0; i < props.Length; i++)
            {
                // Each value is read with a null index argument, so every public instance property
                // is read as a plain property.
                values[i] = props[i].GetValue(item, null);
            }
            tb.Rows.Add(values);
        }
        return tb;
    }
    #endregion
   
}
