/*
 * A modal form that shows a waste type's title, special instructions and questions. The caller
 * sets Title, Message and Questions before showing it. OnLoad adds a label and an answer box for
 * each question, with the box pre-filled from the question's Answer. Only OK copies the trimmed
 * box texts back into the same Question objects, so the caller reads the answers from its own list
 * once the dialog closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RMSLib.AppData;
using WeighbridgeModule.Model;

namespace WeighbridgeModule
{
    /// <summary>
    /// Shows a waste type's special instructions and asks its questions; OK writes the answers
    /// into the questions.
    /// </summary>
    internal partial class WasteTypeAlertForm : Form
    {
        readonly FormLogger m_formLogger = new FormLogger("WasteTypeAlertForm");
        /// <summary>
        /// Answer boxes in the same order as Questions, so btnOK_Click can pair them by index.
        /// </summary>
        readonly List<TextBox> m_answerBoxes = new List<TextBox>();

        public WasteTypeAlertForm()
        {
            InitializeComponent();
            m_formLogger.AttachButtonLogging(this);
        }

        public string Title { set { labTitle.Text = value; } }

        public string Message { set { txtMessage.Text = value; } }

        public List<Question> Questions { get; set; } = new List<Question>();

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            foreach (var question in Questions)
            {
                panelQuestions.Controls.Add(new Label() { Text = question.Text, AutoSize = true, Margin = new Padding(3, 6, 3, 0) });
                // The box is 30 pixels narrower than the panel's client area, which leaves room
                // for a margin and scroll bar.
                var answerBox = new TextBox() { Text = question.Answer, Width = panelQuestions.ClientSize.Width - 30 };
                m_answerBoxes.Add(answerBox);
                panelQuestions.Controls.Add(answerBox);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Questions must not be replaced or reordered after load, because box i is written to
            // question i. Surrounding spaces are trimmed from each answer.
            for (int i = 0; i < Questions.Count; i++)
                Questions[i].Answer = m_answerBoxes[i].Text.Trim();
            DialogResult = DialogResult.OK;
        }
    }
}
