/*
 * Wraps the page's row builders so the import can call them one row at a time with plain
 * arguments. Two builders are made lazily, and each shares one context object with its child
 * builder, so flags and section lists set through the parent reach the child too. Each Create
 * method first copies the caller's flags and lookup lists into that context, then seeds the
 * builder's running counter through Seed, then hands over the row wrapped in the builder's typed
 * line shapes. Counters restart only when the value the caller passes for them changes, so they
 * run on from row to row within a batch.
 */
using System.Collections.Generic;
using System.Data;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;

/// <summary>
/// The row builders that ImportFileForOthers calls. Each hands its row to the builder method that
/// holds the body, so the builders' counters run on from row to row within a batch.
/// </summary>
public partial class ImportExport_ImportFVU : BasePage
{
    /// <summary>
    /// GetDeducteeTaxName copies _newFVU into the shared context; CreateDeductionRow takes both
    /// flags as arguments instead.
    /// </summary>
    private bool _newFVU;
    private bool _newFVU5_4;
    private List<TaxSections> sections;

    /// <summary>
    /// State shared by the salary builder and its section builder; the page reference lets both
    /// reach back to this page.
    /// </summary>
    private sealed class SalaryRowContext
    {
        public bool _newFVU;
        public bool _newFVU5_4;
        public List<TaxSections> sections;
        public int count;
        public ImportExport_ImportFVU page;
    }

    private sealed partial class DeductionRowBuilder
    {
        public SalaryRowContext context;
        public int deductionSerialNo;
        public int partPaymentID;
    }

    /// <summary>
    /// Created on first use by RowBuilder; it and its deductee builder point at one
    /// ReturnRowContext.
    /// </summary>
    private ReturnRowBuilder rowBuilder;
    private SalaryRowBuilder salaryBuilder;
    /// <summary>
    /// The last seed seen for each counter name, which Seed compares with to tell that a batch has
    /// started.
    /// </summary>
    private readonly Dictionary<string, int> counterSeeds = new Dictionary<string, int>();

    private ReturnRowBuilder RowBuilder
    {
        get
        {
            if (rowBuilder == null)
            {
                // One context for both builders, so setting _newFVU or sections through
                // RowBuilder.context also reaches deducteeRows.
                ReturnRowContext shared = new ReturnRowContext { page = this };
                rowBuilder = new ReturnRowBuilder { context = shared, deducteeRows = new DeducteeRowBuilder { context = shared } };
            }
            return rowBuilder;
        }
    }

    private SalaryRowBuilder SalaryBuilder
    {
        get
        {
            if (salaryBuilder == null)
            {
                SalaryRowContext shared = new SalaryRowContext { page = this };
                salaryBuilder = new SalaryRowBuilder { context = shared, sectionRows = new SalarySectionRowBuilder { context = shared } };
            }
            return salaryBuilder;
        }
    }

    /// <summary>
    /// A counter starts again from the facade's value when that value changes, that is at the
    /// first row of each batch; otherwise it keeps running.
    /// </summary>
    private int Seed(string counter, int seed, int current)
    {
        int last;
        // For challanSerialNo seeded 1 on the first row there is no entry yet, so 1 is stored and
        // returned; later rows still passing 1 get the builder's running value, say 4; a row
        // passing 6 restarts it at 6. A batch that passes the same value as the one before keeps
        // the running count.
        if (counterSeeds.TryGetValue(counter, out last) && last == seed)
        {
            return current;
        }
        counterSeeds[counter] = seed;
        return seed;
    }

    private DeducteeSection<string, string> GetDeducteeTaxName(string lines, List<TaxSections> sections)
    {
        // The context reads these during the lookup, so they must be set before the call;
        // _newFVU5_4 stays as the last caller set it.
        RowBuilder.context._newFVU = _newFVU;
        RowBuilder.context.sections = sections;
        return RowBuilder.context.GetDeducteeTaxName(lines);
    }

    private ChallanRow<int, int, int, int, int, string, string, string, int, ModeOfPayment, string, string, string, string, int, int, System.DateTime, System.DateTime, System.DateTime?, int, double, double, double, double, int, double, double, double, int, string, System.DateTime?, string, string, double, int, int, System.DateTime?, int, int, int, string, System.DateTime?, double, double> CreateChallanRow(string lines, string taxName, int? bankId, object challanSerialNo)
    {
        // A null or unreadable serial number converts to 0, which then seeds the counter at 0.
        RowBuilder.challanSerialNo = Seed("challanSerialNo", Common.ConvertToInt(challanSerialNo), RowBuilder.challanSerialNo);
        // The line goes in with null bank and section lists; only the chosen section and bank are
        // passed alongside.
        var line = new ChallanLineSections<ChallanLineBanks<string, IEnumerable<BankByCode<int, string>>>, IEnumerable<ChallanSection<string, string>>>(new ChallanLineBanks<string, IEnumerable<BankByCode<int, string>>>(lines, null), null);
        // A null taxName or bankId gives a null section or bank instead of a wrapper.
        var section = taxName == null ? null : new ChallanSection<string, string>(taxName, null);
        var bank = bankId == null ? null : new BankByCode<int, string>(bankId.Value, null);
        return RowBuilder.CreateChallanRow(new ChallanLineSection<ChallanLineSections<ChallanLineBanks<string, IEnumerable<BankByCode<int, string>>>, IEnumerable<ChallanSection<string, string>>>, ChallanSection<string, string>>(line, section), bank);
    }

