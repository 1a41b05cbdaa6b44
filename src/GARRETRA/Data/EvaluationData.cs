/*
 * Holds one evaluation question with its id, text, answer options and an int Answer, all fixed at
 * construction and read-only afterwards. The answers array is kept by reference, so later edits to
 * the caller's array show through.
 */
using UnityEngine;

namespace GARRETRA.Data
{
    [System.Serializable]
    public class EvaluationData
    {
        [SerializeField] private string _id;
        [SerializeField, TextArea] private string _question;
        [SerializeField, TextArea] private string[] _answers;
        [SerializeField] private int _answer;
        
        public EvaluationData(string id, string question, string[] answers, int answer)
        {
            _id = id;
            _question = question;
            _answers = answers;
            _answer = answer;
        }

        public string Id => _id;

        public string Question => _question;

        public string[] Answers => _answers;

        public int Answer => _answer;
    }
}
