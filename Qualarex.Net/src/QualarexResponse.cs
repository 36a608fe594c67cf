using System;
using System.Linq;
using System.Net;

namespace Qualarex.Net
{
    /// <summary>
    /// Http返回实体类父类，ActionType.String时返回实体类的Strings属性就是返回实体数据,ActionType.Bytes时返回实体类的Bytes属性就是返回实体数据
    /// </summary>
    public class QualarexResponse
    {
        /// <summary>
        /// Strings and ErrMsg start as empty strings so Contains and ToAllString can call into them
        /// even when a request never filled them.
        /// </summary>
        public QualarexResponse()
        {
            this.Strings = this.ErrMsg = "";
        }

        /// <summary>
        /// 请求响应状态，如果为Success正常
        /// </summary>
        public WebExceptionStatus Status { get; set; } 
        /// <summary>
        /// 请求错误信息
        /// </summary>
        public string ErrMsg { get; set; }
        /// <summary>
        /// 请求行为为ActionType.String时返回数据
        /// </summary>
        public string Strings { get; set; }
        /// <summary>
        /// 请求行为为ActionType.Bytes时返回数据
        /// </summary>
        public byte[] Bytes { get; set; }
        /// <summary>
        /// 请求行为为ActionType.File时返回数据
        /// </summary>
        public string FilePath;
        /// <summary>
        /// 请求响应头
        /// </summary>
        public WebHeaderCollection ReponseHeaders { get; set; }

        /// <summary>
        /// Http请求全部返回
        /// </summary>
        /// <returns></returns>
        public string ToAllString()
        {
            // ReponseHeaders is not set by the constructor, so on a bare instance it concatenates
            // as an empty value.
            return "Status：" + Status + " Strings：" + Strings + " ErrMsg：" + ErrMsg + " ReponseHeaders：" + ReponseHeaders;
        }

        /// <summary>
        /// 返回是否包含指定字符串
        /// </summary>
        /// <param name="value"></param>
        /// <param name="caseSensitive">是否区分大小写</param>
        /// <returns></returns>
        public bool Contains(string value, int caseSensitive = 0)
        {
            // Zero searches case-sensitively; 1 compares upper-cased copies and any other value
            // lower-cased copies. ReponseHeaders must be non-null, which every request method
            // guarantees.
            if (caseSensitive == 0)
            {
                return Strings.Contains(value) || ErrMsg.Contains(value) ||  ReponseHeaders.ToString().Contains(value);
            }
            else if (caseSensitive == 1)
            {
                value = value.ToUpper();
                return Strings.ToUpper().Contains(value) || ErrMsg.ToUpper().Contains(value) || ReponseHeaders.ToString().ToUpper().Contains(value);
            }
            else
            {
                value = value.ToLower();
                return Strings.ToLower().Contains(value) || ErrMsg.ToLower().Contains(value) || ReponseHeaders.ToString().ToLower().Contains(value);
            }
        }


        /// <summary>
        /// 相当于Strings属性，返回Http返回字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.Strings;
        }

        /// <summary>
        /// Compares only the Strings body, so a failed response whose error page equals str also
        /// matches. A null rr equals only a null str, so "response == null" works as a null check.
        /// </summary>
        public static bool operator ==(QualarexResponse rr,string str)
        {
            return rr?.Strings == str;
        }

        /// <summary>
        /// Must stay the exact negation of the == operator above; C# requires the pair to be
        /// declared together.
        /// </summary>
        public static bool operator !=(QualarexResponse rr, string str)
        {
            return rr?.Strings != str;
        }
    }
}
