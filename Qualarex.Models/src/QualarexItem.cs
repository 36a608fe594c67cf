/*
 * Pairs display text with an untyped value, which may be any object.
 */
namespace Qualarex.Models
{
    public class QualarexItem
    {
        public string Text { get; set; }
        public object Value { get; set; }
    }
}
