/*
 * Builds a list of unique lowercase words from the inspector Text and logs them once on Start as a
 * quoted, comma-separated string. Line breaks become spaces, and periods and commas are dropped.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Assets.Scripts
{
    public class LoremCutter : MonoBehaviour
    {
        public string Text;

        private void Start()
        {
            string str = Text.Replace("\n", " ").Replace(".", string.Empty).Replace(",", string.Empty).ToLower();

            string[] words = str.Split(' ');

            List<string> result = new List<string>();

            StringBuilder sb = new StringBuilder();

            foreach (string word in words)
            {
                // Consecutive spaces produce empty entries from Split, so they are skipped here.
                if(string.IsNullOrEmpty(word)) continue;
                // The list check keeps the first-seen order. For example, "Lorem ipsum, lorem."
                // logs "lorem", "ipsum", with a trailing comma and space.
                if(result.Contains(word)) continue; 

                result.Add(word);

                sb.AppendFormat("\"{0}\", ", word);
            }

            Debug.Log(sb);
        }
    }
}
