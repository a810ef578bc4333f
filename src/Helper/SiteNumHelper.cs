using System;
using System.Globalization;

namespace WeighbridgeModule.Helper
{
    public static class SiteNumHelper
    {
        /// <summary>
        /// Compares site and sub-location numbers by value when both are numbers, so "1234"
        /// equals "1,234"; other texts are compared ignoring case.
        /// </summary>
        public static bool IsSame(this string a, string b)
        {
            decimal x, y;
            if (TryParse(a, out x) && TryParse(b, out y))
                return x == y;
            return string.Equals(a?.Trim(), b?.Trim(), StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// A blank or zero site number.
        /// </summary>
        public static bool IsEmpty(string siteNumber)
        {
            decimal value;
            return string.IsNullOrWhiteSpace(siteNumber) || (TryParse(siteNumber, out value) && value == 0);
        }

        static bool TryParse(string text, out decimal value)
        {
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out value);
        }
    }
}
