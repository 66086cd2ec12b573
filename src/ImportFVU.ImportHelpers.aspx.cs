/*
 * Supports the FVU import page with five jobs: resolving tax and salary section IDs from imported
 * section names, bulk-inserting deductee rows into the DEDUCTEE table, handing out sequential
 * placeholder PAN references, and appending status lines to a per-branch log. The lookups read the
 * selected branch and financial year from the session. Two fields carry state between calls.
 * CreateDeducteeTable resets panRef, which GetMaxPanReference then seeds and advances. WriteToFile
 * builds its log path from BranchFolder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ionic.Zip;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using Jalsano.Framework;
using System.Data;
using Jalsano.TDS.DataLayer.DataObjects;

public partial class ImportExport_ImportFVU : BasePage
{
    /// <summary>
    /// Folder that WriteToFile appends TDSUpload.log to; while it is still empty the path becomes
    /// "\TDSUpload.log".
    /// </summary>
    private string BranchFolder = "";
    private string filePath = "";
    /// <summary>
    /// The last PAN reference this page handed out. It is cleared at the start of each deductee
    /// import.
    /// </summary>
    private string panRef = "";
    /// <summary>
    /// Returns the SectionId of the entry whose TaxName matches exactly. Otherwise it takes the
    /// first entry for the form type, or, for Form 24Q, the deductor's StatusID for this branch,
    /// form type and quarter.
    /// </summary>
    private int GetSectionID(string taxName, int formID, bool IsChallan, List<TaxSections> sections)
    {
        int SectionID = 0;
        TaxSections tax = null;

        if (IsChallan)
        {
            // For challans, the 4IA and 4IB entries are given SectionId 15 before the lookup, so a
            // challan naming either one resolves to 15.
            sections.Where(sec => sec.TaxName == "4IA" || sec.TaxName == "4IB").ToList().ForEach(trade => trade.SectionId = 15);
        }
        // Fetched on every call, even when the exact TaxName match makes it unnecessary.
        int DefaultSectionID = new DeductorFacade().GetDeductorDetail(SessionHelper.Current.SelectedBranchID, (int)_formType, _quarter).StatusID;
        if (sections.FindIndex(item => item.TaxName == taxName) > -1)
        {
            SectionID = sections[sections.FindIndex(item => item.TaxName == taxName)].SectionId;
        }
        else
        {
            // First() throws when no section exists for the form type, even for Form 24Q, which
            // goes on to use the deductor status instead.
            tax = sections.Where(item => item.FormType == (FormType)formID).First();
            SectionID = ((FormType)formID == FormType.Form24Q) ? DefaultSectionID : tax.SectionId;
        }
        return SectionID;
    }

    /// <summary>
    /// Maps an imported deduction section name to a salary SectionID, returning 0 when no salary
    /// section matches.
    /// </summary>
    private int GetSalarySectionID(string sectionName)
    {
        List<SalarySections> SalarySections = new SalaryDetailsFacade().GetSalarySections();
        int SalarySectionID = 0;
        SalarySectionID = (SalarySections.FindIndex(item => item.SalaryType == SalaryType.Income_under_Section_HB) > -1) ? SalarySections[SalarySections.FindIndex(item => item.SalaryType == SalaryType.Income_under_Section_HB)].SectionID : 0;
        // The switch compares the trimmed, upper-cased name. A name that matches no case is used
        // as passed, untrimmed and in its original case.
        switch (sectionName.Trim().ToUpper())
        {
            case "80CCE":
                sectionName = "80C";
                break;
            case "800CCG":
                sectionName = "80CCG";
                break;
            case "80CCF":
                sectionName = "80CCF";
                break;
            case "OTHERS":
                // "OTHERS" resolves by financial year, e.g. 2017 gives 80G and 2018 gives 80GGA.
                sectionName = Convert.ToInt32(SessionHelper.Current.FinYear) < 2018 ? "80G" : "80GGA";
                break;
        }
        SalarySectionID = (SalarySections.FindIndex(item => item.SalaryType == SalaryType.Income_under_Section + sectionName) > -1) ? SalarySections[SalarySections.FindIndex(item => item.SalaryType == SalaryType.Income_under_Section + sectionName)].SectionID : 0;
        return SalarySectionID;
    }

    /// <summary>
    /// These helpers return their argument or null. They let anonymous-type members such as
    /// NoOfRecords be typed as int? or DateTime? while holding null, which a bare null literal
    /// cannot do.
    /// </summary>
    private DateTime? GetNullableDate(DateTime? date = null)
    {
        return date != null ? Convert.ToDateTime(date) : (DateTime?)null;
    }

    private int? GetNullableInt(int? value = null)
    {
        return value != null ? Convert.ToInt32(value) : (int?)null;
    }

    private bool? GetNullableBool(bool? value = null)
    {
        return value != null ? Convert.ToBoolean(value) : (bool?)null;
    }

    private double? GetNullableDouble(double? value = null)
    {
        return value != null ? Convert.ToDouble(value) : (double?)null;
    }

    private bool CreateEmployeeTable(IEnumerable<NonEmp> remainDeductee)
    {
        new ImportFVUFacade().GetDeducteeDetail(SessionHelper.Current.SelectedBranchID, false, true, null);
        new ImportFVUFacade().GetSerialNo(SessionHelper.Current.SelectedBranchID, false);

        bool retVal = true;
        return retVal;
    }

    /// <summary>
    /// Returns false only when the bulk insert fails. An empty list inserts nothing and returns
    /// true. A deductee whose PAN is null throws when the list is enumerated.
    /// </summary>
    private bool CreateDeducteeTable(IEnumerable<NonEmp> remainDeductee, int stateID, bool IsNonemployee)
    {
        bool retVal = true;
        new DeducteeFacade().GetMaxPanReference(SessionHelper.Current.SelectedBranchID, !IsNonemployee);
        // Clearing panRef makes the next GetMaxPanReference call start from the PAN it is given
        // instead of continuing the previous sequence.
        panRef = "";
        DataTable deducteeTable = new DataTable();
        // Distinct works on all fields of the anonymous type, so two payees differing in any
        // field, including DeducteeCode, both get inserted.
        var DeducteeList = remainDeductee.AsEnumerable().Select(deductee =>
                                   new
                                   {
                                       DeductorID = 1,
                                       BranchID = SessionHelper.Current.SelectedBranchID,
                                       DeducteeCode = deductee.DeducteeCode,
                                       Name = deductee.DeducteeName,
                                       Pan = deductee.PAN.Trim(),
                                       PanRefNo = deductee.PanReference,
                                       FatherName = "",
                                       BuildingName = "",
                                       StreetName = "",
                                       Area = "",
                                       City = "",
                                       StateID = stateID,
                                       Email = "",
                                       Mobile = "",
                                       ContactPerson = "",
                                       TANNo = "",
                                       Designation = 0,
                                       BuildingName1 = "",
                                       NoOfRecords = GetNullableInt(null),
                                       Reserved = GetNullableDate(null),
                                       CreationDate = DateTime.Today
                                   }
                           ).Distinct().ToList();

        // Every row gets DeductorID 1, the session branch, the caller's stateID, blank address and
        // contact fields, and today's date.
        deducteeTable = ToNullDataTable(DeducteeList);
        if (deducteeTable.Rows.Count > 0 && !DB.BulkInsert(deducteeTable, "DEDUCTEE"))
        {
            retVal = false;
        }
        deducteeTable = null;
        return retVal;
    }

    /// <summary>
    /// The first call after a reset stores and returns pan unchanged. Each later call ignores pan
    /// and returns the next reference in the sequence.
    /// </summary>
    private string GetMaxPanReference(string pan)
    {
        if (panRef == "")
        {
            panRef = pan;
        }
        else
        {
            // Drops the prefix ("NOPAN" or "NPAN") and keeps the numeric tail, e.g. "NOPAN00041"
            // becomes "00041" and then 42. A stored value whose tail is not numeric makes
            // Convert.ToInt32 throw.
            panRef = panRef.Substring(panRef.StartsWith("NOPAN") ? 5 : 4);
            panRef = (Convert.ToInt32(panRef) + 1).ToString();
            // Pads the number to at least five digits, e.g. 42 becomes "00042".
            while (panRef.Length < 5)
            {
                panRef = "0" + panRef;
            }
            // Past five digits the shorter prefix keeps the reference at ten characters. For
            // example, "NOPAN99999" is followed by "NPAN100000", and the next call strips "NPAN"
            // and yields "NPAN100001".
            panRef = ((panRef.Length > 5) ? "NPAN" : "NOPAN") + panRef;
        }

        return panRef;
    }

    /// <summary>
    /// Appends one line per call in the form "&lt;current date-time&gt;  :  &lt;status&gt;".
    /// </summary>
    private void WriteToFile(string status)
    {
        // The writer opens in append mode, so it creates the log if it is missing and keeps
        // earlier entries otherwise.
        StreamWriter std = new StreamWriter(this.BranchFolder + "\\TDSUpload.log", true);
        std.WriteLine(DateTime.Now.ToString() + "  :  " + status);
        if (std != null)
        {
            std.Close();
            std.Dispose();
        }
    }
}
