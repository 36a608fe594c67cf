/*
 * Random sampling helpers over sequences, each drawing from a fresh Random made by Randoms.Create.
 * The proportion overload turns a fraction into a count and passes it to the count overload, which
 * samples without replacement. ToRandomItem picks one element, optionally weighted.
 */
namespace Qualarex.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class ListExtensions
    {
        /// <summary>
        /// Get Random list with the specific proportion of the original data.
        /// </summary>
        /// <param name="proportion">proportion</param>
        public static List<T> ToRandomList<T>(this IEnumerable<T> list, double proportion)
        {
            // Throws on an empty sequence or on a proportion outside 0 to 1.
            if (list.Count() < 1 || proportion < 0 || proportion > 1)
            {
                throw new Exception("objs或probability参数错误。");
            }
            // With 10 items and 0.25, n is floor(2.5) = 2.
            var n = (int)Math.Floor(list.Count() * proportion);
            return list.ToRandomList(n);
        }

        /// <summary>
        /// Get Random list with the specific length of the original data.
        /// </summary>
        /// <param name="n">Generate list length</param>
        public static List<T> ToRandomList<T>(this IEnumerable<T> list, int n)
        {
            var arrList = list.ToList();
            var r = Randoms.Create();
            var retList = new List<T>();
            // Each pick is removed from the working copy, so no element repeats and the result
            // order is random. An n of 0 or less gives an empty list. An n above the item count
            // empties arrList, and the next access to arrList[0] then throws.
            while (retList.Count < n)
            {
                var index = r.Next(0, arrList.Count);
                retList.Add(arrList[index]);
                arrList.RemoveAt(index);
            }
            return retList;
        }

        /// <summary>
        /// Get Random item from the items collection.
        /// </summary>
        public static T ToRandomItem<T>(this IEnumerable<T> list, IEnumerable<double> proportions)
        {
            var r = Randoms.Create();
            var count = list.Count();
            // If the weight count differs from the item count, the weights are ignored and the
            // pick is uniform.
            if (count != proportions.Count())
            {
                return list.ElementAt(r.Next(0, count));
            }

            // Weights act as cumulative whole percentages: 0.2, 0.3 and 0.5 give thresholds 20, 50
            // and 100, so a draw of 35 selects index 1. If the weights sum below 1, a draw past
            // the last threshold falls back to a uniform pick.
            var next = r.Next(0, 100);
            var th = 0;
            for (var i = 0; i < count; i++)
            {
                th += (int)(proportions.ElementAt(i) * 100);
                if (next < th)
                {
                    return list.ElementAt(i);
                }
            }
            return list.ElementAt(r.Next(0, count));
        }
        public static T ToRandomItem<T>(this IEnumerable<T> list)
        {
            var r = Randoms.Create();
            var count = list.Count();
            return list.ElementAt(r.Next(0, count));
        }
    }

    
}
