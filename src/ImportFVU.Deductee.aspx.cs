/*
 * Turns one caret-delimited deductee line from an imported return file into an anonymous object
 * holding every deductee field. Deductee splits the line on '^' for each field it reads. It turns
 * blank amounts into zero or null and day-month-year digit fields into DateTime values, maps
 * category letters to numeric codes, and fills fields the file does not carry with fixed defaults.
 * Three ref counters are shared with the caller across calls, so lines must be passed in order for
 * the numbering to stay consecutive. The page flags _newFVU and _newFVU5_4 and the form type
 * decide which extra fields are read.
 */
using System;
using System.Data;

using Jalsano.TDS.BusinessObjects;
using Jalsano.Framework;


public partial class ImportExport_ImportFVU : BasePage {

    /// <summary>
    /// Builds one deductee row from a caret-delimited line. The line must have at least 30 fields,
    /// or 43 for Form 27Q rows when _newFVU5_4 is set; a shorter line throws
    /// IndexOutOfRangeException. challans is read only when _newFVU is false.
    /// </summary>
    private object Deductee(string ded, DataRow deds, string challans, ref int rowCounter, ref int deductionSerialNo, ref int partPaymentID)
    {
        // serialNo takes the incremented value, while count takes the value before the increment.
        // For example, a first call with both counters at 0 yields serialNo 1 and count 0, and
        // leaves 1 in each of the caller's variables.
        int serialNo = ++deductionSerialNo;
        int count = rowCounter++;

        Quarter quarter = _quarter;
        int branchID = SessionHelper.Current.SelectedBranchID;
        FormType formType = _formType;
        int deducteeID = deds.Field<int>("DEDUCTEEID");
        int PanJurISDCode = Common.ConvertToInt(ded.Split('^')[4]);
        string deducteeCode = "";
        // This and the next line both read field 9, so the exemption and holder reference numbers
        // always carry the same value.
        string panPANExemptionReferenceNumber = ded.Split('^')[9];

        string panPANHolderReferenceNumber = ded.Split('^')[9];
        string deducteeName = "";
        string remarks = "";
        double totalPaymentAmount = ded.Split('^')[13] != "" ? Convert.ToDouble(ded.Split('^')[13]) : 0;
        double amountOfPayment = ded.Split('^')[14] != "" ? Convert.ToDouble(ded.Split('^')[14]) : 0;
        double tds = ded.Split('^')[15] != "" ? Convert.ToDouble(ded.Split('^')[15]) : 0;
        string tds2 = ded.Split('^')[16] != "" ? ded.Split('^')[16] : "0";
        // Field 16 defaults to the text "0" before conversion, which gives the same 0 as the other
        // amount defaults.
        double excessTDSDeposited = System.Convert.ToDouble(tds2);
        double representativeAssesseeAmountOfPayment = ded.Split('^')[21] != "" ? Convert.ToDouble(ded.Split('^')[21]) : 0;

        // The date is read as two digits of day, two of month, then the year from the fifth
        // character on. Parts outside valid ranges make the DateTime constructor throw. Only an
        // exactly empty field 22 gives null, whereas field 23 below is tested after Trim.
        DateTime? representativeAssesseeBookingDate = ded.Split('^')[22] != "" ? this.GetNullableDate(new DateTime(Common.ConvertToInt(ded.Split('^')[22].Substring(4)), Common.ConvertToInt(ded.Split('^')[22].Substring(2, 2)), Common.ConvertToInt(ded.Split('^')[22].Substring(0, 2)))) : null;

        DateTime? representativeAssesseeDatePaid = ded.Split('^')[23].Trim() != "" ? this.GetNullableDate(new DateTime(Common.ConvertToInt(ded.Split('^')[23].Substring(4)), Common.ConvertToInt(ded.Split('^')[23].Substring(2, 2)), Common.ConvertToInt(ded.Split('^')[23].Substring(0, 2)))) : null;

        // In the new layout the section comes from field 33 of the deductee line. Otherwise it
        // comes from field 20 of the challans line, which is then required.
        var SectionCode = this.GetSectionID(_newFVU ? ded.Split('^')[33] : challans.Split('^')[20], (int)_formType, false, sections);


