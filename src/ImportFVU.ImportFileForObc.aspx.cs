/*
 * Loads an import file into the database for the session's selected branch and the page's
 * _formType and _quarter. The file arrives already split into rows, with fields separated by '^'
 * and the record type in field 1. The two header rows must first be accepted by ImportFvuDeductor.
 * The remaining rows are handled in chunks of 5000: missing deductees are created, NONEMPLOYEE or
 * EMPLOYEE links are added, and challan (CD) and deduction (DD) rows are bulk inserted together
 * and linked. Salary (SD), S16 and C6A rows are then imported once for the whole file, and an
 * acknowledgement is saved. One ok flag carries any failure through to the return value.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;
using Jalsano.TDS.BusinessLayer.Facade;
using System.Data.SqlClient;
using Jalsano.TDS.DataLayer.DataObjects;
using Jalsano.Framework;

public partial class ImportExport_ImportFVU : BasePage, IRequiresSessionState
{
    /// <summary>
    /// Returns true only when the deductor was accepted, every bulk insert reported success and no
    /// exception reached the catch; a refused deductor returns false at once. partAllRows is passed
    /// by ref and is reassigned once the header rows are dropped, so the caller's variable ends up
    /// holding only the data rows. The array must hold at least two rows: the header pair is read
    /// before the try block, so a shorter array throws straight to the caller.
    /// </summary>
    private bool ImportFileForObc(ref string[] partAllRows)
    {
        var ok = true; var StopWatch = DateTime.Now;
        WriteToFile("*******Inside ImportFile********");
        bool isNewFVU = Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012;
        var FinYear = SessionHelper.Current.FinYear;
        bool newFVU5_4 = Common.ConvertToInt(FinYear) >= 2016;
        ok = true;
        WriteToFile("Before GetTaxSections() Method");
        List<TaxSections> sections = new TaxSectionFacade().GetTaxSections();
        WriteToFile("After GetTaxSections() Method and Before GetBanksDetail() Method");
        // The bank list is loaded once, before any chunk is read, and every chunk reuses it to
        // turn a challan's bank code into a BankId.
        List<Bank> banks = new BankFacade().GetBanksDetail();
        WriteToFile("After GetBanksDetail() Method");
        DataTable partNONEMP = new DataTable();
        // Holds the next serial number for NONEMPLOYEE rows. It is reloaded from GetSerialNo in
        // every chunk and bumped once per row built, so numbering continues from whatever is
        // already stored for the branch.
        int partNonEmpdedrecordCount = 1;
        // Set inside the loop from the form type and passed to every deductee and serial look-up
        // of that chunk, so reads and writes use the same setting.
        bool newFVU = false;
        // Only the first two rows go to ReadFVUDeductor; the data rows are handled after the
        // deductor is stored.
        string[] tempAllRows = { partAllRows[0], partAllRows[1] };
        eReturnBatchHeader deductor = ReadFVUDeductor(tempAllRows);
        // The deductor is written before any data row is touched. Its StateID is later passed to
        // CreateDeducteeTable for every deductee added.
        var isFileImported = new ImportFVUFacade().ImportFvuDeductor(deductor);
        // When ImportFvuDeductor returns false, the trailing return false is reached, and none of
        // the data rows are read or written.
        if (isFileImported)
        {
            WriteToFile("Inside If(ImportFvuDeductor())");
            try
            {
                WriteToFile("Inside Try Block");
                // skip is the index of the first row of the current chunk and take is the chunk
                // size. skip advances by take at the end of every loop pass.
                int skip = Common.ConvertToInt(0); int take = Common.ConvertToInt(5000);
                string[] validRows = null;
                // Holds the last challan row of the previous chunk, so deduction rows at the top
                // of the next chunk can still find their challan.
                string[] deducteesNonEmpRecords = null;
                //Start Importing data.
                partAllRows = partAllRows.Skip(2).Take(partAllRows.Count() - 2).ToArray<string>();
                var count = partAllRows.Count();
                // Turns the row total into a number of chunks by rounding up. For example, 12001
                // rows give 12001 % 5000 = 2001 and 12001 / 5000 = 2, so count becomes 3: rows 0
                // to 4999, rows 5000 to 9999 and rows 10000 to 12000. With no data rows, count
                // stays 0 and the loop body never runs.
                if (count > 0)
                {
                    var b = count % take;
                    count = Convert.ToInt32(count / take);
                    if (b > 0)
                        ++count;
                }

                // Reused for several database reads inside each chunk. Each assignment replaces
                // the previous result, so code reading it must follow the read it depends on.
                var tempDed = new DataTable();
                WriteToFile("*************************************************");
                WriteToFile("*******Loop Started at " + System.DateTime.Now.ToString() + " ********");
                WriteToFile("*************************************************");
                for (int order = 1; order <= count; order++)
                {
                    // The logged upper bound is always skip + take, even when the last chunk holds
                    // fewer rows.
                    WriteToFile("*******" + order + " Loop Started. Record processing " + skip + " to" +
                                Convert.ToInt32(skip + take) + " ********");
                    // Reset for every chunk. The deductee look-ups and LinkedDeduction therefore
                    // see only the PANs that appear in this chunk.
                    var panCollection = "";
                    // Slices the current window. With skip 10000 on 12001 rows, Take(5000) simply
                    // returns the last 2001 rows.
                    validRows = partAllRows.Skip(skip).Take(take).ToArray<string>();
                    // Every row must contain at least one '^', because field 1 is read from each
                    // row in these filters; a row without one throws IndexOutOfRangeException,
                    // which the catch turns into a false result. dedRecords holds the chunk's
                    // first row only when that row is a DD record, so its count is 0 or 1. That
                    // count decides below whether the previous chunk's last challan row is carried
                    // over.
                    var dedRecords = validRows.Skip(0).Take(1).ToArray<string>().AsEnumerable().Where(frows => frows.Split('^')[1] == "DD");
                    //From ded file to import Non Emp
                    var defGrp2 = validRows.Where(lines => lines.Split('^')[1] == "DD")
                        .Select(lines =>
                        {
                            // DD rows carry the deductee name in field 12, the PAN in field 9, the
                            // deductee code in field 7 and the PAN reference in field 11. For
                            // Form24Q the code is forced to 0, so matching ignores it. Distinct
                            // compares all four property values, because anonymous types use value
                            // equality.
                            var deducteeName = lines.Split('^')[12].Trim();
                            var panno = lines.Split('^')[9].Trim().ToUpper();
                            var code = _formType == FormType.Form24Q
                                ? 0
                                : Common.ConvertToInt(lines.Split('^')[7].Trim());
                            var panRef = lines.Split('^')[11].Trim().ToUpper();
                            return new { DeducteeName = deducteeName, PanNo = panno, Code = code, PanReference = panRef };
                        }).Distinct().ToList();

                    // allDeds refers to the same list as defGrp2 unless the Form24Q fourth-quarter
                    // case below replaces it.
                    var allDeds = defGrp2;

                    // SD rows use different positions: name in field 8, PAN in field 6 and PAN
                    // reference in field 7, with Code fixed at 0. The anonymous shape has the same
                    // property names, types and order as defGrp2, so the two lists share one type,
                    // which lets Union combine them below.
                    var salGrp = validRows.Where(lines => lines.Split('^')[1] == "SD")
                        .Select(lines =>
                        {
                            var deducteeName = lines.Split('^')[8].Trim();
                            var panno = lines.Split('^')[6].Trim().ToUpper();
                            var panRef = lines.Split('^')[7].Trim().ToUpper();
                            return new { DeducteeName = deducteeName, PanNo = panno, Code = 0, PanReference = panRef };
                        })
                        .Distinct().ToList();

                    // For a Form24Q fourth-quarter file, deductees found only in salary rows are
                    // added as well. Union removes value-equal entries. A person listed in both DD
                    // and SD rows with the same name, PAN and reference appears once, because both
                    // sides carry code 0 here.
                    if (_formType == FormType.Form24Q && _quarter == Quarter.Q4)
                    {
                        allDeds = null;
                        allDeds = defGrp2.Union(salGrp).Distinct().ToList();
                    }
                    // Reduces the deductees to distinct PANs. Two deductees sharing a PAN but
                    // differing in name produce a single PAN entry.
                    var dedCollection = allDeds.Select(dedrows => new
                    {
                        PAN = dedrows.PanNo
                    }).Distinct().ToList();
                    foreach (var item in dedCollection)
                    {
                        panCollection = panCollection + "," + item.PAN;
                    }
                    dedCollection = null;

                    // The list was built with a leading comma, which is removed here. For example
                    // ",P1,P2" becomes "P1,P2". With no deductees the string stays empty, because
                    // IndexOf returns -1 and the substring starts at 0.
                    panCollection = panCollection.Substring(panCollection.IndexOf(',') + 1);
                    WriteToFile("*******PanList Prepared********");
                    // newFVU is true for every form except Form24Q.
                    if (_formType != FormType.Form24Q)
                        newFVU = true;
                    else
                        newFVU = false;
                    WriteToFile("Before GetDeducteeDetail(true) Method");
                    // The first read, with true as the third argument, supplies NAME, PAN, CODE
                    // and PANREFERENCE. These values are compared against the file to find which
                    // deductees are not stored yet.
                    tempDed = new ImportFVUFacade().GetDeducteeDetailForTdsImport(SessionHelper.Current.SelectedBranchID, newFVU, true, panCollection);
                    WriteToFile("After GetDeducteeDetail(true) Method");
                    // Both the file entries here and the database rows below are trimmed and
                    // upper-cased in the same way, so the set difference compares like with like.
                    var deducteeList = allDeds.Select(lines => new NonEmp()
                    {
                        DeducteeName = lines.DeducteeName.Trim(),
                        PAN = lines.PanNo.Trim().ToUpper(),
                        DeducteeCode = lines.Code,
                        PanReference = lines.PanReference.Trim().ToUpper()
                    }).Distinct().ToList();

                    var NonEmpExisted1 = tempDed.AsEnumerable().Select(deductee => new NonEmp()
                    {
                        DeducteeName = deductee.Field<string>("NAME").Trim(),
                        PAN = deductee.Field<string>("PAN").Trim().ToUpper(),
                        DeducteeCode = deductee.Field<int>("CODE"),
                        PanReference = deductee.Field<string>("PANREFERENCE").Trim().ToUpper()
                    }).Distinct().ToList();

                    // Except keeps the file's deductees that have no equal entry among the
                    // database rows, as decided by NonEmp's equality. The query is deferred and
                    // recomputed on each use (Count, the joins below). Both inputs are already
                    // materialized lists, so the result stays the same even after tempDed is
                    // reassigned.
                    var NonEmpNotExisted = deducteeList.Except(NonEmpExisted1);
                    var NonEmployeeNotExisted = NonEmpNotExisted;
                    WriteToFile("Before CreateDeducteeTable() if()");
                    if (NonEmployeeNotExisted.Count() > 0)
                    {
                        WriteToFile("Before CreateDeducteeTable() inside if()");
                        // A failure here sets ok to false. This chunk's insert blocks and those of
                        // every later chunk are then skipped, but the loop keeps running its
                        // look-ups.
                        if (!CreateDeducteeTable(NonEmployeeNotExisted, deductor.StateID, newFVU))
                        {
                            ok = false;
                        }
                        WriteToFile("After CreateDeducteeTable() Method");
                    }
                    WriteToFile("After GetDeducteeDetail(false) Method");
                    // The second read, with false as the third argument, happens after new
                    // deductees may have been created. Its rows carry DEDUCTEEID, which the
                    // NONEMPLOYEE and EMPLOYEE links below need.
                    tempDed = new ImportFVUFacade().GetDeducteeDetailForTdsImport(SessionHelper.Current.SelectedBranchID, newFVU, false, panCollection);
                    WriteToFile("After GetDeducteeDetail(false) Method and Before GetSerialNo() Method");
                    // Starting serial number for this chunk's NONEMPLOYEE rows.
                    partNonEmpdedrecordCount = new ImportFVUFacade().GetSerialNo(SessionHelper.Current.SelectedBranchID, newFVU);
                    WriteToFile("After GetSerialNo() Method");
                    if (ok)
                    {
                        // For forms other than Form24Q, NONEMPLOYEE links are built only for
                        // deductees that the first read did not find, because the join below runs
                        // through NonEmployeeNotExisted.
                        if (_formType != FormType.Form24Q)
                        {
                            var myDed = tempDed.AsEnumerable().Select(t => new
                            {
                                DeducteeName = t.Field<string>("NAME").Trim(),
                                PAN = t.Field<string>("PAN").Trim().ToUpper(),
                                DeducteeCode = t.Field<int>("CODE"),
                                PANReference = t.Field<string>("PANREFERENCE").Trim().ToUpper(),
                                DEDUCTEEID = t.Field<int>("DEDUCTEEID")
                            }).Distinct().ToList();
                            // Here the code comes straight from field 7. This branch excludes
                            // Form24Q, so these codes match the ones deducteeList used.
                            var defGrp1 = validRows.AsEnumerable().Where(row => row.Split('^')[1] == "DD").Select(row => new
                            {
                                DeducteeName = row.Split('^')[12].Trim(),
                                PAN = row.Split('^')[9].Trim().ToUpper(),
                                DEDUCTEECODE = Common.ConvertToInt(row.Split('^')[7].Trim()),
                                PANRReference = row.Split('^')[11].Trim().ToUpper()
                            }).Distinct();

                            // The first join keeps only the file's DD deductees that were missing
                            // before this chunk. Both keys are trimmed and upper-cased.
                            var benDedJoin = defGrp1.Join(NonEmployeeNotExisted.AsEnumerable(),
                                                        row => new
                                                        {
                                                            DeducteeName = row.DeducteeName.Trim(),
                                                            PANno = row.PAN.ToUpper(),
                                                            DeducteeCode = row.DEDUCTEECODE,
                                                            PanReference = row.PANRReference.Trim().ToUpper()
                                                        },
                                                        c => new
                                                        {
                                                            DeducteeName = c.DeducteeName.Trim(),
                                                            PANno = c.PAN.Trim().ToUpper(),
                                                            DeducteeCode = c.DeducteeCode,
                                                            PanReference = c.PanReference.Trim().ToUpper()
                                                        },
                                                        (a, b) => new { row = a, c = b });

                            // The second join finds each new deductee's DEDUCTEEID in the rows
                            // read after creation. That id fills both DeducteeID and EmployeeCode,
                            // and BatchNo is fixed at 0.
                            var benDedJoinedDeds = benDedJoin.Join(myDed,
                                                        nonemps => new
                                                        {
                                                            DeducteeName = nonemps.c.DeducteeName.Trim(),
                                                            PANno = nonemps.c.PAN.Trim().ToUpper(),
                                                            DeducteeCode = nonemps.c.DeducteeCode,
                                                            PanReference = nonemps.c.PanReference.Trim().ToUpper()
                                                        },
                                                        deds => new
                                                        {
                                                            DeducteeName = deds.DeducteeName.Trim(),
                                                            PANno = deds.PAN.Trim().ToUpper(),
                                                            DeducteeCode = deds.DeducteeCode,
                                                            PanReference = deds.PANReference.Trim().ToUpper()
                                                        },
                                                        (c, deds) => new
                                                        {
                                                            DeducteeID = deds.DEDUCTEEID,
                                                            DeductorBranchID = SessionHelper.Current.SelectedBranchID,
                                                            EmployeeCode = Common.ConvertToInt(deds.DEDUCTEEID),
                                                            FormID = (int)_formType,
                                                            QuarterID = (int)_quarter,
                                                            BatchNo = 0,
                                                            SerialNo = (partNonEmpdedrecordCount++)
                                                        }).Distinct();

                            // The join is deferred, so partNonEmpdedrecordCount++ runs while
                            // ToList enumerates it, giving each row a consecutive number. For
                            // example, a start value of 41 and three rows produce serials 41, 42
                            // and 43, and the counter ends at 44.
                            partNONEMP = ToNullDataTable(benDedJoinedDeds.ToList());

                            if (partNONEMP.Rows.Count > 0)
                            {
                                // The table-and-name overload of DB.BulkInsert reports failure
                                // through its return value, which clears ok. The tables are then
                                // released.
                                if (!DB.BulkInsert(partNONEMP, "NONEMPLOYEE"))
                                { ok = false; }
                                partNONEMP = null; tempDed = null;
                            }
                        }
                        WriteToFile("After NONEMPLOYEE Region and Before EMPLOYEE Region");
                        // For Form24Q the new deductees become EMPLOYEE rows instead of
                        // NONEMPLOYEE rows.
                        if (_formType == FormType.Form24Q)
                        {
                            // tempDed here is the second read, taken after creation, so it carries
                            // DEDUCTEEID.
                            var deductee = tempDed.AsEnumerable().Select(t => new Employee
                            {
                                DeducteeName = t.Field<string>("NAME").Trim(),
                                PAN = t.Field<string>("PAN").Trim().ToUpper(),
                                DeducteeID = t.Field<int>("DEDUCTEEID"),
                                PANReference = t.Field<string>("PANREFERENCE").Trim().ToUpper()
                            }).ToList();
                            // Matches on name, PAN and PAN reference without the code, since
                            // Form24Q codes are 0 on the file side. DOB and DOJ get the current
                            // time, gender Gender.Male and residency true, because these values
                            // are not read from the file at this step.
                            var x = from s in NonEmployeeNotExisted.AsEnumerable()
                                    join d in deductee.AsEnumerable()
                                        on new { n = s.DeducteeName, p = s.PAN, pr = s.PanReference.Trim().ToUpper() }
                                    equals new { n = d.DeducteeName, p = d.PAN, pr = d.PANReference.Trim().ToUpper() }
                                    select new
                                    {
                                        DeducteeID = (d == null ? 0 : d.DeducteeID),
                                        DeducteeName = (s == null ? null : s.DeducteeName.Trim()),
                                        PANno = (d == null ? null : d.PAN.Trim().ToUpper()),
                                        DOB = DateTime.Now,
                                        DOJ = DateTime.Now,
                                        GENDER = Gender.Male,
                                        ISRESIDENT = true
                                    };
                            partNONEMP = ToNullDataTable(x.ToList());

                            if (partNONEMP.Rows.Count > 0)
                            {
                                // An EMPLOYEE insert failure clears ok, which also skips the
                                // challan and deduction step for this chunk.
                                if (!DB.BulkInsert(partNONEMP, "EMPLOYEE"))
                                { ok = false; }
                                partNONEMP = null; tempDed = null;
                            }
                        }
                        WriteToFile("After EMPLOYEE Region and Before CHALLAN Region");
                    }
                    if (ok)
                    {
                        var ChallanMaxSeries = new ImportFVUFacade().GetChallanSNo(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter);
                        // Deferred query over this chunk's CD rows. It is replaced by an array
                        // when the previous chunk's last challan row is merged in below.
                        var tempChallan = validRows.Where(challan => challan.Split('^')[1] == "CD");
                        // Left-joins the distinct trimmed bank codes from field 15 to the bank
                        // list. A code that is not in the list gets a placeholder with BankId -1
                        // and an empty code.
                        var bankcodes = tempChallan.Select(row => new { BANKCODE = row.Split('^')[15].Trim() })
                                                    .Distinct()
                                                    .GroupJoin(banks,
                                                            code => code.BANKCODE,
                                                            bank => bank.BankCode,
                                                            (code, bankCodes) => new { code, bankCodes })
                                                    .SelectMany(c => c.bankCodes.DefaultIfEmpty(new Bank { BankId = -1, BankCode = "" }),
                                                                  (c, bankcode) => new { BankID = bankcode.BankId, BANKCODE = bankcode.BankCode });

                        // Collects the distinct pairs of challan id (field 3) and section (field
                        // 2) from DD rows.
                        var defGrp = validRows.Where(lines => lines.Split('^')[1] == "DD")
                            .Select(lines => new
                            {
                                eReturnID = lines.Split('^')[3].Trim(),
                                TaxName = lines.Split('^')[2].Trim()
                            }).Distinct().ToList();

                        // Keeps one section per challan id: the smallest name by the default
                        // string comparison. Because each id appears once, the section join below
                        // never multiplies challan rows.
                        var defGrp1 = defGrp.GroupBy(fil => fil.eReturnID)
                                            .Select(rr => new { TaxName = rr.Min(item => item.TaxName), eReturnID = rr.Key });

                        // Challans are matched to bank codes on field 15 untrimmed, against the
                        // trimmed codes above, so a field with surrounding spaces finds no bank.
                        // Sections are matched on field 3.
                        var challanDetails = (from lines in tempChallan
                                              join bank in bankcodes on lines.Split('^')[15] equals bank.BANKCODE into bankGroup
                                              join sec in defGrp1 on new { eReturnID = lines.Split('^')[3] } equals new { eReturnID = sec.eReturnID } into sectionGroup
                                              from def in sectionGroup.DefaultIfEmpty()
                                              from bankcode in bankGroup.DefaultIfEmpty()
                                              select new
                                              {
                                                  // A code found in banks gives its BankId. A
                                                  // non-empty code that is not found gives BankID 0
                                                  // and BankCode "", because its placeholder carries
                                                  // an empty code that the field cannot equal.
                                                  BankID = bankcode == null ? 0 : bankcode.BankID,
                                                  ChallanSerialNo = lines.Split('^')[0].Trim(),
                                                  ChallanSerNo = lines.Split('^')[3].Trim(),
                                                  ChallanNo = lines.Split('^')[11].Trim(),
                                                  TDSDate = lines.Split('^')[17].Trim(),
                                                  TaxDeposited = lines.Split('^')[26].Trim(),
                                                  InterestAmount = lines.Split('^')[24].Trim(),
                                                  InterestSurcharge = lines.Split('^')[5].Trim(),
                                                  IntereatEducationCess = lines.Split('^')[6].Trim(),
                                                  IntereatHigherEducationCess = lines.Split('^')[7].Trim(),
                                                  PenaltyAmount = lines.Split('^')[8].Trim(),
                                                  OtherAmount = lines.Split('^')[25].Trim(),
                                                  OtherSurcharge = lines.Split('^')[10].Trim(),
                                                  OtherEducationCess = lines.Split('^')[11].Trim(),
                                                  OtherHigherEducationCess = lines.Split('^')[12].Trim(),
                                                  ChequeDDNo = lines.Split('^')[35].Trim(),
                                                  BookIdentificationNo = lines.Split('^')[14].Trim(),
                                                  IncomeTaxPaid = lines.Split('^')[21].Trim(),
                                                  BankCode = bankcode == null ? "" : bankcode.BANKCODE,
                                                  CHALLANTOTAL = Common.ConvertToDouble(lines.Split('^')[26].Trim())
                                              }).Distinct().ToList().Where(item => item.CHALLANTOTAL > 0d);

                        // The table name is set here because the DataSet overload of BulkInsert
                        // below receives no separate name, unlike the single-table calls.
                        var challanmain = ToNullDataTable(challanDetails.ToList());
                        challanmain.TableName = "CHALLANDETAIL";
                        WriteToFile("After CHALLAN Region and Before DEDUCTIODETAIL Region");
                        sections = new TaxSectionFacade().GetTaxSections();
                        // When this chunk begins with a DD row, the challan row carried from the
                        // previous chunk is placed ahead of this chunk's CD rows. challanmain is
                        // already built at this point, so the carried row is used only for joining
                        // deductions and is not inserted again.
                        if (dedRecords.Count() == 1)
                        {
                            var TempArray1 = new string[deducteesNonEmpRecords.Length + tempChallan.Count()];
                            Array.Copy(deducteesNonEmpRecords, TempArray1, deducteesNonEmpRecords.Length);
                            Array.Copy(tempChallan.ToArray(), 0, TempArray1, deducteesNonEmpRecords.Length, tempChallan.Count());
                            tempChallan = TempArray1;
                            TempArray1 = null;
                        }
                        // Remembers the last challan row, including a carried one, for the next
                        // chunk. For example, if a chunk ends on a CD row with challan id 12 and
                        // the next chunk opens with DD rows for id 12, those rows still find their
                        // challan.
                        if (tempChallan.Count() > 0)
                        {
                            deducteesNonEmpRecords = tempChallan.Skip(tempChallan.Count() - 1).Take(1).ToArray<string>();
                        }
                        // The third deductee read returns DEDUCTEEID for the deductees of this
                        // chunk's PANs, both old and new, which every deduction row needs.
                        var dedTemp = new ImportFVUFacade().GetDeducteeID(SessionHelper.Current.SelectedBranchID, newFVU, panCollection);
                        var deductionSerialNoEntitiy = new ImportFVUFacade().GetDeductionSNo(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter);
                        var DeductionMaxSeries = deductionSerialNoEntitiy.DeductionSerialNo;
                        int partPayId = deductionSerialNoEntitiy.PartPaymentID;
                        var partCountTotalNonEmpDeductee = validRows.Where(item => item.Split('^')[1] == "DD").Count();
                        // Deferred DD-row query. Each branch below joins it to deductees and
                        // challans.
                        var newHeads = validRows.Where(item => item.Split('^')[1] == "DD").Select(ded => ded);
                        DataTable dedDetail = null;
                        // The ClientName setting must exist: a missing key makes ToUpper throw,
                        // and the catch turns that into a false result. Upper-casing makes the
                        // comparison below insensitive to the setting's case.
                        var currentSection = ConfigurationManager.AppSettings["ClientName"].ToUpper();
                        // Years before 2013 with this client value use year-specific column sets.
                        // Only 2010, 2011 and 2012 build a table in this branch.
                        if (Common.ConvertToInt(SessionHelper.Current.FinYear) < 2013 && currentSection == "QUAVARO BANK")
                        {
                            if (Common.ConvertToInt(SessionHelper.Current.FinYear) == 2010)
                            {
                                // Each DD row is joined to its deductee by name, PAN, code (0 for
                                // Form24Q) and PAN reference, and to every challan row sharing
                                // field 3. A DD row without a match on either side is dropped.
                                // Several matches yield several deduction rows.
                                var deduction = from ded in newHeads.AsEnumerable()
                                                join deds in dedTemp.AsEnumerable()
                                                  on new
                                                  {
                                                      NAME = ded.Split('^')[12].Trim(),
                                                      PAN = ded.Split('^')[9].Trim().ToUpper(),
                                                      CODE = _formType == FormType.Form24Q ? 0 : Common.ConvertToInt(ded.Split('^')[7].Trim()),
                                                      PRREFERENCE = ded.Split('^')[11].Trim().ToUpper()
                                                  }
                                                      equals new
                                                      {
                                                          NAME = deds.Field<string>("NAME").Trim(),
                                                          PAN = deds.Field<string>("PAN").Trim().ToUpper(),
                                                          CODE = deds.Field<int>("CODE"),
                                                          PRREFERENCE = deds.Field<string>("PANREFERENCE").Trim().ToUpper()
                                                      }
                                                join challans in tempChallan on ded.Split('^')[3] equals challans.Split('^')[3]
                                                select new
                                                {
                                                    // Field 21 fills both TotalAmountCredited and
                                                    // TaxDeductedOnFee, and field 45 is not read. Field
                                                    // 50 is the last index, so each DD row needs at
                                                    // least 51 fields. The 2010 shape maps no value from
                                                    // field 48.
                                                    DeducteeID = deds.Field<int>("DEDUCTEEID"),
                                                    MainSerialNo = ded.Split('^')[0].Trim(),
                                                    RecordType = ded.Split('^')[1].Trim(),
                                                    SectionCode = ded.Split('^')[2].Trim(),
                                                    ChallanSerNo = challans.Split('^')[3].Trim(),
                                                    EmployerTypeFlag = ded.Split('^')[4].Trim(),
                                                    ReasonCode = ded.Split('^')[5].Trim(),
                                                    CertificateNo = ded.Split('^')[8].Trim(),
                                                    TotalAmountCredited = ded.Split('^')[21].Trim(),
                                                    TotalTaxDeducted = ded.Split('^')[13].Trim(),
                                                    TotalTaxDeposited = ded.Split('^')[14].Trim(),
                                                    SumOfPartPayment = ded.Split('^')[15].Trim(),
                                                    DateOfPayment = ded.Split('^')[16].Trim(),
                                                    LeaseHolds = ded.Split('^')[17].Trim(),
                                                    Leasors = ded.Split('^')[18].Trim(),
                                                    Licensees = ded.Split('^')[19].Trim(),
                                                    Licensors = ded.Split('^')[20].Trim(),
                                                    TaxDeductedOnFee = ded.Split('^')[21].Trim(),
                                                    TaxDeductedOnRent = ded.Split('^')[22].Trim(),
                                                    TaxDeductedOnSalary = ded.Split('^')[23].Trim(),
                                                    TotalTaxDeductedOnPartyAccount = ded.Split('^')[24].Trim(),
                                                    TotalTaxDepositedOnTaxDeductedOnParty = ded.Split('^')[25].Trim(),
                                                    AmountOfPaymentAccountingExpenses = ded.Split('^')[26].Trim(),
                                                    AmountOfPaymentDebitedIfNotExpensedElseWhere = ded.Split('^')[27].Trim(),
                                                    AmountOfPaymentCreditedSuspenceAccountTDS = ded.Split('^')[28].Trim(),
                                                    AmountOfCreditCapitalAccount = ded.Split('^')[29].Trim(),
                                                    AmountOfPaymentDebitProvisioForExpenses = ded.Split('^')[30].Trim(),
                                                    AmountOfPaymentAccountingExpensesPAndLAccount = ded.Split('^')[31].Trim(),
                                                    AmountOfPaymentDebitedBeforeDueDate = ded.Split('^')[32].Trim(),
                                                    AmountOfPaymentDebitedAfterDueDate = ded.Split('^')[33].Trim(),
                                                    AmountOfIncomeReportedInAssessmentYear = ded.Split('^')[34].Trim(),
                                                    AmountOfIncomeReportedInEarlierAssessmentYear = ded.Split('^')[35].Trim(),
                                                    SectionUnderWhichDeductionBooked = ded.Split('^')[36].Trim(),
                                                    SectionUnderWhichDeducteeIsAssessedInRespectOfIncome = ded.Split('^')[37].Trim(),
                                                    AmountPaidCreditedTax = ded.Split('^')[38].Trim(),
                                                    DateOfFiling = ded.Split('^')[39].Trim(),
                                                    AmountPaidCreditedTDSTCS = ded.Split('^')[40].Trim(),
                                                    DateOfDeduction = ded.Split('^')[41].Trim(),
                                                    AmountForWhichDeducteeEntitledToUtilizeDeclarationForm = ded.Split('^')[42].Trim(),
                                                    DateOnWhichDeducteeEntitledToUtilizeDeclarationForm = ded.Split('^')[43].Trim(),
                                                    DateOfDepositIntoAccountUnderSchemeSpecifiedInSection80c = ded.Split('^')[44].Trim(),
                                                    IncomeByWayOfDividend = ded.Split('^')[46].Trim(),
                                                    IncomeByWayOfInterest = ded.Split('^')[47].Trim(),
                                                    FullPaymentNature = ded.Split('^')[49].Trim(),
                                                    DeductionFlagSection94A = ded.Split('^')[50].Trim()
                                                };

                                dedDetail = ToNullDataTable(deduction.ToList());
                                dedDetail.TableName = "DEDUCTIONDETAIL";
                            }
                            else if (Common.ConvertToInt(SessionHelper.Current.FinYear) == 2011)
                            {
                                // The 2011 shape matches 2010 but also maps field 48 to
                                // IncomeByWayOfOtherFundsExceptingStockMarket.
                                var deduction = from ded in newHeads.AsEnumerable()
                                                join deds in dedTemp.AsEnumerable()
                                                  on new
                                                  {
                                                      NAME = ded.Split('^')[12].Trim(),
                                                      PAN = ded.Split('^')[9].Trim().ToUpper(),
                                                      CODE = _formType == FormType.Form24Q ? 0 : Common.ConvertToInt(ded.Split('^')[7].Trim()),
                                                      PANREFERENCE = ded.Split('^')[11].Trim().ToUpper()
                                                  }
                                                      equals new
                                                      {
                                                          NAME = deds.Field<string>("NAME").Trim(),
                                                          PAN = deds.Field<string>("PAN").Trim().ToUpper(),
                                                          CODE = deds.Field<int>("CODE"),
                                                          PANREFERENCE = deds.Field<string>("PANREFERENCE").Trim().ToUpper()
                                                      }
                                                join challans in tempChallan on ded.Split('^')[3] equals challans.Split('^')[3]
                                                select new
                                                {
                                                    DeducteeID = deds.Field<int>("DEDUCTEEID"),
                                                    MainSerialNo = ded.Split('^')[0].Trim(),
                                                    RecordType = ded.Split('^')[1].Trim(),
                                                    SectionCode = ded.Split('^')[2].Trim(),
                                                    ChallanSerNo = challans.Split('^')[3].Trim(),
                                                    EmployerTypeFlag = ded.Split('^')[4].Trim(),
                                                    ReasonCode = ded.Split('^')[5].Trim(),
                                                    CertificateNo = ded.Split('^')[8].Trim(),
                                                    TotalAmountCredited = ded.Split('^')[21].Trim(),
                                                    TotalTaxDeducted = ded.Split('^')[13].Trim(),
                                                    TotalTaxDeposited = ded.Split('^')[14].Trim(),
                                                    SumOfPartPayment = ded.Split('^')[15].Trim(),
                                                    DateOfPayment = ded.Split('^')[16].Trim(),
                                                    LeaseHolds = ded.Split('^')[17].Trim(),
                                                    Leasors = ded.Split('^')[18].Trim(),
                                                    Licensees = ded.Split('^')[19].Trim(),
                                                    Licensors = ded.Split('^')[20].Trim(),
                                                    TaxDeductedOnFee = ded.Split('^')[21].Trim(),
                                                    TaxDeductedOnRent = ded.Split('^')[22].Trim(),
                                                    TaxDeductedOnSalary = ded.Split('^')[23].Trim(),
                                                    TotalTaxDeductedOnPartyAccount = ded.Split('^')[24].Trim(),
                                                    TotalTaxDepositedOnTaxDeductedOnParty = ded.Split('^')[25].Trim(),
                                                    AmountOfPaymentAccountingExpenses = ded.Split('^')[26].Trim(),
                                                    AmountOfPaymentDebitedIfNotExpensedElseWhere = ded.Split('^')[27].Trim(),
                                                    AmountOfPaymentCreditedSuspenceAccountTDS = ded.Split('^')[28].Trim(),
                                                    AmountOfCreditCapitalAccount = ded.Split('^')[29].Trim(),
                                                    AmountOfPaymentDebitProvisioForExpenses = ded.Split('^')[30].Trim(),
                                                    AmountOfPaymentAccountingExpensesPAndLAccount = ded.Split('^')[31].Trim(),
                                                    AmountOfPaymentDebitedBeforeDueDate = ded.Split('^')[32].Trim(),
                                                    AmountOfPaymentDebitedAfterDueDate = ded.Split('^')[33].Trim(),
                                                    AmountOfIncomeReportedInAssessmentYear = ded.Split('^')[34].Trim(),
                                                    AmountOfIncomeReportedInEarlierAssessmentYear = ded.Split('^')[35].Trim(),
                                                    SectionUnderWhichDeductionBooked = ded.Split('^')[36].Trim(),
                                                    SectionUnderWhichDeducteeIsAssessedInRespectOfIncome = ded.Split('^')[37].Trim(),
                                                    AmountPaidCreditedTax = ded.Split('^')[38].Trim(),
                                                    DateOfFiling = ded.Split('^')[39].Trim(),
                                                    AmountPaidCreditedTDSTCS = ded.Split('^')[40].Trim(),
                                                    DateOfDeduction = ded.Split('^')[41].Trim(),
                                                    AmountForWhichDeducteeEntitledToUtilizeDeclarationForm = ded.Split('^')[42].Trim(),
                                                    DateOnWhichDeducteeEntitledToUtilizeDeclarationForm = ded.Split('^')[43].Trim(),
                                                    DateOfDepositIntoAccountUnderSchemeSpecifiedInSection80c = ded.Split('^')[44].Trim(),
                                                    IncomeByWayOfDividend = ded.Split('^')[46].Trim(),
                                                    IncomeByWayOfInterest = ded.Split('^')[47].Trim(),
                                                    IncomeByWayOfOtherFundsExceptingStockMarket = ded.Split('^')[48].Trim(),
                                                    FullPaymentNature = ded.Split('^')[49].Trim(),
                                                    DeductionFlagSection94A = ded.Split('^')[50].Trim()
                                                };

                                dedDetail = ToNullDataTable(deduction.ToList());
                                dedDetail.TableName = "DEDUCTIONDETAIL";
                            }
                            else if (Common.ConvertToInt(SessionHelper.Current.FinYear) == 2012)
                            {
                                // The 2012 shape has the same columns and field positions as the
                                // 2011 one.
                                var deduction = from ded in newHeads.AsEnumerable()
                                                join deds in dedTemp.AsEnumerable()
                                                  on new
                                                  {
                                                      NAME = ded.Split('^')[12].Trim(),
                                                      PAN = ded.Split('^')[9].Trim().ToUpper(),
                                                      CODE = _formType == FormType.Form24Q ? 0 : Common.ConvertToInt(ded.Split('^')[7].Trim()),
                                                      PANREFERENCE = ded.Split('^')[11].Trim().ToUpper()
                                                  }
                                                      equals new
                                                      {
                                                          NAME = deds.Field<string>("NAME").Trim(),
                                                          PAN = deds.Field<string>("PAN").Trim().ToUpper(),
                                                          CODE = deds.Field<int>("CODE"),
                                                          PANREFERENCE = deds.Field<string>("PANREFERENCE").Trim().ToUpper()
                                                      }
                                                join challans in tempChallan on ded.Split('^')[3] equals challans.Split('^')[3]
                                                select new
                                                {
                                                    DeducteeID = deds.Field<int>("DEDUCTEEID"),
                                                    MainSerialNo = ded.Split('^')[0].Trim(),
                                                    RecordType = ded.Split('^')[1].Trim(),
                                                    SectionCode = ded.Split('^')[2].Trim(),
                                                    ChallanSerNo = challans.Split('^')[3].Trim(),
                                                    EmployerTypeFlag = ded.Split('^')[4].Trim(),
                                                    ReasonCode = ded.Split('^')[5].Trim(),
                                                    CertificateNo = ded.Split('^')[8].Trim(),
                                                    TotalAmountCredited = ded.Split('^')[21].Trim(),
                                                    TotalTaxDeducted = ded.Split('^')[13].Trim(),
                                                    TotalTaxDeposited = ded.Split('^')[14].Trim(),
                                                    SumOfPartPayment = ded.Split('^')[15].Trim(),
                                                    DateOfPayment = ded.Split('^')[16].Trim(),
                                                    LeaseHolds = ded.Split('^')[17].Trim(),
                                                    Leasors = ded.Split('^')[18].Trim(),
                                                    Licensees = ded.Split('^')[19].Trim(),
                                                    Licensors = ded.Split('^')[20].Trim(),
                                                    TaxDeductedOnFee = ded.Split('^')[21].Trim(),
                                                    TaxDeductedOnRent = ded.Split('^')[22].Trim(),
                                                    TaxDeductedOnSalary = ded.Split('^')[23].Trim(),
                                                    TotalTaxDeductedOnPartyAccount = ded.Split('^')[24].Trim(),
                                                    TotalTaxDepositedOnTaxDeductedOnParty = ded.Split('^')[25].Trim(),
                                                    AmountOfPaymentAccountingExpenses = ded.Split('^')[26].Trim(),
                                                    AmountOfPaymentDebitedIfNotExpensedElseWhere = ded.Split('^')[27].Trim(),
                                                    AmountOfPaymentCreditedSuspenceAccountTDS = ded.Split('^')[28].Trim(),
                                                    AmountOfCreditCapitalAccount = ded.Split('^')[29].Trim(),
                                                    AmountOfPaymentDebitProvisioForExpenses = ded.Split('^')[30].Trim(),
                                                    AmountOfPaymentAccountingExpensesPAndLAccount = ded.Split('^')[31].Trim(),
                                                    AmountOfPaymentDebitedBeforeDueDate = ded.Split('^')[32].Trim(),
                                                    AmountOfPaymentDebitedAfterDueDate = ded.Split('^')[33].Trim(),
                                                    AmountOfIncomeReportedInAssessmentYear = ded.Split('^')[34].Trim(),
                                                    AmountOfIncomeReportedInEarlierAssessmentYear = ded.Split('^')[35].Trim(),
                                                    SectionUnderWhichDeductionBooked = ded.Split('^')[36].Trim(),
                                                    SectionUnderWhichDeducteeIsAssessedInRespectOfIncome = ded.Split('^')[37].Trim(),
                                                    AmountPaidCreditedTax = ded.Split('^')[38].Trim(),
                                                    DateOfFiling = ded.Split('^')[39].Trim(),
                                                    AmountPaidCreditedTDSTCS = ded.Split('^')[40].Trim(),
                                                    DateOfDeduction = ded.Split('^')[41].Trim(),
                                                    AmountForWhichDeducteeEntitledToUtilizeDeclarationForm = ded.Split('^')[42].Trim(),
                                                    DateOnWhichDeducteeEntitledToUtilizeDeclarationForm = ded.Split('^')[43].Trim(),
                                                    DateOfDepositIntoAccountUnderSchemeSpecifiedInSection80c = ded.Split('^')[44].Trim(),
                                                    IncomeByWayOfDividend = ded.Split('^')[46].Trim(),
                                                    IncomeByWayOfInterest = ded.Split('^')[47].Trim(),
                                                    IncomeByWayOfOtherFundsExceptingStockMarket = ded.Split('^')[48].Trim(),
                                                    FullPaymentNature = ded.Split('^')[49].Trim(),
                                                    DeductionFlagSection94A = ded.Split('^')[50].Trim()
                                                };

                                dedDetail = ToNullDataTable(deduction.ToList());
                                dedDetail.TableName = "DEDUCTIONDETAIL";
                            }
                        }
                        else
                        {

                            // For all other years and clients, IsSequenceCorrect is queried. Both
                            // outcomes build the same columns, with field 48 mapped to
                            // BonusAndAdvanceCommission.
                            if (new ImportFVUFacade().IsSequenceCorrect())
                            {

                                var deduction = from ded in newHeads.AsEnumerable()
                                                join deds in dedTemp.AsEnumerable() on
                                                  new
                                                  {
                                                      NAME = ded.Split('^')[12].Trim(),
                                                      PAN = ded.Split('^')[9].Trim().ToUpper(),
                                                      CODE = _formType == FormType.Form24Q ? 0 : Common.ConvertToInt(ded.Split('^')[7].Trim()),
                                                      PANREFERENCE = ded.Split('^')[11].Trim().ToUpper()
                                                  }
                                                  equals new
                                                  {
                                                      NAME = deds.Field<string>("NAME").Trim(),
                                                      PAN = deds.Field<string>("PAN").Trim().ToUpper(),
                                                      CODE = deds.Field<int>("CODE"),
                                                      PANREFERENCE = deds.Field<string>("PANREFERENCE").Trim().ToUpper()
                                                  }
                                                join challans in tempChallan on ded.Split('^')[3] equals challans.Split('^')[3]
                                                select new
                                                {
                                                    DeducteeID = deds.Field<int>("DEDUCTEEID"),
                                                    MainSerialNo = ded.Split('^')[0].Trim(),
                                                    RecordType = ded.Split('^')[1].Trim(),
                                                    SectionCode = ded.Split('^')[2].Trim(),
                                                    ChallanSerNo = challans.Split('^')[3].Trim(),
                                                    EmployerTypeFlag = ded.Split('^')[4].Trim(),
                                                    ReasonCode = ded.Split('^')[5].Trim(),
                                                    CertificateNo = ded.Split('^')[8].Trim(),
                                                    TotalAmountCredited = ded.Split('^')[21].Trim(),
                                                    TotalTaxDeducted = ded.Split('^')[13].Trim(),
                                                    TotalTaxDeposited = ded.Split('^')[14].Trim(),
                                                    SumOfPartPayment = ded.Split('^')[15].Trim(),
                                                    DateOfPayment = ded.Split('^')[16].Trim(),
                                                    LeaseHolds = ded.Split('^')[17].Trim(),
                                                    Leasors = ded.Split('^')[18].Trim(),
                                                    Licensees = ded.Split('^')[19].Trim(),
                                                    Licensors = ded.Split('^')[20].Trim(),
                                                    TaxDeductedOnFee = ded.Split('^')[21].Trim(),
                                                    TaxDeductedOnRent = ded.Split('^')[22].Trim(),
                                                    TaxDeductedOnSalary = ded.Split('^')[23].Trim(),
                                                    TotalTaxDeductedOnPartyAccount = ded.Split('^')[24].Trim(),
                                                    TotalTaxDepositedOnTaxDeductedOnParty = ded.Split('^')[25].Trim(),
                                                    AmountOfPaymentAccountingExpenses = ded.Split('^')[26].Trim(),
                                                    AmountOfPaymentDebitedIfNotExpensedElseWhere = ded.Split('^')[27].Trim(),
                                                    AmountOfPaymentCreditedSuspenceAccountTDS = ded.Split('^')[28].Trim(),
                                                    AmountOfCreditCapitalAccount = ded.Split('^')[29].Trim(),
                                                    AmountOfPaymentDebitProvisioForExpenses = ded.Split('^')[30].Trim(),
                                                    AmountOfPaymentAccountingExpensesPAndLAccount = ded.Split('^')[31].Trim(),
                                                    AmountOfPaymentDebitedBeforeDueDate = ded.Split('^')[32].Trim(),
                                                    AmountOfPaymentDebitedAfterDueDate = ded.Split('^')[33].Trim(),
                                                    AmountOfIncomeReportedInAssessmentYear = ded.Split('^')[34].Trim(),
                                                    AmountOfIncomeReportedInEarlierAssessmentYear = ded.Split('^')[35].Trim(),
                                                    SectionUnderWhichDeductionBooked = ded.Split('^')[36].Trim(),
                                                    SectionUnderWhichDeducteeIsAssessedInRespectOfIncome = ded.Split('^')[37].Trim(),
                                                    AmountPaidCreditedTax = ded.Split('^')[38].Trim(),
                                                    DateOfFiling = ded.Split('^')[39].Trim(),
                                                    AmountPaidCreditedTDSTCS = ded.Split('^')[40].Trim(),
                                                    DateOfDeduction = ded.Split('^')[41].Trim(),
                                                    AmountForWhichDeducteeEntitledToUtilizeDeclarationForm = ded.Split('^')[42].Trim(),
                                                    DateOnWhichDeducteeEntitledToUtilizeDeclarationForm = ded.Split('^')[43].Trim(),
                                                    DateOfDepositIntoAccountUnderSchemeSpecifiedInSection80c = ded.Split('^')[44].Trim(),
                                                    IncomeByWayOfDividend = ded.Split('^')[46].Trim(),
                                                    IncomeByWayOfInterest = ded.Split('^')[47].Trim(),
                                                    BonusAndAdvanceCommission = ded.Split('^')[48].Trim(),
                                                    FullPaymentNature = ded.Split('^')[49].Trim(),
                                                    DeductionFlagSection94A = ded.Split('^')[50].Trim()
                                                };

                                dedDetail = ToNullDataTable(deduction.ToList());
                                dedDetail.TableName = "DEDUCTIONDETAIL";
                            }
                            else
                            {
                                // Same join keys and column mapping as the branch above.
                                var deduction = from ded in newHeads.AsEnumerable()
                                                join deds in dedTemp.AsEnumerable() on
                                                  new
                                                  {
                                                      NAME = ded.Split('^')[12].Trim(),
                                                      PAN = ded.Split('^')[9].Trim().ToUpper(),
                                                      CODE = _formType == FormType.Form24Q ? 0 : Common.ConvertToInt(ded.Split('^')[7].Trim()),
                                                      PANREFERENCE = ded.Split('^')[11].Trim().ToUpper()
                                                  }
                                                  equals new
                                                  {
                                                      NAME = deds.Field<string>("NAME").Trim(),
                                                      PAN = deds.Field<string>("PAN").Trim().ToUpper(),
                                                      CODE = deds.Field<int>("CODE"),
                                                      PANREFERENCE = deds.Field<string>("PANREFERENCE").Trim().ToUpper()
                                                  }
                                                join challans in tempChallan on ded.Split('^')[3] equals challans.Split('^')[3]
                                                select new
                                                {
                                                    DeducteeID = deds.Field<int>("DEDUCTEEID"),
                                                    MainSerialNo = ded.Split('^')[0].Trim(),
                                                    RecordType = ded.Split('^')[1].Trim(),
                                                    SectionCode = ded.Split('^')[2].Trim(),
                                                    ChallanSerNo = challans.Split('^')[3].Trim(),
                                                    EmployerTypeFlag = ded.Split('^')[4].Trim(),
                                                    ReasonCode = ded.Split('^')[5].Trim(),
                                                    CertificateNo = ded.Split('^')[8].Trim(),
                                                    TotalAmountCredited = ded.Split('^')[21].Trim(),
                                                    TotalTaxDeducted = ded.Split('^')[13].Trim(),
                                                    TotalTaxDeposited = ded.Split('^')[14].Trim(),
                                                    SumOfPartPayment = ded.Split('^')[15].Trim(),
                                                    DateOfPayment = ded.Split('^')[16].Trim(),
                                                    LeaseHolds = ded.Split('^')[17].Trim(),
                                                    Leasors = ded.Split('^')[18].Trim(),
                                                    Licensees = ded.Split('^')[19].Trim(),
                                                    Licensors = ded.Split('^')[20].Trim(),
                                                    TaxDeductedOnFee = ded.Split('^')[21].Trim(),
                                                    TaxDeductedOnRent = ded.Split('^')[22].Trim(),
                                                    TaxDeductedOnSalary = ded.Split('^')[23].Trim(),
                                                    TotalTaxDeductedOnPartyAccount = ded.Split('^')[24].Trim(),
                                                    TotalTaxDepositedOnTaxDeductedOnParty = ded.Split('^')[25].Trim(),
                                                    AmountOfPaymentAccountingExpenses = ded.Split('^')[26].Trim(),
                                                    AmountOfPaymentDebitedIfNotExpensedElseWhere = ded.Split('^')[27].Trim(),
                                                    AmountOfPaymentCreditedSuspenceAccountTDS = ded.Split('^')[28].Trim(),
                                                    AmountOfCreditCapitalAccount = ded.Split('^')[29].Trim(),
                                                    AmountOfPaymentDebitProvisioForExpenses = ded.Split('^')[30].Trim(),
                                                    AmountOfPaymentAccountingExpensesPAndLAccount = ded.Split('^')[31].Trim(),
                                                    AmountOfPaymentDebitedBeforeDueDate = ded.Split('^')[32].Trim(),
                                                    AmountOfPaymentDebitedAfterDueDate = ded.Split('^')[33].Trim(),
                                                    AmountOfIncomeReportedInAssessmentYear = ded.Split('^')[34].Trim(),
                                                    AmountOfIncomeReportedInEarlierAssessmentYear = ded.Split('^')[35].Trim(),
                                                    SectionUnderWhichDeductionBooked = ded.Split('^')[36].Trim(),
                                                    SectionUnderWhichDeducteeIsAssessedInRespectOfIncome = ded.Split('^')[37].Trim(),
                                                    AmountPaidCreditedTax = ded.Split('^')[38].Trim(),
                                                    DateOfFiling = ded.Split('^')[39].Trim(),
                                                    AmountPaidCreditedTDSTCS = ded.Split('^')[40].Trim(),
                                                    DateOfDeduction = ded.Split('^')[41].Trim(),
                                                    AmountForWhichDeducteeEntitledToUtilizeDeclarationForm = ded.Split('^')[42].Trim(),
                                                    DateOnWhichDeducteeEntitledToUtilizeDeclarationForm = ded.Split('^')[43].Trim(),
                                                    DateOfDepositIntoAccountUnderSchemeSpecifiedInSection80c = ded.Split('^')[44].Trim(),
                                                    IncomeByWayOfDividend = ded.Split('^')[46].Trim(),
                                                    IncomeByWayOfInterest = ded.Split('^')[47].Trim(),
                                                    BonusAndAdvanceCommission = ded.Split('^')[48].Trim(),
                                                    FullPaymentNature = ded.Split('^')[49].Trim(),
                                                    DeductionFlagSection94A = ded.Split('^')[50].Trim()
                                                };

                                dedDetail = ToNullDataTable(deduction.ToList());
                                dedDetail.TableName = "DEDUCTIONDETAIL";
                            }

                        }
                        // Challans and deductions for the chunk go to the database in one
                        // BulkInsert call. Only when it succeeds is LinkedDeduction run, for this
                        // chunk's PANs.
                        var challansAndDeductions = new DataSet();
                        challansAndDeductions.Tables.Add(challanmain);
                        challansAndDeductions.Tables.Add(dedDetail);
                        if (DB.BulkInsert(challansAndDeductions))
                        {
                            partNONEMP = null; tempDed = null;
                            WriteToFile("Bulk insert done");
                            WriteToFile("Display Linked Challans Started. Before Calling LinkedDeduction()");
                            new ImportFVUFacade().LinkedDeduction(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter, panCollection);
                            WriteToFile("Display Linked Challans End. After Calling LinkedDeduction()");
                        }
                        else { ok = false; }
                        WriteToFile("After DEDUCTIODETAILS Region and Before SALARY DETAILS Region");
                    }
                    // Moves the window to the next chunk. For example, 5000 becomes 10000.
                    skip = Common.ConvertToInt(skip + take);
                }
                new ImportFVUFacade().GetSerialNo(SessionHelper.Current.SelectedBranchID, newFVU);
                // Salary rows are taken from all data rows at once, not per chunk, so this pass
                // runs a single time after every chunk is done.
                var salaryRows = partAllRows.Where(salary => salary.Split('^')[1] == "SD").ToArray();
                if (salaryRows.Count() > 0)
                {
                    // The key values are kept untrimmed, so entries differing only in spacing or
                    // case can both be present. Each matches the trimmed key below and repeats the
                    // joined row, but those repeats project identical values, so the final
                    // Distinct merges them.
                    var empDefGrp = salaryRows.Select(ded =>
                    {
                        var deducteeName = ded.Split('^')[8];
                        var panno = ded.Split('^')[6];
                        var panRef = ded.Split('^')[7];
                        return new { DeducteeName = deducteeName, PAN = panno, PANREFERENCE = panRef };
                    }).Distinct();
                    if (ok)
                    {
                        // This read supplies NAME, PAN, PANREFERENCE and DEDUCTEEID. Salary rows
                        // are matched on those three text fields only, with no code.
                        tempDed = new ImportFVUFacade().GetDeducteeDetail(SessionHelper.Current.SelectedBranchID, false, true, null);
                        // Each SD row is joined to its own key entry and then to the stored
                        // deductee, which yields DEDUCTEEID. A row with no stored match produces
                        // no SALARYDETAIL row.
                        var salaryDetails = salaryRows.Join(empDefGrp,
                              salary =>
                              {
                                  var deducteeName = salary.Split('^')[8].Trim();
                                  var panno = salary.Split('^')[6].Trim().ToUpper();
                                  var panRef = salary.Split('^')[7].Trim().ToUpper();
                                  return new { DeducteeName = deducteeName, PanNo = panno, PanReference = panRef };
                              },
                          emp => new { DeducteeName = emp.DeducteeName.Trim(), PanNo = emp.PAN.Trim().ToUpper(), PanReference = emp.PANREFERENCE.Trim().ToUpper() },
                          (salary, emp) => new { salary = salary, emp = emp }
                        ).Join(tempDed.AsEnumerable(),
                          c => new { DeducteeName = c.emp.DeducteeName.Trim(), PanNo = c.emp.PAN.Trim().ToUpper(), PanReference = c.emp.PANREFERENCE.Trim().ToUpper() },
                          deductee => new { DeducteeName = deductee.Field<string>("NAME").Trim(), PanNo = deductee.Field<string>("PAN").Trim().ToUpper(), PanReference = deductee.Field<string>("PANREFERENCE").Trim().ToUpper() },
                          (c, deductee) => new
                          {
                              SerialNo = 1,
                              DEDUCTEEID = deductee.Field<int>("DEDUCTEEID"),
                              BRANCHID = SessionHelper.Current.SelectedBranchID,
                              TOTALDEDUCTIONAMOUNT = c.salary.Split('^')[12].Trim() == "" ? Convert.ToDecimal(0) : Convert.ToDecimal(c.salary.Split('^')[12].Trim()),
                              SECTION16A = 0d,
                              SECTION16B = 0d,
                              SECTION16C = 0d,
                              SECTION17 = 0d,
                              SECTION18 = 0d,
                              SECTION19 = 0d,
                              SECTION15 = 0d,
                              SECTION10 = 0d,
                              SECTION5 = 0d,
                              SECTION6 = 0d,
                              SECTION7 = 0d,
                              SECTION8 = 0d,
                              SECTION9 = 0d,
                              SECTION11 = 0d,
                              SECTION12 = 0d,
                              SECTION13 = 0d,
                              SECTION14 = 0d,
                              SECTION20 = 0d,
                              SECTION4 = c.salary.Split('^')[12].Trim() == "" ? Convert.ToDecimal(0) : Convert.ToDecimal(c.salary.Split('^')[12].Trim()),
                              TOTALDEDUCTION = c.salary.Split('^')[15].Trim() == "" ? 0 : Convert.ToDouble(c.salary.Split('^')[15].Trim()),
                              INCOMEFROMBUSINESS = (c.salary.Split('^')[12].Trim() == "" ? Convert.ToDecimal(0) : Convert.ToDecimal(c.salary.Split('^')[12].Trim())) - (c.salary.Split('^')[15].Trim() == "" ? Convert.ToDecimal(0) : Convert.ToDecimal(c.salary.Split('^')[15].Trim())),
                              INCOMEFROMHOUSEPROPERTY = 0d,
                              INCOMEFROMOTHERSOURCES = 0d,
                              DEDUCTION80C = (c.salary.Split('^')[17] == "" ? 0 : Convert.ToDouble(c.salary.Split('^')[17].Trim())) < 0 ? (c.salary.Split('^')[17] == "" ? 0 : Convert.ToDouble(c.salary.Split('^')[17].Trim())) : 0,
                              CHAPTERVIADEDUCTION = 0d,
                              INCOMEOFOTHEREMPLOYEE = 0d,
                              GROSSINCOME = (c.salary.Split('^')[17] == "" ? 0 : Convert.ToDouble(c.salary.Split('^')[17].Trim())) < 0 ? 0 : (c.salary.Split('^')[17] == "" ? 0 : Convert.ToDouble(c.salary.Split('^')[17].Trim())),
                              TOTALINCOME = c.salary.Split('^')[17] == "" ? 0 : Convert.ToDouble(c.salary.Split('^')[17].Trim()),
                              TAXONTOTALINCOME = c.salary.Split('^')[18] == "" ? Convert.ToDecimal(0) : Convert.ToDecimal(c.salary.Split('^')[18].Trim()),
                              FIELD21 = c.salary.Split('^')[21] == "" ? 0 : Convert.ToDouble(c.salary.Split('^')[21].Trim()),
                              EDUCATIONCESS = c.salary.Split('^')[22] == "" ? 0 : Convert.ToDouble(c.salary.Split('^')[22].Trim()),
                              HIGHEREDUCATIONCESS = c.salary.Split('^')[23] == "" ? 0 : Convert.ToDouble(c.salary.Split('^')[23].Trim()),
                              InterestOnHousingLoan = c.salary.Split('^')[24] == "" ? 0 : Convert.ToDouble(c.salary.Split('^')[24].Trim()),
                              DisabilityCert = c.salary.Split('^')[25] == "" ? 0 : Convert.ToDouble(c.salary.Split('^')[25].Trim()),
                              TaxReturnDueDate = (c.salary.Split('^')[23] == "" ? 0 : Convert.ToDouble(c.salary.Split('^')[23].Trim())) + (c.salary.Split('^')[24] == "" ? 0 : Convert.ToDouble(c.salary.Split('^')[24].Trim())) + (c.salary.Split('^')[25] == "" ? 0 : Convert.ToDouble(c.salary.Split('^')[25].Trim())),
                              TaxReturnFiledDate = c.salary.Split('^')[26] == "" ? 0 : Convert.ToDouble(c.salary.Split('^')[26].Trim()),
                              InvestmentEstimateAmount = c.salary.Split('^')[27] == "" ? 0 : Convert.ToDouble(c.salary.Split('^')[27].Trim()),
                              TaxDeductible = 0d,
                              TaxCollectedAtSource = 0d,
                              TaxDeducted = 0d,
                              Rebate87A = 0d,
                              SurchargeOnTax = 0d,
                              ReliefUnder89 = 0d,
                              NetTaxPayable = 0d,
                              TaxPaidByEmployer = 0d,
                              ShortfallAmount = 0d,
                              IncomePreviousEmployer = c.salary.Split('^')[28] == "" ? 0 : Convert.ToDouble(c.salary.Split('^')[28].Trim()),
                              TaxPreviousEmployer = c.salary.Split('^')[29] == "" ? 0 : Convert.ToDouble(c.salary.Split('^')[29].Trim()),
                              Balancepayable = 0d,
                              BalanceRefundable = 0d,
                              IsSpecifiedSenior = (Convert.ToInt32(FinYear) < 2016 ? null : c.salary.Split('^')[39]),
                              HouseProperty = (Convert.ToInt32(FinYear) < 2016 ? 0 : (c.salary.Split('^')[40] != string.Empty ? Common.ConvertToInt(c.salary.Split('^')[40]) : 0)),
                              HousingLoanSanctionDate = (Convert.ToInt32(FinYear) < 2016 ? null : c.salary.Split('^')[41]),
                              Sec80EHousingLoanSanctionDate = (Convert.ToInt32(FinYear) < 2016 ? null : c.salary.Split('^')[42]),
                              Sec80GGGrossTotalIncome = (Convert.ToInt32(FinYear) < 2016 ? null : c.salary.Split('^')[43]),
                              LossFromBusinessProfession = (Convert.ToInt32(FinYear) < 2016 ? null : c.salary.Split('^')[44]),
                              TaxPaidOutsideIndia = (Convert.ToInt32(FinYear) < 2016 ? null : c.salary.Split('^')[45]),
                              ReliefUNder89_1_92 = (Convert.ToInt32(FinYear) < 2016 ? null : c.salary.Split('^')[46]),
                              PreviousEmployerExHonourAllowance = (Convert.ToInt32(FinYear) < 2016 ? null : c.salary.Split('^')[47]),
                              PreviousEmployerThreasholdAllowance = (Convert.ToInt32(FinYear) < 2016 ? null : c.salary.Split('^')[48]),
                              OtherEmployerExHonourAllowance = (Convert.ToInt32(FinYear) < 2016 ? null : c.salary.Split('^')[49]),
                              OtherEmployerThreasholdAllowance = (Convert.ToInt32(FinYear) < 2016 ? 0 : (c.salary.Split('^')[50] != string.Empty ? Common.ConvertToInt(c.salary.Split('^')[50]) : 0)),
                              OldPensionSchemeAmount = (Convert.ToInt32(FinYear) < 2016 ? null : c.salary.Split('^')[51]),
                              LTAIncomeExempt = (Convert.ToInt32(FinYear) < 2016 ? null : c.salary.Split('^')[52]),
                              HRAIncomeExempt = (Convert.ToInt32(FinYear) < 2016 ? null : c.salary.Split('^')[53]),
                              PropertyIncome = (Convert.ToInt32(FinYear) < 2016 ? null : c.salary.Split('^')[54]),
                              VIachapter10AA = (Convert.ToInt32(FinYear) < 2016 ? null : c.salary.Split('^')[55]),
                              VIAchapter80CCG = (Convert.ToInt32(FinYear) < 2016 ? null : c.salary.Split('^')[56]),
                              Section89Relief = (Convert.ToInt32(FinYear) < 2016 ? null : c.salary.Split('^')[57]),
                              AmountForPension = (Convert.ToInt32(FinYear) < 2016 ? null : c.salary.Split('^')[58]),
                              ValidityOfDeclarationFrom = (Convert.ToInt32(FinYear) < 2013 ? null : c.salary.Split('^')[59]),
                              DeductionOfTaxFrom = (Convert.ToInt32(FinYear) < 2013 ? null : c.salary.Split('^')[60]),
                              ValidityOfDeclarationDueDate = (Convert.ToInt32(FinYear) < 2013 ? GetNullableDate(null) : (c.salary.Split('^')[61] != string.Empty ? Common.ConvertToDateTime(c.salary.Split('^')[61]) : GetNullableDate(null))),
                              DeductionOfTaxDueDate = (Convert.ToInt32(FinYear) < 2013 ? GetNullableDate(null) : (c.salary.Split('^')[62] != string.Empty ? Common.ConvertToDateTime(c.salary.Split('^')[62]) : GetNullableDate(null))),
                              Section80E = (Convert.ToInt32(FinYear) < 2013 ? 0 : (c.salary.Split('^')[63] != string.Empty ? Convert.ToDouble(c.salary.Split('^')[63]) : 0)),
                              DeductionUndersection80DDB = (Convert.ToInt32(FinYear) < 2013 ? 0 : (c.salary.Split('^')[64] != string.Empty ? Convert.ToDouble(c.salary.Split('^')[64]) : 0)),
                              PreviousEmployerTanNo = (Convert.ToInt32(FinYear) < 2013 ? 0 : (c.salary.Split('^')[65] != string.Empty ? Convert.ToDouble(c.salary.Split('^')[65]) : 0))
                          }).Distinct();
                        // Field 12 fills both TOTALDEDUCTIONAMOUNT and SECTION4, and
                        // INCOMEFROMBUSINESS is field 12 minus field 15, e.g. 500000 − 50000 =
                        // 450000. The sign of field 17 chooses the target: "-500" gives
                        // DEDUCTION80C -500 and GROSSINCOME 0, while "800" gives 0 and 800.
                        // TaxReturnDueDate is the sum of fields 23, 24 and 25, e.g. 100 + 200 +
                        // 300 = 600.
                        var salaryDetailTable = ToNullDataTable(salaryDetails.ToList());
                        // Fields 39 to 58 are read only when FinYear is 2016 or later, and fields
                        // 59 to 65 only from 2013; earlier years store null or zero. A salary row
                        // for 2013 or later therefore needs at least 66 fields, or the read throws
                        // and the catch fails the import.
                        if (!DB.BulkInsert(salaryDetailTable, "SALARYDETAIL"))
                        { ok = false; }
                        salaryDetailTable = null;
                    }
                    if (ok)
                    {
                        // The SALARYDETAILID rows are matched back to the SD rows by name, PAN and
                        // reference. Each SD row's field 3 becomes a SectionCode linking it to its
                        // S16 and C6A rows. The join is deferred and is re-run by both of the
                        // joins below.
                        var salaryDetails = new ImportFVUFacade().GetSalaryDetailID(SessionHelper.Current.SelectedBranchID);
                        var salarySection = salaryRows.Join(salaryDetails.AsEnumerable(),
                            row =>
                            {
                                var deducteeName = row.Split('^')[8].Trim();
                                var panno = row.Split('^')[6].Trim().ToUpper();
                                var panRef = row.Split('^')[7].Trim().ToUpper();
                                return new { DeducteeName = deducteeName, PanNo = panno, PanReference = panRef };
                            },
                            salaryDetail => new
                            {
                                DeducteeName = salaryDetail.Field<string>("NAME").Trim(),
                                PanNo = salaryDetail.Field<string>("PAN").Trim().ToUpper(),
                                PanReference = salaryDetail.Field<string>("PANREFERENCE").Trim().ToUpper()
                            },
                            (row, salaryDetail) => new
                            {
                                SectionCode = row.Split('^')[3].Trim(),
                                SalaryDetailID = salaryDetail.Field<int>("SALARYDETAILID")
                            }
                        );

                        // The salary section list is loaded once and searched by section code for
                        // every S16 and C6A row.
                        var salarySections = new SalaryDetailsFacade().GetSalarySections();

                        var tempSecRows = partAllRows.Where(salary => salary.Split('^')[1] == "S16").ToArray();
                        // An S16 row attaches to the salary detail whose SD row shares its field
                        // 3, and its amount comes from field 4 (blank gives 0). Single throws
                        // unless exactly one salary section has that code, which ends the import
                        // as a failure through the catch.
                        var section16Rows = tempSecRows.Join(salarySection.AsEnumerable(),
                            section16Details => new { SectionCode = section16Details.Split('^')[3].Trim() },
                            row => new { SectionCode = row.SectionCode },
                            (section16Details, row) => new
                            {
                                SalaryDetailID = row.SalaryDetailID,
                                SectionWiseID = salarySections.AsEnumerable().Single(section => section.SectionCode == row.SectionCode).SalarySectionID,
                                SalaryAmount = section16Details.Split('^')[4].Trim() == "" ? 0 : Convert.ToDouble(section16Details.Split('^')[4].Trim())
                            }).ToList();

                        var section16Table = GetTableFromList(section16Rows);
                        // A failure of the SECTION16DETAIL insert also skips the C6A step.
                        if (!DB.BulkInsert(section16Table, "SECTION16DETAIL"))
                        { ok = false; }

                        if (ok)
                        {
                            var ViaRows = partAllRows.Where(salary => salary.Split('^')[1] == "C6A").ToArray();
                            // The layout is judged from the first C6A row only. For example, a row
                            // of 8 fields leaves Flag, ReasonCode and the reported amount at 0 for
                            // every row, while any other field count makes every row read fields 8
                            // to 10.
                            var Fvu_6point4 = ((ViaRows.Count() > 0) && (ViaRows.Take(1).ToArray()[0].Split('^')).Count() != 8);
                            var viaSection = ViaRows.Join(salarySection.AsEnumerable(),
                              chapterVIADetails => new { SectionCode = chapterVIADetails.Split('^')[3].Trim() },
                              row => new { SectionCode = row.SectionCode },
                              (chapterVIADetails, row) => new
                              {
                                  SalaryDetailID = row.SalaryDetailID,
                                  SectionWiseID = salarySections.AsEnumerable().Single(section => section.SectionCode == row.SectionCode).SalarySectionID,
                                  ViADeductionAmount = Common.ConvertToDouble(chapterVIADetails.Split('^')[4].Trim()),
                                  Flag = Fvu_6point4 ? Common.ConvertToInt(chapterVIADetails.Split('^')[8].Trim()) : 0,
                                  ReasonCode = Fvu_6point4 ? Common.ConvertToInt(chapterVIADetails.Split('^')[9].Trim()) : 0,
                                  AmountForWhichDeductionIsReported = Fvu_6point4 ? Common.ConvertToDouble(chapterVIADetails.Split('^')[10].Trim()) : 0d
                              }).ToList();
                            // Rows whose salary section id is not positive are dropped before the
                            // CHAPTERVIADETAIL insert.
                            var viaSectionTable = GetTableFromList(viaSection.Where(item => item.SectionWiseID > 0).ToList());
                            if (!DB.BulkInsert(viaSectionTable, "CHAPTERVIADETAIL"))
                            { ok = false; }
                        }
                    }
                }
                WriteToFile("After SALARY DETAILS Region");
                WriteToFile("*************************************************");
                WriteToFile("*******Loop Ended at " + System.DateTime.Now.ToString() + " ********");
                WriteToFile("*************************************************");
                if (ok)
                {
                    WriteToFile("Before updating Status");
                    // The acknowledgement is saved only when every step kept ok true. It records
                    // the current time and is marked valid and not nil.
                    Acknowledgement ack = new Acknowledgement();
                    ack.AckID = -1;
                    ack.BranchID = SessionHelper.Current.SelectedBranchID;
                    ack.FormID = (int)this._formType;
                    ack.QuarterID = (int)this._quarter;
                    ack.EReturnGeneratedDate = System.DateTime.Now;
                    ack.IsValid = true;
                    ack.IsNillReturn = false;
                    new AcknowledgementFacade().SaveAcknowledgementDetail(ack);
                    WriteToFile("After updating Status");
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the try ends the import and returns false. Chunks already
                // inserted stay in place, because this method issues no rollback.
                ok = false;
                WriteToFile("Exception Found:- " + ex.Message.ToString());
            }
            // Holds false if any CreateDeducteeTable call or bulk insert reported failure in any
            // chunk or in the salary pass.
            return ok;
        } return false;
    }
}
