/*
 * Immutable generic value holders that compare and hash by content instead of by reference. Each
 * subclass copies its constructor arguments into get-only properties and hands them back through
 * Slots in one fixed order. The base class walks that array in Equals and GetHashCode, so no
 * subclass carries its own comparison code. Nothing is assignable after construction, so an
 * instance's hash code does not change while it serves as a dictionary key or set member. Two
 * subclasses keep their first value in a private field reached through a method instead of a
 * public property, yet still compare it.
 */
using System.Collections.Generic;

/// <summary>
/// The small row and pair types of the import. A row's public properties become the columns of its
/// DataTable, and so of its database table; two rows are equal when every slot is equal.
/// </summary>
public abstract class AnonymousType
{
    /// <summary>
    /// Each subclass returns a new array of its values in a fixed order. Equals pairs two such
    /// arrays position by position, and GetHashCode folds one in that order. A property left out of
    /// this array takes no part in equality or hashing, so adding a property to a subclass means
    /// adding it to that subclass's Slots too.
    /// </summary>
    protected abstract object[] Slots();

    /// <summary>
    /// Two instances are equal only when they have the same runtime type and pairwise equal slots.
    /// Equal instances always get equal hash codes, because GetHashCode folds the same slot values
    /// in the same order.
    /// </summary>
    public override bool Equals(object obj)
    {
        AnonymousType other = obj as AnonymousType;
        // GetType compares the closed generic type. StoredDeductee<string, string, int, string,
        // int> therefore never equals StoredDeductee<string, string, string, string, int>, nor a
        // LineDeductee holding the same values. Passing this check means both instances use the
        // same Slots method, so both arrays have the same length, which the loop below relies on
        // when it indexes theirs with mine's bound.
        if (other == null || other.GetType() != GetType())
        {
            return false;
        }
        // Both arrays are built fresh for this call.
        object[] mine = Slots();
        object[] theirs = other.Slots();
        for (int i = 0; i < mine.Length; i++)
        {
            // The static object.Equals treats two nulls as equal and a single null as unequal;
            // otherwise it calls the first value's Equals. A nested AnonymousType slot is
            // therefore compared by content, and boxed numbers are compared by value.
            if (!Equals(mine[i], theirs[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Folds the slots as hash = hash * 31 + slotHash, starting from 17. For two slots hashing to 5
    /// and then null: 17 * 31 + 5 = 532, then 532 * 31 + 0 = 16492. Swapping the two slots
    /// generally gives a different result, so slot order matters.
    /// </summary>
    public override int GetHashCode()
    {
        int hash = 17;
        foreach (object slot in Slots())
        {
            // unchecked lets the product wrap around on overflow instead of throwing when the
            // project builds with overflow checking. A null slot adds 0, the same as a value whose
            // hash is 0; Equals still tells the two apart.
            hash = unchecked(hash * 31 + (slot == null ? 0 : slot.GetHashCode()));
        }
        return hash;
    }
}

/// <summary>
/// A deductee read back from the database with its ID.
/// </summary>
public sealed class StoredDeductee<T1, T2, T3, T4, T5> : AnonymousType
{
    /// <summary>
    /// Slots lists the five values in the order these parameters take them, and equality covers all
    /// five, DeducteeID included.
    /// </summary>
    public StoredDeductee(T1 DeducteeName, T2 PAN, T3 DeducteeCode, T4 PANReference, T5 DeducteeID)
    {
        this.DeducteeName = DeducteeName;
        this.PAN = PAN;
        this.DeducteeCode = DeducteeCode;
        this.PANReference = PANReference;
        this.DeducteeID = DeducteeID;
    }

    public T1 DeducteeName { get; }

    public T2 PAN { get; }

    public T3 DeducteeCode { get; }

    public T4 PANReference { get; }

    public T5 DeducteeID { get; }

    protected override object[] Slots()
    {
        // DeducteeID is a slot. Two stored deductees with the same name, PAN, code and reference
        // but different IDs are therefore unequal, and both survive a Distinct.
        return new object[] { DeducteeName, PAN, DeducteeCode, PANReference, DeducteeID };
    }
}

/// <summary>
/// A deductee as a deduction line names it.
/// </summary>
public sealed class LineDeductee<T1, T2, T3, T4> : AnonymousType
{
    /// <summary>
    /// Holds the same first four kinds of value as StoredDeductee, but under the property names
    /// DEDUCTEECODE and PANRReference, and with no ID. The runtime types differ, so a line deductee
    /// never equals a stored one whatever its values.
    /// </summary>
    public LineDeductee(T1 DeducteeName, T2 PAN, T3 DEDUCTEECODE, T4 PANRReference)
    {
        this.DeducteeName = DeducteeName;
        this.PAN = PAN;
        this.DEDUCTEECODE = DEDUCTEECODE;
        this.PANRReference = PANRReference;
    }

    public T1 DeducteeName { get; }

    public T2 PAN { get; }

    public T3 DEDUCTEECODE { get; }

    public T4 PANRReference { get; }

    protected override object[] Slots()
    {
        // With no ID among the slots, lines naming the same name, PAN, code and reference are
        // equal and hash alike, so a Distinct or HashSet keeps only one of them.
        return new object[] { DeducteeName, PAN, DEDUCTEECODE, PANRReference };
    }
}

/// <summary>
/// A deduction line's deductee joined to the deductee found missing.
/// </summary>
public sealed class DeducteeMatch<T1, T2> : AnonymousType
{
    /// <summary>
    /// row and c compare through their own Equals. They compare by content when they are
    /// AnonymousType instances; otherwise they follow whatever equality their own types define.
    /// </summary>
    public DeducteeMatch(T1 row, T2 c)
    {
        this.row = row;
        this.c = c;
    }

    public T1 row { get; }

    public T2 c { get; }

    protected override object[] Slots()
    {
        return new object[] { row, c };
    }
}

/// <summary>
/// A NONEMPLOYEE row.
/// </summary>
public sealed class NonEmployeeRow<T1, T2, T3, T4, T5, T6, T7> : AnonymousType
{
    /// <summary>
    /// All seven values are slots, SerialNo included, so two rows differing only in SerialNo are
    /// distinct.
    /// </summary>
    public NonEmployeeRow(T1 SerialNo, T2 DeductorID, T3 DeducteeID, T4 EmployeeCode, T5 FormID, T6 QuarterID, T7 BatchNo)
    {
        this.SerialNo = SerialNo;
        this.DeductorID = DeductorID;
        this.DeducteeID = DeducteeID;
        this.EmployeeCode = EmployeeCode;
        this.FormID = FormID;
        this.QuarterID = QuarterID;
        this.BatchNo = BatchNo;
    }

    public T1 SerialNo { get; }

    public T2 DeductorID { get; }

    public T3 DeducteeID { get; }

    public T4 EmployeeCode { get; }

    public T5 FormID { get; }

    public T6 QuarterID { get; }

    public T7 BatchNo { get; }

    protected override object[] Slots()
    {
        // The order matches the constructor: SerialNo, DeductorID, DeducteeID, EmployeeCode,
        // FormID, QuarterID, BatchNo.
        return new object[] { SerialNo, DeductorID, DeducteeID, EmployeeCode, FormID, QuarterID, BatchNo };
    }
}

/// <summary>
/// An EMPLOYEE row.
/// </summary>
public sealed class EmployeeRow<T1, T2, T3, T4, T5, T6, T7, T8> : AnonymousType
{
    /// <summary>
    /// Eight slots, in constructor order. When T6 admits null, a null DOL equals only another null
    /// DOL, through object.Equals.
    /// </summary>
    public EmployeeRow(T1 SerialNo, T2 DeductorID, T3 DeducteeID, T4 EmployeeCode, T5 DOJ, T6 DOL, T7 GENDER, T8 ISRESIDENT)
    {
        this.SerialNo = SerialNo;
        this.DeductorID = DeductorID;
        this.DeducteeID = DeducteeID;
        this.EmployeeCode = EmployeeCode;
        this.DOJ = DOJ;
        this.DOL = DOL;
        this.GENDER = GENDER;
        this.ISRESIDENT = ISRESIDENT;
    }

    public T1 SerialNo { get; }

    public T2 DeductorID { get; }

    public T3 DeducteeID { get; }

    public T4 EmployeeCode { get; }

    public T5 DOJ { get; }

    public T6 DOL { get; }

    public T7 GENDER { get; }

    public T8 ISRESIDENT { get; }

    protected override object[] Slots()
    {
        return new object[] { SerialNo, DeductorID, DeducteeID, EmployeeCode, DOJ, DOL, GENDER, ISRESIDENT };
    }
}

/// <summary>
/// A bank code with its bank's ID.
/// </summary>
public sealed class BankByCode<T1, T2> : AnonymousType
{
    /// <summary>
    /// BANKID comes before BANKCODE both here and in Slots. Two entries with the same code but
    /// different IDs are unequal.
    /// </summary>
    public BankByCode(T1 BANKID, T2 BANKCODE)
    {
        this.BANKID = BANKID;
        this.BANKCODE = BANKCODE;
    }

    public T1 BANKID { get; }

    public T2 BANKCODE { get; }

    protected override object[] Slots()
    {
        return new object[] { BANKID, BANKCODE };
    }
}

/// <summary>
/// A deduction line's challan record number with its section.
/// </summary>
public sealed class DeducteeSection<T1, T2> : AnonymousType
{
    /// <summary>
    /// DeducteeSection and ChallanSection carry an eReturnID and a TaxName in opposite orders.
    /// Their runtime types differ, so a DeducteeSection never equals a ChallanSection even with
    /// identical values. Their slot orders also differ, so their hashes generally differ too.
    /// </summary>
    public DeducteeSection(T1 eReturnID, T2 TaxName)
    {
        this.eReturnID = eReturnID;
        this.TaxName = TaxName;
    }

    public T1 eReturnID { get; }

    public T2 TaxName { get; }

    protected override object[] Slots()
    {
        return new object[] { eReturnID, TaxName };
    }
}

/// <summary>
/// The section chosen for a challan record number.
/// </summary>
public sealed class ChallanSection<T1, T2> : AnonymousType
{
    /// <summary>
    /// Slots follows this constructor's order, TaxName first, which is the reverse of
    /// DeducteeSection.
    /// </summary>
    public ChallanSection(T1 TaxName, T2 eReturnID)
    {
        this.TaxName = TaxName;
        this.eReturnID = eReturnID;
    }

    public T1 TaxName { get; }

    public T2 eReturnID { get; }

    protected override object[] Slots()
    {
        return new object[] { TaxName, eReturnID };
    }
}

/// <summary>
/// A challan line with the banks of its BSR code.
/// </summary>
public sealed class ChallanLineBanks<T1, T2> : AnonymousType
{
    /// <summary>
    /// Pairs a challan line with its bank group, and both take part in equality. The group's own
    /// Equals decides whether two pairs match, so if T2 lacks value equality, two separately built
    /// groups with the same members are unequal.
    /// </summary>
    public ChallanLineBanks(T1 lines, T2 bankGroup)
    {
        this.lines = lines;
        this.bankGroup = bankGroup;
    }

    public T1 lines { get; }

    public T2 bankGroup { get; }

    protected override object[] Slots()
    {
        return new object[] { lines, bankGroup };
    }
}

/// <summary>
/// A CHALLANDETAIL row.
/// </summary>
public sealed class ChallanRow<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26, T27, T28, T29, T30, T31, T32, T33, T34, T35, T36, T37, T38, T39, T40, T41, T42, T43, T44> : AnonymousType
{
    /// <summary>
    /// Forty-four constructor values, each stored in the property of the same name and listed in
    /// Slots in the same order. Equality needs all 44 to match, so two rows that differ only in
    /// timestamp are unequal.
    /// </summary>
    public ChallanRow(T1 challanSerialNo, T2 branchID, T3 count, T4 quarter, T5 formType, T6 challanNo, T7 dspNo, T8 counterNo, T9 isMinor, T10 modeOfPayment, T11 chequeNo, T12 chequeBankBSR, T13 transferVoucherNo, T14 lastTransferVoucherNo, T15 bankID, T16 chequeBankID, T17 bankChallanDate, T18 chequeDate, T19 dateOfDeposit, T20 sectionCode, T21 incomeTax, T22 surcharge, T23 educationCess, T24 interest, T25 zeroAmount, T26 others, T27 CHALLANTOTAL, T28 lastChallanTotal, T29 zeroValue1, T30 parentChallanNo, T31 nullDate1, T32 transferFlag, T33 timestamp, T34 bookEntryAmount, T35 zeroValue2, T36 zeroValue3, T37 nullDate2, T38 zeroValue4, T39 zeroValue5, T40 zeroValue6, T41 emptyText, T42 nullDate3, T43 field39Amount, T44 field40Amount)
    {
        this.challanSerialNo = challanSerialNo;
        this.branchID = branchID;
        this.count = count;
        this.quarter = quarter;
        this.formType = formType;
        this.challanNo = challanNo;
        this.dspNo = dspNo;
        this.counterNo = counterNo;
        this.isMinor = isMinor;
        this.modeOfPayment = modeOfPayment;
        this.chequeNo = chequeNo;
        this.chequeBankBSR = chequeBankBSR;
        this.transferVoucherNo = transferVoucherNo;
        this.lastTransferVoucherNo = lastTransferVoucherNo;
        this.bankID = bankID;
        this.chequeBankID = chequeBankID;
        this.bankChallanDate = bankChallanDate;
        this.chequeDate = chequeDate;
        this.dateOfDeposit = dateOfDeposit;
        this.sectionCode = sectionCode;
        this.incomeTax = incomeTax;
        this.surcharge = surcharge;
        this.educationCess = educationCess;
        this.interest = interest;
        this.zeroAmount = zeroAmount;
        this.others = others;
        this.CHALLANTOTAL = CHALLANTOTAL;
        this.lastChallanTotal = lastChallanTotal;
        this.zeroValue1 = zeroValue1;
        this.parentChallanNo = parentChallanNo;
        this.nullDate1 = nullDate1;
        this.transferFlag = transferFlag;
        this.timestamp = timestamp;
        this.bookEntryAmount = bookEntryAmount;
        this.zeroValue2 = zeroValue2;
        this.zeroValue3 = zeroValue3;
        this.nullDate2 = nullDate2;
        this.zeroValue4 = zeroValue4;
        this.zeroValue5 = zeroValue5;
        this.zeroValue6 = zeroValue6;
        this.emptyText = emptyText;
        this.nullDate3 = nullDate3;
        this.field39Amount = field39Amount;
        this.field40Amount = field40Amount;
    }

    public T1 challanSerialNo { get; }

    public T2 branchID { get; }

    public T3 count { get; }

    public T4 quarter { get; }

    public T5 formType { get; }

    public T6 challanNo { get; }

    public T7 dspNo { get; }

    public T8 counterNo { get; }

    public T9 isMinor { get; }

    public T10 modeOfPayment { get; }

    public T11 chequeNo { get; }

    public T12 chequeBankBSR { get; }

    public T13 transferVoucherNo { get; }

    public T14 lastTransferVoucherNo { get; }

    public T15 bankID { get; }

    public T16 chequeBankID { get; }

    public T17 bankChallanDate { get; }

    public T18 chequeDate { get; }

    public T19 dateOfDeposit { get; }

    public T20 sectionCode { get; }

    public T21 incomeTax { get; }

    public T22 surcharge { get; }

    public T23 educationCess { get; }

    public T24 interest { get; }

    public T25 zeroAmount { get; }

    public T26 others { get; }

    public T27 CHALLANTOTAL { get; }

    public T28 lastChallanTotal { get; }

    public T29 zeroValue1 { get; }

    public T30 parentChallanNo { get; }

    public T31 nullDate1 { get; }

    public T32 transferFlag { get; }

    public T33 timestamp { get; }

    public T34 bookEntryAmount { get; }

    public T35 zeroValue2 { get; }

    public T36 zeroValue3 { get; }

    public T37 nullDate2 { get; }

    public T38 zeroValue4 { get; }

    public T39 zeroValue5 { get; }

    public T40 zeroValue6 { get; }

    public T41 emptyText { get; }

    public T42 nullDate3 { get; }

    public T43 field39Amount { get; }

    public T44 field40Amount { get; }

    protected override object[] Slots()
    {
        // The array is rebuilt on every Equals or GetHashCode call. Comparing two ChallanRow
        // instances therefore allocates two 44-element arrays and boxes each value-type entry.
        return new object[] { challanSerialNo, branchID, count, quarter, formType, challanNo, dspNo, counterNo, isMinor, modeOfPayment, chequeNo, chequeBankBSR, transferVoucherNo, lastTransferVoucherNo, bankID, chequeBankID, bankChallanDate, chequeDate, dateOfDeposit, sectionCode, incomeTax, surcharge, educationCess, interest, zeroAmount, others, CHALLANTOTAL, lastChallanTotal, zeroValue1, parentChallanNo, nullDate1, transferFlag, timestamp, bookEntryAmount, zeroValue2, zeroValue3, nullDate2, zeroValue4, zeroValue5, zeroValue6, emptyText, nullDate3, field39Amount, field40Amount };
    }
}

/// <summary>
/// A deduction line with its deductee's row.
/// </summary>
public sealed class DeductionLine<T1, T2> : AnonymousType
{
    /// <summary>
    /// Pairs a deduction line, ded, with its deductee's row, deds. Both are slots, so both must
    /// match for two pairs to be equal.
    /// </summary>
    public DeductionLine(T1 ded, T2 deds)
    {
        this.ded = ded;
        this.deds = deds;
    }

    public T1 ded { get; }

    public T2 deds { get; }

    protected override object[] Slots()
    {
        return new object[] { ded, deds };
    }
}

/// <summary>
/// A DEDUCTIONDETAIL row.
/// </summary>
public sealed class DeductionRow<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26, T27, T28, T29, T30, T31, T32, T33, T34, T35, T36, T37, T38, T39, T40, T41, T42, T43, T44, T45, T46, T47, T48, T49, T50, T51, T52, T53, T54, T55, T56, T57, T58, T59, T60, T61, T62, T63, T64, T65, T66, T67, T68, T69, T70, T71, T72, T73> : AnonymousType
{
    /// <summary>
    /// Seventy-three values, stored in the same-named properties in constructor order. Quarter,
    /// FormType, PanJurISDCode and SectionCode begin with capitals while their neighbours begin in
    /// lower case. C# names are case-sensitive, so code reading these properties must match each
    /// spelling exactly.
    /// </summary>
    public DeductionRow(T1 serialNo, T2 count, T3 Quarter, T4 branchID, T5 FormType, T6 deducteeID, T7 PanJurISDCode, T8 deducteeCode, T9 panPANExemptionReferenceNumber, T10 panPANHolderReferenceNumber, T11 deducteeName, T12 remarks, T13 totalPaymentAmount, T14 amountOfPayment, T15 tds, T16 excessTDSDeposited, T17 representativeAssesseeAmountOfPayment, T18 representativeAssesseeBookingDate, T19 representativeAssesseeDatePaid, T20 SectionCode, T21 amountPaidCredited, T22 surchargeAmount, T23 educationCess, T24 oTPSAmountPaid, T25 employerCategory, T26 isUnemployee, T27 isTDSCeiling, T28 clientsRemarks, T29 rRR, T30 tdsReversalStatus, T31 amountPaidCreditedTotal, T32 totalSurchargeAmount, T33 totalEducationCess, T34 totalTDSDeposited, T35 split_status_fvu7, T36 advanceTds, T37 lowerDeducteeCode, T38 lowerDeducteeRateIndicator, T39 accNoUnavailable, T40 highTaxRateIndicator, T41 wrongPANIndicator, T42 nilFlagIndicator, T43 surChargeByPassIndicator, T44 edCessApplyIndicator, T45 deducteeTypeIndicator, T46 isEmployerLiableIndicator, T47 deducteeStdRate, T48 deducteeDateDeducted, T49 certificateNosDateWithdrawal, T50 limitUtilisedForSection194UIndicator, T51 isPanApplicable, T52 isStructureUsedIndicator, T53 reasonforNoPanAdvanceTdsId, T54 dummyIndicator, T55 totalWorkValue, T56 totalPaymentMade, T57 remarksForDeductee, T58 representativeAssesseeBillDate, T59 samePanIndicator, T60 monetaryAmountFlag, T61 poNo, T62 startDate, T63 endDate, T64 isTdsNetoffApplicable, T65 rate15g15H, T66 relevantProvisionForNonDedcutionIndicator, T67 natureOfRemittance, T68 totalValueOfWhatsoever, T69 amountOfTaxWhatsoever, T70 fveBsrCode, T71 acknowledgementNoOfFVEForm15CA, T72 nameOfEndUser, T73 placeOfEndUsage)
    {
        this.serialNo = serialNo;
        this.count = count;
        this.Quarter = Quarter;
        this.branchID = branchID;
        this.FormType = FormType;
        this.deducteeID = deducteeID;
        this.PanJurISDCode = PanJurISDCode;
        this.deducteeCode = deducteeCode;
        this.panPANExemptionReferenceNumber = panPANExemptionReferenceNumber;
        this.panPANHolderReferenceNumber = panPANHolderReferenceNumber;
        this.deducteeName = deducteeName;
        this.remarks = remarks;
        this.totalPaymentAmount = totalPaymentAmount;
        this.amountOfPayment = amountOfPayment;
        this.tds = tds;
        this.excessTDSDeposited = excessTDSDeposited;
        this.representativeAssesseeAmountOfPayment = representativeAssesseeAmountOfPayment;
        this.representativeAssesseeBookingDate = representativeAssesseeBookingDate;
        this.representativeAssesseeDatePaid = representativeAssesseeDatePaid;
        this.SectionCode = SectionCode;
        this.amountPaidCredited = amountPaidCredited;
        this.surchargeAmount = surchargeAmount;
        this.educationCess = educationCess;
        this.oTPSAmountPaid = oTPSAmountPaid;
        this.employerCategory = employerCategory;
        this.isUnemployee = isUnemployee;
        this.isTDSCeiling = isTDSCeiling;
        this.clientsRemarks = clientsRemarks;
        this.rRR = rRR;
        this.tdsReversalStatus = tdsReversalStatus;
        this.amountPaidCreditedTotal = amountPaidCreditedTotal;
        this.totalSurchargeAmount = totalSurchargeAmount;
        this.totalEducationCess = totalEducationCess;
        this.totalTDSDeposited = totalTDSDeposited;
        this.split_status_fvu7 = split_status_fvu7;
        this.advanceTds = advanceTds;
        this.lowerDeducteeCode = lowerDeducteeCode;
        this.lowerDeducteeRateIndicator = lowerDeducteeRateIndicator;
        this.accNoUnavailable = accNoUnavailable;
        this.highTaxRateIndicator = highTaxRateIndicator;
        this.wrongPANIndicator = wrongPANIndicator;
        this.nilFlagIndicator = nilFlagIndicator;
        this.surChargeByPassIndicator = surChargeByPassIndicator;
        this.edCessApplyIndicator = edCessApplyIndicator;
        this.deducteeTypeIndicator = deducteeTypeIndicator;
        this.isEmployerLiableIndicator = isEmployerLiableIndicator;
        this.deducteeStdRate = deducteeStdRate;
        this.deducteeDateDeducted = deducteeDateDeducted;
        this.certificateNosDateWithdrawal = certificateNosDateWithdrawal;
        this.limitUtilisedForSection194UIndicator = limitUtilisedForSection194UIndicator;
        this.isPanApplicable = isPanApplicable;
        this.isStructureUsedIndicator = isStructureUsedIndicator;
        this.reasonforNoPanAdvanceTdsId = reasonforNoPanAdvanceTdsId;
        this.dummyIndicator = dummyIndicator;
        this.totalWorkValue = totalWorkValue;
        this.totalPaymentMade = totalPaymentMade;
        this.remarksForDeductee = remarksForDeductee;
        this.representativeAssesseeBillDate = representativeAssesseeBillDate;
        this.samePanIndicator = samePanIndicator;
        this.monetaryAmountFlag = monetaryAmountFlag;
        this.poNo = poNo;
        this.startDate = startDate;
        this.endDate = endDate;
        this.isTdsNetoffApplicable = isTdsNetoffApplicable;
        this.rate15g15H = rate15g15H;
        this.relevantProvisionForNonDedcutionIndicator = relevantProvisionForNonDedcutionIndicator;
        this.natureOfRemittance = natureOfRemittance;
        this.totalValueOfWhatsoever = totalValueOfWhatsoever;
        this.amountOfTaxWhatsoever = amountOfTaxWhatsoever;
        this.fveBsrCode = fveBsrCode;
        this.acknowledgementNoOfFVEForm15CA = acknowledgementNoOfFVEForm15CA;
        this.nameOfEndUser = nameOfEndUser;
        this.placeOfEndUsage = placeOfEndUsage;
    }

    public T1 serialNo { get; }

    public T2 count { get; }

    public T3 Quarter { get; }

    public T4 branchID { get; }

    public T5 FormType { get; }

    public T6 deducteeID { get; }

    public T7 PanJurISDCode { get; }

    public T8 deducteeCode { get; }

    public T9 panPANExemptionReferenceNumber { get; }

    public T10 panPANHolderReferenceNumber { get; }

    public T11 deducteeName { get; }

    public T12 remarks { get; }

    public T13 totalPaymentAmount { get; }

    public T14 amountOfPayment { get; }

    public T15 tds { get; }

    public T16 excessTDSDeposited { get; }

    public T17 representativeAssesseeAmountOfPayment { get; }

    public T18 representativeAssesseeBookingDate { get; }

    public T19 representativeAssesseeDatePaid { get; }

    public T20 SectionCode { get; }

    public T21 amountPaidCredited { get; }

    public T22 surchargeAmount { get; }

    public T23 educationCess { get; }

    public T24 oTPSAmountPaid { get; }

    public T25 employerCategory { get; }

    public T26 isUnemployee { get; }

    public T27 isTDSCeiling { get; }

    public T28 clientsRemarks { get; }

    public T29 rRR { get; }

    public T30 tdsReversalStatus { get; }

    public T31 amountPaidCreditedTotal { get; }

    public T32 totalSurchargeAmount { get; }

    public T33 totalEducationCess { get; }

    public T34 totalTDSDeposited { get; }

    public T35 split_status_fvu7 { get; }

    public T36 advanceTds { get; }

    public T37 lowerDeducteeCode { get; }

    public T38 lowerDeducteeRateIndicator { get; }

    public T39 accNoUnavailable { get; }

    public T40 highTaxRateIndicator { get; }

    public T41 wrongPANIndicator { get; }

    public T42 nilFlagIndicator { get; }

    public T43 surChargeByPassIndicator { get; }

    public T44 edCessApplyIndicator { get; }

    public T45 deducteeTypeIndicator { get; }

    public T46 isEmployerLiableIndicator { get; }

    public T47 deducteeStdRate { get; }

    public T48 deducteeDateDeducted { get; }

    public T49 certificateNosDateWithdrawal { get; }

    public T50 limitUtilisedForSection194UIndicator { get; }

    public T51 isPanApplicable { get; }

    public T52 isStructureUsedIndicator { get; }

    public T53 reasonforNoPanAdvanceTdsId { get; }

    public T54 dummyIndicator { get; }

    public T55 totalWorkValue { get; }

    public T56 totalPaymentMade { get; }

    public T57 remarksForDeductee { get; }

    public T58 representativeAssesseeBillDate { get; }

    public T59 samePanIndicator { get; }

    public T60 monetaryAmountFlag { get; }

    public T61 poNo { get; }

    public T62 startDate { get; }

    public T63 endDate { get; }

    public T64 isTdsNetoffApplicable { get; }

    public T65 rate15g15H { get; }

    public T66 relevantProvisionForNonDedcutionIndicator { get; }

    public T67 natureOfRemittance { get; }

    public T68 totalValueOfWhatsoever { get; }

    public T69 amountOfTaxWhatsoever { get; }

    public T70 fveBsrCode { get; }

    public T71 acknowledgementNoOfFVEForm15CA { get; }

    public T72 nameOfEndUser { get; }

    public T73 placeOfEndUsage { get; }

    protected override object[] Slots()
    {
        // GetHashCode walks all 73 entries, boxing each value-type one. Equals may walk all of
        // them again for each candidate in the same hash bucket, so hashing sets of these rows
        // costs two full arrays per comparison.
        return new object[] { serialNo, count, Quarter, branchID, FormType, deducteeID, PanJurISDCode, deducteeCode, panPANExemptionReferenceNumber, panPANHolderReferenceNumber, deducteeName, remarks, totalPaymentAmount, amountOfPayment, tds, excessTDSDeposited, representativeAssesseeAmountOfPayment, representativeAssesseeBookingDate, representativeAssesseeDatePaid, SectionCode, amountPaidCredited, surchargeAmount, educationCess, oTPSAmountPaid, employerCategory, isUnemployee, isTDSCeiling, clientsRemarks, rRR, tdsReversalStatus, amountPaidCreditedTotal, totalSurchargeAmount, totalEducationCess, totalTDSDeposited, split_status_fvu7, advanceTds, lowerDeducteeCode, lowerDeducteeRateIndicator, accNoUnavailable, highTaxRateIndicator, wrongPANIndicator, nilFlagIndicator, surChargeByPassIndicator, edCessApplyIndicator, deducteeTypeIndicator, isEmployerLiableIndicator, deducteeStdRate, deducteeDateDeducted, certificateNosDateWithdrawal, limitUtilisedForSection194UIndicator, isPanApplicable, isStructureUsedIndicator, reasonforNoPanAdvanceTdsId, dummyIndicator, totalWorkValue, totalPaymentMade, remarksForDeductee, representativeAssesseeBillDate, samePanIndicator, monetaryAmountFlag, poNo, startDate, endDate, isTdsNetoffApplicable, rate15g15H, relevantProvisionForNonDedcutionIndicator, natureOfRemittance, totalValueOfWhatsoever, amountOfTaxWhatsoever, fveBsrCode, acknowledgementNoOfFVEForm15CA, nameOfEndUser, placeOfEndUsage };
    }
}

/// <summary>
/// A salary line with its salary detail's row.
/// </summary>
public sealed class SalaryLine<T1, T2> : AnonymousType
{
    /// <summary>
    /// Pairs a salary line, row, with its salary detail's row. Whether two pairs match depends on
    /// both values' own Equals.
    /// </summary>
    public SalaryLine(T1 row, T2 salaryDetail)
    {
        this.row = row;
        this.salaryDetail = salaryDetail;
    }

    public T1 row { get; }

    public T2 salaryDetail { get; }

    protected override object[] Slots()
    {
        return new object[] { row, salaryDetail };
    }
}

/// <summary>
/// A SECTION10DETAIL row.
/// </summary>
public sealed class Section10Row<T1, T2, T3, T4, T5> : AnonymousType
{
    /// <summary>
    /// Five slots, in constructor order. Section10ID is one of them, so rows with equal salary data
    /// but different IDs stay distinct.
    /// </summary>
    public Section10Row(T1 Section10ID, T2 SalaryDetailID, T3 SectionWiseID, T4 SalaryAmount, T5 Description)
    {
        this.Section10ID = Section10ID;
        this.SalaryDetailID = SalaryDetailID;
        this.SectionWiseID = SectionWiseID;
        this.SalaryAmount = SalaryAmount;
        this.Description = Description;
    }

    public T1 Section10ID { get; }

    public T2 SalaryDetailID { get; }

    public T3 SectionWiseID { get; }

    public T4 SalaryAmount { get; }

    public T5 Description { get; }

    protected override object[] Slots()
    {
        return new object[] { Section10ID, SalaryDetailID, SectionWiseID, SalaryAmount, Description };
    }
}

/// <summary>
/// A salary line's serial number with its salary detail's ID.
/// </summary>
public sealed class SalaryDetailKey<T1, T2> : AnonymousType
{
    /// <summary>
    /// EMPSO precedes SALARYDETAILID in both the constructor and Slots. A key equals another only
    /// when both the serial number and the ID match.
    /// </summary>
    public SalaryDetailKey(T1 EMPSO, T2 SALARYDETAILID)
    {
        this.EMPSO = EMPSO;
        this.SALARYDETAILID = SALARYDETAILID;
    }

    public T1 EMPSO { get; }

    public T2 SALARYDETAILID { get; }

    protected override object[] Slots()
    {
        return new object[] { EMPSO, SALARYDETAILID };
    }
}

/// <summary>
/// A SECTION16DETAIL row.
/// </summary>
public sealed class Section16Row<T1, T2, T3, T4> : AnonymousType
{
    /// <summary>
    /// Four slots, SerialNo first, in constructor order. Rows with equal amounts but different
    /// serial numbers are unequal.
    /// </summary>
    public Section16Row(T1 SerialNo, T2 SalaryDetailID, T3 SectionWiseID, T4 SalaryAmount)
    {
        this.SerialNo = SerialNo;
        this.SalaryDetailID = SalaryDetailID;
        this.SectionWiseID = SectionWiseID;
        this.SalaryAmount = SalaryAmount;
    }

    public T1 SerialNo { get; }

    public T2 SalaryDetailID { get; }

    public T3 SectionWiseID { get; }

    public T4 SalaryAmount { get; }

    protected override object[] Slots()
    {
        return new object[] { SerialNo, SalaryDetailID, SectionWiseID, SalaryAmount };
    }
}

/// <summary>
/// A CHAPTERVIADETAIL row.
/// </summary>
public sealed class ChapterVIARow<T1, T2, T3, T4, T5, T6> : AnonymousType
{
    /// <summary>
    /// Six slots, in constructor order. QualifyingAmount, ViADeductionAmount and GrossAmount all
    /// take part in equality, so rows differing in any one amount are distinct.
    /// </summary>
    public ChapterVIARow(T1 SerialNo, T2 SalaryDetailID, T3 SALARYSECTIONID, T4 QualifyingAmount, T5 ViADeductionAmount, T6 GrossAmount)
    {
        this.SerialNo = SerialNo;
        this.SalaryDetailID = SalaryDetailID;
        this.SALARYSECTIONID = SALARYSECTIONID;
        this.QualifyingAmount = QualifyingAmount;
        this.ViADeductionAmount = ViADeductionAmount;
        this.GrossAmount = GrossAmount;
    }

    public T1 SerialNo { get; }

    public T2 SalaryDetailID { get; }

    public T3 SALARYSECTIONID { get; }

    public T4 QualifyingAmount { get; }

    public T5 ViADeductionAmount { get; }

    public T6 GrossAmount { get; }

    protected override object[] Slots()
    {
        return new object[] { SerialNo, SalaryDetailID, SALARYSECTIONID, QualifyingAmount, ViADeductionAmount, GrossAmount };
    }
}

/// <summary>
/// A challan line's banks joined to the sections of its record number.
/// </summary>
public sealed class ChallanLineSections<T1, T2> : AnonymousType
{
    /// <summary>
    /// Kept as a private field rather than a property. It is read through Line() and still listed
    /// in Slots, so it counts for Equals and GetHashCode without appearing among the class's public
    /// properties.
    /// </summary>
    private readonly T1 line;

    public ChallanLineSections(T1 line, T2 sectionGroup)
    {
        this.line = line;
        this.sectionGroup = sectionGroup;
    }

    /// <summary>
    /// Returns the stored line. Because it is a method, reflection over public properties does not
    /// see it.
    /// </summary>
    public T1 Line()
    {
        return line;
    }

    public T2 sectionGroup { get; }

    protected override object[] Slots()
    {
        // line is a slot even though it is private, so pairs with equal section groups but
        // different lines are unequal.
        return new object[] { line, sectionGroup };
    }
}

/// <summary>
/// A challan line's joins with the section chosen for it.
/// </summary>
public sealed class ChallanLineSection<T1, T2> : AnonymousType
{
    /// <summary>
    /// Same pattern as ChallanLineSections: a private field, exposed through Joins(), and compared
    /// in Slots.
    /// </summary>
    private readonly T1 joins;

    public ChallanLineSection(T1 joins, T2 def)
    {
        this.joins = joins;
        this.def = def;
    }

    /// <summary>
    /// Returns the stored joins. As a method, it stays out of the public property set.
    /// </summary>
    public T1 Joins()
    {
        return joins;
    }

    public T2 def { get; }

    protected override object[] Slots()
    {
        // Both joins and def are compared, so two instances with the same chosen section but
        // different joins are unequal.
        return new object[] { joins, def };
    }
}
