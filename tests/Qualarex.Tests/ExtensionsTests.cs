/*
 * Pins the behaviour of the helpers in Qualarex.Extensions: timestamps, age, random selection and
 * strings, hex and gzip, digests, Base64 and DES. Random results are checked only by properties
 * that hold for every draw, such as length, membership, distinctness and case counts, so the tests
 * stay deterministic.
 */
using System;
using System.Linq;
using System.Text;
using Qualarex.Extensions;
using Xunit;

namespace Qualarex.Tests
{
    public class ExtensionsTests
    {
        [Fact]
        public void ToTimeStampGivesMillisecondsFor13AndSecondsOtherwise()
        {
            var instant = new DateTime(2020, 1, 1, 0, 0, 1, 500, DateTimeKind.Utc);
            // The default is milliseconds; with 10 the value 1577836801.5 seconds is expected as
            // 1577836802, so the half second is rounded up rather than cut off.
            Assert.Equal(1577836801500L, instant.ToTimeStamp());
            Assert.Equal(1577836802L, instant.ToTimeStamp(10));
        }

        [Fact]
        public void ToAgeCountsTheYearOnlyOnceTheAnniversaryHasCome()
        {
            Assert.Equal(30, DateTime.Today.AddYears(-30).ToAge());
            // One day short of thirty years the birthday is still tomorrow, so the age stays 29.
            Assert.Equal(29, DateTime.Today.AddYears(-30).AddDays(1).ToAge());
        }

        [Fact]
        public void ToRandomListTakesDistinctItemsOfTheSource()
        {
            var source = Enumerable.Range(0, 10).ToList();
            var picked = source.ToRandomList(6);
            Assert.Equal(6, picked.Distinct().Count());
            Assert.All(picked, i => Assert.Contains(i, source));

            // A fraction takes that share of the source, truncated: 0.35 of 10 items is 3.5,
            // expected as 3.
            Assert.Equal(3, source.ToRandomList(0.35).Distinct().Count());
            // An empty source and fractions outside 0 to 1 must all throw.
            Assert.ThrowsAny<Exception>(() => new int[0].ToRandomList(0.5));
            Assert.ThrowsAny<Exception>(() => source.ToRandomList(-0.1));
            Assert.ThrowsAny<Exception>(() => source.ToRandomList(1.1));

            // Both bounds are inclusive: five distinct values between 5 and 9 can only be 5
            // through 9.
            Assert.Equal(Enumerable.Range(5, 5), Randoms.List(5, 9, 5).OrderBy(i => i));
        }

        [Fact]
        public void ToRandomItemFollowsTheWeights()
        {
            var items = new[] { "a", "b", "c" };
            for (var i = 0; i < 20; i++)
            {
                // A zero weight must never be picked, so all twenty draws land on the only
                // weighted item.
                Assert.Equal("b", items.ToRandomItem(new[] { 0.0, 1.0, 0.0 }));
            }
            // Fewer weights than items is accepted and still yields one of the items.
            Assert.Contains(items.ToRandomItem(new[] { 1.0 }), items);
        }

        [Fact]
        public void ToRandomStringKeepsLengthCharactersAndCase()
        {
            var s = "abcXYZ".ToRandomString(40);
            Assert.Equal(40, s.Length);
            Assert.All(s, c => Assert.Contains(c, "abcXYZ"));

            // Mode 1 forces upper case and mode 2 lower case; mode 3 gives a fixed 8 of 20 in
            // upper case, that is 40 percent.
            Assert.All("abcXYZ".ToRandomString(20, 1), c => Assert.True(char.IsUpper(c)));
            Assert.All("abcXYZ".ToRandomString(20, 2), c => Assert.True(char.IsLower(c)));
            var mixed = "abcXYZ".ToRandomString(20, 3);
            Assert.Equal(8, mixed.Count(char.IsUpper));
            Assert.Equal(12, mixed.Count(char.IsLower));

            Assert.All(Strings.RandomNums(30), c => Assert.True(char.IsDigit(c)));
            Assert.All(Strings.RandomLetters(30), c => Assert.True(char.IsLetter(c)));
            Assert.Equal(8, Strings.RandomString(8).Length);
        }

        [Fact]
        public void BytesFormatAsHexAndSurviveGzip()
        {
            var bytes = new byte[] { 0xAB, 0x01, 0xFF };
            Assert.Equal("ab01ff", bytes.ToHexString());
            Assert.Equal("AB01FF", bytes.ToHexString(1));
            Assert.Equal("", ((byte[])null).ToHexString());

            var data = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("Qualarex ", 500)));
            var compressed = data.Compress();
            Assert.True(compressed.Length < data.Length);
            Assert.Equal(data, compressed.Decompress());
        }

        [Fact]
        public void DigestsEncodingAndDesGiveKnownResults()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", "abc".ToMD5());
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", "abc".ToSHA1(1));
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", "abc".ToSHA256());

            Assert.Equal("aMOpbGxv", "héllo".EncodeBase64());
            Assert.Equal("héllo 世界", "héllo 世界".EncodeBase64().DecodeBase64());

            var cipher = "héllo 世界".EncryptDES("Qualarex-key");
            Assert.NotEqual("héllo 世界", cipher);
            // Decrypting with the eight-character prefix of the encryption key is expected to
            // work, so only the first eight characters of a key are expected to matter.
            Assert.Equal("héllo 世界", cipher.DecryptDES("Qualarex"));
        }
    }
}
