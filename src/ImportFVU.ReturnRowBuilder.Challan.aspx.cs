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
    private sealed partial class bi
    {
        public ae<int, int, int, int, int, string, string, string, int, ModeOfPayment, string, string, string, string, int, int, DateTime, DateTime, DateTime?, int, double, double, double, double, int, double, double, double, int, string, DateTime?, string, string, double, int, int, DateTime?, int, int, int, string, DateTime?, double, double> GetChallanClosingStatus(be<bd<aa<string, IEnumerable<x<int, string>>>, IEnumerable<z<string, string>>>, z<string, string>> c, x<int, string> def2)
        {
            return new ae<int, int, int, int, int, string, string, string, int, ModeOfPayment, string, string, string, string, int, int, DateTime, DateTime, DateTime?, int, double, double, double, double, int, double, double, double, int, string, DateTime?, string, string, double, int, int, DateTime?, int, int, int, string, DateTime?, double, double>(
                challanSerialNo++,
                SessionHelper.Current.SelectedBranchID,
                aqr.count++,
                (int)aqr.aql._quarter,
                (int)aqr.aql._formType,
                c.anh().ane().lines.Split('^')[3],                              //challanNo
                c.anh().ane().lines.Split('^')[4],                              // dspNo
                c.anh().ane().lines.Split('^')[5],                              // counterNo
                c.anh().ane().lines.Split('^')[6] != "" && c.anh().ane().lines.Split('^')[6] != "0" ? 1 : 0,                              // isMinor
                c.anh().ane().lines.Split('^')[36] == "Y" ? ModeOfPayment.Adjustment : (c.anh().ane().lines.Split('^')[35]=="0" || c.anh().ane().lines.Split('^')[35]=="" ? ModeOfPayment.Cash : ModeOfPayment.Cheque),   // modeOfPayment
                (c.anh().ane().lines.Split('^')[36] == "" && c.anh().ane().lines.Split('^')[11] != "" ? c.anh().ane().lines.Split('^')[11] : (c.anh().ane().lines.Split('^')[36] == "N" ? c.anh().ane().lines.Split('^')[11] : "")),                     //cheque No
                (c.anh().ane().lines.Split('^')[36] == "" && c.anh().ane().lines.Split('^')[10] != ""? c.anh().ane().lines.Split('^')[10] : (c.anh().ane().lines.Split('^')[36] == "N" ? c.anh().ane().lines.Split('^')[10] : "")),       // chequeBankBSR
                c.anh().ane().lines.Split('^')[36] == "" && c.anh().ane().lines.Split('^')[13] != "" ? c.anh().ane().lines.Split('^')[13] : (c.anh().ane().lines.Split('^')[36] == "Y" ? (c.anh().ane().lines.Split('^')[13] != "" ? c.anh().ane().lines.Split('^')[13] : c.anh().ane().lines.Split('^')[11]) : "0"),
                c.anh().ane().lines.Split('^')[36] == "" && c.anh().ane().lines.Split('^')[12] != "" ? c.anh().ane().lines.Split('^')[12] : (c.anh().ane().lines.Split('^')[36] == "Y" ? (c.anh().ane().lines.Split('^')[12] != "" ? c.anh().ane().lines.Split('^')[12] : c.anh().ane().lines.Split('^')[10]) : "0"),
                def2 != null ? def2.BANKID : 0,                     // bankID
                def2 != null ? def2.BANKID : 0,                     // bankID
                new DateTime(Common.ConvertToInt(c.anh().ane().lines.Split('^')[17].Substring(4)), Common.ConvertToInt(c.anh().ane().lines.Split('^')[17].Substring(2, 2)), Common.ConvertToInt(c.anh().ane().lines.Split('^')[17].Substring(0, 2))),        // bankChallanDate
                new DateTime(Common.ConvertToInt(c.anh().ane().lines.Split('^')[17].Substring(4)), Common.ConvertToInt(c.anh().ane().lines.Split('^')[17].Substring(2, 2)), Common.ConvertToInt(c.anh().ane().lines.Split('^')[17].Substring(0, 2))),           //chequeDate
                aqr.aql.GetNullableDate(null),     //dateOfDeposit
                aqr.aql.GetSectionID(aqr._newFVU ? ((c.def == null) ? string.Empty : c.def.TaxName) : c.anh().ane().lines.Split('^')[20], (int)aqr.aql._formType, true, aqr.sections),                     // sectionCode
                c.anh().ane().lines.Split('^')[21] != "" ? Convert.ToDouble(c.anh().ane().lines.Split('^')[21]) : 0,
                c.anh().ane().lines.Split('^')[22] != "" ? Convert.ToDouble(c.anh().ane().lines.Split('^')[22]) : 0,
                c.anh().ane().lines.Split('^')[23] != "" ? Convert.ToDouble(c.anh().ane().lines.Split('^')[23]) : 0,
                c.anh().ane().lines.Split('^')[24] != "" ? Convert.ToDouble(c.anh().ane().lines.Split('^')[24]) : 0,
                0,
                c.anh().ane().lines.Split('^')[25] != "" ? Convert.ToDouble(c.anh().ane().lines.Split('^')[25]) : 0,
                c.anh().ane().lines.Split('^')[26] != "" ? Convert.ToDouble(c.anh().ane().lines.Split('^')[26]) : 0,
                c.anh().ane().lines.Split('^')[27] != "" ? Convert.ToDouble(c.anh().ane().lines.Split('^')[27]) : 0,
                0,
                (Common.ConvertToInt(c.anh().ane().lines.Split('^')[35]) > 0 ? c.anh().ane().lines.Split('^')[35] : ""),             // parentChallanNo
                aqr.aql.GetNullableDate(null),
                "",                     // transferFlag
                "",                     // timestamp
                (c.anh().ane().lines.Split('^')[36] == "" && c.anh().ane().lines.Split('^')[13] != "" ? Common.ConvertToDouble(c.anh().ane().lines.Split('^')[15]) : (c.anh().ane().lines.Split('^')[36] == "Y" ? Common.ConvertToDouble(c.anh().ane().lines.Split('^')[15]) : 0)),
                0,
                0,
                aqr.aql.GetNullableDate(null),
                0,
                0,
                0,
                string.Empty,
                aqr.aql.GetNullableDate(null),
                aqr._newFVU ? Common.ConvertToDouble(c.anh().ane().lines.Split('^')[39]) : 0,
                aqr._newFVU ? Common.ConvertToDouble(c.anh().ane().lines.Split('^')[40]) : 0);
        }

        public ah<int, int, int, int, int, int, int, string, string, string, string, string, double, double, double, double, double, DateTime?, DateTime?, int, double, double, double, double, int, int, int, string, int, int, double, double, double, double, double, int, string, int, int?, int?, int?, bool?, int?, int?, int?, int?, double?, DateTime?, DateTime?, int?, int, int, int?, int, double?, double?, string, DateTime?, string, char, string, int, int, int?, int, char, string, double?, double?, string, string, string, string> GetDeductionStatus(ag<string, DataRow> c, string challans)
        {
            // deductionSerialNo is bumped before use, so the first entry is 1 more than the
            // starting value, while partPaymentID and aqr.count are post-incremented. Every index
            // is a fixed position in c.ded, so a short line throws IndexOutOfRangeException.
            // Fields 37 and 38 are read only for the newer layout with form 24Q, and fields 39 to
            // 42 only for the 5.4 layout with 24Q.
            return new ah<int, int, int, int, int, int, int, string, string, string, string, string, double, double, double, double, double, DateTime?, DateTime?, int, double, double, double, double, int, int, int, string, int, int, double, double, double, double, double, int, string, int, int?, int?, int?, bool?, int?, int?, int?, int?, double?, DateTime?, DateTime?, int?, int, int, int?, int, double?, double?, string, DateTime?, string, char, string, int, int, int?, int, char, string, double?, double?, string, string, string, string>(
                deductionSerialNo = deductionSerialNo + 1,
                aqr.count++,
                (int)aqr.aql._quarter,
                SessionHelper.Current.SelectedBranchID,
                (int)aqr.aql._formType,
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
                c.ded.Split('^')[22].Trim() != "" ? aqr.aql.GetNullableDate(new DateTime(Common.ConvertToInt(c.ded.Split('^')[22].Substring(4)), Common.ConvertToInt(c.ded.Split('^')[22].Substring(2, 2)), Common.ConvertToInt(c.ded.Split('^')[22].Substring(0, 2)))) : null,                                           // bankChallanDate
                c.ded.Split('^')[23].Trim() != "" ? aqr.aql.GetNullableDate(new DateTime(Common.ConvertToInt(c.ded.Split('^')[23].Substring(4)), Common.ConvertToInt(c.ded.Split('^')[23].Substring(2, 2)), Common.ConvertToInt(c.ded.Split('^')[23].Substring(0, 2)))) : null,                                            // chequeDate
                aqr.aql.GetSectionID(aqr._newFVU ? c.ded.Split('^')[33] : challans.Split('^')[20], (int)aqr.aql._formType, false, aqr.sections),      //sectionCode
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
                aqr.aql.GetNullableInt(null),
                aqr.aql.GetNullableInt(null),
                aqr.aql.GetNullableInt(null),
                aqr.aql.GetNullableBool(null),
                aqr.aql.GetNullableInt(null),
                aqr.aql.GetNullableInt(null),
                aqr.aql.GetNullableInt(null),
                aqr.aql.GetNullableInt(null),
                c.ded.Split('^')[20] != "" ? aqr.aql.GetNullableDouble(Convert.ToDouble(c.ded.Split('^')[20])) : null,
                c.ded.Split('^')[28].Trim() != "" ? aqr.aql.GetNullableDate(new DateTime(Common.ConvertToInt(c.ded.Split('^')[28].Substring(4)), Common.ConvertToInt(c.ded.Split('^')[28].Substring(2, 2)), Common.ConvertToInt(c.ded.Split('^')[28].Substring(0, 2)))) : null,
                aqr.aql.GetNullableDate(null),
                aqr.aql.GetNullableInt(null),
                2,
                0,
                aqr.aql.GetNullableInt(null),
                0,
                aqr.aql.GetNullableDouble(null),
                aqr.aql.GetNullableDouble(null),
                string.Empty,
                aqr.aql.GetNullableDate(null),
                aqr._newFVU?c.ded.Split('^')[34].Trim():"",                     //HSSymbol
                (aqr._newFVU && aqr.aql._formType == FormType.F24Q) ? (c.ded.Split('^')[35].Trim().Length>0? Convert.ToChar(c.ded.Split('^')[35].Trim()) : ' '):' ',    //GiftCategory
                (aqr._newFVU && aqr.aql._formType == FormType.F24Q) ? c.ded.Split('^')[37].Trim() : string.Empty,         //EmployerCategory
                (aqr._newFVU && aqr.aql._formType == FormType.F24Q) ? Common.ConvertToInt(c.ded.Split('^')[36].Trim()) : -1,       //CertificateNo
                (aqr._newFVU && aqr.aql._formType == FormType.F24Q) ? Common.ConvertToInt(c.ded.Split('^')[38].Trim()) : -1,     //DeducteePercent
                aqr.aql.GetNullableInt(null),     //CertificateId
                Common.ConvertToInt(c.ded.Split('^')[3]),    //ChallanId
                '0',                    //CertificateRecordStatus
                string.Empty,                     //CertificateRecordStatusDate
                aqr.aql.GetNullableDouble(null),     //CertificateDeductedAmount
                aqr.aql.GetNullableDouble(null),                     //CertificateAllocatedAmount
                (aqr._newFVU5_4 && aqr.aql._formType == FormType.F24Q) ? c.ded.Split('^')[39].Trim() : string.Empty,     //ExemptionNotificationNumber
                (aqr._newFVU5_4 && aqr.aql._formType == FormType.F24Q) ? c.ded.Split('^')[40].Trim() : string.Empty,    //RecipientStatus
                (aqr._newFVU5_4 && aqr.aql._formType == FormType.F24Q) ? c.ded.Split('^')[41].Trim() : string.Empty,     //BookEntry
                (aqr._newFVU5_4 && aqr.aql._formType == FormType.F24Q) ? c.ded.Split('^')[42].Trim() : string.Empty);      //PANofOtherDDOEmployee
        }
    }
}
