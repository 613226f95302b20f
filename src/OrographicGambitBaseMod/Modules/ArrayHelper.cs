/*
 * Grows an array by a list's items, either directly or through a reusable delegate.
 */
using System.Collections.Generic;

namespace OrographicGambitBaseMod.Modules
{
    internal static class ArrayHelper
    {
        /// <summary>
        /// The array grows to its old length plus the list count, and the list is copied after the
        /// old items. For example, length 3 plus 2 items gives length 5, with the list at indices 3
        /// and 4; the caller's variable is replaced by the new array.
        /// </summary>
        public static T[] Append<T>(ref T[] array, List<T> list)
        {
            var prevLength = array.Length;
            var listCount = list.Count;
            System.Array.Resize(ref array, prevLength + listCount);
            list.CopyTo(array, prevLength);
            return array;
        }

        public static System.Func<T[], T[]> AppendDel<T>(List<T> list) => array => Append(ref array, list);
    }
}
