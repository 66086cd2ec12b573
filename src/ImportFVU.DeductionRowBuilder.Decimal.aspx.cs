/*
 * Builds one deduction row for the import page from a caret-delimited deductee record and its
 * challan record. The single method splits the record text on '^' and reads amounts, dates, codes
 * and the section from fixed field positions. It fills the remaining slots with blanks, zeros,
 * fixed constants or nulls from the page's GetNullable helpers, then passes every value
 * positionally to a DeductionRow constructor. Each call also advances three counters: the
 * builder's deduction serial number, the context row count and the part-payment ID, so rows are
 * numbered in the order this method is called.
 */
#pragma warning disable 1591

using System;
using System.Data;

public partial class ImportExport_ImportFVU : global::BasePage, global::System.Web.SessionState.IRequiresSessionState {

    private sealed partial class DeductionRowBuilder {
        #region Methods

        /// <summary>
        /// Record fields come from c.ded and the DEDUCTEEID column from c.deds. The challans text
        /// is split only outside _newFVU mode, to read the section from its field 20. Any field
        /// index past the end of the split array throws IndexOutOfRangeException, so a record must
        /// hold at least as many fields as the active mode reads.
        /// </summary>
        internal DeductionRow<int, int, int, int, int, int, int, string, string, string, string, string, decimal, decimal, decimal, decimal, decimal, System.Nullable<System.DateTime>, System.Nullable<System.DateTime>, int, decimal, double, double, decimal, int, int, int, string, int, int, decimal, decimal, decimal, decimal, int, decimal, string, int, System.Nullable<System.Boolean>, System.Nullable<int>, System.Nullable<int>, System.Nullable<int>, System.Nullable<int>, System.Nullable<int>, System.Nullable<int>, System.Nullable<int>, System.Nullable<double>, System.Nullable<System.DateTime>, System.Nullable<System.DateTime>, System.Nullable<int>, int, int, System.Nullable<int>, int, System.Nullable<double>, System.Nullable<double>, string, System.Nullable<System.DateTime>, string, char, string, int, int, System.Nullable<int>, int, char, string, System.Nullable<double>, System.Nullable<double>, string, string, string, string> CreateDecimalDeductionRow(DeductionLine<string, System.Data.DataRow> c, string challans) {
            // Pre-increment: the row gets the stored serial plus one, and that new value is also
            // stored. A serial of 0 yields 1 here and leaves 1 stored.
            int fvuDedCounter = this.deductionSerialNo = this.deductionSerialNo + 1;
            ImportExport_ImportFVU importFvu = this.context.page;
            // Post-increment: this row takes the current shared count and the context moves on. A
            // count of 5 gives row number 5 and leaves 6.
            int rowNumber = this.context.count++;
            Jalsano.Framework.Quarter quarter = this.context.page._quarter;
            int branchID = SessionHelper.Current.SelectedBranchID;
            Jalsano.Framework.FormType formType = this.context.page._formType;
            int deducteeID = c.deds.Field<int>("DEDUCTEEID");
            // Field 4 holds the deductee record number as text, which ConvertToInt turns into an
            // int.
            string deducteeRecordText = c.ded.Split('^')[4];
            int deducteeRecordNo = Jalsano.Framework.Common.ConvertToInt(deducteeRecordText);
            string blankText1 = "";
            string pan = c.ded.Split('^')[9];
            string blankText2 = "";
            string blankText3 = "";
            string blankText4 = "";
            // Each amount field treats an exactly empty string as zero. Any other text goes
            // through Convert.ToDecimal, which uses the current culture and throws on unparsable
            // text; whitespace is not trimmed first.
            decimal incomeTax = (!(c.ded.Split('^')[13] != "") ? new decimal() : Convert.ToDecimal(c.ded.Split('^')[13]));
            decimal surcharge = (!(c.ded.Split('^')[14] != "") ? new decimal() : Convert.ToDecimal(c.ded.Split('^')[14]));
            decimal cess = (!(c.ded.Split('^')[15] != "") ? new decimal() : Convert.ToDecimal(c.ded.Split('^')[15]));
            // Total tax swaps empty text for "0" before converting, which gives the same result as
            // the zero-default pattern used for the other amounts.
            string totalTaxText = (c.ded.Split('^')[16] != "" ? c.ded.Split('^')[16] : "0");
            decimal totalTax = Convert.ToDecimal(totalTaxText);
            decimal amountPaid = (!(c.ded.Split('^')[21] != "") ? new decimal() : Convert.ToDecimal(c.ded.Split('^')[21]));
            // Dates are read as day (characters 0–1), month (2–3) and year (the rest). Empty text
            // gives null, and the DateTime constructor throws if the parts do not form a valid
            // date. Unlike the next two dates, this field is not trimmed before the empty check.
            System.Nullable<System.DateTime> paymentDate = (!(c.ded.Split('^')[22] != "") ? null : importFvu.GetNullableDate(new System.Nullable<System.DateTime>(new System.DateTime(Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[22].Substring(4)), Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[22].Substring(2, 2)), Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[22].Substring(0, 2))))));
            System.Nullable<System.DateTime> deductionDate = (!(c.ded.Split('^')[23].Trim() != "") ? null : importFvu.GetNullableDate(new System.Nullable<System.DateTime>(new System.DateTime(Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[23].Substring(4)), Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[23].Substring(2, 2)), Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[23].Substring(0, 2))))));
            // In _newFVU mode the section code comes from record field 33, otherwise from challan
            // field 20. The form type goes in as its integer value, together with the context's
            // section list.
            int sectionID = this.context.page.GetSectionID(this.context._newFVU ? c.ded.Split('^')[33] : challans.Split('^')[20], (int)this.context.page._formType, false, this.context.sections);
            decimal rate = (!(c.ded.Split('^')[25] != "") ? new decimal() : Convert.ToDecimal(c.ded.Split('^')[25]));
            double zeroAmount1 = 0.0;
            double zeroAmount2 = 0.0;
            // Reads the same field 25 as rate, so both slots always hold the same value.
            decimal appliedRate = (!(c.ded.Split('^')[25] != "") ? new decimal() : Convert.ToDecimal(c.ded.Split('^')[25]));
            // Maps the remark letter in field 29: A→1, B→2, C→3, T→4, R→8. Any other text,
            // including empty, becomes 0. The comparison is exact, so a lowercase letter or a
            // padded value also gives 0.
            int remarkCode = (!(c.ded.Split('^')[29] != "A") ? 1 : (!(c.ded.Split('^')[29] != "B") ? 2 : (!(c.ded.Split('^')[29] != "C") ? 3 : (!(c.ded.Split('^')[29] != "T") ? 4 : (!(c.ded.Split('^')[29] != "R") ? 8 : 0)))));
            // Flags are 1 only for an exact "Y"; "y", empty or anything else gives 0. Field 27
            // feeds bookEntry and field 26 feeds grossingUp.
            int bookEntry = (!(c.ded.Split('^')[27] != "Y") ? 1 : 0);
            int grossingUp = (!(c.ded.Split('^')[26] != "Y") ? 1 : 0);
            string blankText5 = "";
            int zeroValue1 = 0;
            int oneValue = 1;
            // The part-payment amounts repeat fields 13 to 16 and 21, so each row carries one part
            // payment equal to the whole deduction.
            decimal partIncomeTax = (!(c.ded.Split('^')[13] != "") ? new decimal() : Convert.ToDecimal(c.ded.Split('^')[13]));
            decimal partSurcharge = (!(c.ded.Split('^')[14] != "") ? new decimal() : Convert.ToDecimal(c.ded.Split('^')[14]));
            decimal partCess = (!(c.ded.Split('^')[15] != "") ? new decimal() : Convert.ToDecimal(c.ded.Split('^')[15]));
            string partTotalTaxText = (c.ded.Split('^')[16] != "" ? c.ded.Split('^')[16] : "0");
            decimal partTotalTax = Convert.ToDecimal(partTotalTaxText);
            // Post-increments the builder's part-payment ID, so consecutive rows get consecutive
            // IDs starting from the stored value.
            int partPaymentNo = this.partPaymentID++;
            decimal partAmountPaid = (!(c.ded.Split('^')[21] != "") ? new decimal() : Convert.ToDecimal(c.ded.Split('^')[21]));
            string blankText6 = "";
            int twoValue1 = 2;
            System.Nullable<bool> emptyBool = importFvu.GetNullableBool(null);
            System.Nullable<int> emptyInt1 = importFvu.GetNullableInt(null);
            System.Nullable<int> emptyInt2 = importFvu.GetNullableInt(null);
            System.Nullable<int> emptyInt3 = importFvu.GetNullableInt(null);
            System.Nullable<int> emptyInt4 = importFvu.GetNullableInt(null);
            System.Nullable<int> emptyInt5 = importFvu.GetNullableInt(null);
            System.Nullable<int> emptyInt6 = importFvu.GetNullableInt(null);
            System.Nullable<int> emptyInt7 = importFvu.GetNullableInt(null);
            System.Nullable<double> purchaseValue = (c.ded.Split('^')[20] != "" ? importFvu.GetNullableDouble((new System.Nullable<double>(Convert.ToDouble(c.ded.Split('^')[20])))) : null);
            // The certificate date uses the same day, month, year layout, but field 28 is trimmed
            // before the empty check, so all-space text gives null.
            System.Nullable<System.DateTime> certificateDate = (!(c.ded.Split('^')[28].Trim() != "") ? null : importFvu.GetNullableDate(new System.Nullable<System.DateTime>(new System.DateTime(Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[28].Substring(4)), Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[28].Substring(2, 2)), Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[28].Substring(0, 2))))));
            System.Nullable<System.DateTime> emptyDate1 = importFvu.GetNullableDate(null);
            System.Nullable<int> emptyInt8 = importFvu.GetNullableInt(null);
            int twoValue2 = 2;
            int zeroValue2 = 0;
            System.Nullable<int> emptyInt9 = importFvu.GetNullableInt(null);
            int zeroValue3 = 0;
            System.Nullable<double> emptyDouble1 = importFvu.GetNullableDouble(null);
            System.Nullable<double> emptyDouble2 = importFvu.GetNullableDouble(null);
            string blankText7 = string.Empty;
            System.Nullable<System.DateTime> emptyDate2 = importFvu.GetNullableDate(null);
            // The certificate number is read from field 34 only in _newFVU mode; in the other
            // layout it stays empty.
            string certificateNo = (!this.context._newFVU ? "" : c.ded.Split('^')[34].Trim());
            // Fields 35 to 38 are read only for Form27Q in _newFVU mode. Otherwise the char
            // becomes a space, the text becomes empty and both ints become -1. A trimmed field 35
            // longer than one character makes Convert.ToChar throw a FormatException.
            char field35Code = (!this.context._newFVU || this.context.page._formType != Jalsano.Framework.FormType.Form27Q ? ' ' : (c.ded.Split('^')[35].Trim().Length <= 0 ? ' ' : Convert.ToChar(c.ded.Split('^')[35].Trim())));
            string field37Text = (!this.context._newFVU || this.context.page._formType != Jalsano.Framework.FormType.Form27Q ? string.Empty : c.ded.Split('^')[37].Trim());
            int field36Value = (!this.context._newFVU || this.context.page._formType != Jalsano.Framework.FormType.Form27Q ? -1 : Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[36].Trim()));
            int field38Value = (!this.context._newFVU || this.context.page._formType != Jalsano.Framework.FormType.Form27Q ? -1 : Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[38].Trim()));
            System.Nullable<int> emptyInt10 = importFvu.GetNullableInt(null);
            // Field 3 is converted with ConvertToInt into the challan record number slot.
            int challanRecordNo = Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[3]);
            // Cast to char at the constructor call, so this slot receives the character '0'.
            int zeroCharCode = 48;
            string blankText8 = string.Empty;
            System.Nullable<double> emptyDouble3 = importFvu.GetNullableDouble(null);
            System.Nullable<double> emptyDouble4 = importFvu.GetNullableDouble(null);
            // Fields 39 to 42 require _newFVU5_4 instead of _newFVU and also apply only to
            // Form27Q. In every other case they are empty strings.
            string field39Text = !this.context._newFVU5_4 || this.context.page._formType != Jalsano.Framework.FormType.Form27Q ? string.Empty : c.ded.Split('^')[39].Trim();
            string field40Text = !this.context._newFVU5_4 || this.context.page._formType != Jalsano.Framework.FormType.Form27Q ? string.Empty : c.ded.Split('^')[40].Trim();
            string field41Text = !this.context._newFVU5_4 || this.context.page._formType != Jalsano.Framework.FormType.Form27Q ? string.Empty : c.ded.Split('^')[41].Trim();
            string field42Text = !this.context._newFVU5_4 || this.context.page._formType != Jalsano.Framework.FormType.Form27Q ? string.Empty : c.ded.Split('^')[42].Trim();
            
            // Arguments are matched purely by position against the generic type list. Many slots
            // share a type, such as the int? and string runs, so swapping two of them would still
            // compile but silently put values in the wrong columns.
            return new DeductionRow<int, int, int, int, int, int, int, string, string, string, string, string, decimal, decimal, decimal, decimal, decimal, System.Nullable<System.DateTime>, System.Nullable<System.DateTime>, int, decimal, double, double, decimal, int, int, int, string, int, int, decimal, decimal, decimal, decimal, int, decimal, string, int, System.Nullable<System.Boolean>, System.Nullable<int>, System.Nullable<int>, System.Nullable<int>, System.Nullable<int>, System.Nullable<int>, System.Nullable<int>, System.Nullable<int>, System.Nullable<double>, System.Nullable<System.DateTime>, System.Nullable<System.DateTime>, System.Nullable<int>, int, int, System.Nullable<int>, int, System.Nullable<double>, System.Nullable<double>, string, System.Nullable<System.DateTime>, string, char, string, int, int, System.Nullable<int>, int, char, string, System.Nullable<double>, System.Nullable<double>, string, string, string, string>(fvuDedCounter, rowNumber, (int)quarter, branchID, (int)formType, deducteeID, deducteeRecordNo, blankText1, pan, blankText2, blankText3, blankText4, incomeTax, surcharge, cess, totalTax, amountPaid, paymentDate, deductionDate, sectionID, rate, zeroAmount1, zeroAmount2, appliedRate, remarkCode, bookEntry, grossingUp, blankText5, zeroValue1, oneValue, partIncomeTax, partSurcharge, partCess, partTotalTax, partPaymentNo, partAmountPaid, blankText6, twoValue1, emptyBool, emptyInt1, emptyInt2, emptyInt3, emptyInt4, emptyInt5, emptyInt6, emptyInt7, purchaseValue, certificateDate, emptyDate1, emptyInt8, twoValue2, zeroValue2, emptyInt9, zeroValue3, emptyDouble1, emptyDouble2, blankText7, emptyDate2, certificateNo, field35Code, field37Text, field36Value, field38Value, emptyInt10, challanRecordNo, (char)zeroCharCode, blankText8, emptyDouble3, emptyDouble4, field39Text, field40Text, field41Text, field42Text);
        }

        #endregion
    }
}

#pragma warning restore 1591
