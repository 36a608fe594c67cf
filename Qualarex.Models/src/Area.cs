/*
 * Plain data holder for an area: text, value, a double count, and string coordinates.
 */
using System;

namespace Qualarex.Models
{
    public class Area
    {
        public int Index { get; set; }
        public string Text { get; set; }
        public string Value { get; set; }
        public double HaveIPCount { get; set; }
        public string Longitude { get; set; }
        public string Latitude { get; set; }
    }
}
