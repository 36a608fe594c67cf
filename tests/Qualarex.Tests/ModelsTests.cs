/*
 * Checks ReturnedValue: how its Strings text follows Content and how Contains and ToAllString read
 * Strings and Msg.
 */
using Qualarex.Models;
using Xunit;

namespace Qualarex.Tests
{
    public class ModelsTests
    {
        [Fact]
        public void ReturnedValueStringsFollowsContentAndKeepsTheLastText()
        {
            var value = new ReturnedValue();
            Assert.Equal("", value.Strings);
            value.Content = 42;
            Assert.Equal("42", value.Strings);
            value.Content = null;
            // Setting Content to null leaves the previous text in place instead of clearing it.
            Assert.Equal("42", value.Strings);
        }

        [Fact]
        public void ReturnedValueContainsSearchesStringsAndMsgInEachCaseMode()
        {
            var value = new ReturnedValue { Content = "Hello", Msg = "World", Status = 2 };
            Assert.True(value.Contains("Hello"));
            Assert.True(value.Contains("World"));
            Assert.False(value.Contains("hello"));
            // Without a mode the search is case-sensitive; modes 1 and 2 both ignore case.
            Assert.True(value.Contains("hELLO", 1));
            Assert.True(value.Contains("wORLD", 2));
            Assert.False(value.Contains("absent", 2));
            Assert.Equal("Status：2；Strings：Hello；msg：World", value.ToAllString());
        }
    }
}
