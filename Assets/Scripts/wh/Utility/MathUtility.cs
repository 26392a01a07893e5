using System.Collections.Generic;

namespace wh.Utility
{
    /// <summary>
    /// Bit flags in an int (bit i = item i) and random picks.
    /// </summary>
    public static class MathUtility
    {
        /// <summary>
        /// 1 when bit <paramref name="bit"/> of value is set, else 0.
        /// </summary>
        public static int GetFlagValue(this int value, int bit)
        {
            return (value >> bit) & 1;
        }

        /// <summary>
        /// Value with bit <paramref name="bit"/> set.
        /// </summary>
        public static int SetFlagValue(int value, int bit)
        {
            return value | (1 << bit);
        }

        /// <summary>
        /// Count distinct ints from 0 to max-1 in random order; all of them when max is smaller.
        /// </summary>
        public static List<int> GetUnrepeatIntValue(int max, int count)
        {
            List<int> left = new List<int>();
            for (int i = 0; i < max; i++)
            {
                left.Add(i);
            }
            List<int> picked = new List<int>();
            while (picked.Count < count && left.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, left.Count);
                picked.Add(left[index]);
                left.RemoveAt(index);
            }
            return picked;
        }
    }
}
