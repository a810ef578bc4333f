// Stand-in for the RMSLib.AppData form translator, which can't be had: the program ships no
// translation table, so every text stays as it is given.
using System.Windows.Forms;

namespace RMSLib.AppData
{
    public static class FormTranslator
    {
        /// <summary>
        /// Translates the texts of the control and its children.
        /// </summary>
        public static void Translate(Control root)
        {
        }

        /// <summary>
        /// The translation of the text, looked up for the owner's form, or in the common table.
        /// </summary>
        public static string T(string text, Control owner = null, bool common = false)
        {
            return text;
        }
    }
}
