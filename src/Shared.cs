using System;
using System.Windows.Forms;

namespace WeighbridgeModule
{
    internal static class Shared
    {
        public static Exception FindInnerMostException(Exception ex)
        {
            while (ex.InnerException != null)
                ex = ex.InnerException;
            return ex;
        }

        /// <summary>
        /// Shows the text, or the fallback when the text is empty.
        /// </summary>
        public static void SetLabelText(Label label, string text, string fallbackText)
        {
            label.Text = string.IsNullOrEmpty(text) ? fallbackText : text;
        }
    }
}
