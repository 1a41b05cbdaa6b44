/*
 * Holds one quiz question with its id, text, answer options, an int Answer, and an optional icon
 * URL and sprite. The second constructor leaves the options null, which IsTruFalse reports as a
 * true/false question.
 */
using UnityEngine;

namespace GARRETRA.Data
{
    [System.Serializable]
    public class QuizData
    {
        [SerializeField] private string _id;
        [SerializeField, TextArea] private string _question;
        [SerializeField] private string[] _answers;
        [SerializeField] private int _answer;

        [SerializeField] private string _iconUrl;
        /// <summary>
        /// No constructor sets the sprite, so callers supply it later through SetIcon.
        /// </summary>
        [SerializeField] private Sprite _icon;

        public QuizData(string id, string question, string[] answers, int answer, string iconUrl = null)
        {
            _id = id;
            _question = question;
            _answers = answers;
            _answer = answer;
            _iconUrl = iconUrl;
        }

        public QuizData(string id, string question, int answer, string iconUrl = null)
        {
            _id = id;
            _question = question;
            _answer = answer;
            _iconUrl = iconUrl;
        }

        public string Id => _id;

        public string Question
        {
            get => _question;
            set => _question = value;
        }
        public string[] Answers
        {
            get => _answers;
            set => _answers = value;
        }
        public int Answer
        {
            get => _answer;
            set => _answer = value;
        }

        /// <summary>
        /// True when there are no options at all, whether the array is null or empty, so a QuizData
        /// whose Answers has length 0 also counts.
        /// </summary>
        public bool IsTruFalse => _answers == null || _answers.Length == 0;

        public string IconUrl
        {
            get => _iconUrl;
            set => _iconUrl = value;
        }

        public Sprite Icon => _icon;

        public void SetIcon(Sprite icon)
        {
            _icon = icon;
        }
    }
}
