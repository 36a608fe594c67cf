/*
 * Converts a DateTime to a Unix timestamp and computes whole years of age from a birthday.
 */
namespace Qualarex.Extensions
{
    using System;

    public static class DateTimeExtensions
    {
        public static long ToTimeStamp(this DateTime dt, int length = 13)
        {
            var unixEpoch = new DateTime(1970, 01, 01);
            var diff = dt.ToUniversalTime() - unixEpoch;
            // Only 13 selects milliseconds, rounded by adding 0.5. Any other length gives seconds
            // through Convert.ToInt64, which rounds halves to even.
            if (length == 13)
            {
                return (long)(diff.TotalMilliseconds + 0.5);
            }
            else
            {
                return Convert.ToInt64(diff.TotalSeconds);
            }
        }

        public static int ToAge(this DateTime birthday)
        {
            DateTime currentTime = DateTime.Today;
            int age = currentTime.Year - birthday.Year;
            // Subtracts a year while this year's birthday is still ahead.
            if (birthday > currentTime.AddYears(-age))
            {
                age--;
            }
            return age;
        }
    }
}
