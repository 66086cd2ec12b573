/*
 * Plain data holders, enums and constants for the TDS import. All of them are get/set properties
 * with no behaviour except NonEmp's value equality. NonEmp can serve as a dictionary key or a
 * Distinct element because its equality and hashing both use all four of its values. The other
 * classes here compare by reference.
 */
using System;
using System.Collections.Generic;
using Jalsano.Framework;

namespace Jalsano.TDS.BusinessObjects
{
    public class TaxSections
    {
        public int SectionId { get; set; }
        public string TaxName { get; set; }
        public FormType FormType { get; set; }
    }

    public class Bank
    {
        public int BankId { get; set; }
        public string BankCode { get; set; }
        public string BankBSRCode { get; set; }
    }

    /// <summary>
    /// A payee as the file names it; two are the same payee when all four values are equal.
    /// </summary>
    public class NonEmp
    {
        public string DeducteeName { get; set; }
        public string PAN { get; set; }
        public int DeducteeCode { get; set; }
        public string PanReference { get; set; }

        public override bool Equals(object obj)
        {
            NonEmp other = obj as NonEmp;
            // String == compares ordinally and case-sensitively, so a PAN written in lower case
            // counts as a different payee.
            return other != null && DeducteeName == other.DeducteeName && PAN == other.PAN
                && DeducteeCode == other.DeducteeCode && PanReference == other.PanReference;
        }

        public override int GetHashCode()
        {
            // Equal NonEmps build the same joined string and so hash alike. Nulls join as empty
            // text: name "A", PAN null, code 3 and reference null give "A^^3^". A null PAN and an
            // empty one hash the same yet are unequal, and values containing ^ can collide. Both
            // cases only cost a collision, since Equals decides.
            return (DeducteeName + "^" + PAN + "^" + DeducteeCode + "^" + PanReference).GetHashCode();
        }
    }

    public class Employee
    {
        public string DeducteeName { get; set; }
        public string PAN { get; set; }
        public int DeducteeID { get; set; }
        public string PANReference { get; set; }
    }

    public class Acknowledgement
    {
        public int AckID { get; set; }
        public int BranchID { get; set; }
        public int FormID { get; set; }
        public int QuarterID { get; set; }
        public DateTime EReturnGeneratedDate { get; set; }
        public bool IsValid { get; set; }
        public bool IsNillReturn { get; set; }
        public bool IsUploaded { get; set; }
    }

    public class Deductor
    {
        public string TAN { get; set; }
        public int StatusID { get; set; }
    }

    public class DeductorType
    {
        public int DeductorTypeID { get; set; }
        public string CategoryCode { get; set; }
        public bool IsGovernment { get; set; }
    }

    public class SalarySections
    {
        public int SectionID { get; set; }
        public string SectionName { get; set; }
        public string SalaryType { get; set; }
        public string SectionCode { get; set; }
        public int SalarySectionID { get; set; }
    }

    /// <summary>
    /// Salary types of chapter VI-A sections; a section's type is Income_under_Section followed by its name.
    /// </summary>
    public static class SalaryType
    {
        /// <summary>
        /// The HB value is the base constant with _HB appended.
        /// </summary>
        public const string Income_under_Section_HB = "Income_under_Section_HB";
        public const string Income_under_Section = "Income_under_Section";
    }

    public static class ReturnType
    {
        public const int Regular = 1;
    }

    public class Deduction
    {
        public int DeductionSerialNo { get; set; }
        public int PartPaymentID { get; set; }
    }

    public class UserRoles
    {
        public List<UserFeature> Features { get; set; }
    }

    public class UserFeature
    {
        public string FeatureName { get; set; }
        public bool IsAssigned { get; set; }
    }

    public enum Feature
    {
        /// <summary>
        /// CustomerSupport is the only member, so it has value 0 and is also default(Feature).
        /// </summary>
        CustomerSupport
    }

    public enum Gender
    {
        /// <summary>
        /// Male is the only member and has value 0, so an unset Gender field reads as Male.
        /// </summary>
        Male
    }

    public enum EntryType
    {
        Online
    }

    public enum NonDeductionReason
    {
        /// <summary>
        /// Values are fixed explicitly. DB turns an enum into its integer, so renumbering changes
        /// what such a value becomes when written through DB.
        /// </summary>
        Nil = 1,
        FromLowerRate = 2,
        OwnUpperRate = 3,
        ThresholdLimitNotReached = 4,
        SupplierNotResidentInIndia = 5,
        ReasonforNIL = 6,
        OtherRemarks = 7,
        RemarkNotApplicable = 8
    }
}
