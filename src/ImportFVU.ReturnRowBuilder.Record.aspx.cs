/*
 * Turns one '^'-separated text line of a return, plus a data row that supplies the deductee id,
 * into a strongly typed deduction row. CreateDeductionRecord splits record.ded again for each
 * field and reads fields by fixed zero-based index. Empty numeric fields become zero, and empty
 * date fields become null. Fields 35 to 42 are read only when the context flags a newer layout and
 * the form is 27Q. Three counters shared across calls number the rows: deductionSerialNo and
 * partPaymentID on the builder, and count on the context. The order in which lines are passed in
 * therefore fixes every row's serial, row number and part-payment id.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;

using Jalsano.TDS.BusinessObjects;
using Jalsano.Framework;
public partial class ImportExport_ImportFVU : BasePage
{
    private sealed partial class ReturnRowBuilder
    {
        /// <summary>
        /// Returns a row whose constructor takes about seventy positional values. Many neighbouring
        /// type parameters share a type, such as runs of int or double, so swapping two arguments
        /// of the same type still compiles; the argument list in the return statement must follow
        /// the type parameter order exactly.
        /// </summary>
        public DeductionRow<int, int, int, int, int, int, int, string, string, string, string, string, double, double, double,
            double, double, System.DateTime?, System.DateTime?, int, double, double, double, double, int, int, int,
            string, int, int, double, double, double, double, int, double, string, int, int?, int?, int?, bool?,
            int?, int?, int?, int?, double?, System.DateTime?, System.DateTime?, int?, int, int, int?, int, double?,
            double?, string, System.DateTime?, string, char, string, int, int, int?, int, char, string, double?,
            double?, string, string, string, string>
            CreateDeductionRecord(DeductionLine<string, System.Data.DataRow> record,
                string challans)
        {
            // Pre-increment, so the serial is one more than the builder's counter before the call.
            // For example, a counter of 4 gives this record 5 and leaves the counter at 5 for the
            // next record.
            var serialNo = ++this.deductionSerialNo;
            // Post-increment, so the row number is the context's count before this record. The
            // counter sits on the context, so every record built through it shares one numbering.
            var rowNo = this.context.count++;
            // Quarter and form type come from the page, while the branch comes from the current
            // session's selection, so the same line yields different rows for different sessions.
            var quarter = this.context.page._quarter;
            var branchID = SessionHelper.Current.SelectedBranchID;
            var formType = this.context.page._formType;
            // Field<int> reads the DEDUCTEEID column as a non-nullable int, so a DBNull value
            // there throws instead of giving zero.
            var deducteeID = record.deds.Field<int>("DEDUCTEEID");
            var separator = new[] {'^'};
            // Field 4 of the line is the deductee reference number and field 9 is the PAN; a line
            // with fewer fields makes the index throw.
            var deducteeReferenceNumber = Common.ConvertToInt(record.ded.Split(separator)[4]);
            var deducteeCode = "";
            var pan = record.ded.Split(new[] {'^'})[9];
            var lowerDeductionCertificateNumber = "";
            var category = "";
            var panStatusFlag = "";
            double createTDSRate;
            createTDSRate = !(record.ded.Split(new[] {'^'})[13] == "")
                ? System.Convert.ToDouble(record.ded.Split(new[] {'^'})[13])
                : 0;
            double ratecode;
            ratecode = !(record.ded.Split(new[] {'^'})[14] == "") ? System.Convert.ToDouble(record.ded.Split(new[] {'^'})[14]) : 0;
            double certDeductionRate;
            certDeductionRate = !(record.ded.Split(new[] {'^'})[15] == "")
                ? System.Convert.ToDouble(record.ded.Split(new[] {'^'})[15])
                : 0;
            string ded1;
            // The empty case is mapped to the string "0" before conversion, which has the same
            // effect as the zero default used for the other amounts.
            ded1 = !(record.ded.Split(new[] {'^'})[16] == "") ? (record.ded.Split(new[] {'^'})[16]) : "0";
            var certDeductionAmount = System.Convert.ToDouble(ded1);
            double createTDSTotalTDSDeposit;
            createTDSTotalTDSDeposit = !(record.ded.Split(new[] {'^'})[21] == "")
                ? System.Convert.ToDouble(record.ded.Split(new[] {'^'})[21])
                : 0;
            System.DateTime? deductionDate;
            // The double negation means an empty field gives null. Otherwise the text is read as
            // two day digits, two month digits and a year from position 4 onward. Field 22 is not
            // trimmed, so a field of spaces still goes to parsing, and a day or month out of range
            // makes the DateTime constructor throw.
            deductionDate = !(record.ded.Split(new[] {'^'})[22] != "")
                ? (System.DateTime?) null
                : this.context.page.GetNullableDate(new System.DateTime(
                    Common.ConvertToInt(record.ded.Split(new[] {'^'})[22].Substring(4)),
                    Common.ConvertToInt(record.ded.Split(new[] {'^'})[22].Substring(2, 2)),
                    Common.ConvertToInt(record.ded.Split(new[] {'^'})[22].Substring(0, 2))));
            System.DateTime? depositDate;
            // The same layout as the deduction date, but trimmed first, so a field of blanks gives
            // null here.
            depositDate = !(record.ded.Split(new[] {'^'})[23].Trim() != "")
                ? (System.DateTime?) null
                : this.context.page.GetNullableDate(new System.DateTime(
                    Common.ConvertToInt(record.ded.Split(new[] {'^'})[23].Substring(4)),
                    Common.ConvertToInt(record.ded.Split(new[] {'^'})[23].Substring(2, 2)),
                    Common.ConvertToInt(record.ded.Split(new[] {'^'})[23].Substring(0, 2))));
            // The section code comes from field 33 of the deduction line for newer files, or from
            // field 20 of the challan line otherwise, so an older-layout call needs a challan line
            // with at least 21 fields.
            var sectionID = this.context.page.GetSectionID(this.context._newFVU ? record.ded.Split(new[] {'^'})[33] : challans.Split(new[] {'^'})[20],
                (int) this.context.page._formType, false, this.context.sections);
            double amountPaid;
            // The paid amount and the amount forwarded for deduction are both read from field 25,
            // so they are always equal.
            amountPaid = !(record.ded.Split(new[] {'^'})[25] == "")
                ? System.Convert.ToDouble(record.ded.Split(new[] {'^'})[25])
                : 0;
            var interest = 0.0d;
            var fees = 0.0d;
            var amountForwardedForDeduction = !(record.ded.Split(new[] {'^'})[25] == "")
                ? System.Convert.ToDouble(record.ded.Split(new[] {'^'})[25])
                : 0;
            // Maps the exact, untrimmed letter in field 29: A gives 1, B 2, C 3, T 4 and R 8.
            // Lower case, padded or empty values give 0.
            var certDeductionType = record.ded.Split(new[] {'^'})[29] == "A" ? 1 :
                record.ded.Split(new[] {'^'})[29] == "B" ? 2 :
                record.ded.Split(new[] {'^'})[29] == "C" ? 3 :
                record.ded.Split(new[] {'^'})[29] == "T" ? 4 :
                record.ded.Split(new[] {'^'})[29] == "R" ? 8 : 0;
            // Only an exact upper-case "Y" sets these flags to 1; any other value, including "y"
            // or " Y", gives 0.
            var isUnderBSR = record.ded.Split(new[] {'^'})[27] == "Y" ? 1 : 0;
            var isUnderPolicy = record.ded.Split(new[] {'^'})[26] == "Y" ? 1 : 0;
            var lowerDeductionCategory = "";
            var paymentTypeID = 0;
            var paymentSerialNo = 1;
            // The apportioned rate, rate code, certificate rate, certificate amount and total
            // deposit re-read fields 13 to 16 and 21, so each one equals its non-apportioned
            // counterpart above.
            var apporTDSRate = !(record.ded.Split(new[] {'^'})[13] == "")
                ? System.Convert.ToDouble(record.ded.Split(new[] {'^'})[13])
                : 0;
            var apporRateCode = !(record.ded.Split(new[] {'^'})[14] == "")
                ? System.Convert.ToDouble(record.ded.Split(new[] {'^'})[14])
                : 0;
            var apporCertDeductionRate = !(record.ded.Split(new[] {'^'})[15] == "")
                ? System.Convert.ToDouble(record.ded.Split(new[] {'^'})[15])
                : 0;
            var ded2 = !(record.ded.Split(new[] {'^'})[16] == "") ? (record.ded.Split(new[] {'^'})[16]) : "0";
            var apporCertDeductionAmount = System.Convert.ToDouble(ded2);
            // Post-increment on the builder's own counter, so this record takes the current value
            // and the next call gets one more.
            var apporPartPaymentID = this.partPaymentID++;
            double apporCreateTDSTotalTDSDeposit;
            apporCreateTDSTotalTDSDeposit = !(record.ded.Split(new[] {'^'})[21] == "")
                ? System.Convert.ToDouble(record.ded.Split(new[] {'^'})[21])
                : 0;
            var apporLowerDeductionCertNo = "";
            var apporPaymentMethod = 2;
            // The fields from here on that have no source in the line are filled by passing null
            // through the page's nullable helpers. A few are fixed constants instead, such as
            // payment method 2 and bank code type 2.
            var apporTransactionReferenceNumber = this.context.page.GetNullableInt(null);
            var apporDDOID = this.context.page.GetNullableInt(null);
            var apporPaytrollCTCode = this.context.page.GetNullableInt(null);
            var apporIsExploded = this.context.page.GetNullableBool(null);
            var apporTVNo = this.context.page.GetNullableInt(null);
            var apporChequeOrDDBranch = this.context.page.GetNullableInt(null);
            var apporChequeOrDDCity = this.context.page.GetNullableInt(null);
            var apporExcessPaymentCodeAdjusted = this.context.page.GetNullableInt(null);
            System.Nullable<double> apporChequeOrDDAmount;
            apporChequeOrDDAmount = !(record.ded.Split(new[] {'^'})[20] != "")
                ? (System.Nullable<double>) null
                : this.context.page.GetNullableDouble(System.Convert.ToDouble(record.ded.Split(new[] {'^'})[20]));
            System.Nullable<System.DateTime> apporChequeOrDDDate;
            // Field 28 is trimmed and then read with the same day, month and year layout as the
            // deposit date.
            apporChequeOrDDDate = !(record.ded.Split(new[] {'^'})[28].Trim() != "")
                ? (System.Nullable<System.DateTime>) null
                : this.context.page.GetNullableDate(new System.DateTime(
                    Common.ConvertToInt(record.ded.Split(new[] {'^'})[28].Substring(4)),
                    Common.ConvertToInt(record.ded.Split(new[] {'^'})[28].Substring(2, 2)),
                    Common.ConvertToInt(record.ded.Split(new[] {'^'})[28].Substring(0, 2))));
            System.Nullable<System.DateTime> apporPRANDate;
            apporPRANDate = this.context.page.GetNullableDate(null);
            var apporBankCode = this.context.page.GetNullableInt(null);
            var apporBankCodeType = 2;
            var apporBankCodeApplicable = 0;
            var apporChallanNumber = this.context.page.GetNullableInt(null);
            var apporIsChallanAdjusted = 0;
            var apporChequeNumber = this.context.page.GetNullableDouble(null);
            var apporAmountPaidByChallan = this.context.page.GetNullableDouble(null);
            var apporUnderPolicy = "";
            System.Nullable<System.DateTime> apporDatefOfChallan;
            apporDatefOfChallan = this.context.page.GetNullableDate(null);
            string apporRemarks;
            // Remarks come from field 34 only for newer files and are trimmed; older files give an
            // empty string.
            apporRemarks = !this.context._newFVU ? "" : record.ded.Split(new[] {'^'})[34].Trim();
            // Read only for newer files of Form 27Q; otherwise a space. Convert.ToChar throws
            // if the trimmed field is longer than one character.
            var apporChequeOrDDorderType = !this.context._newFVU || this.context.page._formType != FormType.Form27Q
                    ? ' '
                    : record.ded.Split(new[] {'^'})[35].Trim().Length <= 0
                        ? ' '
                        : System.Convert.ToChar(record.ded.Split(new[] {'^'})[35].Trim());
            // DTAA text is read from field 37, while DTCC below is read from field 36.
            var apporDTAA = !this.context._newFVU || this.context.page._formType != FormType.Form27Q
                    ? ""
                    : record.ded.Split(new[] {'^'})[37].Trim();
            // -1 marks "not applicable" when the file is older or the form is not 27Q, so zero
            // stays a readable value.
            var apporDTCC = !this.context._newFVU || this.context.page._formType != FormType.Form27Q
                    ? -1
                    : Common.ConvertToInt(record.ded.Split(new[] {'^'})[36].Trim());
            // The remittance location type comes from field 38 and is parsed with
            // Common.ConvertToInt under the same -1 rule as DTCC.
            var apporTDSRemitanceLocationType = !this.context._newFVU || this.context.page._formType != FormType.Form27Q
                    ? -1
                    : Common.ConvertToInt(record.ded.Split(new[] {'^'})[38].Trim());

            var apporOtherReference = this.context.page.GetNullableInt(null);
            // Field 3 holds the challan record number, which is read for every layout and passed
            // near the end of the row.
            var challanRecordNo = Common.ConvertToInt(record.ded.Split(new[] {'^'})[3]);
            var apporTransferVoucherType = '0';
            var apporDeductorBranch = "";
            var apporDeductorCity = this.context.page.GetNullableDouble(null);
            var apporTransferVoucher = this.context.page.GetNullableDouble(null);
            // Fields 39-42 are read only for the newest layout of Form 27Q, so such lines must
            // hold at least 43 '^'-separated fields. In every other case these four values are
            // empty strings.
            var apporChallanTaxEntity = !(this.context._newFVU5_4) || this.context.page._formType != FormType.Form27Q
                ? ""
                : record.ded.Split(new[] {'^'})[39].Trim();
            string apporChallanTaxHead,
                apporChallanTaxTxnId,
                apporChallanTaxTxnResStatus;
            apporChallanTaxHead = !(this.context._newFVU5_4) || this.context.page._formType != FormType.Form27Q
                ? ""
                : record.ded.Split(new[] {'^'})[40].Trim();
            apporChallanTaxTxnId = !(this.context._newFVU5_4) || this.context.page._formType != FormType.Form27Q
                ? ""
                : record.ded.Split(new[] {'^'})[41].Trim();
            apporChallanTaxTxnResStatus = !(this.context._newFVU5_4) || this.context.page._formType != FormType.Form27Q
                ? ""
                : record.ded.Split(new[] {'^'})[42].Trim();
            // Each value is passed in the order of the type parameters, ending with the four
            // challan-tax strings, which are empty unless the newest 27Q layout applies.
            return new DeductionRow<int, int, int, int, int, int, int, string, string, string, string, string, double, double,
                double, double, double, System.DateTime?, System.DateTime?, int, double, double, double, double, int,
                int, int, string, int, int, double, double, double, double, int, double, string, int, int?, int?,
                int?, bool?, int?, int?, int?, int?, double?, System.DateTime?, System.DateTime?, int?, int, int,
                int?, int, double?, double?, string, System.DateTime?, string, char, string, int, int, int?, int, char,
                string, double?, double?, string, string, string, string>(serialNo, rowNo, (int) quarter, branchID,
                (int) formType, deducteeID, deducteeReferenceNumber, deducteeCode, pan,
                lowerDeductionCertificateNumber, category, panStatusFlag, createTDSRate, ratecode, certDeductionRate,
                certDeductionAmount, createTDSTotalTDSDeposit, deductionDate, depositDate, sectionID, amountPaid,
                interest, fees, amountForwardedForDeduction, certDeductionType, isUnderBSR, isUnderPolicy,
                lowerDeductionCategory, paymentTypeID, paymentSerialNo, apporTDSRate, apporRateCode,
                apporCertDeductionRate, apporCertDeductionAmount, apporPartPaymentID,
                apporCreateTDSTotalTDSDeposit, apporLowerDeductionCertNo, apporPaymentMethod,
                apporTransactionReferenceNumber, apporDDOID, apporPaytrollCTCode, apporIsExploded, apporTVNo,
                apporChequeOrDDBranch, apporChequeOrDDCity, apporExcessPaymentCodeAdjusted, apporChequeOrDDAmount,
                apporChequeOrDDDate, apporPRANDate, apporBankCode, apporBankCodeType, apporBankCodeApplicable,
                apporChallanNumber, apporIsChallanAdjusted, apporChequeNumber, apporAmountPaidByChallan, apporUnderPolicy, apporDatefOfChallan, apporRemarks,
                apporChequeOrDDorderType, apporDTAA, apporDTCC, apporTDSRemitanceLocationType, apporOtherReference, challanRecordNo,
                apporTransferVoucherType, apporDeductorBranch, apporDeductorCity,
                apporTransferVoucher, apporChallanTaxEntity, apporChallanTaxHead, apporChallanTaxTxnId,
                apporChallanTaxTxnResStatus);
        }
    }
}
