using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// ImportFileForObc, the import for a TCS-licensed client, called behind the licence. It reads
/// the lines into its own row shapes; the tests check what it stores.
/// </summary>
public class ObcTests
{
    /// <summary>The line with its fields padded to count.</summary>
    static string Pad(string line, int count)
    {
        return line + new string('^', count - line.Split('^').Length);
    }

    /// <summary>The file with its DD lines padded to the 51 fields ImportFileForObc reads.</summary>
    static string Obc(string file)
    {
        return string.Join("\n", file.Split('\n').Select(line => line.Contains("^DD^") ? Pad(line, 51) : line));
    }

    // SD: 79 fields; 3 record no, 6 PAN, 8 name, 12 gross salary, 15 deductions, 17 total income, 18 tax.
    const string SD = "5^SD^1^1^A^1^ABCPK1234F^^RAVI KUMAR^2^01042019^31032020^600000.00^^^50000.00^^550000.00^20000.00";
    // S16 and C6A of SD record 1: 5 section, 6 amount (C6A: 11 fields).
    const string S16 = "6^S16^1^1^1^16(ii)^2500.00";
    const string C6A = "7^C6A^1^1^1^80C^150000.00^150000.00^150000.00^^";

    static bool Import(int form, int quarter, string file)
    {
        var page = Web.NewPage(form, quarter);
        Directory.CreateDirectory(UploadTests.Folder);
        Web.Set(page, "BranchFolder", UploadTests.Folder); // its log goes beside the upload
        string[] lines = file.TrimEnd('\n').Split('\n');
        return (bool)Web.Call(page, "ImportFileForObc", new object[] { lines });
    }

    static object[] Row(string sql)
    {
        return Db.Rows(sql).Single();
    }

    [Fact]
    public void A26QReturnIsImported()
    {
        Site.Run(typeof(ObcTests), nameof(NonSalaryIn));
    }

    public static void NonSalaryIn()
    {
        Db.Reset();
        Assert.True(Import(2, 1, Obc(Tds.File())));
        Assert.Equal(new object[] { "RAVI KUMAR", 2, 1, 2, 1 }, Row("SELECT d.name, d.deducteecode, n.serialno, n.formid, n.quarterid"
            + " FROM deductee d JOIN nonemployee n ON n.deducteeid = d.deducteeid WHERE d.pan = 'ABCPK1234F'"));
        // Challan columns: CD 3 record no, 11 challan no, 17 date, 26 total deposited, 21 income tax.
        Assert.Equal(new object[] { 1, "1", "12345", "07072019", "1000.00", "1000.00", 1000.0 }, Row("SELECT bankid, challanserno,"
            + " challanno, tdsdate, taxdeposited, incometaxpaid, challantotal FROM challandetail"));
        Assert.Equal(new object[] { true, "1", "100000.00", "1000.00", "100000.00", "1.0000" }, Row("SELECT dd.deducteeid = n.deducteeid,"
            + " dd.challanserno, dd.totalamountcredited, dd.totaltaxdeducted, dd.taxdeductedonfee, dd.totaltaxdepositedontaxdeductedonparty"
            + " FROM deductiondetail dd, nonemployee n"));
        Assert.Equal(new object[] { 2, 1, true }, Row("SELECT formid, quarterid, isvalid FROM acknowledgement WHERE branchid = 1"));
    }

    [Fact]
    public void A24QFourthQuarterReturnWithSalaryIsImported()
    {
        Site.Run(typeof(ObcTests), nameof(SalaryIn));
    }

    public static void SalaryIn()
    {
        Db.Reset();
        string file = Obc(Tds.Set(Tds.Set(Tds.File("DD", 33, "92B"), "BH", 4, "24Q"), "BH", 17, "Q4"))
            + Pad(SD, 79) + "\n" + S16 + "\n" + C6A + "\n";
        Assert.True(Import(1, 4, file));
        Assert.Equal(new object[] { 0, "RAVI KUMAR", "ABCPK1234F", true }, Row("SELECT d.deducteecode, e.deducteename, e.panno, e.isresident"
            + " FROM deductee d JOIN employee e ON e.deducteeid = d.deducteeid"));
        Assert.Equal(0L, Db.Scalar("SELECT count(*) FROM nonemployee"));
        Assert.Equal(1L, Db.Scalar("SELECT count(*) FROM deductiondetail dd JOIN employee e ON e.deducteeid = dd.deducteeid"));
        Assert.Equal(1L, Db.Scalar("SELECT count(*) FROM challandetail"));
        Assert.Equal(new object[] { true, 600000m, 50000.0, 550000.0, 20000m }, Row("SELECT s.deducteeid = e.deducteeid,"
            + " s.totaldeductionamount, s.totaldeduction, s.totalincome, s.taxontotalincome FROM salarydetail s, employee e"));
        // The S16 and C6A rows take the salary section whose code is their SD's record no (field 3),
        // and their amount from field 4.
        Assert.Equal(new object[] { 1, 1.0 }, Row("SELECT sectionwiseid, salaryamount FROM section16detail s JOIN salarydetail d USING (salarydetailid)"));
        Assert.Equal(new object[] { 1, 1.0, 150000 }, Row("SELECT sectionwiseid, viadeductionamount, flag FROM chapterviadetail c"
            + " JOIN salarydetail d USING (salarydetailid)"));
        Assert.Equal(new object[] { 1, 4, true }, Row("SELECT formid, quarterid, isvalid FROM acknowledgement WHERE branchid = 1"));
    }
}
