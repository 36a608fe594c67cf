/*
 * Wraps an operation result: a status code, a message, and arbitrary content whose text form is
 * cached by Strings. ToString, ToAllString and Contains all read through Strings, so they see the
 * current Content text.
 */
using System;
using System.Linq;

namespace Qualarex.Models
{
    public class ReturnedValue
    {
        private string _strings;

        public ReturnedValue()
        {
            _strings = Msg = "";
        }

        public object Content { get; set; }

        /// <summary>
        /// Each read re-converts a non-null Content; when Content is null, the last cached text is
        /// returned, which starts as empty from the constructor.
        /// </summary>
        public string Strings
        {
            get
            {
                if (Content != null)
                {
                    _strings = Content.ToString();
                }
                return _strings;
            }
        }

        public int Status { get; set; }
        public string Msg { get; set; }

        public string ToAllString()
        {
            return "Status：" + Status + "；Strings：" + Strings + "；msg：" + Msg;
        }

        public override string ToString()
        {
            return Strings;
        }

        /// <summary>
        /// A caseSensitive of 0 matches exactly; 1 compares upper-cased text, and any other value
        /// compares lower-cased text.
        /// </summary>
        public bool Contains(string value, int caseSensitive = 0)
        {
            if (caseSensitive == 0)
            {
                return Strings.Contains(value) || Msg.Contains(value);
            }
            else if (caseSensitive == 1)
            {
                value = value.ToUpper();
                return Strings.ToUpper().Contains(value) || Msg.ToUpper().Contains(value);
            }
            else
            {
                value = value.ToLower();
                return Strings.ToLower().Contains(value) || Msg.ToLower().Contains(value);
            }
        }
    }
}
