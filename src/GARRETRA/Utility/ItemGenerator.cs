namespace GARRETRA.Utility
{
    public static class ItemGenerator
    {
        /// <summary>A copy of the items in random order.</summary>
        public static T[] Shuffle<T>(this T[] items)
        {
            T[] result = (T[])items.Clone();
            for (int i = result.Length - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T temp = result[i];
                result[i] = result[j];
                result[j] = temp;
            }
            return result;
        }

        /// <summary>A copy of the items in random order in which no item keeps its place (when there are two or more).</summary>
        public static T[] UniqueShuffle<T>(T[] items)
        {
            int[] order = new int[items.Length];
            for (int i = 0; i < order.Length; i++)
                order[i] = i;

            // Sattolo's shuffle: a random single cycle, so every index moves.
            for (int i = order.Length - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i);
                int temp = order[i];
                order[i] = order[j];
                order[j] = temp;
            }

            T[] result = new T[items.Length];
            for (int i = 0; i < order.Length; i++)
                result[i] = items[order[i]];
            return result;
        }
    }
}