        // amountPaidCredited and oTPSAmountPaid both read field 25, so they always hold the same
        // value.
        double amountPaidCredited = ded.Split('^')[25] != "" ? Convert.ToDouble(ded.Split('^')[25]) : 0;
        double surchargeAmount = 0;
        double educationCess = 0;
        double oTPSAmountPaid = ded.Split('^')[25] != "" ? Convert.ToDouble(ded.Split('^')[25]) : 0;
        // A blank or unlisted letter gives 0. Note that Z maps to 7 and S to 6, not in letter
        // order.
        int employerCategory = ded.Split('^')[29] == "A" ? 1 :
                                ded.Split('^')[29] == "B" ? 2 :
                                ded.Split('^')[29] == "C" ? 3 :
                                ded.Split('^')[29] == "T" ? 4 :
                                ded.Split('^')[29] == "Y" ? 5 :
                                ded.Split('^')[29] == "Z" ? 7 :
                                ded.Split('^')[29] == "S" ? 6 :
                                ded.Split('^')[29] == "R" ? 8 : 0;
        // Only an exact uppercase "Y" gives 1; a blank, "N" or lowercase "y" gives 0.
        int isUnemployee = ded.Split('^')[27] != "Y" ? 0 : 1;
        int isTDSCeiling = ded.Split('^')[26] != "Y" ? 0 : 1;
        string clientsRemarks = "";
        int rRR = 0;
        int tdsReversalStatus = 1;
        // The totals reread fields 13 to 16, the same fields as the per-row amounts above. So each
        // total equals its row value: total surcharge comes from field 14 and total cess from
        // field 15.
        double amountPaidCreditedTotal = ded.Split('^')[13] != "" ? Convert.ToDouble(ded.Split('^')[13]) : 0;
        double totalSurchargeAmount = ded.Split('^')[14] != "" ? Convert.ToDouble(ded.Split('^')[14]) : 0;
        double totalEducationCess = ded.Split('^')[15] != "" ? Convert.ToDouble(ded.Split('^')[15]) : 0;
        string totalTDS2 = ded.Split('^')[16] != "" ? ded.Split('^')[16] : "0";
        double totalTDSDeposited = Convert.ToDouble(totalTDS2);

        // The part-payment id is taken before the increment, so successive calls get 0, 1, 2 when
        // the caller starts at 0.
        int split_status_fvu7 = partPaymentID++;
        // advanceTds reads field 21, the same field as the representative assessee amount.
        double advanceTds = ded.Split('^')[21] != "" ? Convert.ToDouble(ded.Split('^')[21]) : 0;

