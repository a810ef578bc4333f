using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RMSLib.AppData;

namespace WeighbridgeModule
{
    /// <summary>
    /// A dialog that offers a list to pick one item from, with OK and Cancel. Each dialog that
    /// derives from it fills the list when it loads and takes the pick in AcceptSelection.
    /// </summary>
    internal partial class ListSelectForm : Form
    {
        readonly List<object> m_items = new List<object>();
        readonly FormLogger m_formLogger;

        public ListSelectForm()
        {
            InitializeComponent();
            m_formLogger = new FormLogger(GetType().Name);
            m_formLogger.AttachButtonLogging(this);
        }

        /// <summary>
        /// Lists the items, the current one selected.
        /// </summary>
        protected void ShowItems<T>(IEnumerable<T> items, Func<T, string> describe, Func<T, bool> isCurrent)
        {
            listItems.Items.Clear();
            m_items.Clear();
            foreach (var item in items)
            {
                m_items.Add(item);
                listItems.Items.Add(describe(item));
                if (isCurrent(item))
                    listItems.SelectedIndex = listItems.Items.Count - 1;
            }
        }

        /// <summary>
        /// The selected item, or null.
        /// </summary>
        protected T GetSelectedItem<T>() where T : class
        {
            return listItems.SelectedIndex < 0 ? null : (T)m_items[listItems.SelectedIndex];
        }

        protected virtual void AcceptSelection()
        {
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            AcceptSelection();
            DialogResult = DialogResult.OK;
        }

        private void listItems_DoubleClick(object sender, EventArgs e)
        {
            if (listItems.SelectedIndex >= 0)
                btnOK.PerformClick();
        }
    }
}
