/*
 * Uploads a generated 26Q first-quarter file through the site and checks the alert it gives and
 * what lands in the database. Each test hands one of the static methods by name to Site.Run, with
 * its arguments, and that method starts from an emptied database. A refusal comes either from one
 * altered field of the file or from a row seeded beforehand, and each refusal must leave no
 * challan stored.
 */
using System.IO;
using Xunit;

public class ImportTests
{
    [Fact] // a second upload of the same quarter: "return already filed"
    public void ARegular26QFileIsImportedOnce()
    {
        Site.Run(typeof(ImportTests), nameof(ImportIn));
    }

    public static void ImportIn()
    {
        Db.Reset();
        // Removing the branch folder means the log check below proves that this upload wrote the
        // log.
        if (Directory.Exists(UploadTests.Folder))
            Directory.Delete(UploadTests.Folder, true);
        Assert.Equal("Data Imported Successfully.", Web.Upload("26Q_Q1.tds", Tds.File()));
        // Saved and read in the branch's folder (its import log is there), then deleted.
        Assert.True(File.Exists(Path.Combine(UploadTests.Folder, "TDSUpload.log")));
        // The uploaded file itself is gone after the import; only its log stays.
        Assert.False(File.Exists(Path.Combine(UploadTests.Folder, "26Q_Q1.tds")));
        Assert.Equal(1L, Db.Scalar("SELECT count(*) FROM deductee WHERE pan = 'ABCPK1234F'"));
        Assert.Equal(1L, Db.Scalar("SELECT count(*) FROM nonemployee"));
        Assert.Equal(1L, Db.Scalar("SELECT count(*) FROM challandetail WHERE challanno = '1'"));
        Assert.Equal(1L, Db.Scalar("SELECT count(*) FROM deductiondetail d JOIN challandetail c ON c.challanid = d.challanid"));
        // A second upload of the same file for the same quarter is refused with this text.
        Assert.Equal("Regular / Correction return filed .TDS Import is not allowed.", Web.Upload("26Q_Q1.tds", Tds.File()));
    }

    /// <summary>
    /// Each case names a record type and a field number and puts one value there, so only that
    /// field makes the file misfit.
    /// </summary>
    [Theory]
    [InlineData("FH", 3, "C", "Upload valid regular file")]
    [InlineData("BH", 16, "201820", "Uploaded file Finacial year is not matching;")]
    [InlineData("BH", 4, "24Q", "Uploaded file FormType is not matching;")]
    [InlineData("BH", 17, "Q2", "Quarter is not matching;")]
    [InlineData("CD", 15, "9999999", "BSR Code 9999999 does not exist")]
    public void AFileThatDoesNotFitIsRefused(string record, int field, string value, string alert)
    {
        // An empty SQL string tells RefusedIn to seed nothing.
        Site.Run(typeof(ImportTests), nameof(RefusedIn), "", record, field, value, alert);
    }

    [Theory] // the database says no
    [InlineData("INSERT INTO quarterlock VALUES (1, 2, 1)", "Respective Quarter details has locked in Bulk Challan. Cannot Upload")]
    [InlineData("INSERT INTO deductor (branchid, formid, quarterid, tan) VALUES (1, 2, 1, 'PNEB99999C')", "TAN is not matching with Deductor TAN of current Branch and Quarter;")]
    [InlineData("INSERT INTO deductor (branchid, formid, quarterid, tan) VALUES (2, 2, 1, 'MUMA12345B')", "Given TAN already exists in other Branch.\\nCannot Import data.")]
    public void AFileTheBranchCannotTakeIsRefused(string sql, string alert)
    {
        Site.Run(typeof(ImportTests), nameof(RefusedIn), sql, null, 0, null, alert);
    }

    /// <summary>
    /// The TAN cases seed a deductor for branch 1 with another TAN, or for branch 2 with the TAN
    /// the file carries; in both cases the upload must store no challan.
    /// </summary>
    public static void RefusedIn(string sql, string record, int field, string value, string alert)
    {
        Db.Reset();
        if (sql != "")
            Db.Execute(sql);
        Assert.Equal(alert, Web.Upload("26Q_Q1.tds", Tds.File(record, field, value)));
        Assert.Equal(0L, Db.Scalar("SELECT count(*) FROM challandetail"));
    }
}
