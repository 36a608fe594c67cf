/*
 * Demonstrates the library from the command line: it takes a text and a URL, then prints the
 * text's digests, its Base64 form and a DES round trip, a random string, an embedded XML file as
 * compact JSON, and the URL's answers to a GET and to a POST of the text.
 */
using System;
using System.Text;
using Qualarex.Extensions;
using Qualarex.FileResources;
using Qualarex.Net;

namespace Qualarex.Example
{
    /// <summary>
    /// Qualarex.Example.exe TEXT URL
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // Both arguments are required; with fewer than two, indexing args throws before
            // anything is printed.
            var text = args[0];
            var url = args[1];
            Console.WriteLine("MD5：" + text.ToMD5());
            Console.WriteLine("SHA256：" + text.ToSHA256());
            Console.WriteLine("Base64：" + text.EncodeBase64());
            var des = text.EncryptDES("Qualarex");
            Console.WriteLine("DES：" + des + " → " + des.DecryptDES("Qualarex"));
            Console.WriteLine("Random：" + Strings.RandomString(8));
            Console.WriteLine("Xml：" + XmlResourceReader.ReadToJson(typeof(Program).Assembly, "/Data/Sample.xml").ToString(Newtonsoft.Json.Formatting.None));
            Console.WriteLine("GET：" + QualarexRequest.Get(url, Encoding.UTF8, userAgent: UserAgents.PC).ToAllString());
            Console.WriteLine("POST：" + QualarexRequest.Post(url, Encoding.UTF8, text, userAgent: UserAgents.PC).ToAllString());
        }
    }
}
