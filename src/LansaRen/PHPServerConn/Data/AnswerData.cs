/*
 * Holds one question's text and whether it was answered correctly; the parameterless constructor
 * fills in placeholder values.
 */
namespace LansaRen.PHPServerConn.Data {
    public class AnswerData {
        public string Question;
        public bool Correct;

        public AnswerData() {
            Question = "question-default";
            Correct = false;
        }

        public AnswerData(string question, bool correct) {
            Question = question;
            Correct = correct;
        }
    }
}
