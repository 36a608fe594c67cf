/*
 * Exercises QualarexRequest against a local echo server that writes back what it received, so each
 * test can read from the response which method, content type, headers and body were sent. The
 * tests cover GET into a string, bytes or a file, POST of text and bytes, file upload, error
 * statuses, retries through an unreachable proxy, and the searches and equality of
 * QualarexResponse. Each server lives inside a using block, so its listener closes when the test
 * ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Qualarex.Models;
using Qualarex.Net;
using Xunit;

namespace Qualarex.Tests
{
    public class NetTests
    {
        /// <summary>
        /// A 127.0.0.1 server that answers with the request's method, content type and headers,
        /// a blank line, then the request body; the path /500 answers 500 with the body "boom".
        /// </summary>
        private sealed class EchoServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            public readonly string Url = "http://127.0.0.1:" + FreePort() + "/";

            public EchoServer()
            {
                _listener.Prefixes.Add(Url);
                _listener.Start();
                // Requests are served one at a time on a background task so the test thread can
                // make its calls meanwhile.
                Task.Run(() =>
                {
                    while (_listener.IsListening)
                    {
                        HttpListenerContext context;
                        // Closing the listener in Dispose makes GetContext throw, which ends the
                        // loop and with it the task.
                        try { context = _listener.GetContext(); } catch (Exception) { return; }
                        var request = context.Request;
                        // The answer is built in memory first so the status code is set before any
                        // byte of the body is written.
                        var output = new MemoryStream();
                        if (request.Url.AbsolutePath == "/500")
                        {
                            context.Response.StatusCode = 500;
                            output.Write(Encoding.UTF8.GetBytes("boom"), 0, 4);
                        }
                        else
                        {
                            // The first line is the method, a space and the content type, which is
                            // empty for a GET, so tests check for the prefix GET followed by a
                            // space.
                            var head = new StringBuilder(request.HttpMethod + " " + request.ContentType + "\n");
                            foreach (var key in request.Headers.AllKeys)
                            {
                                head.Append(key + ": " + request.Headers[key] + "\n");
                            }
                            // The extra newline leaves a blank line between headers and body,
                            // which is why body checks look for two newlines followed by the body.
                            var bytes = Encoding.UTF8.GetBytes(head + "\n");
                            output.Write(bytes, 0, bytes.Length);
                            request.InputStream.CopyTo(output);
                        }
                        context.Response.OutputStream.Write(output.ToArray(), 0, (int)output.Length);
                        context.Response.Close();
                    }
                });
            }

            public void Dispose()
            {
                _listener.Close();
            }
        }

        /// <summary>
        /// Binding to port 0 lets the operating system pick an unused loopback port; it is released
        /// at once so the HttpListener can take it or, in the proxy test, so connecting to it
        /// fails.
        /// </summary>
        private static int FreePort()
        {
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            var port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            return port;
        }

        [Fact]
        public void GetSendsHeadersAndReturnsStringBytesOrFile()
        {
            using (var server = new EchoServer())
            {
                var headers = new Dictionary<string, string> { { "X-Qualarex", "on" } };
                var response = QualarexRequest.Get(server.Url, Encoding.UTF8, userAgent: UserAgents.Mobile,
                    refererUrl: "http://127.0.0.1/from", requestHeaders: headers);
                Assert.Equal(WebExceptionStatus.Success, response.Status);
                Assert.StartsWith("GET ", response.Strings);
                Assert.Contains("X-Qualarex: on", response.Strings);
                Assert.Contains("User-Agent: " + UserAgents.Mobile, response.Strings);
                Assert.Contains("Referer: http://127.0.0.1/from", response.Strings);

                // With ActionType.Bytes the answer is read into Bytes instead of Strings.
                var bytes = QualarexRequest.Get(server.Url, Encoding.UTF8, actionType: ActionType.Bytes);
                Assert.StartsWith("GET ", Encoding.UTF8.GetString(bytes.Bytes));

                var path = Path.GetTempFileName();
                // With ActionType.File the answer is written to filePath, which the response
                // reports back in FilePath.
                var file = QualarexRequest.Get(server.Url, Encoding.UTF8, actionType: ActionType.File, filePath: path);
                Assert.Equal(path, file.FilePath);
                Assert.StartsWith("GET ", File.ReadAllText(path));
                File.Delete(path);
            }
        }

        /// <summary>
        /// Each content type maps to a fixed header value, multipart getting the boundary appended,
        /// and the method argument replaces POST.
        /// </summary>
        [Theory]
        [InlineData(ContentType.Form, "POST", "POST application/x-www-form-urlencoded; charset=utf-8\n")]
        [InlineData(ContentType.Json, "POST", "POST application/json\n")]
        [InlineData(ContentType.Boundary, "PUT", "PUT multipart/form-data; boundary=qx\n")]
        public void PostSendsTheBodyWithItsContentTypeAndMethod(ContentType contentType, string method, string first)
        {
            using (var server = new EchoServer())
            {
                // The é must come back intact, so the text is sent in the encoding passed in.
                var response = QualarexRequest.Post(server.Url, Encoding.UTF8, "a=1&b=é",
                    contentType: contentType, boundary: "qx", method: method);
                Assert.StartsWith(first, response.Strings);
                Assert.EndsWith("\n\na=1&b=é", response.Strings);
            }
        }

        [Fact]
        public void PostSendsBytesAndPostFileSendsHeaderFileAndFooter()
        {
            using (var server = new EchoServer())
            {
                var body = new byte[] { 0, 1, 2, 255 };
                var response = QualarexRequest.Post(server.Url, Encoding.UTF8, body, actionType: ActionType.Bytes);
                // The echo puts its head before the body, so only the last four bytes are
                // compared; 255 shows bytes above 127 pass through unchanged.
                Assert.Equal(body, response.Bytes.Skip(response.Bytes.Length - 4));

                var path = Path.GetTempFileName();
                File.WriteAllText(path, "FILE");
                // The upload body is the header string, the file's contents and the footer joined
                // with nothing between them, sent under a multipart content type with the given
                // boundary.
                var upload = QualarexRequest.PostFile(server.Url, Encoding.UTF8, null, path,
                    "--qx\r\n\r\n", "\r\n--qx--", "qx");
                File.Delete(path);
                Assert.StartsWith("POST multipart/form-data; boundary=qx\n", upload.Strings);
                Assert.EndsWith("\n\n--qx\r\n\r\nFILE\r\n--qx--", upload.Strings);
            }
        }

        [Fact]
        public void ErrorsAreReportedWithTheirStatus()
        {
            using (var server = new EchoServer())
            {
                // A 500 answer is not thrown: it comes back with status ProtocolError and the
                // error body in Strings.
                var response = QualarexRequest.Get(server.Url + "500", Encoding.UTF8);
                Assert.Equal(WebExceptionStatus.ProtocolError, response.Status);
                Assert.Equal("boom", response.Strings);
            }
            // A URL that cannot be parsed yields UnknownError with a message rather than an
            // exception.
            var malformed = QualarexRequest.Get("not a url", Encoding.UTF8);
            Assert.Equal(WebExceptionStatus.UnknownError, malformed.Status);
            Assert.NotEqual("", malformed.ErrMsg);
        }

        [Fact]
        public void AFailingProxyIsRetriedOnlyWhileTriesRemain()
        {
            // Nothing listens on this freshly released port, so every attempt through the proxy
            // fails to connect.
            var proxy = new IP { Address = "127.0.0.1", Port = FreePort() };
            const string url = "http://qualarex.test/";
            // All four entry points are checked the same way; the upload uses the test assembly
            // itself as a file that is sure to exist.
            var calls = new List<Func<Action<string>, int, QualarexResponse>>
            {
                (notify, tries) => QualarexRequest.Get(url, Encoding.UTF8, ip: proxy, allowableIfErrTryTime: tries, notify: notify),
                (notify, tries) => QualarexRequest.Post(url, Encoding.UTF8, "a", ip: proxy, allowableIfErrTryTime: tries, notify: notify),
                (notify, tries) => QualarexRequest.Post(url, Encoding.UTF8, new byte[1], ip: proxy, allowableIfErrTryTime: tries, notify: notify),
                (notify, tries) => QualarexRequest.PostFile(url, Encoding.UTF8, null, typeof(NetTests).Assembly.Location, "", "", "qx",
                    ip: proxy, allowableIfErrTryTime: tries, notify: notify),
            };
            foreach (var call in calls)
            {
                var notices = new List<string>();
                Assert.Equal(WebExceptionStatus.ConnectFailure, call(notices.Add, 3).Status);
                // With three allowed tries notify is called twice, and with a single try not at
                // all, so only retries are reported.
                Assert.Equal(2, notices.Count);
                notices.Clear();
                Assert.Equal(WebExceptionStatus.ConnectFailure, call(notices.Add, 1).Status);
                Assert.Empty(notices);
            }
        }

        [Fact]
        public void ResponseContainsAndEqualityLookAtItsText()
        {
            var response = new QualarexResponse
            {
                Strings = "Body",
                ErrMsg = "Failure",
                ReponseHeaders = new WebHeaderCollection { { "X-Server", "Echo" } }
            };
            // Contains searches Strings, ErrMsg and each header rendered as name, colon, space and
            // value; modes 1 and 2 ignore case as in ReturnedValue.
            Assert.True(response.Contains("Body"));
            Assert.True(response.Contains("Failure"));
            Assert.True(response.Contains("X-Server: Echo"));
            Assert.False(response.Contains("body"));
            Assert.True(response.Contains("bODY", 1));
            Assert.True(response.Contains("x-server: echo", 2));
            Assert.False(response.Contains("absent", 2));
            // The == and != operators compare the response's Strings with a string, and a null
            // response compares equal to null without throwing.
            Assert.True(response == "Body");
            Assert.True(response != "Other");
            QualarexResponse none = null;
            Assert.True(none == null);
            Assert.False(none != null);
            // A response whose Status was never set shows Success in ToAllString.
            Assert.Contains("Status：Success Strings：Body ErrMsg：Failure", response.ToAllString());
        }
    }
}
