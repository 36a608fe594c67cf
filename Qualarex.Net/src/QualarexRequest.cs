/*
 * Sends HTTP requests through HttpWebRequest and reports results and most failures through a
 * QualarexResponse rather than by throwing. The two Post overloads, Get and PostFile apply the
 * same proxy, timeout, referer, user agent, header and cookie setup, then send their body if any.
 * Post and Get pass the reply to GetResult, which reads it as text, as a byte array or into a
 * file, chosen by ActionType; PostFile reads its reply as text itself. On a WebException each
 * method asks IsOnExpReRequest whether to call itself again with one fewer remaining attempt.
 * Failing that, it returns the error body, headers and ex.Status, and any other exception becomes
 * UnknownError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Qualarex.Models;

namespace Qualarex.Net
{
    /// <summary>
    /// Http请求
    /// </summary>
    public class QualarexRequest
    {
        /// <summary>
        /// Post请求，参数为字符串
        /// </summary>
        public static QualarexResponse Post(string requestUrl, Encoding encoding, string paramStrings = null,
            CookieContainer cookieContainer = null, ActionType actionType = ActionType.String, string userAgent = null,
            string refererUrl = null, IDictionary<string, string> requestHeaders = null, IP ip = null,
            int? timeOut = null, int allowableIfErrTryTime = 1, string filePath = null,
            ContentType contentType = ContentType.Form, string boundary = null, string method = "POST",
            Action<string> notify = null)
        {
            // The counter is decremented before the attempt, so the value passed is the total
            // number of attempts. The default 1 leaves 0 and never retries; passing 3 allows the
            // first try plus up to two retries, each recursive call decrementing again.
            allowableIfErrTryTime--;
            try
            {
                // A malformed URL makes Create throw an exception that is not a WebException, so
                // it reaches the general catch and returns UnknownError without any retry.
                var request = (HttpWebRequest)WebRequest.Create(requestUrl);
                if (ip != null)
                {
                    // The proxy is set only when ip is given, and IsOnExpReRequest also requires a
                    // non-null ip, so requests without a proxy are never retried.
                    request.Proxy = new WebProxy(ip.Address, ip.Port);
                }
                if (timeOut.HasValue)
                {
                    // timeOut is in seconds, so 30 becomes 30000 ms for both the response wait
                    // (Timeout) and stream reads and writes (ReadWriteTimeout). Without a value
                    // the HttpWebRequest defaults stay.
                    request.ReadWriteTimeout = timeOut.Value * 1000;
                    request.Timeout = timeOut.Value * 1000;
                }
                if (!string.IsNullOrEmpty(refererUrl))
                {
                    request.Referer = refererUrl;
                }
                // A blank method falls back to POST; any other verb, such as PUT, is sent with the
                // same body handling.
                request.Method = string.IsNullOrWhiteSpace(method) ? "POST" : method;
                // Form advertises the encoding's web name, e.g. "utf-8" for UTF8. Json sends no
                // charset even though the body is encoded with encoding, and ContentType.None
                // leaves the header unset.
                if (contentType == ContentType.Form)
                {
                    request.ContentType = "application/x-www-form-urlencoded; charset=" + encoding.WebName;
                }
                else if (contentType == ContentType.Json)
                {
                    request.ContentType = "application/json";
                }
                else if (contentType == ContentType.Boundary)
                {
                    // boundary is inserted as given, so the body in paramStrings must already use
                    // the same markers; a null boundary concatenates as an empty string.
                    request.ContentType = "multipart/form-data; boundary=" + boundary;
                }
                if (requestHeaders != null && requestHeaders.Count > 0)
                {
                    foreach (var header in requestHeaders)
                    {
                        // HttpWebRequest headers reject restricted names such as Content-Type or
                        // User-Agent, so those must go through their own parameters. Adding one
                        // here throws an ArgumentException, which ends in the UnknownError branch.
                        request.Headers.Add(header.Key, header.Value);
                    }
                }
                // Assigned even when null, in which case no cookies are sent or stored. A shared
                // container collects Set-Cookie values from the reply and from redirects, and
                // keeps them across retries.
                request.CookieContainer = cookieContainer;
                // Each call closes its connection, and redirects are followed automatically, so
                // the response and its headers are those of the final URL.
                request.KeepAlive = false;
                request.AllowAutoRedirect = true;
                if (!string.IsNullOrWhiteSpace(userAgent))
                {
                    request.UserAgent = userAgent;
                }
                // A null paramStrings sends an empty body with ContentLength 0. ContentLength must
                // be set before GetRequestStream, because headers can no longer change once the
                // request stream is open.
                byte[] postBytes = encoding.GetBytes(paramStrings ?? "");
                request.ContentLength = postBytes.Length;
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(postBytes, 0, postBytes.Length);
                }
                // A 4xx or 5xx status makes GetResponse throw a WebException with ProtocolError,
                // so such replies go to the catch below rather than to GetResult.
                using (var response = (HttpWebResponse)request.GetResponse())
                using (Stream responseStream = response.GetResponseStream())
                {
                    return GetResult(response, responseStream, actionType, encoding, filePath);
                }
            }
            catch (WebException ex)
            {
                // On a retry the whole request is rebuilt and resent with the same arguments and
                // the already decremented counter.
                if (IsOnExpReRequest(ip, allowableIfErrTryTime, ex))
                {
                    if (notify != null)
                    {
                        // notify gets the verb and the counter as it is passed to the retry:
                        // started with 3, the first failure reports 2 and the second reports 1.
                        notify("重试" + method + "：" + allowableIfErrTryTime);
                    }
                    return Post(requestUrl, encoding, paramStrings, cookieContainer, actionType, userAgent, refererUrl,
                        requestHeaders, ip, timeOut, allowableIfErrTryTime, filePath, contentType, boundary, method,
                        notify);
                }
                string strings;
                WebHeaderCollection headers;
                // A WebException that carries a Response, such as an HTTP 404, still has the
                // server's body and headers, which are decoded with the same encoding. Without one
                // (DNS failure, timeout) Strings is empty and the headers are an empty collection,
                // so callers can read ReponseHeaders without a null check.
                if (ex.Response != null)
                {
                    using (var response = (HttpWebResponse)ex.Response)
                    using (Stream responseStream = response.GetResponseStream())
                    using (var reader = new StreamReader(responseStream, encoding))
                    {
                        strings = reader.ReadToEnd();
                        headers = response.Headers;
                    }
                }
                else
                {
                    strings = "";
                    headers = new WebHeaderCollection();
                }
                return new QualarexResponse { Status = ex.Status, Strings = strings, ErrMsg = ex.Message, ReponseHeaders = headers };
            }
            catch (Exception ex)
            {
                // Other exceptions, including file errors from GetResult, give UnknownError.
                // Strings stays "" from the QualarexResponse constructor, and Bytes and FilePath
                // stay null.
                return new QualarexResponse { Status = WebExceptionStatus.UnknownError, ErrMsg = ex.Message, ReponseHeaders = new WebHeaderCollection() };
            }
        }

        /// <summary>
        /// Post请求，参数为字节数组
        /// </summary>
        public static QualarexResponse Post(string requestUrl, Encoding encoding, byte[] bytes,
            CookieContainer cookieContainer = null, ActionType actionType = ActionType.String, string userAgent = null,
            string refererUrl = null, IDictionary<string, string> requestHeaders = null, IP ip = null,
            int? timeOut = null, int allowableIfErrTryTime = 1, string filePath = null,
            ContentType contentType = ContentType.Form, string boundary = null, string method = "POST",
            Action<string> notify = null)
        {
            // Retry accounting is the same as in the string overload: the value passed is the
            // total number of attempts.
            allowableIfErrTryTime--;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(requestUrl);
                if (ip != null)
                {
                    request.Proxy = new WebProxy(ip.Address, ip.Port);
                }
                if (timeOut.HasValue)
                {
                    request.ReadWriteTimeout = timeOut.Value * 1000;
                    request.Timeout = timeOut.Value * 1000;
                }
                if (!string.IsNullOrEmpty(refererUrl))
                {
                    request.Referer = refererUrl;
                }
                request.Method = string.IsNullOrWhiteSpace(method) ? "POST" : method;
                if (contentType == ContentType.Form)
                {
                    request.ContentType = "application/x-www-form-urlencoded; charset=" + encoding.WebName;
                }
                else if (contentType == ContentType.Json)
                {
                    request.ContentType = "application/json";
                }
                else if (contentType == ContentType.Boundary)
                {
                    request.ContentType = "multipart/form-data; boundary=" + boundary;
                }
                if (requestHeaders != null && requestHeaders.Count > 0)
                {
                    foreach (var header in requestHeaders)
                    {
                        request.Headers.Add(header.Key, header.Value);
                    }
                }
                request.CookieContainer = cookieContainer;
                request.KeepAlive = false;
                request.AllowAutoRedirect = true;
                if (!string.IsNullOrWhiteSpace(userAgent))
                {
                    request.UserAgent = userAgent;
                }
                // bytes is sent unchanged, so encoding only labels the Form content type and
                // decodes the reply. A null array throws here with an exception that is not a
                // WebException, so the result is UnknownError.
                request.ContentLength = bytes.Length;
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                }
                using (var response = (HttpWebResponse)request.GetResponse())
                using (Stream responseStream = response.GetResponseStream())
                {
                    return GetResult(response, responseStream, actionType, encoding, filePath);
                }
            }
            catch (WebException ex)
            {
                if (IsOnExpReRequest(ip, allowableIfErrTryTime, ex))
                {
                    if (notify != null)
                    {
                        notify("重试" + method + "：" + allowableIfErrTryTime);
                    }
                    // The same byte array is resent on every retry.
                    return Post(requestUrl, encoding, bytes, cookieContainer, actionType, userAgent, refererUrl,
                        requestHeaders, ip, timeOut, allowableIfErrTryTime, filePath, contentType, boundary, method,
                        notify);
                }
                string strings;
                WebHeaderCollection headers;
                if (ex.Response != null)
                {
                    using (var response = (HttpWebResponse)ex.Response)
                    using (Stream responseStream = response.GetResponseStream())
                    using (var reader = new StreamReader(responseStream, encoding))
                    {
                        strings = reader.ReadToEnd();
                        headers = response.Headers;
                    }
                }
                else
                {
                    strings = "";
                    headers = new WebHeaderCollection();
                }
                return new QualarexResponse { Status = ex.Status, Strings = strings, ErrMsg = ex.Message, ReponseHeaders = headers };
            }
            catch (Exception ex)
            {
                return new QualarexResponse { Status = WebExceptionStatus.UnknownError, ErrMsg = ex.Message, ReponseHeaders = new WebHeaderCollection() };
            }
        }

        /// <summary>
        /// Get请求
        /// </summary>
        public static QualarexResponse Get(string requestUrl, Encoding encoding, CookieContainer cookieContainer = null,
            ActionType actionType = ActionType.String, string userAgent = null, string refererUrl = null,
            IDictionary<string, string> requestHeaders = null, IP ip = null, int? timeOut = null,
            int allowableIfErrTryTime = 1, string filePath = null, string contentType = null,
            Action<string> notify = null)
        {
            allowableIfErrTryTime--;
            try
            {
                // Wrapping the URL in a Uri means a relative or malformed address throws
                // UriFormatException, which gives UnknownError.
                var request = (HttpWebRequest)WebRequest.Create(new Uri(requestUrl));
                if (ip != null)
                {
                    request.Proxy = new WebProxy(ip.Address, ip.Port);
                }
                if (timeOut.HasValue)
                {
                    request.ReadWriteTimeout = timeOut.Value * 1000;
                    request.Timeout = timeOut.Value * 1000;
                }
                // Unlike Post, the container is only assigned when one is given.
                if (cookieContainer != null)
                {
                    request.CookieContainer = cookieContainer;
                }
                request.KeepAlive = false;
                request.AllowAutoRedirect = true;
                if (!string.IsNullOrEmpty(refererUrl))
                {
                    request.Referer = refererUrl;
                }
                if (!string.IsNullOrWhiteSpace(userAgent))
                {
                    request.UserAgent = userAgent;
                }
                if (requestHeaders != null && requestHeaders.Count > 0)
                {
                    foreach (var header in requestHeaders)
                    {
                        request.Headers.Add(header.Key, header.Value);
                    }
                }
                // Here contentType is a raw header string, not the ContentType enum, and no body
                // is written. Method is never set, so the HttpWebRequest default GET is used.
                if (!string.IsNullOrWhiteSpace(contentType))
                {
                    request.ContentType = contentType;
                }
                using (var response = (HttpWebResponse)request.GetResponse())
                using (Stream responseStream = response.GetResponseStream())
                {
                    return GetResult(response, responseStream, actionType, encoding, filePath);
                }
            }
            catch (WebException ex)
            {
                if (IsOnExpReRequest(ip, allowableIfErrTryTime, ex))
                {
                    if (notify != null)
                    {
                        notify("重试GET：" + allowableIfErrTryTime);
                    }
                    // The retry repeats the GET with the same arguments and the decremented
                    // counter.
                    return Get(requestUrl, encoding, cookieContainer, actionType, userAgent, refererUrl,
                        requestHeaders, ip, timeOut, allowableIfErrTryTime, filePath, contentType, notify);
                }
                string strings;
                WebHeaderCollection headers;
                if (ex.Response != null)
                {
                    using (var response = (HttpWebResponse)ex.Response)
                    using (Stream responseStream = response.GetResponseStream())
                    using (var reader = new StreamReader(responseStream, encoding))
                    {
                        strings = reader.ReadToEnd();
                        headers = response.Headers;
                    }
                }
                else
                {
                    strings = "";
                    headers = new WebHeaderCollection();
                }
                return new QualarexResponse { Status = ex.Status, Strings = strings, ErrMsg = ex.Message, ReponseHeaders = headers };
            }
            catch (Exception ex)
            {
                return new QualarexResponse { Status = WebExceptionStatus.UnknownError, ErrMsg = ex.Message, ReponseHeaders = new WebHeaderCollection() };
            }
        }

        /// <summary>
        /// 上传文件，文件内容前后分别写入headerPostParams与footerPostParams
        /// </summary>
        public static QualarexResponse PostFile(string requestUrl, Encoding encoding, CookieContainer cookieContainer,
            string filePath, string headerPostParams, string footerPostParams, string boundary,
            ContentType contentType = ContentType.Boundary, string userAgent = null, string refererUrl = null,
            IDictionary<string, string> requestHeaders = null, IP ip = null, int? timeOut = null,
            int allowableIfErrTryTime = 1, Action<string> notify = null)
        {
            // The counter decrements before the attempt, with the same meaning as in Post.
            allowableIfErrTryTime--;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(requestUrl);
                if (ip != null)
                {
                    request.Proxy = new WebProxy(ip.Address, ip.Port);
                }
                if (timeOut.HasValue)
                {
                    request.ReadWriteTimeout = timeOut.Value * 1000;
                    request.Timeout = timeOut.Value * 1000;
                }
                if (cookieContainer != null)
                {
                    request.CookieContainer = cookieContainer;
                }
                request.KeepAlive = false;
                request.AllowAutoRedirect = true;
                if (!string.IsNullOrEmpty(refererUrl))
                {
                    request.Referer = refererUrl;
                }
                if (!string.IsNullOrWhiteSpace(userAgent))
                {
                    request.UserAgent = userAgent;
                }
                if (requestHeaders != null && requestHeaders.Count > 0)
                {
                    foreach (var header in requestHeaders)
                    {
                        request.Headers.Add(header.Key, header.Value);
                    }
                }
                // The verb is always POST; there is no method parameter here.
                request.Method = "POST";
                if (contentType == ContentType.Form)
                {
                    request.ContentType = "application/x-www-form-urlencoded; charset=" + encoding.WebName;
                }
                else if (contentType == ContentType.Json)
                {
                    // Unlike Post, the Json content type here carries the charset of encoding.
                    request.ContentType = "application/json; charset=" + encoding.WebName;
                }
                else if (contentType == ContentType.Boundary)
                {
                    request.ContentType = "multipart/form-data; boundary=" + boundary;
                }
                // A missing or locked file throws an IO exception, not a WebException, so the
                // result is UnknownError with no retry.
                using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // Null header or footer text makes GetBytes throw an ArgumentNullException,
                    // which gives UnknownError; empty strings add zero bytes.
                    byte[] headerBytes = encoding.GetBytes(headerPostParams);
                    byte[] footerBytes = encoding.GetBytes(footerPostParams);
                    // ContentLength is the sum of the three parts and must match what is written.
                    // For example, a 120-byte header, a 2048-byte file and a 40-byte footer give
                    // 2208.
                    request.ContentLength = headerBytes.Length + fileStream.Length + footerBytes.Length;
                    using (Stream requestStream = request.GetRequestStream())
                    {
                        requestStream.Write(headerBytes, 0, headerBytes.Length);
                        // The buffer is sized to the whole file, so the loop normally finishes in
                        // one read. An empty file gives a zero-length buffer, Read returns 0 and
                        // nothing is copied.
                        var buffer = new byte[(int)fileStream.Length];
                        int readLength;
                        while ((readLength = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            requestStream.Write(buffer, 0, readLength);
                        }
                        // The footer is written after the file content, so the body order is
                        // header, file, footer.
                        requestStream.Write(footerBytes, 0, footerBytes.Length);
                    }
                }
                using (var response = (HttpWebResponse)request.GetResponse())
                using (Stream responseStream = response.GetResponseStream())
                using (var reader = new StreamReader(responseStream, encoding))
                {
                    // The reply is always decoded as text; ActionType and GetResult are not used
                    // here.
                    return new QualarexResponse { Status = WebExceptionStatus.Success, Strings = reader.ReadToEnd(), ReponseHeaders = response.Headers };
                }
            }
            catch (WebException ex)
            {
                if (IsOnExpReRequest(ip, allowableIfErrTryTime, ex))
                {
                    if (notify != null)
                    {
                        notify("重试PostFile：" + allowableIfErrTryTime);
                    }
                    return PostFile(requestUrl, encoding, cookieContainer, filePath, headerPostParams,
                        footerPostParams, boundary, contentType, userAgent, refererUrl, requestHeaders, ip, timeOut,
                        allowableIfErrTryTime, notify);
                }
                string strings;
                WebHeaderCollection headers;
                if (ex.Response != null)
                {
                    using (var response = (HttpWebResponse)ex.Response)
                    using (Stream responseStream = response.GetResponseStream())
                    using (var reader = new StreamReader(responseStream, encoding))
                    {
                        strings = reader.ReadToEnd();
                        headers = response.Headers;
                    }
                }
                else
                {
                    strings = "";
                    headers = new WebHeaderCollection();
                }
                return new QualarexResponse { Status = ex.Status, Strings = strings, ErrMsg = ex.Message, ReponseHeaders = headers };
            }
            catch (Exception ex)
            {
                return new QualarexResponse { Status = WebExceptionStatus.UnknownError, ErrMsg = ex.Message, ReponseHeaders = new WebHeaderCollection() };
            }
        }

        /// <summary>
        /// 按请求行为生成返回实体
        /// </summary>
        private static QualarexResponse GetResult(HttpWebResponse response, Stream stream, ActionType actionType,
            Encoding encoding, string filePath = null)
        {
            QualarexResponse result;
            // String decodes the whole body with the caller's encoding into Strings.
            if (actionType == ActionType.String)
            {
                using (var reader = new StreamReader(stream, encoding))
                {
                    result = new QualarexResponse { Status = WebExceptionStatus.Success, Strings = reader.ReadToEnd(), ReponseHeaders = response.Headers };
                }
            }
            else if (actionType == ActionType.Bytes)
            {
                // Bytes buffers the entire body in memory before ToArray copies it out.
                using (var memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    result = new QualarexResponse { Status = WebExceptionStatus.Success, Bytes = memoryStream.ToArray(), ReponseHeaders = response.Headers };
                }
            }
            else
            {
                // Any actionType other than String or Bytes writes the body to filePath.
                // FileMode.Create overwrites an existing file, and a null filePath throws, which
                // the caller's general catch turns into UnknownError.
                using (var fileStream = new FileStream(filePath, FileMode.Create))
                {
                    stream.CopyTo(fileStream);
                    result = new QualarexResponse { Status = WebExceptionStatus.Success, FilePath = filePath, ReponseHeaders = response.Headers };
                }
            }
            return result;
        }

        /// <summary>
        /// 使用代理且代理连接失败时是否重新请求
        /// </summary>
        private static bool IsOnExpReRequest(IP ip, int allowableIfErrTryTime, WebException exp)
        {
            // A retry is allowed only when a proxy was used, an attempt remains, and the status is
            // a proxy name resolution failure, a connect failure or a proxy refusal. Timeouts and
            // HTTP error statuses are never retried.
            return ip != null && allowableIfErrTryTime > 0 &&
                   (exp.Status == WebExceptionStatus.ProxyNameResolutionFailure ||
                    exp.Status == WebExceptionStatus.ConnectFailure ||
                    exp.Status == WebExceptionStatus.RequestProhibitedByProxy);
        }
    }

    /// <summary>
    /// Http请求调用获得返回行为
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// 返回请求数据为Http返回字符串,返回类型为YunResponse
        /// </summary>
        String = 0,
        /// <summary>
        /// 返回请求数据为Http返回文件流字节数组,返回类型为YunResponse实体类,实体类中的Bytes属性保存返回的文件流字节数组(QualarexResponse.Bytes)
        /// </summary>
        Bytes = 1,
        /// <summary>
        /// 返回请求数据为输出一个Http返回文件,返回类型为YunResponse实体类，并返回YunResponse实体类的FilePath属性为该文件目录地址(QualarexResponse.FilePath)
        /// </summary>
        File = 2
    }
    /// <summary>
    /// 请求参数内容http://www.w3school.com.cn/tags/att_form_enctype.asp
    /// </summary>
    public enum ContentType
    {
        /// <summary>
        /// 标准类容只包含提交的参数
        /// </summary>
        Form = 0,
        /// <summary>
        /// Json格式内容
        /// </summary>
        Json =1,
        /// <summary>
        /// 包括Form内容得Html表单控件域类容
        /// </summary>
        Boundary = 2,
        /// <summary>
        /// 无编码类容
        /// </summary>
        None = 3
    }
}
