/*
 * Plain record pairing a message with its time and an ID.
 */
using System;

namespace Qualarex.Models
{
    public class NotifyMessage
    {
        public int ID { get; set; }
        public DateTime Time { get; set; }
        public string Message { get; set; }
    }
}
