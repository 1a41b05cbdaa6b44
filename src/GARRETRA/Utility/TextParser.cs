using System.Collections.Generic;

namespace GARRETRA.Utility
{
    public static class TextParser
    {
        /// <summary>
        /// The items of a point list: each line that starts with "-", "*" or "•" starts an item; the lines
        /// after it without a point carry the item on. Text before the first point is not an item.
        /// </summary>
        public static string[] ExtractContentFromPointList(string text)
        {
            var items = new List<string>();
            foreach (string rawLine in text.Replace("\r", "").Split('\n'))
            {
                string line = rawLine.Trim();
                if (line.Length == 0)
                    continue;

                if (line[0] == '-' || line[0] == '*' || line[0] == '\u2022')
                    items.Add(line.Substring(1).Trim());
                else if (items.Count > 0)
                    items[items.Count - 1] += " " + line;
            }
            return items.ToArray();
        }
    }
}
