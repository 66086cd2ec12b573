/*
 * Turns one deductee record from an imported return file into a single strongly typed
 * DeductionRow. The record arrives as a '^'-delimited string, and each value is taken from a fixed
 * field index. Empty numeric fields fall back to zero, date fields are parsed from a
 * day-month-year digit layout, and single-letter flags become integer codes. The context's _newFVU
 * and _newFVU5_4 flags and the page's form type decide which trailing fields are read. The
 * builder's deductionSerialNo and partPaymentID counters and the context's count advance on every
 * call, so the order in which records are passed in decides the numbers each row receives.
 */
using System.Runtime.CompilerServices;
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;
using System.Data.SqlClient;
using Ionic.Zip;
public partial class ImportExport_ImportFVU : BasePage, System.Web.SessionState.IRequiresSessionState
{
        
        private sealed partial class DeductionRowBuilder    {
        
                /// <summary>
                /// Builds one return row from a deductee record. c.ded is the record as a
                /// '^'-delimited string and c.deds is its DataRow. Fields are read by fixed index,
                /// so a record with fewer fields than the highest index read throws
                /// IndexOutOfRangeException. On older files that index is 29; on newer files it is
                /// 34, or 38 and 42 for Form 27Q. The tuple's argument order must match
                /// its type parameters exactly, because several neighbouring slots share a type and
                /// a swap would still compile.
                /// </summary>
                public DeductionRow<int, int, int, int, int, int, int, string, string, string, string, string, double, double, double, double, double, Nullable<DateTime>, Nullable<DateTime>, int, double, double, double, double, int, int, int, string, int, int, double, double, double, double, double, int, string, int, Nullable<int>, Nullable<int>, Nullable<int>, Nullable<bool>, Nullable<int>, Nullable<int>, Nullable<int>, Nullable<int>, Nullable<double>, Nullable<DateTime>, Nullable<DateTime>, Nullable<int>, int, int, Nullable<int>, int, Nullable<double>, Nullable<double>, string, Nullable<DateTime>, string, char, string, int, int, Nullable<int>, int, char, string, Nullable<double>, Nullable<double>, string, string, string, string> CreateDeductionRow(DeductionLine<string, DataRow> c, string challans)
                {
                    // Pre-increment: the field is raised first and the row gets the new value. If
                    // deductionSerialNo holds 5 before the call, both the field and serialNo
                    // become 6. Because the counter lives on the builder, serial numbers run on
                    // across all rows built by the same instance.
                    int serialNo = this.deductionSerialNo = this.deductionSerialNo + 1;
                    // Post-increment on the shared context counter: the row gets the value before
                    // the increment. A context count of 0 yields rowIndex 0 and leaves count at 1.
                    // Unlike serialNo, this counter sits on the context rather than on the
                    // builder.
                    int rowIndex = this.context.count++;
                    Quarter quarter = this.context.page._quarter;
                    // This is read from the current session on every call, so rows can only be
                    // built while a request with session state is being served.
                    int selectedBranchID = SessionHelper.Current.SelectedBranchID;
                    FormType formType = this.context.page._formType;
                    // Field<int> reads the DEDUCTEEID column of the record's DataRow. A DBNull
                    // value in that column makes the conversion to a non-nullable int throw rather
                    // than yield zero.
                    int deducteeID = c.deds.Field<int>("DEDUCTEEID");
                    string record = c.ded;
                    // This is field 4 of the split record. Every field read in this method splits
                    // c.ded afresh, so each index refers to the same position in the same string.
                    // The record local and c.ded hold the same reference.
                    int deducteeRecordNo = Common.ConvertToInt((record.Split(new char[]
                    {
                        '^'
                    }))[4]);
                    string blankText1 = "";
                    // Field 9 is taken as it stands, without trimming, so any surrounding spaces
                    // in the file stay in the value.
                    string pan = c.ded.Split(new char[]
                    {
                        '^'
                    })[9];
                    string blankText2 = "";
                    string blankText3 = "";
                    string blankText4 = "";
                    double incomeTax;
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[13] != "")
                    {
                        incomeTax = Convert.ToDouble(c.ded.Split(new char[]
                        {
                            '^'
                        })[13]);
                    }
                    else
                    {
                        incomeTax = 0.0;
                    }
                    double surcharge;
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[14] != "")
                    {
                        surcharge = Convert.ToDouble(c.ded.Split(new char[]
                        {
                            '^'
                        })[14]);
                    }
                    else
                    {
                        surcharge = 0.0;
                    }
                    double cess;
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[15] != "")
                    {
                        cess = Convert.ToDouble(c.ded.Split(new char[]
                        {
                            '^'
                        })[15]);
                    }
                    else
                    {
                        cess = 0.0;
                    }
                    string totalTaxText;
                    // Here the default is applied to the text before conversion, so an empty field
                    // becomes "0" and then 0.0. The outcome matches the pattern used for fields 13
                    // to 15.
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[16] != "")
                    {
                        totalTaxText = c.ded.Split(new char[]
                        {
                            '^'
                        })[16];
                    }
                    else
                    {
                        totalTaxText = "0";
                    }
                    double totalTax = Convert.ToDouble(totalTaxText);
                    double amountPaid;
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[21] != "")
                    {
                        amountPaid = Convert.ToDouble(c.ded.Split(new char[]
                        {
                            '^'
                        })[21]);
                    }
                    else
                    {
                        amountPaid = 0.0;
                    }
                    DateTime? paymentDate;
                    // Dates are stored as digits in day, month, year order. For "15062023",
                    // Substring(0, 2) gives day 15, Substring(2, 2) gives month 06, and
                    // Substring(4) gives year 2023. This test does not trim, whereas fields 23 and
                    // 28 are trimmed before their test, so a field of spaces here goes into
                    // parsing.
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[22] != "")
                    {
                        ImportExport_ImportFVU page = this.context.page;
                        int year = Common.ConvertToInt(c.ded.Split(new char[]
                        {
                            '^'
                        })[22].Substring(4));
                        int month = Common.ConvertToInt(c.ded.Split(new char[]
                        {
                            '^'
                        })[22].Substring(2, 2));
                        // The DateTime constructor throws ArgumentOutOfRangeException when the
                        // parsed parts do not form a real date, such as month 13 or day 31 in
                        // June. One malformed date therefore ends the whole call. The built date
                        // is then passed through the page's GetNullableDate helper.
                        paymentDate = page.GetNullableDate(new DateTime?(new DateTime(year, month, Common.ConvertToInt(c.ded.Split(new char[]
                        {
                            '^'
                        })[22].Substring(0, 2)))));
                    }
                    else
                    {
                        // An empty field leaves the payment date null rather than filling in a
                        // default date.
                        paymentDate = default(DateTime?);
                    }
                    DateTime? deductionDate;
                    // This uses the same day-month-year layout as field 22, but the test trims
                    // first, so a blank-padded field gives a null deduction date.
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[23].Trim() != "")
                    {
                        ImportExport_ImportFVU page2 = this.context.page;
                        int year2 = Common.ConvertToInt(c.ded.Split(new char[]
                        {
                            '^'
                        })[23].Substring(4));
                        int month2 = Common.ConvertToInt(c.ded.Split(new char[]
                        {
                            '^'
                        })[23].Substring(2, 2));
                        deductionDate = page2.GetNullableDate(new DateTime?(new DateTime(year2, month2, Common.ConvertToInt(c.ded.Split(new char[]
                        {
                            '^'
                        })[23].Substring(0, 2)))));
                    }
                    else
                    {
                        deductionDate = default(DateTime?);
                    }
                    // On newer files the section text comes from field 33 of the deductee record;
                    // on older ones it comes from field 20 of the challans string. The challans
                    // argument is read only here, and only for older files. The form type is
                    // passed as its integer value together with the context's section list.
                    int sectionID = this.context.page.GetSectionID(this.context._newFVU ? c.ded.Split(new char[]
                    {
                        '^'
                    })[33] : challans.Split(new char[]
                    {
                        '^'
                    })[20], (int)this.context.page._formType, false, this.context.sections);
                    double rate;
                    // Field 25 fills this slot. Through the identical block below, it also fills
                    // the rate2 slot, so for any record both carry the same value.
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[25] != "")
                    {
                        rate = Convert.ToDouble(c.ded.Split(new char[]
                        {
                            '^'
                        })[25]);
                    }
                    else
                    {
                        rate = 0.0;
                    }
                    // These two amounts, like the other literal locals further down, fill tuple
                    // slots with fixed constants that do not depend on the record.
                    double zeroAmount1 = 0.0;
                    double zeroAmount2 = 0.0;
                    double rate2;
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[25] != "")
                    {
                        rate2 = Convert.ToDouble(c.ded.Split(new char[]
                        {
                            '^'
                        })[25]);
                    }
                    else
                    {
                        rate2 = 0.0;
                    }
                    int reasonCode;
                    // Field 29 maps to an integer code by exact, case-sensitive match: "A" gives
                    // 1, "B" 2, "C" 3, "T" 4 and "R" 8. Any other text gives 0, including an empty
                    // field, a lowercase letter or a letter with spaces around it.
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[29] != "A")
                    {
                        if (c.ded.Split(new char[]
                        {
                            '^'
                        })[29] != "B")
                        {
                            if (c.ded.Split(new char[]
                            {
                                '^'
                            })[29] != "C")
                            {
                                if (c.ded.Split(new char[]
                                {
                                    '^'
                                })[29] != "T")
                                {
                                    if (c.ded.Split(new char[]
                                    {
                                        '^'
                                    })[29] != "R")
                                    {
                                        reasonCode = 0;
                                    }
                                    else
                                    {
                                        reasonCode = 8;
                                    }
                                }
                                else
                                {
                                    reasonCode = 4;
                                }
                            }
                            else
                            {
                                reasonCode = 3;
                            }
                        }
                        else
                        {
                            reasonCode = 2;
                        }
                    }
                    else
                    {
                        reasonCode = 1;
                    }
                    int bookEntry;
                    // Only an exact "Y" in field 27 gives 1; "y", "N", an empty field or a padded
                    // "Y " all give 0.
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[27] != "Y")
                    {
                        bookEntry = 0;
                    }
                    else
                    {
                        bookEntry = 1;
                    }
                    int grossingUp;
                    // Field 26 follows the same exact-"Y" rule as field 27.
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[26] != "Y")
                    {
                        grossingUp = 0;
                    }
                    else
                    {
                        grossingUp = 1;
                    }
                    string blankText5 = "";
                    int zeroValue = 0;
                    int oneValue = 1;
                    double amountPaid2;
                    // Fields 21, 13, 14, 15 and 16 are read a second time, with the same defaults,
                    // to fill a later group of tuple slots. For any one record these values equal
                    // amountPaid, incomeTax, surcharge, cess and totalTax.
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[21] != "")
                    {
                        amountPaid2 = Convert.ToDouble(c.ded.Split(new char[]
                        {
                            '^'
                        })[21]);
                    }
                    else
                    {
                        amountPaid2 = 0.0;
                    }
                    double incomeTax2;
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[13] != "")
                    {
                        incomeTax2 = Convert.ToDouble(c.ded.Split(new char[]
                        {
                            '^'
                        })[13]);
                    }
                    else
                    {
                        incomeTax2 = 0.0;
                    }
                    double surcharge2;
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[14] != "")
                    {
                        surcharge2 = Convert.ToDouble(c.ded.Split(new char[]
                        {
                            '^'
                        })[14]);
                    }
                    else
                    {
                        surcharge2 = 0.0;
                    }
                    double cess2;
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[15] != "")
                    {
                        cess2 = Convert.ToDouble(c.ded.Split(new char[]
                        {
                            '^'
                        })[15]);
                    }
                    else
                    {
                        cess2 = 0.0;
                    }
                    string totalTaxText2;
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[16] != "")
                    {
                        totalTaxText2 = c.ded.Split(new char[]
                        {
                            '^'
                        })[16];
                    }
                    else
                    {
                        totalTaxText2 = "0";
                    }
                    double totalTax2 = Convert.ToDouble(totalTaxText2);
                    // Post-increment on the builder's own counter. The row gets the current
                    // partPaymentID, and the next row built by this builder gets one more.
                    int partPaymentNo = this.partPaymentID++;
                    string blankText6 = "";
                    int twoValue = 2;
                    // These placeholders pass null through the page's helper methods, so whatever
                    // those helpers return for null fills the slots.
                    int? nullableInt = this.context.page.GetNullableInt(default(int?));
                    int? nullableInt2 = this.context.page.GetNullableInt(default(int?));
                    int? nullableInt3 = this.context.page.GetNullableInt(default(int?));
                    bool? nullableBool = this.context.page.GetNullableBool(default(bool?));
                    int? nullableInt4 = this.context.page.GetNullableInt(default(int?));
                    int? nullableInt5 = this.context.page.GetNullableInt(default(int?));
                    int? nullableInt6 = this.context.page.GetNullableInt(default(int?));
                    int? nullableInt10 = this.context.page.GetNullableInt(default(int?));
                    double? purchaseValue;
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[20] != "")
                    {
                        purchaseValue = this.context.page.GetNullableDouble(new double?(Convert.ToDouble(c.ded.Split(new char[]
                        {
                            '^'
                        })[20])));
                    }
                    else
                    {
                        purchaseValue = default(double?);
                    }
                    DateTime? certificateDate;
                    // Field 28 uses the trimmed emptiness test and the same day-month-year parsing
                    // as the deduction date.
                    if (c.ded.Split(new char[]
                    {
                        '^'
                    })[28].Trim() != "")
                    {
                        ImportExport_ImportFVU page3 = this.context.page;
                        int year3 = Common.ConvertToInt(c.ded.Split(new char[]
                        {
                            '^'
                        })[28].Substring(4));
                        int month3 = Common.ConvertToInt(c.ded.Split(new char[]
                        {
                            '^'
                        })[28].Substring(2, 2));
                        certificateDate = page3.GetNullableDate(new DateTime?(new DateTime(year3, month3, Common.ConvertToInt(c.ded.Split(new char[]
                        {
                            '^'
                        })[28].Substring(0, 2)))));
                    }
                    else
                    {
                        certificateDate = default(DateTime?);
                    }
                    // More null placeholders, each routed through the page helper for its type,
                    // fill the date, int and double slots between the certificate date and field
                    // 34. The literal 2 and 0 values sit among them at fixed positions.
                    DateTime? nullableDate = this.context.page.GetNullableDate(default(DateTime?));
                    int? nullableInt7 = this.context.page.GetNullableInt(default(int?));
                    int twoValue2 = 2;
                    int zeroValue2 = 0;
                    int? nullableInt8 = this.context.page.GetNullableInt(default(int?));
                    int zeroValue3 = 0;
                    double? nullableDouble = this.context.page.GetNullableDouble(default(double?));
                    double? nullableDouble2 = this.context.page.GetNullableDouble(default(double?));
                    string emptyText1 = string.Empty;
                    DateTime? nullableDate2 = this.context.page.GetNullableDate(default(DateTime?));
                    string column34;
                    // Older files get an empty string here. Newer files get field 34 trimmed, so a
                    // newer record must have at least 35 fields after splitting.
                    if (!this.context._newFVU)
                    {
                        column34 = "";
                    }
                    else
                    {
                        column34 = c.ded.Split(new char[]
                        {
                            '^'
                        })[34].Trim();
                    }
                    char column35;
                    // Only newer Form 27Q files read fields 35 to 38. For other forms
                    // the character becomes a space and the integers become -1.
                    if (this.context._newFVU && this.context.page._formType == FormType.Form27Q)
                    {
                        if (c.ded.Split(new char[]
                        {
                            '^'
                        })[35].Trim().Length > 0)
                        {
                            // Convert.ToChar accepts only a one-character string and throws
                            // FormatException otherwise. After trimming, field 35 must therefore
                            // be empty or a single character.
                            column35 = Convert.ToChar(c.ded.Split(new char[]
                            {
                                '^'
                            })[35].Trim());
                        }
                        else
                        {
                            column35 = ' ';
                        }
                    }
                    else
                    {
                        column35 = ' ';
                    }
                    string column37;
                    // Field 37 is read before field 36 because the tuple slot after the character
                    // is a string. The return passes column37 there, followed by the two integers
                    // column36 and column38.
                    if (this.context._newFVU && this.context.page._formType == FormType.Form27Q)
                    {
                        column37 = c.ded.Split(new char[]
                        {
                            '^'
                        })[37].Trim();
                    }
                    else
                    {
                        column37 = string.Empty;
                    }
                    int column36;
                    if (this.context._newFVU && this.context.page._formType == FormType.Form27Q)
                    {
                        column36 = Common.ConvertToInt(c.ded.Split(new char[]
                        {
                            '^'
                        })[36].Trim());
                    }
                    else
                    {
                        // Outside newer Form 27Q files this slot holds -1 rather than 0 or null.
                        // Inside them, the trimmed field goes through Common.ConvertToInt.
                        column36 = -1;
                    }
                    int column38;
                    if (this.context._newFVU && this.context.page._formType == FormType.Form27Q)
                    {
                        // Field 38 is read only on newer Form 27Q files, so such records need at
                        // least 39 fields after splitting.
                        column38 = Common.ConvertToInt(c.ded.Split(new char[]
                        {
                            '^'
                        })[38].Trim());
                    }
                    else
                    {
                        column38 = -1;
                    }
                    int? nullableInt9 = this.context.page.GetNullableInt(default(int?));
                    string record2 = c.ded;
                    // This is field 3 of the record, converted the same way as the deductee record
                    // number from field 4.
                    int challanRecordNo = Common.ConvertToInt((record2.Split(new char[]
                    {
                        '^'
                    }))[3]);
                    // This is the character '0', code point 48, not the null character.
                    char zeroChar = '0';
                    string emptyText2 = string.Empty;
                    double? nullableDouble3 = this.context.page.GetNullableDouble(default(double?));
                    double? nullableDouble4 = this.context.page.GetNullableDouble(default(double?));
                    string column39;
                    // Fields 39 to 42 exist only for _newFVU5_4 files of Form 27Q.
                    // Every other case gets empty strings. This check is written as the negated
                    // form of the three checks after it, but it means the same thing.
                    if (!this.context._newFVU5_4 || this.context.page._formType != FormType.Form27Q)
                    {
                        // Field 39 is read only when both _newFVU5_4 is set and the form is 27Q;
                        // if either fails the slot is an empty string. These checks do not look at
                        // _newFVU, so whether fields 39 to 42 are read depends on _newFVU5_4
                        // alone.
                        column39 = string.Empty;
                    }
                    else
                    {
                        column39 = c.ded.Split(new char[]
                        {
                            '^'
                        })[39].Trim();
                    }
                    string column40;
                    if (this.context._newFVU5_4 && this.context.page._formType == FormType.Form27Q)
                    {
                        column40 = c.ded.Split(new char[]
                        {
                            '^'
                        })[40].Trim();
                    }
                    else
                    {
                        column40 = string.Empty;
                    }
                    string column41;
                    if (this.context._newFVU5_4 && this.context.page._formType == FormType.Form27Q)
                    {
                        column41 = c.ded.Split(new char[]
                        {
                            '^'
                        })[41].Trim();
                    }
                    else
                    {
                        column41 = string.Empty;
                    }
                    string column42;
                    if (this.context._newFVU5_4 && this.context.page._formType == FormType.Form27Q)
                    {
                        // Field 42 is the highest index read anywhere in this method, so a record
                        // taking this branch needs at least 43 fields after splitting.
                        column42 = c.ded.Split(new char[]
                        {
                            '^'
                        })[42].Trim();
                    }
                    else
                    {
                        column42 = string.Empty;
                    }
                    // The constructor takes values strictly by position, so the argument list
                    // follows the order of the generic parameters. The quarter and form type enums
                    // are cast to int to match their int slots. Each string slot receives either a
                    // field value or a fixed empty text.
                    return new DeductionRow<int, int, int, int, int, int, int, string, string, string, string, string, double, double, double, double, double, Nullable<DateTime>, Nullable<DateTime>, int, double, double, double, double, int, int, int, string, int, int, double, double, double, double, double, int, string, int, Nullable<int>, Nullable<int>, Nullable<int>, Nullable<bool>, Nullable<int>, Nullable<int>, Nullable<int>, Nullable<int>, Nullable<double>, Nullable<DateTime>, Nullable<DateTime>, Nullable<int>, int, int, Nullable<int>, int, Nullable<double>, Nullable<double>, string, Nullable<DateTime>, string, char, string, int, int, Nullable<int>, int, char, string, Nullable<double>, Nullable<double>, string, string, string, string>(serialNo, rowIndex, (int)quarter, selectedBranchID, (int)formType, deducteeID, deducteeRecordNo, blankText1, pan, blankText2, blankText3, blankText4, incomeTax, surcharge, cess, totalTax, amountPaid, paymentDate, deductionDate, sectionID, rate, zeroAmount1, zeroAmount2, rate2, reasonCode, bookEntry, grossingUp, blankText5, zeroValue, oneValue, amountPaid2, incomeTax2, surcharge2, cess2, totalTax2, partPaymentNo, blankText6, twoValue, nullableInt, nullableInt2, nullableInt3, nullableBool, nullableInt4, nullableInt5, nullableInt6, nullableInt10, purchaseValue, certificateDate, nullableDate, nullableInt7, twoValue2, zeroValue2, nullableInt8, zeroValue3, nullableDouble, nullableDouble2, emptyText1, nullableDate2, column34, column35, column37, column36, column38, nullableInt9, challanRecordNo, zeroChar, emptyText2, nullableDouble3, nullableDouble4, column39, column40, column41, column42);
                }
        
        }
        
}
