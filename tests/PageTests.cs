/*
 * Checks the import page's list-to-table helpers, its redirect when the licence refuses, and which
 * quarters its dropdown offers for a given financial year.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Xunit;

public class PageTests
{
    public class Item
    {
        public string Name { get; set; }
        public int? Amount { get; set; }
    }

    [Fact]
    public void AListBecomesATableWithAColumnPerPropertyAndARowPerItem()
    {
        // The second item's Amount is null, which both helpers must store as DBNull in a column
        // typed int, not a nullable type.
        var items = new List<Item> { new Item { Name = "A", Amount = 5 }, new Item { Name = "B" } };
        foreach (DataTable t in new[] { ImportExport_ImportFVU.GetTableFromList(items), ImportExport_ImportFVU.ToNullDataTable(items) })
        {
            Assert.Equal(new[] { "Name", "Amount" }, t.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(typeof(int), t.Columns["Amount"].DataType);
            Assert.Equal(new object[] { "A", 5 }, t.Rows[0].ItemArray);
            Assert.Equal(new object[] { "B", DBNull.Value }, t.Rows[1].ItemArray);
        }
    }

    [Fact]
    public void OpeningThePageRedirectsHomeAsTheLicenceRefuses()
    {
        // The licence stub refuses every access, so opening the page answers with a redirect to
        // the home page.
        Assert.Equal("302 /Shared/Home.aspx", Site.Get("/ImportExport/ImportFVU.aspx"));
    }

    [Theory, InlineData(0), InlineData(1), InlineData(-1)]
    public void QuartersAfterTheCurrentOneGoOnlyFromTheCurrentYearOn(int yearsFromNow)
    {
        Site.Run(typeof(PageTests), nameof(LoadQuarterIn), yearsFromNow);
    }

    public static void LoadQuarterIn(int yearsFromNow)
    {
        var page = Web.NewPage(finYear: (DateTime.Now.Year + yearsFromNow).ToString());
        Web.Call(page, "LoadQuarter");
        // In May, (5 + 8) % 12 / 3 + 1 is 1 / 3 + 1 = 1; in January, 9 / 3 + 1 = 4.
        int current = (DateTime.Now.Month + 8) % 12 / 3 + 1; // Apr-Jun 1 ... Jan-Mar 4
        // A past year lists all four quarters; the current year and a later one stop at the
        // current quarter.
        int last = yearsFromNow < 0 ? 4 : current;
        var quarters = ((DropDownList)Web.Get(page, "ddlQuarter")).Items.Cast<ListItem>().Select(i => i.Value);
        Assert.Equal(Enumerable.Range(1, last).Select(q => q.ToString()), quarters);
    }
}
