/*
 * Address and port record with integer area and type codes.
 */
namespace Qualarex.Models
{
    public class IP
    {
        public int ID { get; set; }
        public string Address { get; set; }
        public int Port { get; set; }
        public int IPArea { get; set; }
        public int IPType;
    }
}
