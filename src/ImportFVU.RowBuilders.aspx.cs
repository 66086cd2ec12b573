/*
 * Turns caret-separated lines from an imported FVU text file into typed row tuples for deductions,
 * salary exemptions, Section 16 and Chapter VI-A entries, and deductee links. Each builder splits
 * a line on '^', reads fields at fixed positions, and maps empty fields to zero, null, a blank or
 * -1 before passing the values positionally to a generic row constructor. Serial numbers come from
 * counters on the builders, and running counts come from a context object that several builders
 * can share, so numbering continues across calls. Format flags and lookup lists on the context
 * decide which fields are read and how sections are resolved. The context and list fields start
 * unassigned, so they must be set before any builder method runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Jalsano.Framework;
using Ionic.Zip;

using Jalsano.TDS.BusinessObjects;

public partial class ImportExport_ImportFVU : BasePage, IRequiresSessionState
{
    private sealed partial class DeductionRowBuilder
    {
        /// <summary>
        /// Builds one deduction row from a deduction line and its challan line. Every field is read
        /// by index from a fresh split of the line. The line must have at least 30 fields, because
        /// index 29 is always read. It needs 35 fields in the new format, 39 for new-format Form
        /// 27Q, and 43 when the 5.4 flag is set for Form 27Q. A shorter line throws
        /// IndexOutOfRangeException. Empty numeric fields become 0, while non-numeric text makes
        /// Convert throw.
        /// </summary>
        public
        DeductionRow<int, int, int, int, int, int, int, string, string, string, string, string, decimal, decimal, decimal, decimal, decimal, DateTime?, DateTime?, int, decimal, Double, Double, decimal, int, int, int, string, int, int, decimal, decimal, decimal, decimal, int, decimal, string, int, int?, int?, int?, bool?, int?, int?, int?, int?, double?, DateTime?, DateTime?, int?, int, int?, int, double?, double?, string, DateTime?, int, string, char, string, int, int, int?, int, char, string, double?, double?, string, string, string, string>
        CreateDecimalDeductionRecord(
        DeductionLine<string, DataRow> c, string challans) {
            // Pre-increments the builder's serial, so the row gets the new value. A field holding
            // 4 yields serial 5 and is left at 5.
            int deductionSerialNo = this.deductionSerialNo = this.deductionSerialNo + 1;
            // Post-increments the shared context count, so the row gets the value held before the
            // call.
            int count = this.context.count++;
            Quarter quarter = this.context.page._quarter;
            // The branch comes from the current session rather than from the line, so every row in
            // an import carries the branch selected when the import runs.
            int branchID = SessionHelper.Current.SelectedBranchID;
            FormType formType = this.context.page._formType;
            // Field<int> on the matched deductee DataRow throws InvalidCastException if DEDUCTEEID
            // is DBNull.
            int deducteeId = c.deds.Field<int>("DEDUCTEEID");
            string ded = c.ded;
            char[] separator = new char[1] {
                '^'
            };
            int field4Number = Common.ConvertToInt(ded.Split(separator)[4]);
            string blankText1 = "";
            string field9Text = c.ded.Split('^')[9];
            string blankText2 = "";
            string blankText3 = "";
            string blankText4 = "";
            // Fields 13, 14, 15 and 21 follow one pattern: an exactly empty string gives 0M, and
            // anything else goes through Convert.ToDecimal. Field 16 first substitutes "0" and
            // then converts.
            decimal field13Amount = !(c.ded.Split('^')[13] == "") ? Convert.ToDecimal(c.ded.Split('^')[13]) : 0M;
            decimal field14Amount = !(c.ded.Split('^')[14] == "") ? Convert.ToDecimal(c.ded.Split('^')[14]) : 0M;
            decimal field15Amount = !(c.ded.Split('^')[15] == "") ? Convert.ToDecimal(c.ded.Split('^')[15]) : 0M;
            string field16Text = !(c.ded.Split('^')[16] == "") ? c.ded.Split('^')[16] : "0";
            decimal field16Amount = Convert.ToDecimal(field16Text);
            decimal field21Amount = !(c.ded.Split('^')[21] == "") ? Convert.ToDecimal(c.ded.Split('^')[21]) : 0M;
            // Dates are stored as day, month and year: two characters for the day, two for the
            // month, and the rest for the year. Only an exactly empty field 22 gives null. Any
            // other text is cut up, and new DateTime throws on an impossible day or month.
            DateTime? field22Date = !(c.ded.Split('^')[22] != "") ? new DateTime?() : this.context.page.GetNullableDate(new DateTime?(new DateTime(Common.ConvertToInt(c.ded.Split('^')[22].Substring(4)), Common.ConvertToInt(c.ded.Split('^')[22].Substring(2, 2)), Common.ConvertToInt(c.ded.Split('^')[22].Substring(0, 2)))));
            // Unlike field 22, field 23 is trimmed before the emptiness test, so a field of only
            // spaces also gives null.
            DateTime? field23Date = !(c.ded.Split('^')[23].Trim() != "") ? new DateTime?() : this.context.page.GetNullableDate(new DateTime?(new DateTime(Common.ConvertToInt(c.ded.Split('^')[23].Substring(4)), Common.ConvertToInt(c.ded.Split('^')[23].Substring(2, 2)), Common.ConvertToInt(c.ded.Split('^')[23].Substring(0, 2)))));
            // The section code comes from field 33 of the deduction line in the new format, and
            // from field 20 of the challan line otherwise. It is resolved against the context's
            // section list for the current form type.
            int sectionId = this.context.page.GetSectionID(this.context._newFVU ? c.ded.Split('^')[33] : challans.Split('^')[20], (int) this.context.page._formType, false, this.context.sections);
            decimal field25Amount = !(c.ded.Split('^')[25] == "") ? Convert.ToDecimal(c.ded.Split('^')[25]) : 0M;
            double zeroDouble1 = 0.0;
            double zeroDouble2 = 0.0;
            // Field 25 is parsed a second time because the row takes the same amount in two
            // separate positions.
            decimal field25AmountCopy = !(c.ded.Split('^')[25] == "") ? Convert.ToDecimal(c.ded.Split('^')[25]) : 0M;
            int field29Code;
            // Maps the single-letter code in field 29: A→1, B→2, C→3, T→4, R→8. Any other text,
            // lower-case letters and an empty field give 0.
            if (!(c.ded.Split('^')[29] == "A"))
            {
                if (!(c.ded.Split('^')[29] == "B"))
                {
                    if (!(c.ded.Split('^')[29] == "C"))
                    {
                        if (!(c.ded.Split('^')[29] == "T"))
                        {
                            if (!(c.ded.Split('^')[29] == "R"))
                                field29Code = 0;
                            else
                                field29Code = 8;
                        }
                        else
                            field29Code = 4;
                    }
                    else
                        field29Code = 3;
                }
                else
                    field29Code = 2;
            }
            else
                field29Code = 1;
            int field27Flag;
            // Only an exact upper-case "Y" gives 1. Any other text, including "y" or blank, gives
            // 0.
            if (!(c.ded.Split('^')[27] == "Y"))
            {
                field27Flag = 0;
            }
            else
            {
                field27Flag = 1;
            }

            int field26Flag;
            if (!(c.ded.Split('^')[26] == "Y"))
            {
                field26Flag = 0;
            }
            else
            {
                field26Flag = 1;
            }

            string blankText5 = "";
            int defaultZero1 = 0;
            int defaultOne = 1;
            // Fields 13 to 16 and 21 are parsed again for the part-payment slots of the row, with
            // the same empty-means-zero rule as above.
            decimal partField13Amount = !(c.ded.Split('^')[13] == "") ? Convert.ToDecimal(c.ded.Split('^')[13]) : 0M;
            decimal partField14Amount = !(c.ded.Split('^')[14] == "") ? Convert.ToDecimal(c.ded.Split('^')[14]) : 0M;
            decimal partField15Amount = !(c.ded.Split('^')[15] == "") ? Convert.ToDecimal(c.ded.Split('^')[15]) : 0M;
            string partField16Text = !(c.ded.Split('^')[16] == "") ? c.ded.Split('^')[16] : "0";
            decimal partField16Amount = Convert.ToDecimal(partField16Text);
            // Post-increments the builder's part-payment counter, so each deduction row gets its
            // own ID, starting from the counter's value at the time of the call.
            int partPaymentId = this.partPaymentID++;
            decimal partField21Amount = !(c.ded.Split('^')[21] == "") ? Convert.ToDecimal(c.ded.Split('^')[21]) : 0M;
            string blankText6 = "";
            int defaultTwo1 = 2;
            // These slots are filled from the page's no-argument helpers instead of from the line,
            // so their values depend entirely on those helpers.
            int? emptyInt1 = this.context.page.GetNullableInt();
            int? emptyInt2 = this.context.page.GetNullableInt();
            int? emptyInt3 = this.context.page.GetNullableInt();
            bool? emptyBool = this.context.page.GetNullableBool();
            int? emptyInt4 = this.context.page.GetNullableInt();
            int? emptyInt5 = this.context.page.GetNullableInt();
            int? emptyInt6 = this.context.page.GetNullableInt();
            int? emptyInt7 = this.context.page.GetNullableInt();
            double? field20Value = c.ded.Split('^')[20] != "" ? this.context.page.GetNullableDouble(new double?(Convert.ToDouble(c.ded.Split('^')[20]))) : new double?();
            // Field 28 uses the same day, month and year layout as field 22. Like field 23, it is
            // trimmed before the emptiness test.
            DateTime? field28Date = c.ded.Split('^')[28].Trim() != "" ? this.context.page.GetNullableDate(new DateTime?(new DateTime(Common.ConvertToInt(c.ded.Split('^')[28].Substring(4)), Common.ConvertToInt(c.ded.Split('^')[28].Substring(2, 2)), Common.ConvertToInt(c.ded.Split('^')[28].Substring(0, 2))))) : new DateTime?();
            DateTime? emptyDate1 = this.context.page.GetNullableDate();
            int? emptyInt8 = this.context.page.GetNullableInt();
            int defaultTwo2 = 2;
            int? emptyInt9 = this.context.page.GetNullableInt();
            int defaultZero2 = 0;
            double? emptyDouble1 = this.context.page.GetNullableDouble();
            double? emptyDouble2 = this.context.page.GetNullableDouble();
            string blankText7 = string.Empty;
            DateTime? emptyDate2 = this.context.page.GetNullableDate();
            int defaultZero3 = 0;
            string field34Text;
            // Field 34 exists only in the new format. In the old format it is not read at all, so
            // old lines need not reach that index.
            if (!this.context._newFVU)
                field34Text = "";
            else
                field34Text = c.ded.Split('^')[34].Trim();
            char field35Char;
            // Fields 35 to 38 are read only for new-format lines of Form 27Q; otherwise the char
            // is a space, the text is empty and the numbers are -1.
            if (!this.context._newFVU || this.context.page._formType != FormType.Form27Q)
                field35Char = ' ';
            else if (c.ded.Split('^')[35].Trim().Length > 0)
                field35Char = Convert.ToChar(c.ded.Split('^')[35].Trim());
            else
                field35Char = ' ';
            string field37Text;
            if (!this.context._newFVU || this.context.page._formType != FormType.Form27Q)
                field37Text = string.Empty;
            else
                field37Text = c.ded.Split('^')[37].Trim();
            int field36Number;
            if (!this.context._newFVU || this.context.page._formType != FormType.Form27Q)
                field36Number = -1;
            else
                field36Number = Common.ConvertToInt(c.ded.Split('^')[36].Trim());
            int field38Number;
            if (!this.context._newFVU || this.context.page._formType != FormType.Form27Q)
                field38Number = -1;
            else
                field38Number = Common.ConvertToInt(c.ded.Split('^')[38].Trim());
            int? emptyInt10 = this.context.page.GetNullableInt();
            // Field 3 is read late but passed near the end of the row. Common.ConvertToInt decides
            // what non-numeric text becomes.
            int field3Number = Common.ConvertToInt(c.ded.Split('^')[3]);
            double? nullableContributionByDeducteeAtETFRate = this.context.page.GetNullableDouble();
            double? nullableContributionToPensionFundEmployee = this.context.page.GetNullableDouble();
            // Fields 39 to 42 need both the 5.4-format flag and Form 27Q; otherwise they become
            // empty strings without reading the line.
            string epfno3 = !this.context._newFVU5_4 || this.context.page._formType != FormType.Form27Q ? string.Empty : c.ded.Split('^')[39].Trim();
            string ratetaxEmployees3 = !this.context._newFVU5_4 || this.context.page._formType != FormType.Form27Q ? string.Empty : c.ded.Split('^')[40].Trim();
            string superAnnuationEmployees3 = !this.context._newFVU5_4 || this.context.page._formType != FormType.Form27Q ? string.Empty : c.ded.Split('^')[41].Trim();
            string grosssuperannutation3 = !this.context._newFVU5_4 || this.context.page._formType != FormType.Form27Q ? string.Empty : c.ded.Split('^')[42].Trim();
            // Arguments are positional and must match the 72 type parameters one for one. Note
            // that field 27's flag precedes field 26's, and field 37's text precedes field 36's
            // number. The literal '0' and "" fill fixed slots. Reordering any local silently
            // shifts values into the wrong columns.
            return new DeductionRow<int, int, int, int, int, int, int, string, string, string, string, string, decimal, decimal, decimal, decimal, decimal, DateTime?, DateTime?, int, decimal, Double, Double, decimal, int, int, int, string, int, int, decimal, decimal, decimal, decimal, int, decimal, string, int, int?, int?, int?, bool?, int?, int?, int?, int?, double?, DateTime?, DateTime?, int?, int, int?, int, double?, double?, string, DateTime?, int, string, char, string, int, int, int?, int, char, string, double?, double?, string, string, string, string>(deductionSerialNo, count, (int) quarter, branchID, (int) formType, deducteeId, field4Number, blankText1, field9Text, blankText2, blankText3, blankText4, field13Amount, field14Amount, field15Amount, field16Amount, field21Amount, field22Date, field23Date, sectionId, field25Amount, zeroDouble1, zeroDouble2, field25AmountCopy, field29Code, field27Flag, field26Flag, blankText5, defaultZero1, defaultOne, partField13Amount, partField14Amount, partField15Amount, partField16Amount, partPaymentId, partField21Amount, blankText6, defaultTwo1, emptyInt1, emptyInt2, emptyInt3, emptyBool, emptyInt4, emptyInt5, emptyInt6, emptyInt7, field20Value, field28Date, emptyDate1, emptyInt8, defaultTwo2, emptyInt9, defaultZero2, emptyDouble1, emptyDouble2, blankText7, emptyDate2, defaultZero3, field34Text, field35Char, field37Text, field36Number, field38Number, emptyInt10, field3Number, '0', "", nullableContributionByDeducteeAtETFRate, nullableContributionToPensionFundEmployee, epfno3, ratetaxEmployees3, superAnnuationEmployees3, grosssuperannutation3);
        }
    }

    /// <summary>
    /// Builds Section 10 exemption rows and Section 16 rows from salary lines. It resolves section
    /// IDs by name from salarySections.
    /// </summary>
    private sealed class SalarySectionRowBuilder
    {
        /// <summary>
        /// Supplies the running count used for Section 16 rows. It must be set before
        /// CreateSection16Row is called.
        /// </summary>
        public ImportExport_ImportFVU.SalaryRowContext context;
        /// <summary>
        /// Section lookup list. Each create method indexes it with FindIndex, so a missing name
        /// gives index -1 and the indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public List<SalarySections> salarySections;

        public SalarySectionRowBuilder()
        {
        }

        /// <summary>
        /// The six exemption builders share one shape. The ID is -1, the salary detail ID comes
        /// from the DataRow, the section is found by name, and the amount comes from one
        /// salary-line field: 70 through 75 in order. An exactly empty field gives 0.0, and other
        /// text is trimmed and passed to Common.ConvertToDouble.
        /// </summary>
        public Section10Row<int, int, int, double, string> CreateLeaveTravelConcessionRow(SalaryLine<string, DataRow> c)
        {
            int newId = -1;
            // Field<int> throws InvalidCastException when SALARYDETAILID is DBNull.
            int salaryDetailId = c.salaryDetail.Field<int>("SALARYDETAILID");
            // This lookup and the one for "10(10)" compare names exactly. The later four compare
            // the upper-cased name, so "10(10a)" and "10others" also match there.
            int sectionId = this.salarySections[this.salarySections.FindIndex(item => item.SectionName == "10(5)")].SectionID;
            double amount = !(c.row.Split('^')[70] == "") ? Common.ConvertToDouble(c.row.Split('^')[70].Trim()) : 0.0;
            return new Section10Row<int, int, int, double, string>(newId, salaryDetailId, sectionId, amount, "Leave Travel concession");
        }

        public Section10Row<int, int, int, double, string> CreateGratuityRow(SalaryLine<string, DataRow> c)
        {
            int newId = -1;
            int salaryDetailId = c.salaryDetail.Field<int>("SALARYDETAILID");
            int sectionId = this.salarySections[this.salarySections.FindIndex(item => item.SectionName == "10(10)")].SectionID;
            double amount = !(c.row.Split('^')[71] == "") ? Common.ConvertToDouble(c.row.Split('^')[71].Trim()) : 0.0;
            return new Section10Row<int, int, int, double, string>(newId, salaryDetailId, sectionId, amount, "Death-cum-retirement gratuity received");
        }

        public Section10Row<int, int, int, double, string> CreateCommutedPensionRow(SalaryLine<string, DataRow> c)
        {
            int newId = -1;
            int salaryDetailId = c.salaryDetail.Field<int>("SALARYDETAILID");
            int sectionId = this.salarySections[this.salarySections.FindIndex(item => item.SectionName.ToUpper() == "10(10A)")].SectionID;
            double amount = !(c.row.Split('^')[72] == "") ? Common.ConvertToDouble(c.row.Split('^')[72].Trim()) : 0.0;
            return new Section10Row<int, int, int, double, string>(newId, salaryDetailId, sectionId, amount, "Commuted value of pension received");
        }

        public Section10Row<int, int, int, double, string> CreateLeaveEncashmentRow(SalaryLine<string, DataRow> c)
        {
            int newId = -1;
            int salaryDetailId = c.salaryDetail.Field<int>("SALARYDETAILID");
            int sectionId = this.salarySections[this.salarySections.FindIndex(item => item.SectionName.ToUpper() == "10(10AA)")].SectionID;
            double amount = !(c.row.Split('^')[73] == "") ? Common.ConvertToDouble(c.row.Split('^')[73].Trim()) : 0.0;
            return new Section10Row<int, int, int, double, string>(newId, salaryDetailId, sectionId, amount, "Earned leave encashment");
        }

        public Section10Row<int, int, int, double, string> CreateHouseRentAllowanceRow(SalaryLine<string, DataRow> c)
        {
            int newId = -1;
            int salaryDetailId = c.salaryDetail.Field<int>("SALARYDETAILID");
            int sectionId = this.salarySections[this.salarySections.FindIndex(item => item.SectionName.ToUpper() == "10(13A)")].SectionID;
            double amount = !(c.row.Split('^')[74] == "") ? Common.ConvertToDouble(c.row.Split('^')[74].Trim()) : 0.0;
            return new Section10Row<int, int, int, double, string>(newId, salaryDetailId, sectionId, amount, "House Rent Allowance");
        }

        public Section10Row<int, int, int, double, string> CreateOtherExemptionRow(SalaryLine<string, DataRow> c)
        {
            int newId = -1;
            int salaryDetailId = c.salaryDetail.Field<int>("SALARYDETAILID");
            int sectionId = this.salarySections[this.salarySections.FindIndex(item => item.SectionName.ToUpper() == "10OTHERS")].SectionID;
            double amount = !(c.row.Split('^')[75] == "") ? Common.ConvertToDouble(c.row.Split('^')[75].Trim()) : 0.0;
            return new Section10Row<int, int, int, double, string>(newId, salaryDetailId, sectionId, amount, "Any Other");
        }

        /// <summary>
        /// Builds a Section 16 row whose section name is field 5 of the detail line and whose
        /// amount is field 6. The line must have at least 7 fields.
        /// </summary>
        public Section16Row<int, int, int, double> CreateSection16Row(string section16Details, SalaryDetailKey<string, int> row)
        {
            // The counter lives on the shared SalaryRowContext instance, so the number keeps rising across all
            // rows built through it.
            int count = this.context.count++;
            int salarydetailid = row.SALARYDETAILID;
            // The trimmed field is matched case-sensitively against the section names. No match
            // makes the list indexer throw.
            int sectionId = this.salarySections[this.salarySections.FindIndex(item => item.SectionName == section16Details.Split('^')[5].Trim())].SectionID;
            double amount = !(section16Details.Split('^')[6] == "") ? Convert.ToDouble(section16Details.Split('^')[6]) : 0.0;
            return new Section16Row<int, int, int, double>(count, salarydetailid, sectionId, amount);
        }
    }

    /// <summary>
    /// Builds Chapter VI-A rows. The Fvu_6point4 flag chooses which line fields feed the row's
    /// first two amounts.
    /// </summary>
    private sealed class SalaryRowBuilder
    {
        public SalarySectionRowBuilder sectionRows;
        public SalaryRowContext context;
        /// <summary>
        /// When set, fields 7 and 8 of the detail line are preferred for the first two amounts,
        /// with field 6 as the fallback.
        /// </summary>
        public bool Fvu_6point4;

        public SalaryRowBuilder()
        {
        }

        /// <summary>
        /// The section ID comes from the page's GetSalarySectionID, not from a list on this
        /// builder. A 6.4-format line must have at least 9 fields, and other lines at least 7.
        /// </summary>
        public ChapterVIARow<int, int, int, double, double, double> CreateChapterVIARow(string chapterVIADetails, SalaryDetailKey<string, int> row)
        {
            int count = this.context.count++;
            int salarydetailid = row.SALARYDETAILID;
            int salarySectionId = this.context.page.GetSalarySectionID(chapterVIADetails.Split('^')[5].Trim());
            double amountFromField7;
            // Without the 6.4 flag, the first two amounts both equal field 6.
            if (!this.Fvu_6point4)
            {
                amountFromField7 = !(chapterVIADetails.Split('^')[6].Trim() == "") ? Convert.ToDouble(chapterVIADetails.Split('^')[6].Trim()) : 0.0;
            }
            else
            {
                // Only an empty field or the exact text "0.00" falls back to field 6. "0" or "0.0"
                // is converted and gives 0. For example, with field 6 "1500", field 7 "0.00" and
                // field 8 "1200", the row amounts are 1500, 1200 and 1500.
                if (chapterVIADetails.Split('^')[7].Trim() != "" && chapterVIADetails.Split('^')[7].Trim() != "0.00")
                {
                    amountFromField7 = Convert.ToDouble(chapterVIADetails.Split('^')[7].Trim());
                }
                else
                {
                    amountFromField7 = !(chapterVIADetails.Split('^')[6].Trim() == "") ? Convert.ToDouble(chapterVIADetails.Split('^')[6].Trim()) : 0.0;
                }
            }

            double amountFromField8;
            if (!this.Fvu_6point4)
            {
                amountFromField8 = !(chapterVIADetails.Split('^')[6].Trim() == "") ? Convert.ToDouble(chapterVIADetails.Split('^')[6].Trim()) : 0.0;
            }
            else
            {
                if (chapterVIADetails.Split('^')[8].Trim() != "" && chapterVIADetails.Split('^')[8].Trim() != "0.00")
                {
                    amountFromField8 = Convert.ToDouble(chapterVIADetails.Split('^')[8].Trim());
                }
                else
                {
                    amountFromField8 = !(chapterVIADetails.Split('^')[6].Trim() == "") ? Convert.ToDouble(chapterVIADetails.Split('^')[6].Trim()) : 0.0;
                }
            }

            // The third amount is always field 6, whatever the format flag.
            double amountFromField6 = !(chapterVIADetails.Split('^')[6].Trim() == "") ? Convert.ToDouble(chapterVIADetails.Split('^')[6].Trim()) : 0.0;
            return new ChapterVIARow<int, int, int, double, double, double>(count, salarydetailid, salarySectionId, amountFromField7, amountFromField8, amountFromField6);
        }
    }

    /// <summary>
    /// Shared state for building return rows: the format flags, the tax section list passed to
    /// GetSectionID, the running count and the owning page. A single instance can be handed to
    /// several builders so that they share the same count.
    /// </summary>
    private sealed class ReturnRowContext
    {
        public bool _newFVU;
        public bool _newFVU5_4;
        public List<TaxSections> sections;
        public int count;
        public ImportExport_ImportFVU page;

        public ReturnRowContext()
        {
        }

        /// <summary>
        /// Returns field 3 and, in the new format, field 33 of a deduction line, both trimmed. In
        /// the old format the second value is an empty string and index 33 is never read.
        /// </summary>
        public DeducteeSection<string, string> GetDeducteeTaxName(string lines)
        {
            string field3Text = lines.Split('^')[3].Trim();
            string field33Text = this._newFVU ? lines.Split('^')[33].Trim() : "";
            return new DeducteeSection<string, string>(field3Text, field33Text);
        }
    }

    /// <summary>
    /// Builds rows that link imported deductees to stored deductee IDs. Numbering comes from
    /// serialNo.
    /// </summary>
    private sealed class DeducteeRowBuilder
    {
        public ReturnRowContext context;
        /// <summary>
        /// Post-incremented by both create methods, so employee and non-employee rows from one
        /// builder share one numbering sequence.
        /// </summary>
        public int serialNo;

        public DeducteeRowBuilder()
        {
        }

        /// <summary>
        /// The stored deductee supplies the ID, and the matched line supplies DEDUCTEECODE. The
        /// remaining values are the fixed constants 1, 1, 1 and 0.
        /// </summary>
        public NonEmployeeRow<int, int, int, int, int, int, int> CreateNonEmployeeRow(
            DeducteeMatch<LineDeductee<string, string, int, string>, NonEmp> c,
            StoredDeductee<string, string, int, string, int> nonemps)
        {
            int serial = this.serialNo++;
            return new NonEmployeeRow<int, int, int, int, int, int, int>(serial, 1, nonemps.DeducteeID, c.row.DEDUCTEECODE, 1, 1, 0);
        }

        /// <summary>
        /// Builds an employee row whose period spans the session's financial year.
        /// </summary>
        public EmployeeRow<int, int, int, string, DateTime, DateTime, Gender, bool>
        CreateEmployeeRow(
            NonEmp c,
            Employee emps)
        {
            int serial = this.serialNo++;
            int deducteeId = emps.DeducteeID;
            string blankText = "";
            // The period runs from 1 April of FinYear to 31 March of the following year. FinYear
            // must convert to a year that DateTime accepts, or the constructor throws.
            DateTime fromDate = new DateTime(Common.ConvertToInt(SessionHelper.Current.FinYear), 4, 1);
            DateTime toDate = new DateTime(Common.ConvertToInt(SessionHelper.Current.FinYear) + 1, 3, 31);
            Gender gender = new Gender();
            return new EmployeeRow<int, int, int, string, DateTime, DateTime, Gender, bool>(serial, 1, deducteeId, blankText, fromDate, toDate, gender, false);
        }
    }

    private sealed partial class ReturnRowBuilder
    {
        /// <summary>
        /// Builder used for deductee rows. It is meant to be assigned by whoever sets up this
        /// return builder.
        /// </summary>
        public DeducteeRowBuilder deducteeRows;
        public ReturnRowContext context;
        /// <summary>
        /// Counters for challan serials, deduction serials and part-payment IDs. Each starts at 0
        /// unless it is assigned.
        /// </summary>
        public int challanSerialNo;
        public int deductionSerialNo;
        public int partPaymentID;

        public ReturnRowBuilder()
        {
        }
    }
}
