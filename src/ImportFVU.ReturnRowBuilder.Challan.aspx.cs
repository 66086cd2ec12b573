/*
 * Turns caret-separated text lines from an imported return file into typed row objects: one
 * challan row per challan line, and one deduction row per deductee line. Both methods read fixed
 * field positions from the split line. They also share a running counter, context.count, which is
 * post-incremented once per row of either kind. Rows therefore get that number in the order the
 * caller invokes the two methods. Quarter, form type, branch and the section lookup table are
 * taken from the page, the session and the shared context. The layout flags _newFVU and _newFVU5_4
 * decide which extra fields are read.
 */
using Ionic.Zip;
using System;
using System.Web.UI.WebControls;
using System.Data;
using System.Collections.Generic;
using Jalsano.Framework;

using System.Xml.Schema;
using System.Data.SqlClient;
using System.Collections;
using System.Security.Cryptography;


public partial class ImportExport_ImportFVU : BasePage
{
    private sealed partial class ReturnRowBuilder
    {
        public ChallanRow<int, int, int, int, int, string, string, string, int, ModeOfPayment, string, string, string, string, int, int, DateTime, DateTime, DateTime?, int, double, double, double, double, int, double, double, double, int, string, DateTime?, string, string, double, int, int, DateTime?, int, int, int, string, DateTime?, double, double> CreateChallanRow(ChallanLineSection<ChallanLineSections<ChallanLineBanks<string, IEnumerable<BankByCode<int, string>>>, IEnumerable<ChallanSection<string, string>>>, ChallanSection<string, string>> c, BankByCode<int, string> def2)
        {
            // Field 36 drives the payment logic. "Y" means adjustment. Otherwise field 35 being
            // "0" or empty means cash, and anything else means cheque. Cheque number and BSR
            // (fields 11 and 10) are kept when field 36 is empty and they are non-empty, or when
            // field 36 is "N"; otherwise they become "". The next pair prefers fields 13 and 12,
            // falls back to 11 and 10 when field 36 is "Y", and otherwise yields "0". Field 15's
            // amount uses the same test as field 13: field 36 empty with field 13 non-empty, or
            // field 36 "Y"; otherwise it is 0. Section text comes from c.def.TaxName in the new
            // layout, or "" if c.def is null; otherwise it comes from field 20.
            return new ChallanRow<int, int, int, int, int, string, string, string, int, ModeOfPayment, string, string, string, string, int, int, DateTime, DateTime, DateTime?, int, double, double, double, double, int, double, double, double, int, string, DateTime?, string, string, double, int, int, DateTime?, int, int, int, string, DateTime?, double, double>(
                challanSerialNo++,
                SessionHelper.Current.SelectedBranchID,
                context.count++,
                (int)context.page._quarter,
                (int)context.page._formType,
                c.Joins().Line().lines.Split('^')[3],                              //challanNo
                c.Joins().Line().lines.Split('^')[4],                              // dspNo
                c.Joins().Line().lines.Split('^')[5],                              // counterNo
                c.Joins().Line().lines.Split('^')[6] != "" && c.Joins().Line().lines.Split('^')[6] != "0" ? 1 : 0,                              // isMinor
                c.Joins().Line().lines.Split('^')[36] == "Y" ? ModeOfPayment.Adjustment : (c.Joins().Line().lines.Split('^')[35]=="0" || c.Joins().Line().lines.Split('^')[35]=="" ? ModeOfPayment.Cash : ModeOfPayment.Cheque),   // modeOfPayment
                (c.Joins().Line().lines.Split('^')[36] == "" && c.Joins().Line().lines.Split('^')[11] != "" ? c.Joins().Line().lines.Split('^')[11] : (c.Joins().Line().lines.Split('^')[36] == "N" ? c.Joins().Line().lines.Split('^')[11] : "")),                     //cheque No
                (c.Joins().Line().lines.Split('^')[36] == "" && c.Joins().Line().lines.Split('^')[10] != ""? c.Joins().Line().lines.Split('^')[10] : (c.Joins().Line().lines.Split('^')[36] == "N" ? c.Joins().Line().lines.Split('^')[10] : "")),       // chequeBankBSR
                c.Joins().Line().lines.Split('^')[36] == "" && c.Joins().Line().lines.Split('^')[13] != "" ? c.Joins().Line().lines.Split('^')[13] : (c.Joins().Line().lines.Split('^')[36] == "Y" ? (c.Joins().Line().lines.Split('^')[13] != "" ? c.Joins().Line().lines.Split('^')[13] : c.Joins().Line().lines.Split('^')[11]) : "0"),
                c.Joins().Line().lines.Split('^')[36] == "" && c.Joins().Line().lines.Split('^')[12] != "" ? c.Joins().Line().lines.Split('^')[12] : (c.Joins().Line().lines.Split('^')[36] == "Y" ? (c.Joins().Line().lines.Split('^')[12] != "" ? c.Joins().Line().lines.Split('^')[12] : c.Joins().Line().lines.Split('^')[10]) : "0"),
                def2 != null ? def2.BANKID : 0,                     // bankID
                def2 != null ? def2.BANKID : 0,                     // bankID
                new DateTime(Common.ConvertToInt(c.Joins().Line().lines.Split('^')[17].Substring(4)), Common.ConvertToInt(c.Joins().Line().lines.Split('^')[17].Substring(2, 2)), Common.ConvertToInt(c.Joins().Line().lines.Split('^')[17].Substring(0, 2))),        // bankChallanDate
                new DateTime(Common.ConvertToInt(c.Joins().Line().lines.Split('^')[17].Substring(4)), Common.ConvertToInt(c.Joins().Line().lines.Split('^')[17].Substring(2, 2)), Common.ConvertToInt(c.Joins().Line().lines.Split('^')[17].Substring(0, 2))),           //chequeDate
                context.page.GetNullableDate(null),     //dateOfDeposit
                context.page.GetSectionID(context._newFVU ? ((c.def == null) ? string.Empty : c.def.TaxName) : c.Joins().Line().lines.Split('^')[20], (int)context.page._formType, true, context.sections),                     // sectionCode
                c.Joins().Line().lines.Split('^')[21] != "" ? Convert.ToDouble(c.Joins().Line().lines.Split('^')[21]) : 0,
                c.Joins().Line().lines.Split('^')[22] != "" ? Convert.ToDouble(c.Joins().Line().lines.Split('^')[22]) : 0,
                c.Joins().Line().lines.Split('^')[23] != "" ? Convert.ToDouble(c.Joins().Line().lines.Split('^')[23]) : 0,
                c.Joins().Line().lines.Split('^')[24] != "" ? Convert.ToDouble(c.Joins().Line().lines.Split('^')[24]) : 0,
                0,
                c.Joins().Line().lines.Split('^')[25] != "" ? Convert.ToDouble(c.Joins().Line().lines.Split('^')[25]) : 0,
                c.Joins().Line().lines.Split('^')[26] != "" ? Convert.ToDouble(c.Joins().Line().lines.Split('^')[26]) : 0,
                c.Joins().Line().lines.Split('^')[27] != "" ? Convert.ToDouble(c.Joins().Line().lines.Split('^')[27]) : 0,
                0,
                (Common.ConvertToInt(c.Joins().Line().lines.Split('^')[35]) > 0 ? c.Joins().Line().lines.Split('^')[35] : ""),             // parentChallanNo
                context.page.GetNullableDate(null),
                "",                     // transferFlag
                "",                     // timestamp
                (c.Joins().Line().lines.Split('^')[36] == "" && c.Joins().Line().lines.Split('^')[13] != "" ? Common.ConvertToDouble(c.Joins().Line().lines.Split('^')[15]) : (c.Joins().Line().lines.Split('^')[36] == "Y" ? Common.ConvertToDouble(c.Joins().Line().lines.Split('^')[15]) : 0)),
                0,
                0,
                context.page.GetNullableDate(null),
                0,
                0,
                0,
                string.Empty,
                context.page.GetNullableDate(null),
                context._newFVU ? Common.ConvertToDouble(c.Joins().Line().lines.Split('^')[39]) : 0,
                context._newFVU ? Common.ConvertToDouble(c.Joins().Line().lines.Split('^')[40]) : 0);
        }

