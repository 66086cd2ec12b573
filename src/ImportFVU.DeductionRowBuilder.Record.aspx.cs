/*
 * Turns one caret-delimited deductee line from an FVU import into a single DeductionRow.
 * CreateDeductionRecord splits the line and reads values by fixed field index. Amounts go through
 * ToAmount and day-month-year dates through ToFvuDate, while most other columns get constants or
 * nulls passed through the page's nullable helpers. Each call advances the builder's
 * deductionSerialNo and partPaymentID counters and the shared context.count, so every row takes
 * the next numbers. Which trailing fields are read depends on context._newFVU, context._newFVU5_4
 * and whether the form is 27Q.
 */
using System;
using System.Data;

using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;


public partial class ImportExport_ImportFVU : BasePage
{
    private sealed partial class DeductionRowBuilder
    {
        /// <summary>
        /// c.ded holds the raw deductee line and c.deds the DataRow that supplies DEDUCTEEID. The
        /// challans line is read only for the section code, and only when context._newFVU is false.
        /// </summary>
        public DeductionRow<int, int, int, int, int, int, int, string, string, string, string, string, double, double, double, double, double, System.Nullable<System.DateTime>, System.Nullable<System.DateTime>, int, double, double, double, double, int, int, int, string, int, int, double, double, double, double, int, double, string, int, System.Nullable<int>, System.Nullable<int>, System.Nullable<int>, System.Nullable<bool>, System.Nullable<int>, System.Nullable<int>, System.Nullable<int>, System.Nullable<int>, System.Nullable<double>, System.Nullable<System.DateTime>, System.Nullable<System.DateTime>, System.Nullable<int>, int, int, System.Nullable<int>, int, System.Nullable<double>, System.Nullable<double>, string, System.Nullable<System.DateTime>, string, char, string, int, int, System.Nullable<int>, int, char, string, System.Nullable<double>, System.Nullable<double>, string, string, string, string> CreateDeductionRecord(DeductionLine<string, DataRow> c, string challans)
        {
            // Pre-increment, so the first row gets one more than the counter's starting value; the
            // post-increment on the next line instead yields the current count before advancing
            // it.
            int serialNo = ++deductionSerialNo;
            int recordNo = context.count++;
            int quarter = (int)context.page._quarter;
            int branchID = SessionHelper.Current.SelectedBranchID;
            int formType = (int)context.page._formType;
            int deducteeID = c.deds.Field<int>("DEDUCTEEID");

            // Split keeps empty fields, so positions stay fixed. Every line needs at least 30
            // fields (up to index 29), and the newer formats need more.
            string[] fields = c.ded.Split(new char[] { '^' });

            // Typed nulls give both branches of the conditionals below the same nullable type.
            System.Nullable<int> noInt = null;
            System.Nullable<bool> noBool = null;
            System.Nullable<double> noDouble = null;
            System.Nullable<System.DateTime> noDate = null;

            int deducteeRecordNo = Common.ConvertToInt(fields[4]);
            string pan = fields[9];

            double tds = ToAmount(fields[13]);
            double surcharge = ToAmount(fields[14]);
            double educationCess = ToAmount(fields[15]);
            // As in ToAmount, only an exactly empty field becomes 0.
            double totalTaxDeducted = Convert.ToDouble(fields[16] != "" ? fields[16] : "0");
            double amountPaid = ToAmount(fields[21]);

            // The trimmed check sends a blank or all-space date to null rather than into
            // ToFvuDate.
            System.Nullable<System.DateTime> paymentDate = fields[22].Trim() != "" ? ToFvuDate(fields[22]) : noDate;
            System.Nullable<System.DateTime> deductionDate = fields[23].Trim() != "" ? ToFvuDate(fields[23]) : noDate;

            // The section code comes from field 33 of the deductee line in the new format,
            // otherwise from field 20 of the challan line.
            int sectionID = context.page.GetSectionID(context._newFVU ? fields[33] : challans.Split(new char[] { '^' })[20], (int)context.page._formType, false, context.sections);

            double rate = ToAmount(fields[25]);

            int reasonCode;
            // The letter maps to a numeric code, for example "T" gives 4 and "R" gives 8; an empty
            // or unrecognised value gives 0.
            switch (fields[29])
            {
                case "A":
                    reasonCode = 1;
                    break;
                case "B":
                    reasonCode = 2;
                    break;
                case "C":
                    reasonCode = 3;
                    break;
                case "T":
                    reasonCode = 4;
                    break;
                case "R":
                    reasonCode = 8;
                    break;
                default:
                    reasonCode = 0;
                    break;
            }

            // Only an exact "Y" sets the flag; "y" or " Y" give 0.
            int bookEntry = fields[27] == "Y" ? 1 : 0;
            int grossingUp = fields[26] == "Y" ? 1 : 0;

            // Post-increment: the row gets the current value and the counter moves on for the next
            // row.
            int partPaymentNo = partPaymentID++;

            System.Nullable<double> purchaseAmount = fields[20] != "" ? context.page.GetNullableDouble(Convert.ToDouble(fields[20])) : noDouble;
            System.Nullable<System.DateTime> certificateDate = fields[28].Trim() != "" ? ToFvuDate(fields[28]) : noDate;

            // The 27Q flag gates fields 35 to 38, and the 5.4 flag additionally gates fields 39 to
            // 42. Rows of other forms get blanks or -1 there.
            bool isForm27Q = context._newFVU && context.page._formType == FormType.Form27Q;
            bool isForm27QVersion54 = context._newFVU5_4 && context.page._formType == FormType.Form27Q;

            string certificateNo = context._newFVU ? fields[34].Trim() : "";

            char taxRateType = ' ';
            // Convert.ToChar throws unless the trimmed field is exactly one character; a blank
            // field keeps the space default.
            if (isForm27Q && fields[35].Trim().Length > 0)
                taxRateType = Convert.ToChar(fields[35].Trim());

            string acknowledgementNo = isForm27Q ? fields[37].Trim() : string.Empty;
            int remittanceNature = isForm27Q ? Common.ConvertToInt(fields[36].Trim()) : -1;
            int countryCode = isForm27Q ? Common.ConvertToInt(fields[38].Trim()) : -1;

            int challanRecordNo = Common.ConvertToInt(fields[3]);

            string email = isForm27QVersion54 ? fields[39].Trim() : string.Empty;
            string contactNo = isForm27QVersion54 ? fields[40].Trim() : string.Empty;
            string address = isForm27QVersion54 ? fields[41].Trim() : string.Empty;
            string taxIdentificationNo = isForm27QVersion54 ? fields[42].Trim() : string.Empty;

            // Argument order must match the DeductionRow type parameters exactly. tds, surcharge,
            // cess, total and amountPaid are each passed twice, and rate fills two slots with two
            // zeros between them.
            return new DeductionRow<int, int, int, int, int, int, int, string, string, string, string, string, double, double, double, double, double, System.Nullable<System.DateTime>, System.Nullable<System.DateTime>, int, double, double, double, double, int, int, int, string, int, int, double, double, double, double, int, double, string, int, System.Nullable<int>, System.Nullable<int>, System.Nullable<int>, System.Nullable<bool>, System.Nullable<int>, System.Nullable<int>, System.Nullable<int>, System.Nullable<int>, System.Nullable<double>, System.Nullable<System.DateTime>, System.Nullable<System.DateTime>, System.Nullable<int>, int, int, System.Nullable<int>, int, System.Nullable<double>, System.Nullable<double>, string, System.Nullable<System.DateTime>, string, char, string, int, int, System.Nullable<int>, int, char, string, System.Nullable<double>, System.Nullable<double>, string, string, string, string>(
                serialNo, recordNo, quarter, branchID, formType, deducteeID, deducteeRecordNo,
                "", pan, "", "", "",
                tds, surcharge, educationCess, totalTaxDeducted, amountPaid,
                paymentDate, deductionDate, sectionID,
                rate, 0d, 0d, rate,
                reasonCode, bookEntry, grossingUp, "", 0, 1,
                tds, surcharge, educationCess, totalTaxDeducted,
                partPaymentNo, amountPaid, "", 2,
                context.page.GetNullableInt(noInt), context.page.GetNullableInt(noInt), context.page.GetNullableInt(noInt),
                context.page.GetNullableBool(noBool),
                context.page.GetNullableInt(noInt), context.page.GetNullableInt(noInt), context.page.GetNullableInt(noInt), context.page.GetNullableInt(noInt),
                purchaseAmount, certificateDate, context.page.GetNullableDate(noDate),
                context.page.GetNullableInt(noInt), 2, 0, context.page.GetNullableInt(noInt), 0,
                context.page.GetNullableDouble(noDouble), context.page.GetNullableDouble(noDouble),
                string.Empty, context.page.GetNullableDate(noDate),
                certificateNo, taxRateType, acknowledgementNo, remittanceNature, countryCode,
                context.page.GetNullableInt(noInt), challanRecordNo, '0', string.Empty,
                context.page.GetNullableDouble(noDouble), context.page.GetNullableDouble(noDouble),
                email, contactNo, address, taxIdentificationNo);
        }

        /// <summary>
        /// Reads the string as day-month-year: "05062014" gives day 5, month 6 and year 2014. A day
        /// or month outside the calendar range makes the DateTime constructor throw.
        /// </summary>
        private System.Nullable<System.DateTime> ToFvuDate(string value)
        {
            int year = Common.ConvertToInt(value.Substring(4));
            int month = Common.ConvertToInt(value.Substring(2, 2));
            int day = Common.ConvertToInt(value.Substring(0, 2));
            return context.page.GetNullableDate(new System.Nullable<System.DateTime>(new DateTime(year, month, day)));
        }

        private static double ToAmount(string value)
        {
            return value != "" ? Convert.ToDouble(value) : 0d;
        }
    }
}
