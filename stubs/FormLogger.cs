// Stand-in for the RMSLib.AppData form logger, which can't be had: it logs the button clicks of
// a control tree and each message box, with its answer.
using System.Windows.Forms;
using GenLib.Utils;

namespace RMSLib.AppData
{
    public class FormLogger
    {
        readonly string m_formName;

        public FormLogger(string formName)
        {
            m_formName = formName;
        }

        public void AttachButtonLogging(Control root)
        {
            foreach (Control control in root.Controls)
            {
                var button = control as Button;
                if (button != null)
                    button.Click += (s, e) => Logger.Info(m_formName, string.Format("Button \"{0}\" ({1}) clicked", button.Name, button.Text));
                AttachButtonLogging(control);
            }
        }

        public DialogResult ShowMessageBox(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            Logger.Info(m_formName, string.Format("Message box \"{0}\": {1}", caption, text));
            var result = MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
            Logger.Info(m_formName, string.Format("Message box \"{0}\" answered {1}", caption, result));
            return result;
        }
    }
}