        /// <summary>
        /// Builds one deduction row from the caret-separated line c.ded, with the deductee ID taken
        /// from the DEDUCTEEID column of c.deds. Several fields fill two positions each: 13 to 16
        /// (the final tax parts), 21 (others and gross) and 25 (income tax and other amount). Field
        /// 29 maps A to 1, B to 2, C to 3, T to 4 and R to 8, and anything else to 0. Dates in
        /// fields 22, 23 and 28 become null when blank after trimming and otherwise split as day,
        /// month, year. Section text comes from field 33 in the new layout, or from field 20 of the
        /// challans line. Gift category must be one character for Convert.ToChar, and is ' ' when
        /// blank.
        /// </summary>
        public DeductionRow<int, int, int, int, int, int, int, string, string, string, string, string, double, double, double, double, double, DateTime?, DateTime?, int, double, double, double, double, int, int, int, string, int, int, double, double, double, double, double, int, string, int, int?, int?, int?, bool?, int?, int?, int?, int?, double?, DateTime?, DateTime?, int?, int, int, int?, int, double?, double?, string, DateTime?, string, char, string, int, int, int?, int, char, string, double?, double?, string, string, string, string> CreateDeductionEntry(DeductionLine<string, DataRow> c, string challans)
        {
            // deductionSerialNo is bumped before use, so the first entry is 1 more than the
            // starting value, while partPaymentID and context.count are post-incremented. Every index
            // is a fixed position in c.ded, so a short line throws IndexOutOfRangeException.
            // Fields 37 and 38 are read only for the newer layout with Form 27Q, and fields 39 to
            // 42 only for the 5.4 layout with 27Q.
            return new DeductionRow<int, int, int, int, int, int, int, string, string, string, string, string, double, double, double, double, double, DateTime?, DateTime?, int, double, double, double, double, int, int, int, string, int, int, double, double, double, double, double, int, string, int, int?, int?, int?, bool?, int?, int?, int?, int?, double?, DateTime?, DateTime?, int?, int, int, int?, int, double?, double?, string, DateTime?, string, char, string, int, int, int?, int, char, string, double?, double?, string, string, string, string>(
                deductionSerialNo = deductionSerialNo + 1,
                context.count++,
                (int)context.page._quarter,
                SessionHelper.Current.SelectedBranchID,
                (int)context.page._formType,
                c.deds.Field<int>("DEDUCTEEID"),      //deducteeID
                Common.ConvertToInt(c.ded.Split('^')[4]),      //chalanReferenceNo
                "",                  //bsrSlNo
                c.ded.Split('^')[9],                  //challanNo
                "",
                "",
                "",
                c.ded.Split('^')[13] != "" ? Convert.ToDouble(c.ded.Split('^')[13]) : 0,  //finalIncomeTax
                c.ded.Split('^')[14] != "" ? Convert.ToDouble(c.ded.Split('^')[14]) : 0,  //finalEd
                c.ded.Split('^')[15] != "" ? Convert.ToDouble(c.ded.Split('^')[15]) : 0,  //finalInterest
                Convert.ToDouble(c.ded.Split('^')[16] != "" ? c.ded.Split('^')[16] : "0"),  // finalTeaTraderPenalty
                c.ded.Split('^')[21] != "" ? Convert.ToDouble(c.ded.Split('^')[21]) : 0, // finalOthers
                c.ded.Split('^')[22].Trim() != "" ? context.page.GetNullableDate(new DateTime(Common.ConvertToInt(c.ded.Split('^')[22].Substring(4)), Common.ConvertToInt(c.ded.Split('^')[22].Substring(2, 2)), Common.ConvertToInt(c.ded.Split('^')[22].Substring(0, 2)))) : null,                                           // bankChallanDate
                c.ded.Split('^')[23].Trim() != "" ? context.page.GetNullableDate(new DateTime(Common.ConvertToInt(c.ded.Split('^')[23].Substring(4)), Common.ConvertToInt(c.ded.Split('^')[23].Substring(2, 2)), Common.ConvertToInt(c.ded.Split('^')[23].Substring(0, 2)))) : null,                                            // chequeDate
                context.page.GetSectionID(context._newFVU ? c.ded.Split('^')[33] : challans.Split('^')[20], (int)context.page._formType, false, context.sections),      //sectionCode
                c.ded.Split('^')[25] != "" ? Convert.ToDouble(c.ded.Split('^')[25]) : 0, //incomeTaxAmount
                0,                        //edAmount
                0,  //intAmount
                c.ded.Split('^')[25] != "" ? Convert.ToDouble(c.ded.Split('^')[25]) : 0, //otherAmount
                c.ded.Split('^')[29]=="A"?1:(c.ded.Split('^')[29]=="B"?2:(c.ded.Split('^')[29]=="C"?3:(c.ded.Split('^')[29]=="T"?4:(c.ded.Split('^')[29]=="R"?8:0)))),//natureTransaction
                c.ded.Split('^')[27] == "Y" ? 1 : 0,                   //isThirdParty
                c.ded.Split('^')[26] == "Y" ? 1 : 0,                       //jointPayment
                "",//jointPaymentPANs
                0,   //jointPaymentID
                1,  //jointPaymentOrderNumber
                c.ded.Split('^')[21] != "" ? Convert.ToDouble(c.ded.Split('^')[21]) : 0,  //grossAmount
                c.ded.Split('^')[13] != "" ? Convert.ToDouble(c.ded.Split('^')[13]) : 0,  //finalamountIT
                c.ded.Split('^')[14] != "" ? Convert.ToDouble(c.ded.Split('^')[14]) : 0,  //finalEduAmount
                c.ded.Split('^')[15] != "" ? Convert.ToDouble(c.ded.Split('^')[15]) : 0, //finalInterestAmount
                Convert.ToDouble(c.ded.Split('^')[16] != "" ? c.ded.Split('^')[16] : "0"),                  //finalPenalty
                partPaymentID++,                     //partPaymentID
                "",                     //properChequeRefNo
                2,                     //replacementStatus
                context.page.GetNullableInt(null),
                context.page.GetNullableInt(null),
                context.page.GetNullableInt(null),
                context.page.GetNullableBool(null),
                context.page.GetNullableInt(null),
                context.page.GetNullableInt(null),
                context.page.GetNullableInt(null),
                context.page.GetNullableInt(null),
                c.ded.Split('^')[20] != "" ? context.page.GetNullableDouble(Convert.ToDouble(c.ded.Split('^')[20])) : null,
                c.ded.Split('^')[28].Trim() != "" ? context.page.GetNullableDate(new DateTime(Common.ConvertToInt(c.ded.Split('^')[28].Substring(4)), Common.ConvertToInt(c.ded.Split('^')[28].Substring(2, 2)), Common.ConvertToInt(c.ded.Split('^')[28].Substring(0, 2)))) : null,
                context.page.GetNullableDate(null),
                context.page.GetNullableInt(null),
                2,
                0,
                context.page.GetNullableInt(null),
                0,
                context.page.GetNullableDouble(null),
                context.page.GetNullableDouble(null),
                string.Empty,
                context.page.GetNullableDate(null),
                context._newFVU?c.ded.Split('^')[34].Trim():"",                     //HSSymbol
                (context._newFVU && context.page._formType == FormType.Form27Q) ? (c.ded.Split('^')[35].Trim().Length>0? Convert.ToChar(c.ded.Split('^')[35].Trim()) : ' '):' ',    //GiftCategory
                (context._newFVU && context.page._formType == FormType.Form27Q) ? c.ded.Split('^')[37].Trim() : string.Empty,         //EmployerCategory
                (context._newFVU && context.page._formType == FormType.Form27Q) ? Common.ConvertToInt(c.ded.Split('^')[36].Trim()) : -1,       //CertificateNo
                (context._newFVU && context.page._formType == FormType.Form27Q) ? Common.ConvertToInt(c.ded.Split('^')[38].Trim()) : -1,     //DeducteePercent
                context.page.GetNullableInt(null),     //CertificateId
                Common.ConvertToInt(c.ded.Split('^')[3]),    //ChallanId
                '0',                    //CertificateRecordStatus
                string.Empty,                     //CertificateRecordStatusDate
                context.page.GetNullableDouble(null),     //CertificateDeductedAmount
                context.page.GetNullableDouble(null),                     //CertificateAllocatedAmount
                (context._newFVU5_4 && context.page._formType == FormType.Form27Q) ? c.ded.Split('^')[39].Trim() : string.Empty,     //ExemptionNotificationNumber
                (context._newFVU5_4 && context.page._formType == FormType.Form27Q) ? c.ded.Split('^')[40].Trim() : string.Empty,    //RecipientStatus
                (context._newFVU5_4 && context.page._formType == FormType.Form27Q) ? c.ded.Split('^')[41].Trim() : string.Empty,     //BookEntry
                (context._newFVU5_4 && context.page._formType == FormType.Form27Q) ? c.ded.Split('^')[42].Trim() : string.Empty);      //PANofOtherDDOEmployee
        }
    }
}