        string lowerDeducteeCode = "";
        int lowerDeducteeRateIndicator = 2;
        bool? accNoUnavailable = this.GetNullableBool(null);
        int? highTaxRateIndicator = this.GetNullableInt(null);
        int? wrongPANIndicator = this.GetNullableInt(null);
        int? nilFlagIndicator = this.GetNullableInt(null);
        int? surChargeByPassIndicator = this.GetNullableInt(null);
        int? edCessApplyIndicator = this.GetNullableInt(null);
        int? deducteeTypeIndicator = this.GetNullableInt(null);
        int? isEmployerLiableIndicator = this.GetNullableInt(null);
        // Unlike the amounts, a blank standard rate gives null rather than 0.
        double? deducteeStdRate = ded.Split('^')[20] != "" ? this.GetNullableDouble(Convert.ToDouble(ded.Split('^')[20])) : this.GetNullableDouble(null);
        // Uses the same day-month-year layout as the representative assessee dates, and is tested
        // after Trim.
        DateTime? deducteeDateDeducted = ded.Split('^')[28].Trim() != "" ? this.GetNullableDate(new DateTime(Common.ConvertToInt(ded.Split('^')[28].Substring(4)), Common.ConvertToInt(ded.Split('^')[28].Substring(2, 2)), Common.ConvertToInt(ded.Split('^')[28].Substring(0, 2)))) : null;
        DateTime? certificateNosDateWithdrawal = this.GetNullableDate(null);
        int? limitUtilisedForSection194UIndicator = this.GetNullableInt(null);
        int isPanApplicable = 2;
        int isStructureUsedIndicator = 0;
        int? reasonforNoPanAdvanceTdsId = this.GetNullableInt(null);
        int dummyIndicator = 0;
        double? totalWorkValue = this.GetNullableDouble(null);
        double? totalPaymentMade = this.GetNullableDouble(null);
        string remarksForDeductee = string.Empty;
        DateTime? representativeAssesseeBillDate = this.GetNullableDate(null);
        // Read for every form type in the new layout, so such lines need at least 35 fields.
        string samePanIndicator = _newFVU ? ded.Split('^')[34].Trim() : "";
        // Convert.ToChar(string) throws FormatException unless the trimmed field 35 is exactly one
        // character. An empty field falls back to a space.
        char monetaryAmountFlag = _newFVU && _formType == FormType.Form27Q && ded.Split('^')[35].Trim().Length > 0 ? Convert.ToChar(ded.Split('^')[35].Trim()) : ' ';
        // The purchase order number sits in field 37, between the start period in field 36 and the
        // end period in field 38.
        string poNo = _newFVU && _formType == FormType.Form27Q ? ded.Split('^')[37].Trim() : string.Empty;
        // -1 marks a start or end period that does not apply outside the new Form 27Q
        // layout.
        int startDate = _newFVU && _formType == FormType.Form27Q ? Common.ConvertToInt(ded.Split('^')[36].Trim()) : -1;
        int endDate = _newFVU && _formType == FormType.Form27Q ? Common.ConvertToInt(ded.Split('^')[38].Trim()) : -1;
        int? isTdsNetoffApplicable = this.GetNullableInt(null);
        // Field 3 is converted through Common.ConvertToInt, like the jurisdiction code.
        int rate15g15H = Common.ConvertToInt(ded.Split('^')[3]);
        char relevantProvisionForNonDedcutionIndicator = '0';
        string natureOfRemittance = string.Empty;
        double? totalValueOfWhatsoever = this.GetNullableDouble(null);
        double? amountOfTaxWhatsoever = this.GetNullableDouble(null);
        // Fields 39 to 42 exist only in the 5.4 layout for Form 27Q returns; otherwise they
        // are left empty.
        string fveBsrCode = _newFVU5_4 && _formType == FormType.Form27Q ? ded.Split('^')[39].Trim() : string.Empty;
        string acknowledgementNoOfFVEForm15CA = _newFVU5_4 && _formType == FormType.Form27Q ? ded.Split('^')[40].Trim() : string.Empty;
        string nameOfEndUser = _newFVU5_4 && _formType == FormType.Form27Q ? ded.Split('^')[41].Trim() : string.Empty;
        string placeOfEndUsage = _newFVU5_4 && _formType == FormType.Form27Q ? ded.Split('^')[42].Trim() : string.Empty;

        // The result is an anonymous type returned as object, so callers can reach its members
        // only through reflection or dynamic. Property names come from the local variable names,
        // so renaming a local renames the property. Quarter and FormType are cast to their integer
        // values.
        return new { serialNo, count, Quarter = (int)quarter, branchID, FormType = (int)formType, deducteeID, PanJurISDCode, deducteeCode,
                            panPANExemptionReferenceNumber, panPANHolderReferenceNumber, deducteeName, remarks,
                            totalPaymentAmount, amountOfPayment, tds, excessTDSDeposited, representativeAssesseeAmountOfPayment,
                            representativeAssesseeBookingDate, representativeAssesseeDatePaid, SectionCode, amountPaidCredited,
                            surchargeAmount, educationCess, oTPSAmountPaid, employerCategory, isUnemployee,
                            isTDSCeiling, clientsRemarks, rRR, tdsReversalStatus, amountPaidCreditedTotal,
                            totalSurchargeAmount, totalEducationCess, totalTDSDeposited, split_status_fvu7,
                            advanceTds, lowerDeducteeCode, lowerDeducteeRateIndicator, accNoUnavailable,
                            highTaxRateIndicator, wrongPANIndicator, nilFlagIndicator, surChargeByPassIndicator,
                            edCessApplyIndicator, deducteeTypeIndicator, isEmployerLiableIndicator, deducteeStdRate,
                            deducteeDateDeducted, certificateNosDateWithdrawal, limitUtilisedForSection194UIndicator,
                            isPanApplicable, isStructureUsedIndicator, reasonforNoPanAdvanceTdsId, dummyIndicator,
                            totalWorkValue, totalPaymentMade, remarksForDeductee, representativeAssesseeBillDate,
                            samePanIndicator, monetaryAmountFlag, poNo, startDate, endDate, isTdsNetoffApplicable,
                            rate15g15H, relevantProvisionForNonDedcutionIndicator, natureOfRemittance,
                            totalValueOfWhatsoever, amountOfTaxWhatsoever, fveBsrCode, acknowledgementNoOfFVEForm15CA,
                            nameOfEndUser, placeOfEndUsage };
    }


}
