/*
 * Lenient conversions for imported fields, where null, empty or unreadable text gives zero, an
 * empty string or 1 January 1900 instead of throwing, plus deletion of uploaded files and the
 * form, quarter and payment-mode codes.
 */
using System;
using System.Globalization;
using System.IO;

namespace Jalsano.Framework
{
    /// <summary>
    /// Lenient conversions used by the import: empty or unreadable text gives the type's zero.
    /// </summary>
    public static class Common
    {
        public static DateTime DefaultDate
        {
            get { return new DateTime(1900, 1, 1); }
        }

        /// <summary>
        /// Goes through ConvertToDouble and truncates toward zero, so "12.9" gives 12, "-3.7" gives
        /// -3 and null gives 0.
        /// </summary>
        public static int ConvertToInt(object value)
        {
            return (int)ConvertToDouble(value);
        }

        public static double ConvertToDouble(object value)
        {
            double result;
            // Invariant culture with NumberStyles.Any accepts thousands separators, signs and
            // exponents, so "1,000.50" gives 1000.5.
            return value != null && double.TryParse(value.ToString().Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public static long ConvertToLong(object value)
        {
            return (long)ConvertToDouble(value);
        }

        public static short ConvertToShort(object value)
        {
            return (short)ConvertToDouble(value);
        }

        public static string ConvertToString(object value)
        {
            return value == null ? string.Empty : value.ToString();
        }

        /// <summary>
        /// Return files write dates as ddMMyyyy; other text is read as a general date.
        /// </summary>
        public static DateTime ConvertToDateTime(object value)
        {
            DateTime result;
            string text = ConvertToString(value).Trim();
            // The exact ddMMyyyy pattern is tried first, so "07072019" is 7 July 2019; the general
            // parse is only the fallback, for text such as "2019-07-07".
            if (DateTime.TryParseExact(text, "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out result)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result;
            }
            // Null, empty or text that neither parse reads gives DefaultDate rather than throwing.
            return DefaultDate;
        }

        public static void DeleteUploadedFiles(string[] files)
        {
            foreach (string file in files)
            {
                // Paths that are already gone are skipped.
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
        }
    }

    /// <summary>
    /// These numbers are the formid the import stores; the tests import a 26Q return as form 2 and
    /// a 24Q return as form 1.
    /// </summary>
    public enum FormType
    {
        Form24Q = 1,
        Form26Q = 2,
        Form27Q = 3,
        Form27EQ = 4
    }

    /// <summary>
    /// These numbers are the quarterid the import stores, 1 for the first quarter through 4.
    /// </summary>
    public enum Quarter
    {
        Q1 = 1,
        Q2 = 2,
        Q3 = 3,
        Q4 = 4
    }

    public enum ModeOfPayment
    {
        NA = 0, Cash = 1, Cheque = 2, EPayment = 3, Adjustment = 4
    }
}
