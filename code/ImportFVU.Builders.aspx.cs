using System.Collections.Generic;
using System.Data;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;

/// <summary>
/// The row builders that ImportFileForOthers calls. Each hands its row to the closure method that
/// holds the body, so the closures' counters run on from row to row within a batch.
/// </summary>
public partial class ImportExport_ImportFVU : BasePage
{
    private bool _newFVU;
    private bool _newFVU5_4;
    private List<TaxSections> sections;

    private sealed class ax
    {
        public bool _newFVU;
        public bool _newFVU5_4;
        public List<TaxSections> sections;
        public int count;
        public ImportExport_ImportFVU alo;
    }

    private sealed partial class az
    {
        public ax alu;
        public int deductionSerialNo;
        public int partPaymentID;
    }

    private bi rowBuilder;
    private bc salaryBuilder;
    private readonly Dictionary<string, int> counterSeeds = new Dictionary<string, int>();

    private bi RowBuilder
    {
        get
        {
            if (rowBuilder == null)
            {
                bg shared = new bg { aql = this };
                rowBuilder = new bi { aqr = shared, aqq = new bh { aqn = shared } };
            }
            return rowBuilder;
        }
    }

    private bc SalaryBuilder
    {
        get
        {
            if (salaryBuilder == null)
            {
                ax shared = new ax { alo = this };
                salaryBuilder = new bc { amz = shared, amy = new ba { amb = shared } };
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
        if (counterSeeds.TryGetValue(counter, out last) && last == seed)
        {
            return current;
        }
        counterSeeds[counter] = seed;
        return seed;
    }

    private y<string, string> GetDeducteeTaxName(string lines, List<TaxSections> sections)
    {
        RowBuilder.aqr._newFVU = _newFVU;
        RowBuilder.aqr.sections = sections;
        return RowBuilder.aqr.aqm(lines);
    }

    private ae<int, int, int, int, int, string, string, string, int, ModeOfPayment, string, string, string, string, int, int, System.DateTime, System.DateTime, System.DateTime?, int, double, double, double, double, int, double, double, double, int, string, System.DateTime?, string, string, double, int, int, System.DateTime?, int, int, int, string, System.DateTime?, double, double> CreateChallanRow(string lines, string taxName, int? bankId, object challanSerialNo)
    {
        RowBuilder.challanSerialNo = Seed("challanSerialNo", Common.ConvertToInt(challanSerialNo), RowBuilder.challanSerialNo);
        var line = new bd<aa<string, IEnumerable<x<int, string>>>, IEnumerable<z<string, string>>>(new aa<string, IEnumerable<x<int, string>>>(lines, null), null);
        var section = taxName == null ? null : new z<string, string>(taxName, null);
        var bank = bankId == null ? null : new x<int, string>(bankId.Value, null);
        return RowBuilder.GetChallanClosingStatus(new be<bd<aa<string, IEnumerable<x<int, string>>>, IEnumerable<z<string, string>>>, z<string, string>>(line, section), bank);
    }

    private r<int, int, int, int, int, int, int> CreateNonEmployeeRow(NonEmp nonEmp, int deducteeId, int serialNo)
    {
        RowBuilder.aqq.serialNo = Seed("serialNo", serialNo, RowBuilder.aqq.serialNo);
        var row = new o<string, string, int, string>(nonEmp.DeducteeName, nonEmp.PAN, nonEmp.DeducteeCode, nonEmp.PanReference);
        var deductee = new n<string, string, int, string, int>(nonEmp.DeducteeName, nonEmp.PAN, nonEmp.DeducteeCode, nonEmp.PanReference, deducteeId);
        return RowBuilder.aqq.aqo(new q<o<string, string, int, string>, NonEmp>(row, nonEmp), deductee);
    }

    private u<int, int, int, string, System.DateTime, System.DateTime, Gender, bool> CreateEmployeeRow(NonEmp nonEmp, Employee employee, int serialNo)
    {
        RowBuilder.aqq.serialNo = Seed("serialNo", serialNo, RowBuilder.aqq.serialNo);
        return RowBuilder.aqq.aqp(nonEmp, employee);
    }

    private aj<int, int, int, int, int, int, int, string, string, string, string, string, double, double, double, double, double, System.DateTime?, System.DateTime?, int, double, double, double, double, int, int, int, string, int, int, double, double, double, double, int, double, string, int, bool?, int?, int?, int?, int?, int?, int?, int?, double?, System.DateTime?, System.DateTime?, int?, int, int, int?, int, double?, double?, string, System.DateTime?, string, char, string, int, int, int?, int, char, string, double?, double?, string, string, string, string> CreateDeductionRow(string ded, DataRow deds, string challans, List<TaxSections> sections, object challanSerialNo, int deductionSerialNo, int partPaymentID, bool newFVU, bool newFVU5_4)
    {
        bi builder = RowBuilder;
        builder.aqr._newFVU = newFVU;
        builder.aqr._newFVU5_4 = newFVU5_4;
        builder.aqr.sections = sections;
        builder.deductionSerialNo = Seed("deductionSerialNo", deductionSerialNo, builder.deductionSerialNo);
        builder.partPaymentID = Seed("partPaymentID", partPaymentID, builder.partPaymentID);
        return builder.aqw(new ag<string, DataRow>(ded, deds), challans);
    }

    private ar<int, int, int, double, string> CreateSection10Row(string row, DataRow salaryDetail, List<SalarySections> salarySections, int field)
    {
        ba builder = SalaryBuilder.amy;
        builder.salarySections = salarySections;
        var c = new aq<string, DataRow>(row, salaryDetail);
        switch (field)
        {
            case 70: return builder.ami(c);
            case 71: return builder.amj(c);
            case 72: return builder.amk(c);
            case 73: return builder.aml(c);
            case 74: return builder.amm(c);
            default: return builder.amn(c);
        }
    }

    private av<int, int, int, double> CreateSection16Row(string line, string empso, int salaryDetailId, List<SalarySections> salarySections)
    {
        SalaryBuilder.amy.salarySections = salarySections;
        return SalaryBuilder.amy.amo(line, new at<string, int>(empso, salaryDetailId));
    }

    private aw<int, int, int, double, double, double> CreateChapterVIARow(string line, string empso, int salaryDetailId, List<SalarySections> salarySections, bool fvu6point4)
    {
        SalaryBuilder.amy.salarySections = salarySections;
        SalaryBuilder.Fvu_6point4 = fvu6point4;
        return SalaryBuilder.ana(line, new at<string, int>(empso, salaryDetailId));
    }
}
