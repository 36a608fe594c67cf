/*
 * Creates System.Random instances seeded from four cryptographically random bytes. Its static
 * shortcuts each build a new instance for a single draw.
 */
namespace Qualarex.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Security.Cryptography;

    public class Randoms
    {
        private static int CreateSeed()
        {
            byte[] randomBytes = new byte[4];
            new RNGCryptoServiceProvider().GetBytes(randomBytes);
            // The four bytes are read as an Int32, so the seed may be negative.
            return BitConverter.ToInt32(randomBytes, 0);
        }
        public static Random Create()
        {
            return new Random(CreateSeed());
        }

        public static int Next()
        {
            return Create().Next();
        }
        public static int Next(int maxValue)
        {
            return Create().Next(maxValue);
        }
        public static int Next(int minValue, int maxValue)
        {
            return Create().Next(minValue, maxValue);
        }
        public static void NextBytes(byte[] buffer)
        {
            Create().NextBytes(buffer);
        }
        public static double NextDouble()
        {
            return Create().NextDouble();
        }

        /// <summary>
        /// Builds every integer from min to max inclusive, then takes n distinct ones in random
        /// order, so List(1, 5, 3) might give 4, 1, 5. An n larger than max - min + 1 throws inside
        /// ToRandomList.
        /// </summary>
        public static List<int> List(int min, int max, int n)
        {
            var list = new List<int>();
            for (int i = min; i <= max; i++)
            {
                list.Add(i);
            }
            return list.ToRandomList(n);
        }
    }
}
