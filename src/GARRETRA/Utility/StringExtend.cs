namespace GARRETRA.Utility
{
    public static class StringExtend
    {
        /// <summary>The text cut to at most maxLength characters.</summary>
        public static string ShortenSentence(string text, int maxLength)
        {
            return text.Length <= maxLength ? text : text.Substring(0, maxLength).TrimEnd();
        }

        /// <summary>A number's digits padded with zeros to the given count, e.g. "3" to "03".</summary>
        public static string ToDigitalNumber(this string number, int digitCount)
        {
            return number.PadLeft(digitCount, '0');
        }
    }
}
