/*
 * Static character pools, with shortcuts that generate random strings from them through
 * ToRandomString.
 */
namespace Qualarex.Extensions
{
    using Qualarex.Extensions;
    public class Strings
    {
        /// <summary>
        /// 36 characters, lowercase letters then digits, so uppercase appears only through lCase 1
        /// or 3.
        /// </summary>
        public static string LetterAndNums = "abcdefghijklmnopqrstuvwxyz0123456789";
        public static string Nums = "0123456789";
        public static string Letters = "abcdefghijklmnopqrstuvwxyz";
        public static string RandomString(int length, int lCase = 0, double caseProbability = 0.4)
        {
            return LetterAndNums.ToRandomString(length, lCase, caseProbability);
        }
        public static string RandomLetters(int length, int lCase = 0, double caseProbability = 0.4)
        {
            return Letters.ToRandomString(length, lCase, caseProbability);
        }
        public static string RandomNums(int length)
        {
            // Uses the default lCase 0, so digits are drawn unchanged.
            return Nums.ToRandomString(length);
        }
    }
}
