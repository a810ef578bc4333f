/*
 * Turns a waste type's question text into Question objects and pairs each with the answer saved on
 * a ticket. It also joins the answers back into the ticket's text form. AllQuestionsAnswered
 * reports whether every question has a non-blank answer.
 */
using System.Collections.Generic;
using System.Linq;

namespace WeighbridgeModule.Model
{
    /// <summary>
    /// A question of a waste type with the ticket's answer. A ticket keeps its answers as lines
    /// of "question: answer".
    /// </summary>
    internal class Question
    {
        const string Separator = ": ";

        public string Text { get; set; }

        public string Answer { get; set; }

        public static List<Question> GetQuestions(Session session, WasteType wasteType, Ticket ticket)
        {
            // Saved lines of the form "question: answer". Missing text gives a single empty line,
            // which matches no question.
            var answers = (ticket.WasteTypeQuestionsAnswers ?? "").Split('\n');
            // Each question line is trimmed and blank lines are dropped, so an empty Questions
            // value gives an empty list.
            return (wasteType.Questions ?? "").Split('\n').Select(x => x.Trim()).Where(x => x.Length > 0)
                .Select(text => new Question()
                {
                    Text = text,
                    Answer = answers.Where(x => x.StartsWith(text + Separator)).Select(x => x.Substring(text.Length + Separator.Length)).FirstOrDefault()
                }).ToList();
        }

        /// <summary>
        /// An empty list counts as fully answered.
        /// </summary>
        public static bool AllQuestionsAnswered(List<Question> questions)
        {
            return questions.All(x => !string.IsNullOrWhiteSpace(x.Answer));
        }

        public static string ConcateQuestionsAnswers(List<Question> questions)
        {
            // A null answer is written as an empty string after the separator.
            return string.Join("\n", questions.Select(x => x.Text + Separator + x.Answer));
        }
    }
}
