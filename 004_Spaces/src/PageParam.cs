using System;
using System.Text;
using System.Web;

namespace Spaces
{
    /// <summary>
    /// 取自QueryString的参数;
    /// </summary>
    public class PageParam
    {
        /// <summary>
        /// 快捷方式,将返回从QueryString中取自指定的key的Int值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static int GetIntValue(string key)
        {
            // Returns -1 when the key is missing or not an integer, so a literal "-1" looks the
            // same as no value.
            return GetIntFromQueryString(key);
        }

        /// <summary>
        /// 快捷方式,将返回从表单中取自指定的key的Int值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static int GetPostIntValue(string key)
        {
            // Same -1 rule as GetIntValue, read from the posted form.
            return GetIntFromPostString(key);
        }

        /// <summary>
        /// 快捷方式,将返回从QueryString中取自指定的key的String值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetStringValue(string key)
        {
            string value = string.Empty;
            // A missing key gives an empty string, never null.
            string _value = GetContext().Request.QueryString[key];
            if (_value == null)
                return value;
            try
            {
                // Cuts at the first '#' only when it is not the first character: "12#top" gives
                // "12", but "#top" is kept whole.
                if (_value.IndexOf("#") > 0)
                    _value = _value.Substring(0, _value.IndexOf("#"));
                value = _value;
            }
            catch
            {
                //ignore all the exception
            }
            return value;
        }

        /// <summary>
        /// 获得一个逗号分隔的参数串
        /// </summary>
        /// <param name="fix">参数前辍</param>
        /// <returns></returns>
        public static string GetParamList(string fix)
        {
            System.Collections.Specialized.NameValueCollection nvc = GetContext().Request.Form;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < nvc.Count; i++)
            {

                // Joins the values of form fields whose name starts with fix, in form order. For
                // example, chk1=3 and chk2=5 give "3,5".
                if (nvc.GetKey(i).StartsWith(fix))
                {
                    sb.AppendFormat("{0},", nvc[i]);
                }
            }
            // Removes the trailing comma. With no match, the result is an empty string.
            if (sb.Length > 0)
                sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }


        public static string[] GetParamArr(string fix)
        {
            System.Collections.Specialized.NameValueCollection nvc = GetContext().Request.Form;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < nvc.Count; i++)
            {
                if (nvc.GetKey(i).StartsWith(fix))
                {
                    sb.AppendFormat("{0},", nvc[i]);
                }
            }
            if (sb.Length > 0)
                sb.Remove(sb.Length - 1, 1);
            // With no match, this returns one empty string, not an empty array. A value that
            // contains commas splits into several items.
            return sb.ToString().Split(',');
        }

        /// <summary>
        /// 取页面参数
        /// </summary>
        /// <returns></returns>
        public static string GetPageParams()
        {
            // Rebuilds the query as "?a=1&b=2" from the decoded values, URL-encoded again. An empty
            // query gives an empty string.
            System.Collections.Specialized.NameValueCollection nvc = GetContext().Request.QueryString;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < nvc.Count; i++)
            {
                if (i == 0)
                    sb.AppendFormat("?{0}={1}", HttpUtility.UrlEncode(nvc.GetKey(i)), HttpUtility.UrlEncode(nvc[i]));
                else
                    sb.AppendFormat("&{0}={1}", HttpUtility.UrlEncode(nvc.GetKey(i)), HttpUtility.UrlEncode(nvc[i]));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 增加页面参数
        /// </summary>
        /// <param name="param"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static string AddPageParams(string param, string Value)
        {
            // "?a=1" plus ("p", "2") gives "?a=1&p=2", and with no current query the result is
            // "?p=2".
            string query = GetPageParams();
            return string.Format("{0}{1}{2}={3}", query, query == "" ? "?" : "&", param, Value);
        }
        private static HttpContext GetContext()
        {
            return HttpContext.Current;
        }



        /// <summary>
        /// Get an int from the query string
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static int GetIntFromQueryString(string key)
        {
            return GetIntFromQueryString(GetContext(), key);
        }

        /// <summary>
        /// Get an int from the post string -return -1 if the key doesn't exist or value wasn't a valid int
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static int GetIntFromPostString(string key)
        {
            return GetIntFromPostString(GetContext(), key);
        }

        /// <summary>
        /// 从表单中得到整型
        /// </summary>
        /// <param name="context"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static int GetIntFromPostString(HttpContext context, string key)
        {
            int value = -1;
            string _value = context.Request.Form[key];
            if (_value == null)
                return value;
            try
            {
                // A bad format or overflow lands in the catch and leaves -1. "abc" and
                // "99999999999" both give -1; " 12 " gives 12.
                value = Convert.ToInt32(_value);
            }
            catch
            {
                //ignore all the exception
            }
            return value;
        }

        /// <summary>
        /// Get an int from the query string - return -1 if the key doesn't exist or value wasn't a valid int
        /// </summary>
        /// <param name="context"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static int GetIntFromQueryString(HttpContext context, string key)
        {
            int value = -1;
            string _value = context.Request.QueryString[key];
            if (_value == null)
                return value;
            try
            {
                // Cuts at '#' as GetStringValue does, so "7#c" gives 7.
                if (_value.IndexOf("#") > 0)
                    _value = _value.Substring(0, _value.IndexOf("#"));
                value = Convert.ToInt32(_value);
            }
            catch
            {
                //ignore all the exception
            }
            return value;
        }
    }
}
