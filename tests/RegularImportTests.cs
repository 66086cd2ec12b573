/*
 * Runs the regular .TDS import end to end and checks what it stores. Each [Fact] or [Theory]
 * passes the name of a public static ...In method to Site.Run, which invokes it by reflection
 * inside the hosted site. Each In method resets the shared database and builds caret-separated
 * records by patching the Tds templates through Line and its Cd, Dd, Sd, S16 and C6A wrappers. It
 * then imports them on a fresh page via ImportOfYear and reads the tables back as pipe-joined rows
 * through Q and Text. Tests depend on fresh ids after Db.Reset and, in SalarySectionIn, on the
 * session FinYear.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;
using Xunit;

/// <summary>
/// The regular import (Import, which takes ImportFileForOthers as the licence refuses EnableTCS)
/// and the data layer as the page's own code uses it. Each test runs inside the site.
/// </summary>
public class RegularImportTests
{
    /// <summary>
    /// These PANs serve both as input to Dd and Sd and as the expected pan column, so changing one
    /// means changing both.
    /// </summary>
    const string Ravi = "ABCPK1234F", Beta = "AAACB5678K", Sunil = "AFKPS1234C", Meera = "BGLPM5678D";

    /// <summary>
    /// nameof keeps the link to the In method checked by the compiler; Site.Run finds that method
    /// only if it stays public and static.
    /// </summary>
    [Fact] public void A26QReturnStoresDeductorDeducteesChallansAndDeductionsLinkedToTheirChallans() { Run(nameof(Return26QIn)); }
    [Fact] public void AnotherQuarterNamingAStoredDeducteeAddsNoSecondDeductee() { Run(nameof(SecondQuarterIn)); }
    [Fact] public void A24QFourthQuarterReturnStoresEmployeesAndSalaryDetailsWithTheirSections() { Run(nameof(Return24QIn)); }
    [Fact] public void ABatchStartingWithADeductionJoinsTheChallanCarriedFromThePreviousBatch() { Run(nameof(BatchBoundaryIn)); }
    [Fact] public void NewDeducteesAreFoundByPanWithTheirCodes() { Run(nameof(NewDeducteesIn)); }
    [Fact] public void ChapterVIANamesMapToTheirSalarySections() { Run(nameof(SalarySectionIn)); }
    [Fact] public void A24QReturnBefore2018HasShorterSalaryLinesAndNoSection10() { Run(nameof(Return24QBefore2018In)); }

    [Theory] // category C of the short layout is G (government); an unknown one is K (company)
    [InlineData(62, "C", "G", 5, 1)]
    [InlineData(70, "X", "K", 9, 2)]
    public void TheDeductorTypeAndStatusComeFromTheSeededTypes(int fields, string category, string type, int typeId, int status)
    {
        // The arguments cross into the site's application domain, so they are kept to primitives
        // and strings.
        Run(nameof(DeductorTypeIn), fields, category, type, typeId, status);
    }

    public static void Return26QIn()
    {
        // Resetting first makes ids and serial numbers start fresh, which the expected rows rely
        // on.
        Db.Reset();
        // Form 2 is 26Q, because NewPage numbers ddlForm items 1-4 in the order 24Q, 26Q, 27Q,
        // 27EQ.
        Assert.True(Import(2, 1, Return26Q()));
        Assert.Equal(new[] { "MUMA12345B|AAACA1234A|ACME LTD|2|1|2019|9|2" },
            Q("SELECT tan, pan, deductorname, formid, quarterid, financialyear, deductortypeid, statusid FROM deductor"));
        // Ravi has two deductions but is stored once; deducteecode is DD field 7 ("2" for Ravi,
        // "1" for Beta).
        Assert.Equal(new[] { "RAVI KUMAR|ABCPK1234F|2", "BETA LTD|AAACB5678K|1" },
            Q("SELECT name, pan, deducteecode FROM deductee ORDER BY deducteeid"));
        Assert.Equal(new[] { "1|ABCPK1234F|2", "2|AAACB5678K|1" },
            Q("SELECT n.serialno, e.pan, n.employeecode FROM nonemployee n JOIN deductee e USING (deducteeid) ORDER BY n.serialno"));
        // challanno, bankid, mode (1 cash, 4 book entry), cheque no, transfer voucher, date, section, tax, interest, total
        Assert.Equal(new[] { "1|1|1|12345|0|2019-07-07|21|3000|50|3050", "2|0|4||00045|2019-06-30|23|500|0|500" },
            Q("SELECT challanno, bankid, modeofpayment, chequeno, transfervoucherno, bankchallandate, sectioncode, incometax,"
            + " interest, challantotal FROM challandetail ORDER BY challanno"));
        // Serial numbers follow the DD order, and the third row joins challan 2 through its field
        // 3. Its amountpaidcredited of 10 comes from field 25 set to "10.0000", while the
        // template's "1.0000" gives 1. The expected employercategory pairs reason "" with 0, "A"
        // with 1 and "T" with 4.
        Assert.Equal(new[]
        {
            "1|ABCPK1234F|1000|1000|100000|2019-06-15|2019-06-15|21|1|0|1",
            "2|AAACB5678K|2000|2000|200000|2019-06-20|2019-06-20|21|1|1|1",
            "3|ABCPK1234F|500|500|5000|2019-06-25|2019-06-25|23|10|4|2",
        }, Q("SELECT d.serialno, e.pan, d.totalpaymentamount, d.excesstdsdeposited, d.representativeassesseeamountofpayment,"
            + " d.representativeassesseebookingdate, d.representativeassesseedatepaid, d.sectioncode, d.amountpaidcredited,"
            + " d.employercategory, c.challanno FROM deductiondetail d JOIN deductee e USING (deducteeid)"
            + " LEFT JOIN challandetail c ON c.challanid = d.challanid ORDER BY d.serialno"));
        Assert.Equal(new[] { "1|2|1|True|False" }, Q("SELECT branchid, formid, quarterid, isvalid, isnillreturn FROM acknowledgement"));
    }

    public static void SecondQuarterIn()
    {
        Db.Reset();
        Assert.True(Import(2, 1, Return26Q()));
        // BH field 17 is set to Q2 so the batch header matches the page's quarter 2; the challan
        // and deduction are new, while Ravi's PAN is already stored.
        Assert.True(Import(2, 2, Line(Tds.BH, 17, "Q2"), Cd("1", "0004329", "07102019", "700.00", "700.00", "N"),
            Dd("1", "2", Ravi, "RAVI KUMAR", "700.00", "70000.00", "15092019", "94C", "")));
        // Each PAN is counted once, so the second import matched Ravi by PAN instead of inserting
        // him again.
        Assert.Equal(new[] { "ABCPK1234F|1", "AAACB5678K|1" }, Q("SELECT pan, count(*) FROM deductee GROUP BY pan ORDER BY min(deducteeid)"));
        Assert.Equal(2L, Db.Scalar("SELECT count(*) FROM nonemployee"));
        // the second quarter's deduction: the stored deductee, and the challan of its own quarter
        Assert.Equal(new[] { "ABCPK1234F|2|700" }, Q("SELECT e.pan, c.quarter, c.challantotal FROM deductiondetail d"
            + " JOIN deductee e USING (deducteeid) JOIN challandetail c ON c.challanid = d.challanid WHERE d.quarter = 2"));
    }

    public static void Return24QIn()
    {
        Db.Reset();
        // BH field 4 becomes 24Q and field 17 becomes Q4, matching form 1 and quarter 4. Dd gets
        // an empty deductee code, and the Sd arguments after the exempt amount are field/value
        // pairs.
        Assert.True(Import(1, 4, Line(Tds.BH, 4, "24Q", 17, "Q4"), Cd("1", "0510308", "07022020", "30000.00", "30000.00", "N"),
            Dd("1", "", Sunil, "SUNIL SHARMA", "30000.00", "900000.00", "31012020", "92B", ""),
            Sd("1", Sunil, "SUNIL SHARMA", "900000.00", "80000.00", 70, "20000.00", 71, "0.00", 74, "60000.00", 23, "100.00", 25, "900.00"),
            Sd("2", Meera, "MEERA NAIR", "450000.00", "5000.00", 75, "5000.00", 23, "10.00", 24, "20.00", 25, "30.00"),
            S16("1", "16(ia)", "50000.00"), S16("1", "16(iii)", "2500.00"), S16("2", "16(ia)", "50000.00"),
            C6A("1", "80CCE", "180000.00", "150000.00", "150000.00"), C6A("1", "80D", "30000.00", "25000.00", "25000.00"),
            C6A("2", "OTHERS", "10000.00", "10000.00", "5000.00")));
        // Meera is only on a salary line: a fourth-quarter 24Q registers her too
        Assert.Equal(new[] { "1|AFKPS1234C|2019-04-01|2020-03-31", "2|BGLPM5678D|2019-04-01|2020-03-31" },
            Q("SELECT m.serialno, e.pan, m.doj, m.dol FROM employee m JOIN deductee e USING (deducteeid) ORDER BY m.serialno"));
        // A 24Q return registers employees, not non-employees.
        Assert.Equal(0L, Db.Scalar("SELECT count(*) FROM nonemployee"));
        // Taxable income is gross minus exempt: 900000-80000=820000. The last column sums SD
        // fields 23-25: 100+900=1000 for Sunil and 10+20+30=60 for Meera.
        Assert.Equal(new[] { "AFKPS1234C|900000|80000|820000|1000", "BGLPM5678D|450000|5000|445000|60" }, Q("SELECT e.pan, s.allemp,"
            + " s.amountdeductorother, s.totaltaxableincome, s.totaltcstaxreported FROM salarydetail s JOIN deductee e USING (deducteeid) ORDER BY e.pan"));
        // Shared join suffix; ORDER BY 1, 2 sorts by PAN, then by section id.
        string bySalary = " t JOIN salarydetail s USING (salarydetailid) JOIN deductee e USING (deducteeid) ORDER BY 1, 2";
        // Here field 70 gives id 1, field 74 id 5 and field 75 id 6, and Sunil's "0.00" in field
        // 71 stores no row.
        Assert.Equal(new[] { "AFKPS1234C|1|20000", "AFKPS1234C|5|60000", "BGLPM5678D|6|5000" },
            Q("SELECT e.pan, t.sectionwiseid, t.salaryamount FROM section10detail" + bySalary));
        Assert.Equal(new[] { "AFKPS1234C|7|50000", "AFKPS1234C|9|2500", "BGLPM5678D|7|50000" },
            Q("SELECT e.pan, t.sectionwiseid, t.salaryamount FROM section16detail" + bySalary));
        Assert.Equal(new[] { "AFKPS1234C|11|180000|150000|150000", "AFKPS1234C|17|30000|25000|25000", "BGLPM5678D|24|10000|10000|5000" },
            Q("SELECT e.pan, t.salarysectionid, t.grossamount, t.qualifyingamount, t.viadeductionamount FROM chapterviadetail" + bySalary));
    }

    public static void BatchBoundaryIn()
    {
        Db.Reset();
        // records: two challans and 4998 deductions fill the first batch of 5000; the next starts with a
        // deduction of the second challan, then has a challan of its own
        var lines = new List<string> { Tds.BH, Cd("1", "0510308", "07072019", "50000.00", "50000.00", "N"),
            Cd("2", "0510308", "08072019", "50000.00", "50000.00", "N") };
        // Odd i goes to challan 1 and even i to challan 2, so 2 challans + 4998 deductions = 5000
        // records, a full first batch.
        lines.AddRange(Enumerable.Range(1, 4998).Select(i => Dd(i % 2 == 0 ? "2" : "1", "2", Ravi, "RAVI KUMAR", "10.00", "1000.00", "15062019", "94C", "")));
        // Record 5001 opens the next batch with no challan before it, so it must attach to challan
        // 2 from the previous batch.
        lines.Add(Dd("2", "1", Beta, "BETA LTD", "10.00", "1000.00", "20062019", "94C", ""));
        lines.Add(Cd("3", "0510308", "09072019", "10.00", "10.00", "N"));
        lines.Add(Dd("3", "1", Beta, "BETA LTD", "10.00", "1000.00", "21062019", "94C", ""));
        Assert.True(Import(2, 1, lines.ToArray()));
        Assert.Equal(new[] { "1|1", "2|2", "3|3" }, Q("SELECT challanno, challanserialno FROM challandetail ORDER BY challanno"));
        // All 5000 deductions get a challan and distinct serials 1..5000, and split_status_fvu7
        // also runs 1..5000.
        Assert.Equal(new[] { "5000|5000|5000|5000|5000|1|5000" }, Q("SELECT count(*), count(DISTINCT serialno), max(serialno), count(challanid),"
            + " count(DISTINCT split_status_fvu7), min(split_status_fvu7), max(split_status_fvu7) FROM deductiondetail"));
        // Beta's two deductions land in challan 2 (carried over) and challan 3 (its own batch).
        Assert.Equal(new[] { "2", "3" }, Q("SELECT c.challanno FROM deductiondetail d JOIN deductee e USING (deducteeid)"
            + " JOIN challandetail c ON c.challanid = d.challanid WHERE e.pan = '" + Beta + "' ORDER BY d.serialno"));
    }

    public static void NewDeducteesIn()
    {
        Db.Reset();
        var page = Web.NewPage();
        var payees = new List<NonEmp>
        {
            new NonEmp { DeducteeName = "RAVI KUMAR", PAN = Ravi, DeducteeCode = 2, PanReference = "" },
            new NonEmp { DeducteeName = "BETA LTD", PAN = "PANNOTAVBL", DeducteeCode = 1, PanReference = "NOPAN00001" },
        };
        Assert.True((bool)Web.Call(page, "CreateDeducteeTable", payees, 19, true));
        var facade = new ImportFVUFacade();
        Assert.Empty(facade.GetDeducteeDetailForTdsImport(1, true, true, Ravi + ",PANNOTAVBL").Rows); // not linked yet
        // Both are found by the comma-joined PAN list, including the PANNOTAVBL one with its
        // reference.
        Assert.Equal(new[] { "BETA LTD|PANNOTAVBL|1|NOPAN00001", "RAVI KUMAR|ABCPK1234F|2|" },
            facade.GetDeducteeDetailForTdsImport(1, true, false, Ravi + ",PANNOTAVBL").AsEnumerable()
                .Select(r => Text(r["NAME"], r["PAN"], r["CODE"], r["PANREFERENCE"])).OrderBy(s => s));
        Assert.Equal(2L, Db.Scalar("SELECT count(*) FROM deductee WHERE branchid = 1 AND stateid = 19"));
        Web.Call(page, "GetMaxPanReference", "NPAN123456"); // past 99999 the prefix is NPAN
        // After NPAN123456 is seeded, an empty call yields the next number, NPAN123457.
        Assert.Equal("NPAN123457", Web.Call(page, "GetMaxPanReference", ""));
    }

    public static void Return24QBefore2018In()
    {
        Db.Reset();
        // salary lines of FY 2017-18 end after field 66
        Assert.True(ImportOfYear("2017", 1, 4, Line(Tds.BH, 4, "24Q", 17, "Q4"), Cd("1", "0510308", "07022020", "300.00", "300.00", "N"),
            Dd("1", "", Sunil, "SUNIL SHARMA", "300.00", "90000.00", "31012020", "92B", ""),
            string.Join("^", Sd("1", Sunil, "SUNIL SHARMA", "900000.00", "80000.00").Split('^').Take(67))));
        // Income is still gross minus exempt: 900000-80000=820000.
        Assert.Equal(new[] { "AFKPS1234C|820000" }, Q("SELECT e.pan, s.totaltaxableincome FROM salarydetail s JOIN deductee e USING (deducteeid)"));
        Assert.Equal(0L, Db.Scalar("SELECT count(*) FROM section10detail"));
    }

    public static void DeductorTypeIn(int fields, string category, string type, int typeId, int status)
    {
        // BH has 70 fields; Take(62) gives the short layout, while Take(70) keeps it whole.
        string bh = string.Join("^", Line(Tds.BH, 31, category).Split('^').Take(fields));
        // The string[] is wrapped in object[] so it reaches the method as one argument instead of
        // being spread over the params array.
        var header = (eReturnBatchHeader)Web.Call(Web.NewPage(), "ReadFVUDeductor", new object[] { new[] { Tds.FH, bh } });
        Assert.Equal(new object[] { type, typeId, status }, new object[] { header.DeductorType, header.DeductorTypeID, header.StatusID });
    }

    public static void SalarySectionIn()
    {
        var page = Web.NewPage(finYear: "2019");
        Func<string, object> id = name => Web.Call(page, "GetSalarySectionID", name);
        Assert.Equal(11, id("80CCE"));  // 80C
        Assert.Equal(24, id("OTHERS")); // 80GGA from 2018
        // The same page and session are reused; only FinYear changes, and the same name now gives
        // a different id.
        SessionHelper.Current.FinYear = "2017";
        Assert.Equal(22, id("OTHERS")); // 80G before
    }

    // ---- the page and the file ----

    static void Run(string method, params object[] args)
    {
        // An error raised inside the site comes back as text and is rethrown as an XunitException,
        // which fails the test.
        Site.Run(typeof(RegularImportTests), method, args);
    }

    /// <summary>Import(FH + lines) on the page of that form and quarter, its log in UserFiles.</summary>
    static bool Import(int form, int quarter, params string[] lines)
    {
        return ImportOfYear("2019", form, quarter, lines);
    }

    static bool ImportOfYear(string finYear, int form, int quarter, params string[] lines)
    {
        var page = Web.NewPage(form, quarter, finYear);
        // Import writes its log under BranchFolder; CreateDirectory returns the folder even when
        // it already exists.
        Web.Set(page, "BranchFolder", Directory.CreateDirectory(Path.Combine(HttpRuntime.AppDomainAppPath, "UserFiles")).FullName);
        // FH is always prepended, so callers pass lines from BH on; the array is wrapped as in
        // DeductorTypeIn.
        return (bool)Web.Call(page, "Import", new object[] { new[] { Tds.FH }.Concat(lines).ToArray() });
    }

    /// <summary>Q1 26Q: a challan by BSR code and a book-entry one; three deductions for two deductees.</summary>
    static string[] Return26Q()
    {
        // The first challan gets interest 50 in field 24, so 3000+50 gives total 3050. The second
        // clears field 11, sets field 13 and is a book entry ("Y"), so it is stored with bankid 0
        // and mode 4.
        return new[]
        {
            Tds.BH,
            Line(Cd("1", "0510308", "07072019", "3000.00", "3050.00", "N"), 24, "50.00"),
            Line(Cd("2", "1234567", "30062019", "500.00", "500.00", "Y"), 11, "", 13, "00045"), // 15: Form 24G receipt no
            Dd("1", "2", Ravi, "RAVI KUMAR", "1000.00", "100000.00", "15062019", "94C", ""),
            Dd("1", "1", Beta, "BETA LTD", "2000.00", "200000.00", "20062019", "94C", "A"),
            Line(Dd("2", "2", Ravi, "RAVI KUMAR", "500.00", "5000.00", "25062019", "94J", "T"), 25, "10.0000"),
        };
    }

    /// <summary>The line with the given fields (index, value, index, value ...) set.</summary>
    static string Line(string line, params object[] fieldValues)
    {
        // An index past the split length throws, and an odd count of fieldValues fails on i + 1.
        string[] fields = line.Split('^');
        for (int i = 0; i < fieldValues.Length; i += 2)
            fields[(int)fieldValues[i]] = (string)fieldValues[i + 1];
        return string.Join("^", fields);
    }

    static string Cd(string no, string bsr, string date, string tax, string total, string bookEntry)
    {
        // The total goes into fields 26, 28, 29 and 32 so every total field in the CD line agrees.
        return Line(Tds.CD, 3, no, 15, bsr, 17, date, 21, tax, 26, total, 28, total, 29, total, 32, total, 36, bookEntry);
    }

    static string Dd(string challan, string code, string pan, string name, string tax, string paid, string date, string section, string reason)
    {
        return Line(Tds.DD, 3, challan, 7, code, 9, pan, 12, name, 13, tax, 16, tax, 18, tax, 21, paid, 22, date, 23, date, 29, reason, 33, section);
    }

    /// <summary>SD of 79 fields (from 2018): 3 salary record no, 6 PAN, 8 name, 12 gross, 15 exempt, 70-75 section 10.</summary>
    static string Sd(string no, string pan, string name, string gross, string exempt, params object[] section10)
    {
        // 78 carets split into 79 empty fields; the inner Line sets the fixed fields, and the
        // outer one applies the section 10 pairs.
        return Line(Line(new string('^', 78), 1, "SD", 2, "1", 3, no, 6, pan, 8, name, 12, gross, 15, exempt), section10);
    }

    static string S16(string salaryNo, string section, string amount)
    {
        // The template splits into fields 0-6, so indexes 3, 5 and 6 fit.
        return Line("^S16^1^^^^", 3, salaryNo, 5, section, 6, amount);
    }

    static string C6A(string salaryNo, string section, string gross, string qualifying, string deductible)
    {
        // The template splits into fields 0-8 for salary number, section and three amounts.
        return Line("^C6A^1^^^^^^", 3, salaryNo, 5, section, 6, gross, 7, qualifying, 8, deductible);
    }

    // ---- the database as text ----

    static string[] Q(string sql)
    {
        return Db.Rows(sql).Select(Text).ToArray();
    }

    static string Text(params object[] row)
    {
        // Decimals go through double so 3050.00 prints as "3050" and 10.0000 as "10"; dates print
        // as yyyy-MM-dd and bools as True/False.
        return string.Join("|", row.Select(v => v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd")
            : v is decimal ? ((double)(decimal)v).ToString(CultureInfo.InvariantCulture)
            : Convert.ToString(v, CultureInfo.InvariantCulture)));
    }
}
