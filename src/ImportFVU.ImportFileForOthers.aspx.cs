/*
 * Imports the caret-separated rows of a return file for one branch, form and quarter. The first
 * two rows are saved as the deductor, and the remaining rows are then walked in batches of 5000:
 * people not yet stored are registered, and that batch's challans and deductions are inserted.
 * After every batch has run, salary rows from the whole file are inserted along with their section
 * 10, section 16 and chapter VI-A detail rows, and on success an acknowledgement is saved. Branch
 * and financial year come from the session, form and quarter from page fields, and one shared
 * success flag guards several of the later steps. The last challan row of each batch is carried
 * into the next batch, so deductions that spill across a batch boundary still find their challan.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Configuration;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.DataLayer.DataObjects;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;
using Jalsano.Framework;

public partial class ImportExport_ImportFVU : BasePage
{    
    /// <summary>
    /// Returns true only when the deductor is saved and no later step clears the success flag or
    /// throws. It returns false when the deductor import fails, in which case nothing else runs, or
    /// when any exception is caught. partAllRows is passed by ref and is replaced by a copy without
    /// its first two rows, so the caller's variable loses the header and deductor rows too. Every
    /// row must contain at least one caret, because field 1 of each row is read to tell its type
    /// (DD, SD, CD, S16, C6A).
    /// </summary>
    private bool ImportFileForOthers(ref string[] partAllRows)
    {
        // This is the single success flag. A failed bulk insert or deductee creation clears it,
        // and nothing ever sets it back to true, so one failure makes the method return false even
        // if later batches succeed.
        bool val = true;
        // Sets both the page field _newFVU and this local in one statement. For example, FinYear
        // 2013 gives 2013 > 2012, which is true. The local is handed to CreateDeductionRow for
        // every deduction row.
        bool boVersionStatus = _newFVU = Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012;
        // Uses the same pattern with an inclusive 2016 threshold. FinYear 2016 sets both flags
        // true, while FinYear 2014 sets only the first one.
        bool boVersionStatus5_4 = _newFVU5_4 = Common.ConvertToInt(SessionHelper.Current.FinYear) >= 2016;
      
        #region Variable Initialisation
        WriteToFile("*******Inside ImportFile********");
        WriteToFile("Before GetTaxSections() Method");
        // The tax sections are read once here and are used by GetDeducteeTaxName in every batch.
        // They are read again inside each batch before the deduction rows are built.
        var sections = new TaxSectionFacade().GetTaxSections();
        WriteToFile("After GetTaxSections() Method and Before GetBanksDetail() Method");
        // The bank list is loaded once and reused to resolve challan bank codes in every batch.
        var allBanks = new BankFacade().GetBanksDetail();
        WriteToFile("After GetBanksDetail() Method");
        DataTable dttemp = new DataTable();
        bool isNonEmployee = false;

        #region Reading Deductor details        
        // Row 0 and row 1 are taken as the file header and the deductor row. This read sits before
        // the try block, so a file with fewer than two rows throws to the caller instead of ending
        // in a false result.
        string[] arrDeductor = new string[2] { partAllRows[0], partAllRows[1] };
        // The returned header supplies the StateID used whenever new deductees are created in a
        // batch.
        eReturnBatchHeader neweReturnBatchHeader = ReadFVUDeductor(arrDeductor);
        #endregion

        #endregion

        // If saving the deductor fails, no deductee, challan or salary rows are touched and the
        // method falls through to return false.
        if (new ImportFVUFacade().ImportFvuDeductor(neweReturnBatchHeader))
        {
            WriteToFile("Inside If(ImportFvuDeductor())");

            try
            {
                WriteToFile("Inside Try Block");
                // This is the offset of the current batch within the trimmed row array. It grows
                // by 5000 after each pass, even after a failure.
                int intLoopStart = 0;

                int intNoOfRecordsForLoopCount = 5000;
                string[] arrTempStringArray = null;
                #region Reading deductor and delete redundant(unnecessary) records
                // Holds the last CD row seen so far, as a one-element array, and is carried from
                // one batch to the next. It stays null until a batch containing a CD row has run.
                string[] arrTempPanList = null;
                // Drops the header and deductor rows. For example, 10 rows become the former rows
                // 2 to 9, eight rows in all. Because the parameter is ref, the caller now holds
                // this shorter array as well.
                partAllRows = partAllRows.Skip(2).Take(partAllRows.Count() - 2).ToArray();// To Delete Header and Deductor Rows from Array
                #endregion

                // Ceiling division gives the number of batches. For example, 12,345 rows give
                // 12345 % 5000 = 2345 and 12345 / 5000 = 2, and the non-zero remainder adds one,
                // for 3 batches of 5000, 5000 and 2345 rows. With no rows the count stays 0 and
                // the loop body never runs.
                int intAllRecordscount = partAllRows.Count();
                if (intAllRecordscount > 0)
                {
                    int intRows = intAllRecordscount % intNoOfRecordsForLoopCount;

                    intAllRecordscount = intAllRecordscount / intNoOfRecordsForLoopCount;

                    if (intRows > 0)
                    {
                        intAllRecordscount = intAllRecordscount + 1;
                    }
                }
                // dt is reused for several database lookups in each batch and later for salary
                // detail. Each use reassigns it before reading it.
                DataTable dt = new DataTable();

                WriteToFile("*************************************************");
                WriteToFile("*******Loop Started at " + System.DateTime.Now.ToString() + " ********");
                WriteToFile("*************************************************");
                // The counter starts at 1 and appears only in log text; the slice position comes
                // from intLoopStart.
                for (int j = 1; j <= intAllRecordscount; j++)
                {
                    #region Deductee Details
                    // The logged end value is always the start plus 5000, even for a shorter final
                    // batch.
                    WriteToFile("*******" + j + " Loop Started. Record processing " + intLoopStart + " to" + Convert.ToInt32(intLoopStart + intNoOfRecordsForLoopCount) + " ********");

                    string strPanList = "";
                    // Takes the rows of the current batch; the final batch may hold fewer than
                    // 5000.
                    arrTempStringArray = partAllRows.Skip(intLoopStart).Take(intNoOfRecordsForLoopCount).ToArray();
                    // Takes the first row of the batch, used to tell whether the batch opens with
                    // a deduction row.
                    string[] arrFirstRow = arrTempStringArray.Skip(0).Take(1).ToArray();

                    // Holds the first row only when it is a DD row. Its count is therefore 1 when
                    // a batch starts inside one challan's deductions and 0 otherwise. The source
                    // array is evaluated when the query is built, so setting arrFirstRow to null
                    // on the next line does not change what this later yields.
                    var deductorList = from frows in arrFirstRow.AsEnumerable()
                                       where frows.Split('^')[1] == "DD"
                                       select frows;
                    arrFirstRow = null;
                    // Holds the DD rows of this batch. The query is deferred, so each row is split
                    // again every time it is enumerated.
                    var defGrp = from lines in arrTempStringArray where (lines.Split('^')[1] == "DD") select lines;
                    // Builds one entry per distinct name, PAN, code and PAN reference, taken from
                    // DD fields 12, 9, 7 and 11, trimmed and upper-cased. For Form 24Q the code is
                    // forced to 0, so people then differ only by name, PAN and reference.
                    // Anonymous types compare by value, so two DD rows for the same person
                    // collapse into one entry.
                    var grpEmployees = (from lines in defGrp
                                        select new
                                        {
                                            DeducteeName = lines.Split('^')[12].Trim().ToUpper(),
                                            PAN = lines.Split('^')[9].Trim().ToUpper(),
                                            DEDUCTEECODE = (_formType != FormType.Form24Q) ? Common.ConvertToInt(lines.Split('^')[7].Trim()) : 0,
                                            PanReference = lines.Split('^')[11].Trim().ToUpper()
                                        }).Distinct().ToList();//from deductee rows
                    
                    // By default the people to register are only those found on deduction rows.
                    var grpEmployee = grpEmployees;

                    // Salary (SD) rows give the name in field 8, the PAN in field 6 and the PAN
                    // reference in field 7, with the code set to 0. Using the same property names
                    // and types in the same order as grpEmployees makes both lists one anonymous
                    // type, which the Union below needs. The reference here is trimmed but not
                    // upper-cased; it is upper-cased when the NonEmp list is built.
                    var grpSEmployees = (from lines in arrTempStringArray
                                         where (lines.Split('^')[1] == "SD")
                                         select new
                                         {
                                             DeducteeName = lines.Split('^')[8].Trim().ToUpper(),
                                             PAN = lines.Split('^')[6].Trim().ToUpper(),
                                             DEDUCTEECODE = 0,
                                             PanReference = lines.Split('^')[7].Trim()
                                         }).Distinct().ToList();//from salary rows

                    // Only for Form 24Q in quarter 4 are people who appear only on salary
                    // rows registered too. Otherwise salary-only people must already exist.
                    if (_formType == FormType.Form24Q && _quarter == Quarter.Q4)
                    {
                        grpEmployee = null;
                        // Union already removes duplicates. A person on both a DD row and an SD
                        // row with identical values appears once, but a PAN reference that differs
                        // only in letter case still gives two entries at this point.
                        grpEmployee = grpEmployees.Union(grpSEmployees).Distinct().ToList();
                    }
                    
                    // Collects the distinct PANs of the people to register, which narrow the
                    // database lookups to this batch.
                    var panList = (from dedrows in grpEmployee select new { PAN = dedrows.PAN }).Distinct().ToList(); //PanList preparation

                    foreach (var panInfo in panList)
                    {
                        // Builds a comma list. For example, PANs P1 and P2 give ",P1,P2", and the
                        // Substring after the first comma leaves "P1,P2". With no PANs the string
                        // stays empty, IndexOf returns -1, and Substring(0) returns the empty
                        // string.
                        strPanList = strPanList + "," + panInfo.PAN;
                    }
                    panList = null;
                    strPanList = strPanList.Substring(strPanList.IndexOf(',') + 1);
                    WriteToFile("*******PanList Prepared********");
                    // For forms other than 24Q the flag is true. It picks the records
                    // that GetDeducteeDetailForTdsImport, GetSerialNo and GetDeducteeID work on.
                    if (_formType != FormType.Form24Q)
                    {
                        isNonEmployee = true;
                    }
                    else
                    {
                        isNonEmployee = false;
                    }
                    WriteToFile("Before GetDeducteeDetail(true) Method");
                    // This first lookup passes true as its third argument and returns the stored
                    // people for these PANs, so that new ones can be told apart. The same call is
                    // made again with false after creation.
                    dt = new ImportFVUFacade().GetDeducteeDetailForTdsImport(SessionHelper.Current.SelectedBranchID, isNonEmployee, true, strPanList);

                    WriteToFile("After GetDeducteeDetail(true) Method");

                    // Builds the file-side people as NonEmp objects with all four values trimmed
                    // and upper-cased, so they match the form used on the database side.
                    var noneEmp = (from lines in grpEmployee
                                   select new NonEmp
                                   {
                                       DeducteeName = lines.DeducteeName.Trim().ToUpper(),
                                       PAN = lines.PAN.Trim().ToUpper(),
                                       DeducteeCode = lines.DEDUCTEECODE,
                                       PanReference = lines.PanReference.Trim().ToUpper(),

                                   }).ToList().Distinct().ToList<NonEmp>();

                    // Builds the database-side people with the same four values. The NAME, PAN and
                    // PANREFERENCE columns are trimmed, so a null in any of them throws and the
                    // catch turns the whole import into false.
                    var aEmp = (from deductee in dt.AsEnumerable()
                                select new NonEmp
                                {
                                    DeducteeName = deductee.Field<string>("NAME").Trim().ToUpper(),
                                    PAN = deductee.Field<string>("PAN").Trim().ToUpper(),
                                    DeducteeCode = deductee.Field<int>("CODE"),
                                    PanReference = deductee.Field<string>("PANREFERENCE").Trim().ToUpper()
                                }).ToList().Distinct<NonEmp>().ToList<NonEmp>();

                    // Holds the people in the file with no stored match, compared by NonEmp's own
                    // equality. The query is deferred and is evaluated again at each Count and
                    // join below. Both source lists were materialised with ToList, so every
                    // evaluation yields the same people.
                    var noEmps = noneEmp.Except(aEmp);
                    
                    WriteToFile("Before CreateDeducteeTable() if()");
                    if (noEmps.Count() > 0)
                    {
                        WriteToFile("Before CreateDeducteeTable() inside if()");
                        // Registers the missing people under the deductor's state. A false result
                        // clears val, which skips the NONEMPLOYEE or EMPLOYEE step and the challan
                        // step of this batch and of every later batch.
                        if (!CreateDeducteeTable(noEmps, neweReturnBatchHeader.StateID, isNonEmployee))
                            val = false;
                        WriteToFile("After CreateDeducteeTable() Method");
                    }

                    WriteToFile("After GetDeducteeDetail(false) Method");
                    // Re-reads the stored people with the third argument set to false after
                    // creation. Its DEDUCTEEID column feeds the new rows built below.
                    dt = new ImportFVUFacade().GetDeducteeDetailForTdsImport(SessionHelper.Current.SelectedBranchID, isNonEmployee, false, strPanList);
                    WriteToFile("After GetDeducteeDetail(false) Method and Before GetSerialNo() Method");
                    // Gets the serial number handed to every new NONEMPLOYEE or EMPLOYEE row built
                    // in this batch.
                    var iSerialNo = new ImportFVUFacade().GetSerialNo(SessionHelper.Current.SelectedBranchID, isNonEmployee);
                    WriteToFile("After GetSerialNo() Method");
                    if (val)
                    {
                        // For forms other than 24Q, each newly registered deductee also gets a
                        // NONEMPLOYEE row.
                        if (_formType != FormType.Form24Q)
                        {
                            #region add new deductee
                            // Lists the stored deductees with their DEDUCTEEID, keyed on the same
                            // four values used for matching.
                            var copyOfNonEmpList2 = (from t in dt.AsEnumerable()
                                                     select new
                                                     {
                                                         DeducteeName = t.Field<string>("NAME").Trim().ToUpper(),
                                                         PAN = t.Field<string>("PAN").Trim().ToUpper(),
                                                         DeducteeCode = t.Field<int>("CODE"),
                                                         PANReference = t.Field<string>("PANREFERENCE").Trim().ToUpper(),
                                                         DEDUCTEEID = t.Field<int>("DEDUCTEEID")

                                                     }).Distinct().ToList();

                            // Reduces the DD rows to distinct four-part keys. The code is not
                            // forced to 0 here, because this branch runs only for forms other than
                            // 24Q.
                            var challanExcept2_1 = (from row in arrTempStringArray.AsEnumerable() where (row.Split('^')[1] == "DD") select new { DeducteeName = row.Split('^')[12].Trim().ToUpper(), PAN = row.Split('^')[9].Trim().ToUpper(), DEDUCTEECODE = Common.ConvertToInt(row.Split('^')[7].Trim()), PANRReference = row.Split('^')[11].Trim().ToUpper() }).Distinct();
                            // Keeps only the file keys that belong to people who had no stored
                            // match (noEmps) and pairs each one with its NonEmp.
                            var clnjoinEmployee2_2 = challanExcept2_1.Join(noEmps.AsEnumerable(),
                                                   row => new { DeducteeName = row.DeducteeName.Trim().ToUpper(), PAN = row.PAN.Trim().ToUpper(), DEDUCTEECODE = row.DEDUCTEECODE, PanReference = row.PANRReference.Trim().ToUpper() },
                                                   c => new { DeducteeName = c.DeducteeName.Trim().ToUpper(), PAN = c.PAN.Trim().ToUpper(), DEDUCTEECODE = c.DeducteeCode, PanReference = c.PanReference.Trim().ToUpper() },
                                                   (row, c) => new { row, c });

                            // Looks up each new person's DEDUCTEEID in dt and builds one
                            // NONEMPLOYEE row from it and the batch serial number. People already
                            // stored before this batch never reach this join, so they get no
                            // second row.
                            var findNewNonEmp2 = clnjoinEmployee2_2.Join(copyOfNonEmpList2,
                                                   c => new { DeducteeName = c.c.DeducteeName.Trim().ToUpper(), PAN = c.c.PAN.Trim().ToUpper(), DEDUCTEECODE = c.c.DeducteeCode, PanReference = c.c.PanReference.Trim().ToUpper() },
                                                   nonemps => new { DeducteeName = nonemps.DeducteeName.Trim().ToUpper(), PAN = nonemps.PAN.Trim().ToUpper(), DEDUCTEECODE = nonemps.DeducteeCode, PanReference = nonemps.PANReference.Trim().ToUpper() },
                                                   (c, nonemps) => CreateNonEmployeeRow(c.c, nonemps.DEDUCTEEID, iSerialNo)).Distinct().ToList();

                            dttemp = ToNullDataTable(findNewNonEmp2);

                            // An empty table skips the insert, so a batch with no new deductees
                            // inserts nothing here.
                            if (dttemp.Rows.Count > 0)
                            {

                                if (!DB.BulkInsert(dttemp, "NONEMPLOYEE"))
                                    val = false;

                                dttemp = null;
                                dt = null;
                            }                            
                            #endregion
                        }
                        WriteToFile("After NONEMPLOYEE Region and Before EMPLOYEE Region");
                        // Form 24Q takes this branch instead, and its new people become EMPLOYEE
                        // rows.
                        if (_formType == FormType.Form24Q)
                        {
                            #region add new employee
                            // Employee records carry no deductee code, so the match below uses
                            // name, PAN and PAN reference only.
                            var allEmployees = (from t in dt.AsEnumerable()
                                                select new Employee
                                                {
                                                    DeducteeName = t.Field<string>("NAME").Trim().ToUpper(),
                                                    PAN = t.Field<string>("PAN").Trim().ToUpper(),
                                                    DeducteeID = t.Field<int>("DEDUCTEEID"),
                                                    PANReference = t.Field<string>("PANREFERENCE").Trim().ToUpper()
                                                }).ToList();

                            // Pairs each new person with the stored record that has the same name,
                            // PAN and reference, to get its DEDUCTEEID. A person whose key appears
                            // on two stored records yields two EMPLOYEE rows.
                            var findNewEmp = (from emp in noEmps
                                              join em in allEmployees
                                              on new { DeducteeName = emp.DeducteeName, PAN = emp.PAN, PANReference = emp.PanReference.Trim().ToUpper() }
                                              equals new { DeducteeName = em.DeducteeName, PAN = em.PAN, PANReference = em.PANReference.Trim().ToUpper() }
                                              select CreateEmployeeRow(emp, em, iSerialNo)).ToList();

                            dttemp = ToNullDataTable(findNewEmp);

                            if (dttemp.Rows.Count > 0)
                            {

                                if (!DB.BulkInsert(dttemp, "EMPLOYEE"))
                                    val = false;

                                dttemp = null;
                                dt = null;
                            }
                            #endregion
                        }
                        WriteToFile("After EMPLOYEE Region and Before CHALLAN Region");
                    }
                    if (val)
                    {
                        #region Gettting ChallanList
                        // Holds the challan (CD) rows of this batch as a deferred query.
                        IEnumerable<string> enumerable3 = from challan in arrTempStringArray where challan.Split('^')[1] == "CD" select challan;

                        // The next challan serial is read before anything in this batch is
                        // inserted; the challan rows built in this batch count on from it.
                        object objChallanSerialNo = new ImportFVUFacade().GetChallanSNo(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter);

                        // Collects the distinct bank codes from CD field 15, trimmed.
                        var bankCodes = (from row in enumerable3 select new { BANKCODE = row.Split('^')[15].Trim() }).Distinct();

                        // Left-joins the codes against the bank list. A code with no matching bank
                        // gets a placeholder entry with BankId -1 and an empty code.
                        var bankIds = from code in bankCodes
                                      join bank in allBanks on code.BANKCODE equals bank.BankCode into bankCodeList
                                      from bankcode in bankCodeList.DefaultIfEmpty(new Bank { BankId = -1, BankCode = "" })
                                      select new { BANKID = bankcode.BankId, BANKCODE = bankcode.BankCode };

                        // Produces one tax entry per DD row through GetDeducteeTaxName, then
                        // removes duplicates.
                        var taxNames = (from lines in arrTempStringArray
                                        where lines.Split('^')[1] == "DD"
                                        select GetDeducteeTaxName(lines, sections)).Distinct().ToList();

                        // Groups the tax entries by eReturnID and keeps the smallest TaxName by
                        // the default string comparer, so each ID maps to exactly one name.
                        var sectionList = from fil in taxNames
                                          group fil by fil.eReturnID into rr
                                          select new { TaxName = rr.Min(item => item.TaxName), eReturnID = rr.Key };

                        // For each CD row, finds its bank by the untrimmed field 15 and its
                        // section by field 3 against eReturnID. Both are outer joins, so a missing
                        // section passes a null name and a missing bank passes a null bank ID. The
                        // -1 placeholder has an empty code, so it matches only a row whose field
                        // 15 is empty. After CreateChallanRow, challans with a total of 0 or less
                        // are dropped.
                        var challanList = (from lines in enumerable3
                                           join bank in bankIds on lines.Split('^')[15] equals bank.BANKCODE into bankGroup
                                           join sec in sectionList on new { SECTION = lines.Split('^')[3] } equals new { SECTION = sec.eReturnID } into sectionGroup
                                           from def in sectionGroup.DefaultIfEmpty()
                                           from bankcode in bankGroup.DefaultIfEmpty()
                                           select CreateChallanRow(lines,
                                                                   def == null ? null : def.TaxName,
                                                                   bankcode == null ? (int?)null : bankcode.BANKID,
                                                                   objChallanSerialNo)).Distinct().ToList().Where(item => item.CHALLANTOTAL > 0d);

                        // challanList was already materialised by ToList, so this table holds only
                        // this batch's own challans. The carried challan added to enumerable3
                        // below is not inserted a second time.
                        var dt_Challan = ToNullDataTable(challanList);
                        dt_Challan.TableName = "CHALLANDETAIL";
                        #endregion
                        #region Read Section from backend
                        WriteToFile("After CHALLAN Region and Before DEDUCTIODETAIL Region");
                        // Reads the tax sections again, for CreateDeductionRow.
                        sections = new TaxSectionFacade().GetTaxSections();
                        #endregion

                        #region Carrying last challan of previous batch
                        // When this batch opens with a DD row, its first deductions belong to the
                        // last challan of the previous batch, so that challan row is put in front
                        // of this batch's CD rows. For example, if batch 1 ends with a CD row and
                        // two of its DD rows, and batch 2 starts with three more DD rows of that
                        // challan, those three find their challan only through this copy.
                        if (deductorList.Count() == 1)
                        {
                            // Builds the combined array: the carried row first, then this batch's
                            // CD rows.
                            string[] arrSalaryTemp = new string[arrTempPanList.Length + enumerable3.Count()];
                            Array.Copy(arrTempPanList, arrSalaryTemp, arrTempPanList.Length);
                            Array.Copy(enumerable3.ToArray(), 0, arrSalaryTemp, arrTempPanList.Length, enumerable3.Count());
                            enumerable3 = arrSalaryTemp;
                            arrSalaryTemp = null;
                        }
                        #endregion

                        if (enumerable3.Count() > 0)
                        {
                            // Remembers the last CD row for the next batch. When a batch has no CD
                            // rows of its own, this is the carried row again, so one challan can
                            // be carried across several batches.
                            arrTempPanList = enumerable3.Skip(enumerable3.Count() - 1).Take(1).ToArray(); //Obtaining last challan line
                        }

                        // Reads the stored deductees and their DEDUCTEEID for this batch's PANs,
                        // used for the deduction join.
                        dt = new ImportFVUFacade().GetDeducteeID(SessionHelper.Current.SelectedBranchID, isNonEmployee, strPanList);

                        #region Getting Maximum of Deduction Serial No
                        // The last deduction serial number and the next part payment ID are read
                        // once per batch; the deduction rows built in it count on from them.
                        Deduction deductionSNo = new ImportFVUFacade().GetDeductionSNo(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter);
                        var objDeductionSerialNo = deductionSNo.DeductionSerialNo;
                        var lngPartPaymentId = deductionSNo.PartPaymentID;
                        #endregion

                        #region Converting DataTable column value to object and insert Data Table to Deduction table
                        // Holds the DD rows of this batch, from which the deduction rows are
                        // built.
                        var enumerable = (from item in arrTempStringArray where item.Split('^')[1] == "DD" select item).Select(ded => ded);

                        // Inner-joins each DD row to its stored deductee on name, PAN, code (0 for
                        // 24Q) and PAN reference. A DD row with no stored match yields no
                        // deduction row, and one matching two stored records yields two.
                        var deducteeDeductions = from ded in enumerable.AsEnumerable()
                                                 join deds in dt.AsEnumerable()
                                                 on new
                                                 {
                                                     DeducteeName = ded.Split('^')[12].Trim().ToUpper(),
                                                     PAN = ded.Split('^')[9].Trim().ToUpper(),
                                                     DeducteeCode = (_formType != FormType.Form24Q) ? Common.ConvertToInt(ded.Split('^')[7].Trim()) : 0,
                                                     PanReference = ded.Split('^')[11].Trim().ToUpper()
                                                 }
                                                 equals new
                                                 {
                                                     DeducteeName = deds.Field<string>("NAME").Trim().ToUpper(),
                                                     PAN = deds.Field<string>("PAN").Trim().ToUpper(),
                                                     DeducteeCode = deds.Field<int>("CODE"),
                                                     PanReference = deds.Field<string>("PANREFERENCE").Trim().ToUpper()
                                                 }
                                                 select new { ded, deds };

                        DataTable table = null;
                        // Upper-cases the ClientName app setting for the comparison below. If the
                        // key is missing, the value is null and ToUpper throws, which ends in the
                        // catch with a false result.
                        string strClientName = ConfigurationManager.AppSettings["ClientName"].ToUpper();

                        // This path is taken only for years before 2013 and only for one
                        // configured client name; every other case takes the else branch.
                        if (Common.ConvertToInt(SessionHelper.Current.FinYear) < 2013 && strClientName == "CONTOSO TRUST")
                        {
                            if (Common.ConvertToInt(SessionHelper.Current.FinYear) == 2010)
                            {
                                // Pairs each DD row with every CD row, including a carried one,
                                // that shares its field 3. CreateDeductionRow receives the batch's
                                // starting challan and deduction serials, the part payment ID and
                                // both version flags.
                                var deductionList = (from c in deducteeDeductions
                                                     join challans in enumerable3 on c.ded.Split('^')[3] equals challans.Split('^')[3]
                                                     select CreateDeductionRow(c.ded, c.deds, challans, sections, objChallanSerialNo, objDeductionSerialNo, lngPartPaymentId, boVersionStatus, boVersionStatus5_4)).ToList();
                                table = ToNullDataTable(deductionList);
                            }
                            else if (Common.ConvertToInt(SessionHelper.Current.FinYear) == 2011)
                            {
                                var deductionList = (from c in deducteeDeductions
                                                     join challans in enumerable3 on c.ded.Split('^')[3] equals challans.Split('^')[3]
                                                     select CreateDeductionRow(c.ded, c.deds, challans, sections, objChallanSerialNo, objDeductionSerialNo, lngPartPaymentId, boVersionStatus, boVersionStatus5_4)).ToList();
                                table = ToNullDataTable(deductionList);
                            }
                            else if (Common.ConvertToInt(SessionHelper.Current.FinYear) == 2012)
                            {
                                var deductionList = (from c in deducteeDeductions
                                                     join challans in enumerable3 on c.ded.Split('^')[3] equals challans.Split('^')[3]
                                                     select CreateDeductionRow(c.ded, c.deds, challans, sections, objChallanSerialNo, objDeductionSerialNo, lngPartPaymentId, boVersionStatus, boVersionStatus5_4)).ToList();
                                table = ToNullDataTable(deductionList);
                            }
                            table.TableName = "DEDUCTIONDETAIL";
                        }
                        else
                        {
                            // The result of IsSequenceCorrect picks which of the two builders
                            // below fills the deduction table.
                            if (new ImportFVUFacade().IsSequenceCorrect())
                            {
                                var deductionList = (from c in deducteeDeductions
                                                                 join challans in enumerable3 on c.ded.Split('^')[3] equals challans.Split('^')[3]
                                                                 select CreateDeductionRow(c.ded, c.deds, challans, sections, objChallanSerialNo, objDeductionSerialNo, lngPartPaymentId, boVersionStatus, boVersionStatus5_4)).ToList();
                                table = ToNullDataTable(deductionList);
                            }
                            else
                            {
                                var deductionList = (from c in deducteeDeductions
                                                                 join challans in enumerable3 on c.ded.Split('^')[3] equals challans.Split('^')[3]
                                                                 select CreateDeductionRow(c.ded, c.deds, challans, sections, objChallanSerialNo, objDeductionSerialNo, lngPartPaymentId, boVersionStatus, boVersionStatus5_4)).ToList();
                                table = ToNullDataTable(deductionList);
                            }
                            // Both tables are named before they go into one DataSet for a single
                            // BulkInsert call.
                            table.TableName = "DEDUCTIONDETAIL";
                        }
                        #endregion

                        // Challans and deductions of the batch are inserted in one BulkInsert
                        // call. LinkedDeduction runs for the batch's PANs only when that call
                        // succeeds.
                        if (DB.BulkInsert(new DataSet { Tables = { dt_Challan, table } }))
                        {
                            dttemp = null;
                            dt = null;
                            WriteToFile("Bulk insert done");
                            #region Display Linked Challans
                            WriteToFile("Display Linked Challans Started. Before Calling LinkedDeduction()");
                            new ImportFVUFacade().LinkedDeduction(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter, strPanList);
                            WriteToFile("Display Linked Challans End. After Calling LinkedDeduction()");
                            #endregion
                        }
                        else
                        {
                            // A failed insert clears val, so every later batch skips its deductee,
                            // challan and deduction steps.
                            val = false;
                        }
                        WriteToFile("After DEDUCTIODETAILS Region and Before SALARY DETAILS Region");
                    }
                    #endregion
                    // Moves to the next 5000 rows. This runs whether or not the batch succeeded.
                    intLoopStart = intLoopStart + intNoOfRecordsForLoopCount;

                }//all rows Loop
                #region Salary Rows SectionWise

                new ImportFVUFacade().GetSerialNo(SessionHelper.Current.SelectedBranchID, isNonEmployee);

                // Salary rows come from the whole trimmed file, not from a batch, so they are
                // handled once after every batch has run.
                var enumerable2 =
                 from row in partAllRows.AsEnumerable()
                 where row.Split('^')[1] == "SD"
                 select row;
                // A file with no SD rows skips the salary, section and chapter VI-A steps; the
                // acknowledgement can still be saved.
                if (enumerable2.Count() > 0)
                {
                    //Grouping Only Distinct Deductees
                    var deductorFilterList = (from ded in enumerable2
                                              select new
                                              {
                                                  DeducteeName = ded.Split('^')[8].Trim().ToUpper(),
                                                  PAN = ded.Split('^')[6].Trim().ToUpper(),
                                                  PANREFERENCE = ded.Split('^')[7].Trim().ToUpper()
                                              }).Distinct();

                    // This step is skipped when any earlier step failed. The section block below
                    // checks val again on its own.
                    if (val)
                    {
                        // Reads the stored deductees for the branch. Unlike the batch lookups, no
                        // PAN list narrows this call.
                        dt = new ImportFVUFacade().GetDeducteeDetail(SessionHelper.Current.SelectedBranchID, false, true);

                        // Each salary row joins to its own distinct key, since the key list is
                        // built from the same fields. This pairs every row with its key and drops
                        // none.
                        var filteredSalary = from salary in enumerable2
                                             join emp in deductorFilterList
                                             on new { DeducteeName = salary.Split('^')[8].Trim().ToUpper(), PAN = salary.Split('^')[6].Trim().ToUpper(), PANReference = salary.Split('^')[7].Trim().ToUpper() }
                                             equals new { DeducteeName = emp.DeducteeName.Trim().ToUpper(), PAN = emp.PAN.Trim().ToUpper(), PANReference = emp.PANREFERENCE.Trim().ToUpper() }
                                             select new { salary, emp };

                        #region Salary Details
                        // Matches each salary row to a stored deductee by name, PAN and PAN
                        // reference, then builds one flat salary record. A row with no stored
                        // match is dropped, and one that matches two stored records yields two
                        // records.
                        var insSalaryDetail = filteredSalary.Join(dt.AsEnumerable(),
                            c => new { DeducteeName = c.emp.DeducteeName.Trim().ToUpper(), PAN = c.emp.PAN.Trim().ToUpper(), PANReference = c.emp.PANREFERENCE.Trim().ToUpper() },
                            deductee => new { DeducteeName = deductee.Field<string>("NAME").Trim().ToUpper(), PAN = deductee.Field<string>("PAN").Trim().ToUpper(), PANReference = deductee.Field<string>("PANREFERENCE").Trim().ToUpper() },
                            (c, deductee) =>
                            {
                                // Reads the SD fields by position. A row must have as many fields
                                // as the highest index read for its year, up to 78 from 2018 on,
                                // or the indexer throws.
                                string[] salaryColumns = c.salary.Split('^');
                                // Every salary record gets batch ID 1.
                                int batchId = 1;
                                int deducteeId = deductee.Field<int>("DEDUCTEEID");
                                int deductorBranchId = SessionHelper.Current.SelectedBranchID;
                                // Field 12 feeds allEmp, amountDeductor and incomeReported alike;
                                // an empty field gives 0.
                                decimal allEmp = (salaryColumns[12].Trim() != "") ? Convert.ToDecimal(salaryColumns[12].Trim()) : Convert.ToDecimal(0d);
                                double limitonaggregateset = 0;
                                double deductionleasehold = 0;
                                double houseperquisties = 0;
                                double giftsvouchers = 0;
                                double mediclallowenceperQtr = 0;
                                double professionaltax = 0;
                                double uniform = 0;
                                double standardDeduction = 0;
                                int finYear = Convert.ToInt32(SessionHelper.Current.FinYear);
                                // Fields 67 and above are read only from 2018 on, fields 39 to 58
                                // from 2016, and fields 59 to 66 from 2013. For earlier years they
                                // fall back to 0, null or the GetNullableDate result, so the
                                // shorter rows of older years are accepted.
                                double exemptUnderTptaDeclaration = (finYear >= 2018 && salaryColumns[67] != string.Empty) ? Convert.ToDouble(salaryColumns[67]) : 0;
                                double tptaConveyanceAllowance = 0;
                                double valueAdditibal = 0;
                                double tptaCompensatoryAllowance = 0;
                                double tptaLocalConveyanceAllowance = 0;
                                double tptadailyAllowance = 0;
                                double houseRentAllowance = 0;
                                double tptaTravelConcession = 0;
                                double includeOthers = 0;
                                double tptaLibraryServices = 0;
                                decimal amountDeductor = (salaryColumns[12].Trim() != "") ? Convert.ToDecimal(salaryColumns[12].Trim()) : Convert.ToDecimal(0d);
                                double amountDeductorOther = (salaryColumns[15].Trim() != "") ? Convert.ToDouble(salaryColumns[15].Trim()) : 0;
                                decimal incomeReported = (salaryColumns[12].Trim() != "") ? Convert.ToDecimal(salaryColumns[12].Trim()) : Convert.ToDecimal(0d);
                                decimal exemptedIncomeReported = (salaryColumns[15].Trim() != "") ? Convert.ToDecimal(salaryColumns[15].Trim()) : Convert.ToDecimal(0d);
                                // Net taxable income is field 12 minus field 15. For example,
                                // 500000 and 50000 give 450000, and an empty field 15 counts as 0.
                                decimal totalTaxableIncome = incomeReported - exemptedIncomeReported; //NET
                                double totalExemptionReported = 0;
                                double totalDeductionReported = 0;
                                double chapterVIATaxable = (salaryColumns[17] != "") ? Convert.ToDouble(salaryColumns[17].Trim()) : 0;
                                // Keeps field 17 only when it is negative. For example, -200 stays
                                // -200, while 300 becomes 0.
                                double taxableIncome = (chapterVIATaxable < 0) ? chapterVIATaxable : 0;
                                double incomeTaxAssesedReported = 0;
                                double interestReported = 0;
                                double tptaLeaveTravelAllowance = (finYear >= 2018 && salaryColumns[77] != string.Empty) ? Convert.ToDouble(salaryColumns[77]) : 0;
                                double incomeTaxPaidByDeductor = (salaryColumns[17] != "") ? Convert.ToDouble(salaryColumns[17].Trim()) : 0;
                                decimal surchageOnTaxReported = (salaryColumns[18] != "") ? Convert.ToDecimal(salaryColumns[18].Trim()) : Convert.ToDecimal(0d);
                                double surchageDeductor = (salaryColumns[21] != "") ? Convert.ToDouble(salaryColumns[21].Trim()) : 0;
                                double edcationCessOnTaxReported = (salaryColumns[22] != "") ? Convert.ToDouble(salaryColumns[22].Trim()) : 0;
                                double secondaryEducationReported = (salaryColumns[23] != "") ? Convert.ToDouble(salaryColumns[23].Trim()) : 0;
                                double secondaryHeadEducationReported = (salaryColumns[24] != "") ? Convert.ToDouble(salaryColumns[24].Trim()) : 0;
                                double totaltaxReported = (salaryColumns[25] != "") ? Convert.ToDouble(salaryColumns[25].Trim()) : 0;
                                // Adds fields 23, 24 and 25, counting each empty field as 0. For
                                // example, 100, 20 and 30 give 150.
                                double totalTCSTaxReported = (salaryColumns[23] != ""
                                                              ? Convert.ToDouble(salaryColumns[23].Trim()) : 0) + (salaryColumns[24] != ""
                                                              ? Convert.ToDouble(salaryColumns[24].Trim()) : 0) + (salaryColumns[25] != ""
                                                              ? Convert.ToDouble(salaryColumns[25].Trim()) : 0);
                                double column26Amount = (salaryColumns[26] != "") ? Convert.ToDouble(salaryColumns[26].Trim()) : 0;
                                double column27Amount = (salaryColumns[27] != "") ? Convert.ToDouble(salaryColumns[27].Trim()) : 0;
                                double travelConcessionReported = 0;
                                double taxElectedFromOption = 0;
                                double taxElectedFromOptionDeductor = 0;
                                double otherAmount1 = 0;
                                double otherAmount2 = 0;
                                double otherAmount3 = 0;
                                double otherAmount4 = 0;
                                double otherAmount5 = 0;
                                double otherAmount6 = 0;
                                double column28Amount = (salaryColumns[28] != "") ? Convert.ToDouble(salaryColumns[28].Trim()) : 0;
                                double column29Amount = (salaryColumns[29] != "") ? Convert.ToDouble(salaryColumns[29].Trim()) : 0;
                                double tptaDeclaration = (finYear >= 2018 && salaryColumns[68] != string.Empty) ? Convert.ToDouble(salaryColumns[68]) : 0;
                                double taxRelief = (finYear >= 2018 && salaryColumns[78] != string.Empty) ? Convert.ToDouble(salaryColumns[78]) : 0;
                                string exemptionYear = (finYear >= 2016) ? salaryColumns[39] : null;
                                int declarationNumber = (finYear >= 2016 && salaryColumns[40] != string.Empty) ? Common.ConvertToInt(salaryColumns[40]) : 0;
                                string reportedeligibility = (finYear >= 2016) ? salaryColumns[41] : null;
                                string conditionsmet = (finYear >= 2016) ? salaryColumns[42] : null;
                                string firstProvisoSec192 = (finYear >= 2016) ? salaryColumns[43] : null;
                                string thirdProvisoSec192 = (finYear >= 2016) ? salaryColumns[44] : null;
                                string section89 = (finYear >= 2016) ? salaryColumns[45] : null;
                                string schedule7 = (finYear >= 2016) ? salaryColumns[46] : null;
                                string section80CCG = (finYear >= 2016) ? salaryColumns[47] : null;
                                string section89AUS = (finYear >= 2016) ? salaryColumns[48] : null;
                                string amountcontributed = (finYear >= 2016) ? salaryColumns[49] : null;
                                int specifiedemployee = (finYear >= 2016 && salaryColumns[50] != string.Empty) ? Common.ConvertToInt(salaryColumns[50]) : 0;
                                string reasonexcesssalary = (finYear >= 2016) ? salaryColumns[51] : null;
                                string minlimitcomp = (finYear >= 2016) ? salaryColumns[52] : null;
                                string offshoreProject = (finYear >= 2016) ? salaryColumns[53] : null;
                                string section194 = (finYear >= 2016) ? salaryColumns[54] : null;
                                string schedule2 = (finYear >= 2016) ? salaryColumns[55] : null;
                                string section80CAD = (finYear >= 2016) ? salaryColumns[56] : null;
                                string perksWaiver = (finYear >= 2016) ? salaryColumns[57] : null;
                                string section4016 = (finYear >= 2016) ? salaryColumns[58] : null;
                                string employername = (finYear >= 2013) ? salaryColumns[59] : null;
                                string employeecategorycode = (finYear >= 2013) ? salaryColumns[60] : null;
                                // Fields 61 and 62 are converted with Common.ConvertToDateTime.
                                // Otherwise the value is whatever GetNullableDate returns for a
                                // null argument.
                                DateTime? bookentered = (finYear >= 2013 && salaryColumns[61] != string.Empty) ? new DateTime?(Common.ConvertToDateTime(salaryColumns[61])) : GetNullableDate(default(DateTime?));
                                DateTime? ddandothervouchernumber = (finYear >= 2013 && salaryColumns[62] != string.Empty) ? new DateTime?(Common.ConvertToDateTime(salaryColumns[62])) : GetNullableDate(default(DateTime?));
                                double fee = (finYear >= 2013 && salaryColumns[63] != string.Empty) ? Convert.ToDouble(salaryColumns[63]) : 0;
                                double interestpaidonhousingloanGovt = (finYear >= 2013 && salaryColumns[64] != string.Empty) ? Convert.ToDouble(salaryColumns[64]) : 0;
                                double interestpaidonhousingloanOthers = (finYear >= 2013 && salaryColumns[65] != string.Empty) ? Convert.ToDouble(salaryColumns[65]) : 0;
                                double professionaltax2 = (finYear >= 2013 && salaryColumns[66] != string.Empty) ? Convert.ToDouble(salaryColumns[66]) : 0;
                                double valueFringeBenefits = (finYear >= 2018 && salaryColumns[70] != string.Empty) ? Convert.ToDouble(salaryColumns[70]) : 0;
                                double isInterestPayableCredit = (finYear >= 2018 && salaryColumns[71] != string.Empty) ? Convert.ToDouble(salaryColumns[71]) : 0;
                                double creditunrecognisedprovidentfund = (finYear >= 2018 && salaryColumns[72] != string.Empty) ? Convert.ToDouble(salaryColumns[72]) : 0;
                                double creditunrecognizedprovidentfunddivident = (finYear >= 2018 && salaryColumns[73] != string.Empty) ? Convert.ToDouble(salaryColumns[73]) : 0;
                                double latedeductorhousingloan = (finYear >= 2018 && salaryColumns[74] != string.Empty) ? Convert.ToDouble(salaryColumns[74]) : 0;
                                double column75Amount = (finYear >= 2018 && salaryColumns[75] != string.Empty) ? Convert.ToDouble(salaryColumns[75]) : 0;
                                double column76Amount = (finYear >= 2018 && salaryColumns[76] != string.Empty) ? Convert.ToDouble(salaryColumns[76]) : 0;

                                // The record carries these members in this order, and the Distinct
                                // that follows drops records equal in every one of them.
                                return new
                                {
                                    batchId,
                                    deducteeId,
                                    deductorBranchId,
                                    allEmp,
                                    limitonaggregateset,
                                    deductionleasehold,
                                    houseperquisties,
                                    giftsvouchers,
                                    mediclallowenceperQtr,
                                    professionaltax,
                                    uniform,
                                    standardDeduction,
                                    exemptUnderTptaDeclaration,
                                    tptaConveyanceAllowance,
                                    valueAdditibal,
                                    tptaCompensatoryAllowance,
                                    tptaLocalConveyanceAllowance,
                                    tptadailyAllowance,
                                    houseRentAllowance,
                                    tptaTravelConcession,
                                    includeOthers,
                                    tptaLibraryServices,
                                    amountDeductor,
                                    amountDeductorOther,
                                    totalTaxableIncome,
                                    totalExemptionReported,
                                    totalDeductionReported,
                                    taxableIncome,
                                    incomeTaxAssesedReported,
                                    interestReported,
                                    tptaLeaveTravelAllowance,
                                    incomeTaxPaidByDeductor,
                                    surchageOnTaxReported,
                                    surchageDeductor,
                                    edcationCessOnTaxReported,
                                    secondaryEducationReported,
                                    secondaryHeadEducationReported,
                                    totaltaxReported,
                                    totalTCSTaxReported,
                                    column26Amount,
                                    column27Amount,
                                    travelConcessionReported,
                                    taxElectedFromOption,
                                    taxElectedFromOptionDeductor,
                                    otherAmount1,
                                    otherAmount2,
                                    otherAmount3,
                                    otherAmount4,
                                    otherAmount5,
                                    otherAmount6,
                                    column28Amount,
                                    column29Amount,
                                    tptaDeclaration,
                                    taxRelief,
                                    exemptionYear,
                                    declarationNumber,
                                    reportedeligibility,
                                    conditionsmet,
                                    firstProvisoSec192,
                                    thirdProvisoSec192,
                                    section89,
                                    schedule7,
                                    section80CCG,
                                    section89AUS,
                                    amountcontributed,
                                    specifiedemployee,
                                    reasonexcesssalary,
                                    minlimitcomp,
                                    offshoreProject,
                                    section194,
                                    schedule2,
                                    section80CAD,
                                    perksWaiver,
                                    section4016,
                                    employername,
                                    employeecategorycode,
                                    bookentered,
                                    ddandothervouchernumber,
                                    fee,
                                    interestpaidonhousingloanGovt,
                                    interestpaidonhousingloanOthers,
                                    professionaltax2,
                                    valueFringeBenefits,
                                    isInterestPayableCredit,
                                    creditunrecognisedprovidentfund,
                                    creditunrecognizedprovidentfunddivident,
                                    latedeductorhousingloan,
                                    column75Amount,
                                    column76Amount
                                };
                            }).Distinct().ToList();

                        // Turns the salary records into a table for the SALARYDETAIL insert.
                        dttemp = ToNullDataTable(insSalaryDetail);

                        // A failed salary insert clears val, and the section block below then does
                        // not run.
                        if (!DB.BulkInsert(dttemp, "SALARYDETAIL"))
                        {
                            val = false;
                        }
                        dttemp = null;
                        #endregion Salary Details
                    }
                    if (val)
                    {
                        #region Section04and16
                        // Reads the stored salary details after the salary insert; the joins below
                        // take their SALARYDETAILID from it.
                        DataTable dtSalaryDetail = new ImportFVUFacade().GetSalaryDetailID(SessionHelper.Current.SelectedBranchID);

                        // The salary sections are passed to every section 10, section 16 and
                        // chapter VI-A row builder.
                        var salarySections = new SalaryDetailsFacade().GetSalarySections();
                        
                        #region Section04
                        #region 4(i)
                        // From financial year 2018, one exemption row is made per salary row and
                        // per field 70 to 75 whose amount is above zero. Each field is inserted
                        // separately into the same table. These joins match on name and PAN only,
                        // without the PAN reference.
                        var section04 = (from row in enumerable2
                                         join salaryDetail in dtSalaryDetail.AsEnumerable()
                                         on new
                                         {
                                             DeducteeName = row.Split('^')[8].Trim().ToUpper(),
                                             PAN = row.Split('^')[6].Trim().ToUpper()
                                         }
                                         equals new
                                         {
                                             DeducteeName = salaryDetail.Field<string>("NAME").Trim().ToUpper(),
                                             PAN = salaryDetail.Field<string>("PAN").Trim().ToUpper()
                                         }
                                         where Common.ConvertToInt(SessionHelper.Current.FinYear) >= 2018 && (row.Split('^')[70] == "" ? 0 : Common.ConvertToDouble(row.Split('^')[70].Trim())) > 0
                                         select CreateSection10Row(row, salaryDetail, salarySections, 70)).ToList();

                        // For a year before 2018, the where clause drops every row, so this list
                        // and the next five are empty.
                        dttemp = ToNullDataTable(section04);

                        // Each of the six section 10 inserts runs even after an earlier one has
                        // failed; a failure only clears val.
                        if (!DB.BulkInsert(dttemp, "SECTION10DETAIL"))
                        {
                            val = false;
                        }
                        #endregion

                        #region 4(ii)
                        // Field 71 follows the same rule as field 70 above: one row for each
                        // salary row with an amount above zero.
                        var section04_2 = (from row in enumerable2
                                           join salaryDetail in dtSalaryDetail.AsEnumerable()
                                           on new
                                           {
                                               DeducteeName = row.Split('^')[8].Trim().ToUpper(),
                                               PAN = row.Split('^')[6].Trim().ToUpper()
                                           }
                                           equals new
                                           {
                                               DeducteeName = salaryDetail.Field<string>("NAME").Trim().ToUpper(),
                                               PAN = salaryDetail.Field<string>("PAN").Trim().ToUpper()
                                           }
                                           where Common.ConvertToInt(SessionHelper.Current.FinYear) >= 2018 && (row.Split('^')[71] == "" ? 0 : Common.ConvertToDouble(row.Split('^')[71].Trim())) > 0
                                           select CreateSection10Row(row, salaryDetail, salarySections, 71)).ToList();

                        dttemp = GetTableFromList(section04_2);

                        if (!DB.BulkInsert(dttemp, "SECTION10DETAIL"))
                        {
                            val = false;
                        }
                        #endregion

                        #region 4(iii)
                        var section04_3 = (from row in enumerable2
                                           join salaryDetail in dtSalaryDetail.AsEnumerable()
                                           on new
                                           {
                                               DeducteeName = row.Split('^')[8].Trim().ToUpper(),
                                               PAN = row.Split('^')[6].Trim().ToUpper()
                                           }
                                           equals new
                                           {
                                               DeducteeName = salaryDetail.Field<string>("NAME").Trim().ToUpper(),
                                               PAN = salaryDetail.Field<string>("PAN").Trim().ToUpper()
                                           }
                                           where Common.ConvertToInt(SessionHelper.Current.FinYear) >= 2018 && (row.Split('^')[72] == "" ? 0 : Common.ConvertToDouble(row.Split('^')[72].Trim())) > 0
                                           select CreateSection10Row(row, salaryDetail, salarySections, 72)).ToList();

                        dttemp = GetTableFromList(section04_3);

                        if (!DB.BulkInsert(dttemp, "SECTION10DETAIL"))
                        {
                            val = false;
                        }
                        #endregion

                        #region 4(iv)
                        var section04_4 = (from row in enumerable2
                                           join salaryDetail in dtSalaryDetail.AsEnumerable()
                                           on new
                                           {
                                               DeducteeName = row.Split('^')[8].Trim().ToUpper(),
                                               PAN = row.Split('^')[6].Trim().ToUpper()
                                           }
                                           equals new
                                           {
                                               DeducteeName = salaryDetail.Field<string>("NAME").Trim().ToUpper(),
                                               PAN = salaryDetail.Field<string>("PAN").Trim().ToUpper()
                                           }
                                           where Common.ConvertToInt(SessionHelper.Current.FinYear) >= 2018 && (row.Split('^')[73] == "" ? 0 : Common.ConvertToDouble(row.Split('^')[73].Trim())) > 0
                                           select CreateSection10Row(row, salaryDetail, salarySections, 73)).ToList();

                        dttemp = GetTableFromList(section04_4);

                        if (!DB.BulkInsert(dttemp, "SECTION10DETAIL"))
                        {
                            val = false;
                        }
                        #endregion

                        #region 4(v)
                        var section04_5 = (from row in enumerable2
                                           join salaryDetail in dtSalaryDetail.AsEnumerable()
                                           on new
                                           {
                                               DeducteeName = row.Split('^')[8].Trim().ToUpper(),
                                               PAN = row.Split('^')[6].Trim().ToUpper()
                                           }
                                           equals new
                                           {
                                               DeducteeName = salaryDetail.Field<string>("NAME").Trim().ToUpper(),
                                               PAN = salaryDetail.Field<string>("PAN").Trim().ToUpper()
                                           }
                                           where Common.ConvertToInt(SessionHelper.Current.FinYear) >= 2018 && (row.Split('^')[74] == "" ? 0 : Common.ConvertToDouble(row.Split('^')[74].Trim())) > 0
                                           select CreateSection10Row(row, salaryDetail, salarySections, 74)).ToList();

                        dttemp = GetTableFromList(section04_5);

                        if (!DB.BulkInsert(dttemp, "SECTION10DETAIL"))
                        {
                            val = false;
                        }
                        #endregion

                        #region 4(vi)
                        var section04_6 = (from row in enumerable2
                                           join salaryDetail in dtSalaryDetail.AsEnumerable()
                                           on new
                                           {
                                               DeducteeName = row.Split('^')[8].Trim().ToUpper(),
                                               PAN = row.Split('^')[6].Trim().ToUpper()
                                           }
                                           equals new
                                           {
                                               DeducteeName = salaryDetail.Field<string>("NAME").Trim().ToUpper(),
                                               PAN = salaryDetail.Field<string>("PAN").Trim().ToUpper()
                                           }
                                           where Common.ConvertToInt(SessionHelper.Current.FinYear) >= 2018 && (row.Split('^')[75] == "" ? 0 : Common.ConvertToDouble(row.Split('^')[75].Trim())) > 0
                                           select CreateSection10Row(row, salaryDetail, salarySections, 75)).ToList();

                        dttemp = GetTableFromList(section04_6);

                        if (!DB.BulkInsert(dttemp, "SECTION10DETAIL"))
                        {
                            val = false;
                        }
                        #endregion
                        #endregion

                        #region Section16
                        // Maps each SD row's field 3 to the SALARYDETAILID of its stored salary
                        // detail, matched on name, PAN and PAN reference. The query stays
                        // deferred, so it is evaluated again for the section 16 and chapter VI-A
                        // joins.
                        var salaryDetailKeys = from row in enumerable2
                                               join salaryDetail in dtSalaryDetail.AsEnumerable()
                                               on new
                                               {
                                                   DeducteeName = row.Split('^')[8].Trim().ToUpper(),
                                                   PAN = row.Split('^')[6].Trim().ToUpper(),
                                                   PANReference = row.Split('^')[7].Trim().ToUpper()
                                               }
                                               equals new
                                               {
                                                   DeducteeName = salaryDetail.Field<string>("NAME").Trim().ToUpper(),
                                                   PAN = salaryDetail.Field<string>("PAN").Trim().ToUpper(),
                                                   PANReference = salaryDetail.Field<string>("PANREFERENCE").Trim().ToUpper()
                                               }
                                               select new
                                               {
                                                   EMPSO = row.Split('^')[3].Trim(),
                                                   SALARYDETAILID = salaryDetail.Field<int>("SALARYDETAILID")
                                               };

                        // Takes the section 16 rows from the whole file.
                        var section16Rows = from salary in partAllRows.AsEnumerable()
                                            where salary.Split('^')[1] == "S16"
                                            select salary;

                        // Joins each S16 row to the salary details by field 3. A row whose field 3
                        // matches no salary row yields nothing, and a field 3 shared by two SD
                        // rows yields one row per match.
                        var section16 = (from section16Details in section16Rows
                                         join row in salaryDetailKeys.AsEnumerable()
                                         on new { EMPSO = section16Details.Split('^')[3].Trim() } equals new { EMPSO = row.EMPSO }
                                         select CreateSection16Row(section16Details, row.EMPSO, row.SALARYDETAILID, salarySections)).ToList();

                        dttemp = GetTableFromList(section16);

                        // A failed section 16 insert clears val, which skips chapter VI-A below.
                        if (!DB.BulkInsert(dttemp, "SECTION16DETAIL"))
                        {
                            val = false;
                        }
                        #endregion
                        #endregion

                        #region ChapterVIA
                        if (val)
                        {
                            var enumerableChapterVI = from salary in partAllRows.AsEnumerable()
                                                      where salary.Split('^')[1] == "C6A"
                                                      select salary;
                            // The format flag comes from the first C6A row only: 8 fields give
                            // false and any other count gives true. For example,
                            // "a^C6A^b^c^d^e^f^g" splits into 8 fields and gives false. The same
                            // flag is then used for every C6A row.
                            bool Fvu_6point4 = false;
                            if (enumerableChapterVI.Count() > 0)
                            {
                                string[] arrChapterVI = enumerableChapterVI.Take(1).ToArray();

                                Fvu_6point4 = (arrChapterVI[0].Split('^').Length == 8) ? false : true;
                            }

                            // Joins each C6A row to the salary details by field 3, in the same way
                            // as section 16.
                            var chapterVIRecords = (from chapterVIADetails in enumerableChapterVI
                                                    join row in salaryDetailKeys.AsEnumerable()
                                                    on new { EMPSO = chapterVIADetails.Split('^')[3].Trim() } equals new { EMPSO = row.EMPSO }
                                                    select CreateChapterVIARow(chapterVIADetails, row.EMPSO, row.SALARYDETAILID, salarySections, Fvu_6point4)).ToList();

                            // Only rows whose SALARYSECTIONID resolved to a value above 0 are
                            // inserted.
                            dttemp = GetTableFromList(chapterVIRecords.Where(item => item.SALARYSECTIONID > 0).ToList());

                            if (!DB.BulkInsert(dttemp, "CHAPTERVIADETAIL"))
                            {
                                val = false;
                            }
                        }
                        #endregion
                    }
                }
                #endregion
                WriteToFile("After SALARY DETAILS Region");
                WriteToFile("*************************************************");
                WriteToFile("*******Loop Ended at " + System.DateTime.Now.ToString() + " ********");
                WriteToFile("*************************************************");
                #region Updated 2016

                // The acknowledgement is saved only when val is still true. It is saved with AckID
                // -1, the branch, form and quarter, and the current time.
                if (val)
                {
                    WriteToFile("Before updating Status");
                    var acknowledgement = new Acknowledgement
                    {
                        AckID = -1,
                        BranchID = SessionHelper.Current.SelectedBranchID,
                        FormID = Convert.ToInt16(_formType),
                        QuarterID = Convert.ToInt16(_quarter),
                        EReturnGeneratedDate = System.DateTime.Now,
                        IsValid = true,
                        IsNillReturn = false
                    };
                    new AcknowledgementFacade().SaveAcknowledgementDetail(acknowledgement);
                    WriteToFile("After updating Status");
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception, such as a short row's bad index or a failed number conversion,
                // ends the import with false and logs only the message. Nothing here removes rows
                // already inserted by earlier steps or batches.
                val = false;
                WriteToFile("Exception Found:- " + ex.Message.ToString());
            }
            return val;
        }
        // This is reached only when the deductor import returned false.
        return false;
    }
}
