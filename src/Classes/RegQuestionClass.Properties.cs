/*
 * Plain data holder for one question with its question key, its correct answer and three wrong
 * answers.
 */
using System.Net.Http;

namespace IxteNex.Classes
{
    public partial class RegQuestionClass
    {
        public string QuestionPK { get; set; }
        public string Question { get; set; }
        public string CorrectAnswer { get; set; }
        public string WrongAnswer1 { get; set; }
        public string WrongAnswer2 { get; set; }
        public string WrongAnswer3 { get; set; }

    }
}
