using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using Ionic.Zip;
using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;
using Xunit;

/// <summary>btnUpload_Click: zipped returns, refusals and checks not covered in ImportTests.</summary>
public class UploadTests
{
    /// <summary>Where the upload of branch 1, FY 2019-20, Q1 is saved.</summary>
    public static string Folder
    {
        get { return Path.Combine(HttpRuntime.AppDomainAppPath, "UserFiles", "2019-20", "1", "ImportFVU", "Q1"); }
    }

    static long Challans()
    {
        return (long)Db.Scalar("SELECT count(*) FROM challandetail");
    }

    /// <summary>A zip of the entries, given as name, text, name, text ...</summary>
    static byte[] Zip(params string[] entries)
    {
        using (var zip = new ZipFile())
        using (var s = new MemoryStream())
        {
            for (int i = 0; i < entries.Length; i += 2)
                zip.AddEntry(entries[i], Encoding.ASCII.GetBytes(entries[i + 1]));
            zip.Save(s);
            return s.ToArray();
        }
    }

    [Fact]
    public void AZippedReturnIsUnpackedAndImported()
    {
        Site.Run(typeof(UploadTests), nameof(ZipIn));
    }

    public static void ZipIn()
    {
        Db.Reset();
        Assert.Equal("Data Imported Successfully.", Web.Upload("26Q_Q1.zip", Zip("26Q_Q1.tds", Tds.File()), zip: true));
        Assert.Equal(1L, Challans());
        Assert.False(File.Exists(Path.Combine(Folder, "26Q_Q1.zip")));
        Assert.False(File.Exists(Path.Combine(Folder, "26Q_Q1.tds"))); // unpacked, read and deleted
    }

    [Fact] // anything but a zip of one .tds/.fvu file
    public void AZipThatIsNotOneReturnFileIsRefused()
    {
        Site.Run(typeof(UploadTests), nameof(BadZipIn));
    }

    public static void BadZipIn()
    {
        Db.Reset();
        Assert.Equal("Invalid Zip File", Web.Upload("a.zip", Zip("26Q_Q1.txt", Tds.File()), zip: true));
        Assert.Equal("Invalid Zip File", Web.Upload("b.zip", Zip("26Q_Q1.tds", Tds.File(), "26Q_Q1.fvu", Tds.File()), zip: true));
        Assert.Equal("Select only Zip File", Web.Upload("26Q_Q1.txt", Tds.File(), zip: true));
        Assert.Equal(0L, Challans());
    }

    [Fact]
    public void AnEncryptedFileIsRefused()
    {
        Site.Run(typeof(UploadTests), nameof(EncryptedIn));
    }

    public static void EncryptedIn()
    {
        Db.Reset();
        string file = Tds.FH + "\n" + Tds.BH + "\n<SAMSTART>\nU2FsdGVkX1+8zQk3YWJjZGVm\n<SAMEND>\n";
        Assert.Equal("File is encrypted.\\n fuv cannot be imported", Web.Upload("26Q_Q1.fvu", file));
        Assert.Equal(0L, Challans());
        Assert.False(File.Exists(Path.Combine(Folder, "26Q_Q1.fvu")));
        Assert.Equal("Data is not available", Web.Upload("26Q_Q1.fvu", Tds.FH + "\n" + Tds.BH + "\n"));
        var page = Web.NewPage(); // Upload pressed with no file chosen
        Web.Call(page, "btnUpload_Click", page, EventArgs.Empty);
        Assert.Null(Web.Alert(page));
    }

    [Fact] // CheckForBSRCode: a book-entry challan (CD field 36 "Y") names no bank
    public void ABookEntryChallanNeedsNoKnownBSRCode()
    {
        Site.Run(typeof(UploadTests), nameof(BookEntryIn));
    }

    public static void BookEntryIn()
    {
        Db.Reset();
        string file = Tds.Set(Tds.File("CD", 15, "9999999"), "CD", 36, "Y");
        Assert.Equal("Data Imported Successfully.", Web.Upload("26Q_Q1.tds", file));
        Assert.Equal(1L, Challans());
        Db.Reset(); // no BSR code at all
        Assert.Equal("Data Imported Successfully.", Web.Upload("26Q_Q1.tds", Tds.Set(Tds.File("CD", 15, ""), "CD", 36, "Y")));
    }

    [Fact] // GetSectionID: the section of a name; the fallbacks for an unknown one
    public void ASectionIsFoundByNameOrFallsBack()
    {
        Site.Run(typeof(UploadTests), nameof(SectionIn));
    }

    public static void SectionIn()
    {
        Db.Reset();
        new ImportFVUFacade().ImportFvuDeductor(new eReturnBatchHeader
        {
            BranchID = 1, FormNumber = FormType.Form24Q, Quarter = Quarter.Q1, TAN = "MUMA12345B", StatusID = 2
        });
        var page = Web.NewPage(form: 1);
        List<TaxSections> sections = new TaxSectionFacade().GetTaxSections();
        Func<string, int, bool, int> id = (name, form, challan) => (int)Web.Call(page, "GetSectionID", name, form, challan, sections);
        Assert.Equal(13, id("194C", 2, false));
        Assert.Equal(16, id("4IA", 2, false));
        Assert.Equal(15, id("4IA", 2, true));  // a challan's 4IA/4IB is 194I
        Assert.Equal(10, id("XYZ", 2, false)); // unknown: the form's first section
        Assert.Equal(2, id("XYZ", 1, false));  // unknown in 24Q: the deductor's status
    }
}