    private NonEmployeeRow<int, int, int, int, int, int, int> CreateNonEmployeeRow(NonEmp nonEmp, int deducteeId, int serialNo)
    {
        // Employee and non-employee rows share the "serialNo" counter name and the same builder
        // field, so both kinds number in one sequence within a batch.
        RowBuilder.deducteeRows.serialNo = Seed("serialNo", serialNo, RowBuilder.deducteeRows.serialNo);
        // The line deductee and the stored deductee carry the same fields from nonEmp; only the
        // stored one adds deducteeId.
        var row = new LineDeductee<string, string, int, string>(nonEmp.DeducteeName, nonEmp.PAN, nonEmp.DeducteeCode, nonEmp.PanReference);
        var deductee = new StoredDeductee<string, string, int, string, int>(nonEmp.DeducteeName, nonEmp.PAN, nonEmp.DeducteeCode, nonEmp.PanReference, deducteeId);
        return RowBuilder.deducteeRows.CreateNonEmployeeRow(new DeducteeMatch<LineDeductee<string, string, int, string>, NonEmp>(row, nonEmp), deductee);
    }

    private EmployeeRow<int, int, int, string, System.DateTime, System.DateTime, Gender, bool> CreateEmployeeRow(NonEmp nonEmp, Employee employee, int serialNo)
    {
        RowBuilder.deducteeRows.serialNo = Seed("serialNo", serialNo, RowBuilder.deducteeRows.serialNo);
        return RowBuilder.deducteeRows.CreateEmployeeRow(nonEmp, employee);
    }

    private DeductionRow<int, int, int, int, int, int, int, string, string, string, string, string, double, double, double, double, double, System.DateTime?, System.DateTime?, int, double, double, double, double, int, int, int, string, int, int, double, double, double, double, int, double, string, int, bool?, int?, int?, int?, int?, int?, int?, int?, double?, System.DateTime?, System.DateTime?, int?, int, int, int?, int, double?, double?, string, System.DateTime?, string, char, string, int, int, int?, int, char, string, double?, double?, string, string, string, string> CreateDeductionRow(string ded, DataRow deds, string challans, List<TaxSections> sections, object challanSerialNo, int deductionSerialNo, int partPaymentID, bool newFVU, bool newFVU5_4)
    {
        ReturnRowBuilder builder = RowBuilder;
        // The flags come from the arguments here, not from the page fields, and must be in the
        // context before the builder runs.
        builder.context._newFVU = newFVU;
        builder.context._newFVU5_4 = newFVU5_4;
        builder.context.sections = sections;
        // The two counters are seeded separately, and each restarts only when its own argument
        // changes.
        builder.deductionSerialNo = Seed("deductionSerialNo", deductionSerialNo, builder.deductionSerialNo);
        builder.partPaymentID = Seed("partPaymentID", partPaymentID, builder.partPaymentID);
        return builder.CreateDeductionRow(new DeductionLine<string, DataRow>(ded, deds), challans);
    }

    private Section10Row<int, int, int, double, string> CreateSection10Row(string row, DataRow salaryDetail, List<SalarySections> salarySections, int field)
    {
        SalarySectionRowBuilder builder = SalaryBuilder.sectionRows;
        builder.salarySections = salarySections;
        var c = new SalaryLine<string, DataRow>(row, salaryDetail);
        // Field numbers 70 to 74 pick a section 10 builder, so 74 gives a house rent allowance
        // row; any other number gives an other-exemption row.
        switch (field)
        {
            case 70: return builder.CreateLeaveTravelConcessionRow(c);
            case 71: return builder.CreateGratuityRow(c);
            case 72: return builder.CreateCommutedPensionRow(c);
            case 73: return builder.CreateLeaveEncashmentRow(c);
            case 74: return builder.CreateHouseRentAllowanceRow(c);
            default: return builder.CreateOtherExemptionRow(c);
        }
    }

    private Section16Row<int, int, int, double> CreateSection16Row(string line, string empso, int salaryDetailId, List<SalarySections> salarySections)
    {
        // The section list goes on the shared section builder before each call because that
        // builder reads it there.
        SalaryBuilder.sectionRows.salarySections = salarySections;
        return SalaryBuilder.sectionRows.CreateSection16Row(line, new SalaryDetailKey<string, int>(empso, salaryDetailId));
    }

    private ChapterVIARow<int, int, int, double, double, double> CreateChapterVIARow(string line, string empso, int salaryDetailId, List<SalarySections> salarySections, bool fvu6point4)
    {
        SalaryBuilder.sectionRows.salarySections = salarySections;
        // The FVU 6.4 switch sits on SalaryBuilder rather than on its section builder, and it
        // stays set for later calls until it is set again.
        SalaryBuilder.Fvu_6point4 = fvu6point4;
        return SalaryBuilder.CreateChapterVIARow(line, new SalaryDetailKey<string, int>(empso, salaryDetailId));
    }
}
