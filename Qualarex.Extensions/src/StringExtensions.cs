/*
 * Builds a random string by drawing characters, with repetition, from a source string. It can
 * first change the case of the source, and in one mode it uppercases a random share of the result.
 */
namespace Qualarex.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public static class StringExtensions
    {
        #region Random
        public static string ToRandomString(this string str, int length, int lCase = 0, double caseProbability = 0.4)
        {
            // lCase 1 uppercases the source, 2 and 3 lowercase it, and any other value leaves it
            // unchanged.
            if (lCase == 1)
            {
                str = str.ToUpper();
            }
            else if (lCase == 2)
            {
                str = str.ToLower();
            }
            else if (lCase == 3)
            {
                str = str.ToLower();
            }

            var sb = new StringBuilder();

            var rIndex = 0;
            var sLength = str.Length;
            var r = Randoms.Create();
            for (var i = 0; i < length; i++)
            {
                // An empty source with a positive length throws here, since Next(0) returns 0 and
                // str[0] does not exist.
                rIndex = r.Next(sLength);
                sb.Append(str[rIndex]);
            }

            if (lCase == 3 && sb.Length > 0)
            {
                //Random Letters
                var list = new List<int>();
                for (var i = 0; i < sb.Length; i++) {
                    list.Add(i);
                }
                // Picks floor(length × caseProbability) distinct positions to uppercase: length 10
                // with 0.4 gives 4, and digits stay unchanged. A probability outside 0 to 1
                // throws.
                var rIndexList = list.ToRandomList(caseProbability);
                foreach (var index in rIndexList)
                {
                    var s = sb[index].ToString().ToUpper();
                    sb[index] = s[0];
                }
            }

            return sb.ToString();
        }
        #endregion
    }
}
