/*
 * Imports a caret-delimited TDS return text file for the selected branch, financial year, form and
 * quarter. Page_Load applies a theme, enforces license and role access, and sets _formType and
 * _quarter from the dropdowns. btnUpload_Click and ValidateForValidFile then read those fields. An
 * upload is saved under UserFiles, optionally unzipped, read into rows split on '\n', and checked
 * in order: not encrypted, header matching the selections, BSR codes known. Import runs only after
 * all of these checks pass, and the working file is handed to Common.DeleteUploadedFiles in a
 * finally block whatever the outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Configuration;
using System.IO;
using Ionic.Zip;
using System.Data.SqlClient;
using System.IO.Compression;
using Jalsano;
using Jalsano.TDS.BusinessObjects;
using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer;
using Jalsano.WebLicense;
using Jalsano.TDS.BusinessLayer.Facade;

public partial class ImportExport_ImportFVU : BasePage
{
    /// <summary>
    /// Runs on every request, postbacks included, so the access checks and the _formType and
    /// _quarter values are rebuilt from the posted dropdowns each time.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing setting or "1" selects GreyTheme.css and "2" selects BlueTheme.css; any other
        // value, for example "3", falls through to OrangeTheme.css.
        string theme = (ConfigurationManager.AppSettings["SelectTheme"] == null || ConfigurationManager.AppSettings["SelectTheme"] == "1") ? "GreyTheme.css" :
                (ConfigurationManager.AppSettings["SelectTheme"] == "2") ? "BlueTheme.css" : "OrangeTheme.css";
        Literal lt = new Literal();
        // ResolveUrl turns the "~" path into an application-relative URL, so the stylesheet link
        // still resolves from a nested page.
        lt.Text = "<link href=\"" + this.Page.ResolveUrl("~/App_Themes/Standard/" + theme) + "\"  \r\n            type=\"text/css\" rel=\"stylesheet\" />";
        this.Page.Header.Controls.Add(lt);
        //Check for license access start here
        if (!ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.ImportFVUImportAdmin])
        {
            // Response.Redirect(string) ends the response, so the rest of Page_Load does not run
            // for users without the ImportFVUImportAdmin feature.
            Response.Redirect("~/Shared/Home.aspx");
        }
        else if (ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.ImportFVU])
        {
            var role = new UserRoles();
            role = new UserRolesFacade().GetLicences(SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID);

            // When ImportFVU is licensed, the signed-in user must also hold an assigned
            // CustomerSupport feature, or they are sent home.
            if (!role.Features.Any(item => item.FeatureName == Feature.CustomerSupport.ToString() && item.IsAssigned))
            {
                Response.Redirect("~/Shared/Home.aspx");
            }
        }
        // If any one of these payment or challan features is licensed, users who are not super
        // admins must pass the challan-pay count check below.
        if (ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.DedFBTPayment]
            || ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.PayContractorOptions]
            || ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.PayRentOptions]
            || ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.PayCommisionOptions]
            || ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.DedNonSalPayment]
            || ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.DedSalPayment]
            || ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.ChallanPreparation26Q]
            || ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.ChallanPreparation24Q]
            || ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.ExportReportBulkChallan]
            || ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.ExportReportchallan]
            || ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.ChallanPreparation27Q])
        {
            if (!SessionHelper.Current.AuthenticationService.AuthenticatedUser.IsSuperAdmin)
            {
                int chalncount = new ImportFVUFacade().GetNoChallanPay(SessionHelper.Current.SelectedBranchID);
                // Only a count of exactly 1 lets the user through; 0 and 2 are both blocked. The
                // alert and redirect run in the browser, because the script is only registered
                // here.
                if (chalncount != 1)
                {
                    ClientScript.RegisterStartupScript(typeof(System.Web.UI.Page), "alertMessage", "<script type='text/javascript'>alert('Contact Admin to Upload .tds file');window.location.replace('../Shared/Home.aspx');</script>");
                    // Returning here skips the dropdown trimming and the _formType/_quarter setup
                    // for this request.
                    return;
                }
            }
        }
        //Check for license access end here.

        Master.PanelHeader = "Import / Export->.TDS Import";
        //Check for license access start here
        if (!ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Form24Q])
        {
            // Form options the license does not cover are removed by value: "1" is 24Q, "2" is
            // 26Q, "3" is 27Q and "4" is 27EQ, the same codes used in the mappings below.
            ddlForm.Items.Remove(ddlForm.Items.FindByValue("1"));
        }
        if (!ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Form26Q])
        {
            ddlForm.Items.Remove(ddlForm.Items.FindByValue("2"));
        }
        if (!ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Form27Q])
        {
            ddlForm.Items.Remove(ddlForm.Items.FindByValue("3"));
        }
        if (!ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Form27EQ])
        {
            ddlForm.Items.Remove(ddlForm.Items.FindByValue("4"));
        }
        //Check for license access end here.
        Response.Cache.SetMaxAge(new System.TimeSpan(7, 00, 00));
        // ValidateForValidFile compares this value with the first four characters of the file's
        // financial-year field.
        hdnFinYear.Value = SessionHelper.Current.FinYear;
        // Value "1" maps to Form24Q, "2" to Form26Q and "3" to Form27Q; any other value maps to
        // Form27EQ.
        _formType = ddlForm.SelectedValue == "1" ? FormType.Form24Q :
                ddlForm.SelectedValue == "2" ? FormType.Form26Q :
                ddlForm.SelectedValue == "3" ? FormType.Form27Q : FormType.Form27EQ;
        // Quarter values "1" to "3" map to Q1 to Q3, and anything else maps to Q4.
        _quarter = (ddlQuarter.SelectedValue == "1" ? Quarter.Q1 :
                ddlQuarter.SelectedValue == "2" ? Quarter.Q2 :
                ddlQuarter.SelectedValue == "3" ? Quarter.Q3 : Quarter.Q4);

        LoadQuarter();
    }
    protected void timer1_OnTick(object sender, EventArgs e)
    {

    }
    protected void btnUpload_Click(object sender, EventArgs e)
    {

        // A quarter for which a regular or correction return has already been generated cannot be
        // re-imported.
        if (new CommonFacade().IsEReturnGenerated(SessionHelper.Current.SelectedBranchID, Common.ConvertToInt(ddlForm.SelectedValue), Common.ConvertToInt(ddlQuarter.SelectedValue)) == true)
        {
            ShowAlertMessage("Regular / Correction return filed .TDS Import is not allowed.");

            return;
        }
        #region "Copy file to Server path"
        string filename = "";
        string rootFolderPath = Server.MapPath("~");
        int branchid = Convert.ToInt32(SessionHelper.Current.SelectedBranchID);
        int fy = Common.ConvertToInt(SessionHelper.Current.FinYear);
        // Builds the folder name from the year and the last two digits of the next year; for
        // example, a FinYear of 1234 gives "1234-35".
        string fyear = Common.ConvertToString(fy) + "-" + (fy + 1).ToString().Substring(2);

        // The path UserFiles\year\branch\ImportFVU\Q<n> is built one level at a time, and
        // CreateFolder is called after each step.
        BranchFolder = rootFolderPath + "\\UserFiles";
        CreateFolder(BranchFolder);

        BranchFolder = BranchFolder + "\\" + fyear;
        CreateFolder(BranchFolder);

        BranchFolder = BranchFolder + "\\" + branchid;
        CreateFolder(BranchFolder);

        BranchFolder = BranchFolder + "\\ImportFVU";
        CreateFolder(BranchFolder);

        BranchFolder = BranchFolder + "\\" + "Q" + ddlQuarter.SelectedValue;

        CreateFolder(BranchFolder);

        // The raw upload is saved here. This copy is deleted explicitly only when header
        // validation fails.
        filename = (BranchFolder + "\\" + fupFvuFile.FileName);
        if (fupFvuFile.HasFile)
            fupFvuFile.SaveAs(filename);
        #endregion
        if (fupFvuFile.HasFile)
        {
            if (rdbZip.Checked)
            {
                if (Path.GetExtension(fupFvuFile.FileName).Equals(".zip", StringComparison.OrdinalIgnoreCase))
                {
                    string sourceFile = string.Empty;
                    // An empty result means the archive could not be extracted. sourceFile returns
                    // the name of the extracted entry, and that name becomes the file to read.
                    string result = UnZipFiles(BranchFolder + "\\" + fupFvuFile.FileName, BranchFolder + "\\", "", false, out sourceFile);
                    if (result == string.Empty)
                    {
                        ShowAlertMessage("Invalid Zip File");
                        return;
                    }
                    filePath = BranchFolder + "\\" + sourceFile;
                }
                else
                {
                    ShowAlertMessage("Select only Zip File");
                    return;
                }
            }
            else
            {
                // A plain text upload is read straight from the saved copy.
                filePath = BranchFolder + "\\" + fupFvuFile.FileName;
            }
        }
        double k = 0;
        k = fupFvuFile.FileBytes.Length;
        // The limit is counted in bytes: 500,000,000 bytes, shown to the user as 500 MB.
        if (k > 500000000)
        {
            ShowAlertMessage("File is more than 500 MB.\\nCannot be processed.");
            return;
        }
        // A true result means this form and quarter are locked in Bulk Challan.
        if (new ChallanFacade().LockUnlock(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter))
        {
            ShowAlertMessage("Respective Quarter details has locked in Bulk Challan. Cannot Upload");
            return;
        }
        // If the file to read is missing, the method ends without any message.
        if (File.Exists(filePath))
        {
            try
            {
                string[] deductorDetail = null;
                string fileData = string.Empty;
                string invalidBsrCode = string.Empty;
                string reader = string.Empty;
                int readLength = 0;
                using (StreamReader textReader = new StreamReader(filePath))
                {
                    char[] buff = null; //create a buffer
                    // The file is read in chunks of 4,096,000 characters. A fresh buffer is
                    // created for each chunk, so the unfilled tail stays '\0' and is stripped at
                    // the next step. For example, a final read of 1,000 characters leaves
                    // 4,095,000 nulls to remove.
                    while (textReader.Peek() > 0)
                    {
                        buff = new char[4096000];
                        readLength = textReader.Read(buff, 0, buff.Length); //read from stream to buffer
                        string str = new String(buff);
                        str = str.Replace("\0", string.Empty); //removing the unused null characters of the buffer.
                        reader += str; //add to string
                        if (readLength == 0) //if read length is zero, exit the looop
                        {
                            break;
                        }
                    }
                }
                // Removes one trailing '\n' so that Split does not produce an empty last row.
                reader = reader.EndsWith("\n") ? reader.Substring(0, (reader.Length) - 1) : reader;
                string[] defaultFileRows = reader.Split('\n');
                reader = "";
                string[] contents = null;
                // The third row, with '\r' trimmed, holds the encryption marker. A file with fewer
                // than three rows yields "" and passes this check.
                contents = new string[] { defaultFileRows.Length > 2 ? defaultFileRows[2].TrimEnd('\r') : "" };
                if (contents[0] == "<SAMSTART>")
                {
                    ShowAlertMessage("File is encrypted.\\n fuv cannot be imported");
                    return;
                }
                if (defaultFileRows.Length > 2)
                {
                    // Challan rows are those whose second caret field is "CD". The Where is lazy
                    // and is only evaluated by ToArray inside the BSR check.
                    IEnumerable<string> challanrow = defaultFileRows.Where(rows => rows.Split('^')[1] == "CD");
                    // Row 0 (file header) and row 1 (batch header) are the only rows checked
                    // against the page selections.
                    deductorDetail = new string[] { defaultFileRows[0], defaultFileRows[1] };
                    ValidateForValidFile(deductorDetail, out fileData);
                    if (fileData.Trim().Length == 0)
                    {
                        // This check runs only when header validation returned no message.
                        CheckForBSRCode(challanrow.ToArray<string>(), out invalidBsrCode);

                        if (invalidBsrCode.Trim().Length == 0)

                        {
                            if (Import(defaultFileRows))
                            {
                                ShowAlertMessage("Data Imported Successfully.");
                            }
                            else
                            {
                                ShowAlertMessage("Failed during importing");
                            }

                        }
                        else
                        {
                            ShowAlertMessage("BSR Code " + invalidBsrCode + " does not exist");
                        }
                    }
                    else
                    {
                        if (File.Exists(filename))
                        {
                            // A file that fails header validation is removed from the branch
                            // folder.
                            File.Delete(filename);
                        }
                        ShowAlertMessage(fileData);
                    }

                }
                else
                {
                    ShowAlertMessage("Data is not available");
                }
            }
            finally
            {
                // Runs even after an early return or an exception, so the file that was read does
                // not remain on disk.
                Common.DeleteUploadedFiles(new string[] { filePath });

            }
        }
    }

    /// <summary>
    /// Validates the two header rows against the page. The first failing check sets errorMessage,
    /// and an empty errorMessage means the file passed. Field 3 of the file header must be "R", so
    /// only regular files are accepted.
    /// </summary>
    private void ValidateForValidFile(string[] filetoCheck, out string errorMessage)
    {
        errorMessage = string.Empty;
        // The form dropdown value is mapped to the form code expected in field 4 of the batch
        // header; for example, "2" expects "26Q".
        string formType = "";
        if (Common.ConvertToShort(ddlForm.SelectedValue) == 1)
        {
            formType = "24Q";
        }
        else if (Common.ConvertToShort(ddlForm.SelectedValue) == 2)
        {
            formType = "26Q";
        }
        else if (Common.ConvertToShort(ddlForm.SelectedValue) == 3)
        {
            formType = "27Q";
        }
        else if (Common.ConvertToShort(ddlForm.SelectedValue) == 4)
        {
            formType = "27EQ";
        }

        string[] headerRow = filetoCheck[0].Split('^');
        string[] contentRows = filetoCheck[1].Split('^');
        if (headerRow[3].Equals("R"))
        {
            //Retrieving deductor detail from database.
            Deductor dbDeductor = null;
            // The deductor saved for this branch, form and quarter provides the TAN that the file
            // must match.
            dbDeductor = new DeductorFacade().GetDeductorDetail(SessionHelper.Current.SelectedBranchID, (int)_formType, _quarter);
            if (!contentRows[16].Substring(0, 4).Equals(hdnFinYear.Value))
            {
                errorMessage = "Uploaded file Finacial year is not matching;";
            }
            else if (!contentRows[4].Equals(formType))
            {
                errorMessage = "Uploaded file FormType is not matching;";
            }
            else if (!contentRows[17].Equals("Q" + Common.ConvertToShort(ddlQuarter.SelectedValue)))
            {
                errorMessage = "Quarter is not matching;";
            }
            else if (dbDeductor.TAN != null)
            {
                if (!contentRows[12].Equals(dbDeductor.TAN))
                {
                    errorMessage = "TAN is not matching with Deductor TAN of current Branch and Quarter;";
                }
            }
            else if (!contentRows[12].Trim().ToUpper().Equals("TANAPPLIED"))
            {
                bool isTAN = new DeductorFacade().IsTANAlreadyExists(contentRows[12].Trim().ToUpper(), SessionHelper.Current.SelectedBranchID);
                if (isTAN)
                {
                    errorMessage = "Given TAN already exists in other Branch.\\nCannot Import data.";
                }
            }


        }
        else
        {
            errorMessage = "Upload valid regular file";
        }
    }
    /// <summary>
    /// Collects the BSR codes from challan field 15 that are not found among the known banks. Rows
    /// whose book-entry flag in field 36 is "Y" are skipped. Distinct compares the anonymous pairs
    /// by value, so a repeated code and flag pair is checked once. Unknown codes are comma-joined;
    /// for example, two unknown codes give "A,B". An empty result means every code was found.
    /// </summary>
    private void CheckForBSRCode(string[] challanRows, out string bsrCode)
    {
        string stt = "";
        //Retrieving banks detail from database.
        List<Bank> banks = new BankFacade().GetBanksDetail();
        foreach (var item in challanRows.Select(bsr => new { bsrCode = bsr.Split('^')[15].Trim(), bookEntry = bsr.Split('^')[36].Trim() }).Distinct())
        {
            if (item.bookEntry != "Y")
            {
                if (banks.FindIndex(a => a.BankBSRCode == item.bsrCode) == -1)
                {
                    if (stt == "")
                    { stt = item.bsrCode; }
                    else
                    { stt = stt + "," + item.bsrCode; }
                }
            }
        }
        bsrCode = stt;
    }
    /// <summary>
    /// Builds an e-return batch header from the file rows with ReadFVUFile and imports it through
    /// ImportFvu. A null batch header shows no message, and a result message includes the current
    /// time in short-time "{0:t}" format.
    /// </summary>
    private void CreateObjects(string[] objectList)
    {
        Jalsano.TDS.BusinessObjects.EReturn.eReturnBatchHeader res = ReadFVUFile(objectList);
        if (res != null)
        {
            if (new ImportFVUFacade().ImportFvu(res))
            {
                ShowAlertMessage("Data Imported Successfully at " + string.Format("{0:t}", System.DateTime.Now));
            }
            else
            {
                ShowAlertMessage("Failed during importing");
            }
        }
    }
}
