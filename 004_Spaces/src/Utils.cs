/*
 * Static helpers for a web file-space site: random digit and password strings, time-based file
 * names, text truncation and escaping, virtual path normalisation and navigation, recursive folder
 * copy and sizing, pager HTML, permission-letter strings, name checks, emoticon markup and image
 * downsizing. The methods do not call one another except in a few places: GetDistinctFileName uses
 * GetRandomNumber, and GetFileSize delegates to DirSize. The only shared state is the two key
 * fields, which the four ID and directory encryption helpers pass to Des. FormatCurrentPath,
 * GetOSVersion and GetBrowserName read per-request objects from SelroRelContext.Current or
 * HttpContext.Current, so they only work while a request is being served.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using System.Collections;
using System.Drawing;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Spaces
{
    /// <summary>
    /// Every member is static; the two key fields are read once when the type is first touched and
    /// never reassigned afterwards.
    /// </summary>
    public class Utils
    {
        // The keys are the site's appSettings "fileKey" and "folderKey" in web.config.
        private static readonly string fileKey = System.Configuration.ConfigurationManager.AppSettings["fileKey"]; //8位,文件用
        /// <summary>
        /// folderKey is used only by EncryptDir and DecryptDir, and fileKey only by EncryptID and
        /// DecryptID; a setting that is absent from appSettings leaves the field null.
        /// </summary>
        private static readonly string folderKey = System.Configuration.ConfigurationManager.AppSettings["folderKey"]; //8位，目录用

        /// <summary>
        /// 返回指定长度的随机数
        /// <example>
        /// GetRandomNumber(4);
        /// </example>
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string GetRandomNumber(int length)
        {
            // Builds the result one decimal digit at a time; a length of zero or less skips the
            // loop and returns an empty string.
            string[] strArray = "0,1,2,3,4,5,6,7,8,9".Split(Convert.ToChar(","));
            string str = "";
            // -1 is not a digit, so it marks the first pass, on which the default time-seeded
            // Random is used and no digit is rejected.
            int lastDigit = -1;
            Random random = new Random();
            for (int i = 0; i < length; i++)
            {
                // From the second digit on, a new generator is created whose seed mixes the
                // previous digit, the position and the current tick count truncated to int.
                if (lastDigit != -1)
                    random = new Random(lastDigit * i * ((int)DateTime.Now.Ticks));
                int digit = random.Next(10);
                // Redraws until the digit differs from the previous one, so no two adjacent
                // characters of the result are equal; after a 3, for example, only the other nine
                // digits can follow.
                while (lastDigit == digit)
                {
                    digit = random.Next(10);
                }
                lastDigit = digit;
                // digit is 0 to 9, so it indexes straight into the ten single-character strings
                // produced by the split above.
                str = str + strArray[digit];
            }
            return str;
        }

        /// <summary>
        /// 获取不重复的文件名同日期类似
        /// <example>
        /// DateTime NowTime=DateTime.Now;
        /// string NowTimeStr=NowTime.Year.ToString()+NowTime.Month.ToString()+NowTime.Day.ToString()+NowTime.Hour.ToString()+NowTime.Minute.ToString()+NowTime.Second.ToString()+GetRandomNumber(3)
        /// </example>
        /// </summary>
        /// <returns></returns>
        public static string GetDistinctFileName(string suffix)
        {
            // Concatenates year, month, day, hour, minute and second with no zero padding, so
            // month 3 contributes "3" and not "03", then appends three random digits with no two
            // adjacent digits equal. Each part reads DateTime.Now separately.
            string str = "";
            str += DateTime.Now.Year.ToString().Trim();
            str += DateTime.Now.Month.ToString().Trim();
            str += DateTime.Now.Day.ToString().Trim();
            str += DateTime.Now.Hour.ToString().Trim();
            str += DateTime.Now.Minute.ToString().Trim();
            str += DateTime.Now.Second.ToString();
            str += GetRandomNumber(3);
            // An empty suffix gives a name with no dot; a null suffix is not equal to "" and
            // concatenates as nothing, so the name ends with a bare dot.
            if (suffix != "")
                str = str + "." + suffix;
            return str;
        }

        /// <summary>
        /// 格式化长度
        /// <example>
        /// 过滤HTML：FormatLength(StringHelper.StripHtml(dr["content"]),40)
        /// 一般情况：FormatLength(dr["title"],40)
        /// </example>
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string FormatLength(object obj, int length)
        {
            // obj must not be null, since ToString is called on it directly; the length check
            // counts UTF-16 characters.
            string sTemp = obj.ToString();
            // Only strictly longer text is cut: "abcdefgh" with length 5 becomes "abcde...", eight
            // characters in all, while a five-character string comes back unchanged.
            if (sTemp.Length > length)
                return string.Format("{0}...", sTemp.Substring(0, length));
            return sTemp;
        }

        /// <summary>
        /// 检查文件是否是合法的图像文件
        /// </summary>
        /// <param name="suffix"></param>
        /// <returns></returns>
        public static bool IsValidImageType(string suffix)
        {
            // The suffix is compared exactly and case-sensitively and without a leading dot, so
            // "jpg" passes but "JPG" and ".jpg" do not.
            bool isValid = false;
            if (suffix == "jpg")
                isValid = true;
            if (suffix == "jpeg")
                isValid = true;
            if (suffix == "gif")
                isValid = true;
            if (suffix == "png")
                isValid = true;
            return isValid;
        }

        /// <summary>
        /// 从给定目录得到指定层的目录
        /// 例如传入/aa/bb/cc 返回 /aa/bb/
        /// </summary>
        /// <param name="m_CurrentDir"></param>
        /// <returns></returns>
        public static string DirUp(string m_CurrentDir)
        {
            // Worked case: "/aa/bb/cc/" becomes "/aa/bb/cc", then "aa/bb/cc", splits into aa, bb,
            // cc, and is rebuilt from all but the last chunk as "/aa/bb/". Replace makes a single
            // pass, so "///" only shrinks to "//".
            m_CurrentDir = m_CurrentDir.Replace("//", "/");
            // Trailing and leading slashes are removed so that Split yields no empty first or last
            // chunk and the final chunk is the directory being left.
            if (m_CurrentDir.EndsWith("/")) m_CurrentDir = m_CurrentDir.Remove(m_CurrentDir.Length - 1, 1);
            if (m_CurrentDir.Length > 0) if (m_CurrentDir.StartsWith("/")) m_CurrentDir = m_CurrentDir.Remove(0, 1);
            string[] chunks = m_CurrentDir.Split('/');
            // With one chunk or none there is no parent to return: "aa" or "/aa/" returns "aa",
            // and "" returns "", with no slashes added.
            if (chunks.Length > 1)
            {
                // The rebuilt parent starts and ends with "/", so it is ready to be used as a
                // directory prefix.
                m_CurrentDir = "/";
                for (int i = 0; i < chunks.Length - 1; i++)
                {
                    m_CurrentDir += chunks[i] + "/";
                }
                if (m_CurrentDir.Length == 0)
                {
                    m_CurrentDir = "/";
                }
            }
            return m_CurrentDir;
        }


        /// <summary>
        /// 格式化路径，并把处于多级目录内的路径分隔符转换为",",以便进行权限控制
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetAndNormailizePath(string path)
        {
            // Backslashes become forward slashes and a trailing slash is ensured before the path
            // is split into segments.
            string formatedPath = path.Replace(@"\", "/");
            if (!formatedPath.EndsWith("/")) formatedPath += "/";
            // The leading-slash check looks at the caller's original string, so "\a" gets a second
            // leading slash here; the "//" collapse further down merges it again.
            if (!path.StartsWith("/")) formatedPath = "/" + formatedPath;
            ArrayList al = new ArrayList();
            // Splitting a path that begins and ends with "/" yields an empty first and last
            // element, which the rebuild loop turns back into the outer slashes.
            al.AddRange(formatedPath.Split('/'));
            formatedPath = "";
            // Each ".." segment removes itself and the segment before it, and i steps back so the
            // element that slid into place is examined next. Trace for "/a/b/../c": segments "",
            // a, b, .., c, "" lose b and .., leaving "", a, c, "".
            for (int i = 0; i < al.Count; i++)
            {
                if (al[i].ToString() == "..")
                {
                    if (i > 0)
                    {
                        al.RemoveAt(i - 1);
                        i--;
                    }
                    al.RemoveAt(i);
                    i--;
                }
            }
            // Every remaining segment is written followed by "/", so the trace above gives
            // "/a/c//" at this point.
            for (int i = 0; i < al.Count; i++)
            {
                formatedPath += al[i] + "/";
            }
            // Strips any ".." left inside a segment, for example "a..b" becomes "ab", so no parent
            // reference survives into the result.
            formatedPath = formatedPath.Replace("..", "");
            // Each replacement runs once over the string; in the running example "/a/c//"
            // collapses to "/a/c/".
            formatedPath = formatedPath.Replace(@"/./", @"/");
            formatedPath = formatedPath.Replace("//", "/");

            // Guards against returning an empty string by falling back to the root "/".
            if (formatedPath.Length == 0)
            {
                formatedPath = "/";
            }
            return formatedPath;

        }

        /// <summary>
        /// 格式化CurrentPath
        /// </summary>
        /// <returns></returns>
        public static string FormatCurrentPath()
        {
            // The context stores the current directory with commas as separators, so "aa,bb" is
            // turned into "aa/bb" and then prefixed to "/aa/bb"; null or blank values become the
            // root "/".
            string m_CurrentDir = SelroRelContext.Current.CurrentDirectory;
            if (m_CurrentDir != null && m_CurrentDir.Trim() != "")
            {
                m_CurrentDir = m_CurrentDir.Replace(@",", "/");
            }
            else
            {
                m_CurrentDir = "/";
            }
            // Ensures a leading slash when the stored directory did not start with a separator, so
            // callers always get an absolute virtual path.
            if (!m_CurrentDir.StartsWith("/")) m_CurrentDir = "/" + m_CurrentDir;
            return m_CurrentDir;
        }

        /// <summary>
        /// 格式化空间显示大小
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public static string FormatSpaceSize(long size)
        {
            string sSize = string.Empty;
            // Thresholds are strict greater-than tests: exactly 1048576 bytes shows as "1024KB"
            // and exactly 1024 bytes as "1024字节", while 1536 bytes shows as "1.5KB". The size is
            // divided as a float and rounded to two decimals.
            if (size > 1048576)
            {
                sSize = Math.Round((float)size / 1048576, 2) + "MB";
            }
            else if (size > 1024)
            {
                sSize = Math.Round((float)size / 1024, 2) + "KB";
            }
            else
            {
                sSize = size + "字节";
            }
            return sSize;
        }


        /// <summary>
        /// 拷贝目录
        /// </summary>
        /// <param name="path"></param>
        /// <param name="destPath"></param>
        public static void CopyDir(string path, string destPath)
        {
            // Copies files and then subdirectories depth-first; a source folder that does not
            // exist makes the call return without doing anything.
            DirectoryInfo di = new DirectoryInfo(path);
            DirectoryInfo destdir = new DirectoryInfo(destPath);
            if (di.Exists)
            {
                //检查拷贝的目标目录是存在
                if (!destdir.Parent.Exists)
                    throw new Exception("新目录不存在！");
                if (!destdir.Exists)
                    destdir.Create();

                //拷贝文件
                foreach (FileInfo fi in di.GetFiles())
                {
                    // The overwrite flag is true, so files already present in the destination are
                    // replaced.
                    fi.CopyTo(Path.Combine(destPath, fi.Name), true);
                }

                //拷贝子目录
                foreach (DirectoryInfo fd in di.GetDirectories())
                {
                    // Recursing with the child's full path and the matching destination child
                    // reproduces the whole tree; each level re-checks that its parent exists,
                    // which holds because the caller's level created it.
                    CopyDir(fd.FullName, Path.Combine(destdir.FullName, fd.Name));
                }
            }
        }

        /// <summary>
        /// 得到文件夹大小
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public static long GetFileSize(String folder)
        {
            // Returns the total bytes of all files under the folder by delegating to DirSize; any
            // IO or permission exception from DirSize reaches the caller.
            DirectoryInfo diSource = new DirectoryInfo(folder);
            return DirSize(diSource);
        }

        private static long GetFileSize(String folder, long size)
        {
            try
            {
                DirectoryInfo diSource = new DirectoryInfo(folder);

                foreach (FileInfo fi in diSource.GetFiles())
                {
                    size += fi.Length;
                }

                foreach (DirectoryInfo fd in diSource.GetDirectories())
                {
                    GetFileSize(Path.Combine(folder, fd.Name), size);
                }
            }
            catch
            {
                return 0;
            }
            return size;
        }

        /// <summary>
        /// Sums the lengths of the files directly in d and adds the recursive total of each
        /// subdirectory, so a tree holding files of 10 and 20 bytes plus a subfolder with one
        /// 5-byte file gives 35. Exceptions are not caught here.
        /// </summary>
        public static Int64 DirSize(DirectoryInfo d)
        {
            Int64 Size = 0;
            // Add file sizes.
            FileInfo[] fis = d.GetFiles();

            foreach (FileInfo fi in fis)
            {

                Size += fi.Length;
            }
            // Add subdirectory sizes.
            DirectoryInfo[] dis = d.GetDirectories();

            foreach (DirectoryInfo di in dis)
            {

                Size += DirSize(di);

            }
            return (Size);
        }

        /// <summary>
        /// 替换方法
        /// </summary>
        /// <param name="source"></param>
        /// <param name="regex"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string Replace(string source, string regex, string key)
        {
            // regex is a pattern matched case-insensitively, and key is a replacement string, so
            // "$1"-style substitutions in key refer to groups in the pattern.
            return Regex.Replace(source, regex, key, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// 得到分页的html
        /// </summary>
        /// <param name="totalCount"></param>
        /// <param name="currentPage"></param>
        /// <param name="totalPage"></param>
        /// <returns></returns>
        public static string GetPagerHTML(int totalCount, int currentPage, int totalPage, string paramsString, string pageSize)
        {
            // Builds the pager as HTML text: totals, first page, a five-page back jump, up to two
            // earlier pages, the current page in red, up to two later pages, a five-page forward
            // jump and the last page. Each link is "?" plus paramsString plus "&Page=n".
            StringBuilder sb = new StringBuilder();
            sb.Append("记录总数" + totalCount.ToString() + "&nbsp;");
            sb.Append("每页" + pageSize + "条&nbsp;");
            sb.Append("共" + totalPage.ToString() + "页&nbsp;");
            //首页
            if (currentPage != 1)
            {
                // On page 1 the first-page link is replaced by plain text, so the current page is
                // never linked to itself.
                sb.Append("<a href=\"?" + paramsString + "&Page=1\" title=\"第一页\">首页</a>&nbsp;");
            }
            else
            {
                sb.Append("首页</a>&nbsp;");
            }

            //上5页
            if (currentPage > 1)
            {
                // The back jump is clamped to page 1: from page 3 it goes to page 1, and from page
                // 8 to page 3.
                sb.Append("<a href=\"?" + paramsString + "&Page=" + Math.Max(1, currentPage - 5) + "\" title=\"上五页\">←</a>&nbsp;");
            }
            else
            {
                sb.Append("←</a>&nbsp;");
            }

            //上2页
            if (currentPage - 2 > 0)
            {
                // With current page 4 of 10 the numbers shown are 2, 3, red 4, 5 and 6; the back
                // arrow targets page 1 and the forward arrow page 9.
                sb.Append("<a href=\"?" + paramsString + "&Page=" + (currentPage - 2) + "\" title=\"第" + (currentPage - 2) + "页\">" + (currentPage - 2) + "</a>&nbsp;");
            }
            //上1页
            if (currentPage - 1 > 0)
            {
                sb.Append("<a href=\"?" + paramsString + "&Page=" + (currentPage - 1) + "\" title=\"第" + (currentPage - 1) + "页\">" + (currentPage - 1) + "</a>&nbsp;");
            }
            //当前页
            sb.Append("<font color=\"#FF0000\">" + currentPage.ToString() + "</font>&nbsp;");

            //下1页
            if (currentPage < totalPage)
            {
                // These strict comparisons against totalPage stop the neighbour links at the last
                // page: on page 9 of 10 only page 10 is linked.
                sb.Append("<a href=\"?" + paramsString + "&Page=" + (currentPage + 1) + "\" title=\"第" + (currentPage + 1) + "页\">" + (currentPage + 1) + "</a>&nbsp;");
            }

            //下2页
            if (currentPage + 1 < totalPage)
            {
                sb.Append("<a href=\"?" + paramsString + "&Page=" + (currentPage + 2) + "\" title=\"第" + (currentPage + 2) + "页\">" + (currentPage + 2) + "</a>&nbsp;");
            }

            //下5页
            if (currentPage < totalPage)
            {
                // The forward jump is clamped to totalPage: from page 7 of 10 it goes to page 10,
                // not 12.
                sb.Append("<a href=\"?" + paramsString + "&Page=" + Math.Min(totalPage, currentPage + 5) + "\" title=\"后五页\">" + "→</a>&nbsp;");
            }
            else
            {
                sb.Append("→</a>&nbsp;");
            }

            //末页
            if (currentPage != totalPage)
            {
                // The last-page link is shown unless the current page equals totalPage exactly.
                sb.Append("<a href=\"?" + paramsString + "&Page=" + totalPage + "\" title=\"最后一页\">末页</a>&nbsp;");
            }
            else
            {
                sb.Append("末页</a>&nbsp;");
            }

            return sb.ToString();
        }

        // 用于返回DateDiff值的对象-时间单位, Date对象日期格式

        public static long DateDiff(string howtocompare, DateTime startDate, DateTime endDate)
        {
            // The span is endDate minus startDate, so it is negative when endDate is earlier and
            // every unit then comes out negative as well.
            long diff = 0;

            TimeSpan TS = new TimeSpan(endDate.Ticks - startDate.Ticks);
            // Unit codes are matched after lower-casing: "h" hours, "m" minutes, "s" seconds, "t"
            // raw ticks, "mm" milliseconds, "yyyy" 365-day years, "q" quarters of a 365-day year,
            // and any other code whole days.
            switch (howtocompare.ToLower())
            {
                // Convert.ToInt32 rounds to the nearest integer with ties going to the even
                // number, so 1.5 hours gives 2 and 2.5 hours also gives 2, rather than truncating.
                case "h": diff = Convert.ToInt32(TS.TotalHours);
                    break;
                case "m": diff = Convert.ToInt32(TS.TotalMinutes); break;
                case "s": diff = Convert.ToInt32(TS.TotalSeconds); break;
                case "t": diff = TS.Ticks; break;
                case "mm": diff = Convert.ToInt64(TS.TotalMilliseconds); break;
                // Years are plain day counts divided by 365, so 730 days gives 2 whatever leap
                // days fall in between.
                case "yyyy": diff = Convert.ToInt32(TS.TotalDays / 365); break;
                case "q": diff = Convert.ToInt32(TS.TotalDays / 365.0 * 4.0); break;
                default: diff = Convert.ToInt32(TS.TotalDays); break;
            }
            return diff;
        }

        /// <summary>
        /// 截取文本
        /// </summary>
        /// <param name="inputStr">需要截取的文本</param>
        /// <param name="length">文本长度</param>
        /// <param name="needAdd">是否添加三个点</param>  
        /// <returns></returns>
        public static string SubStringPlus(string inputStr, int length, bool needAdd)
        {
            // length is counted in byte-like units where a non-ASCII character weighs 2 and an
            // ASCII character 1; if the text fits even when every character weighs 2, it is
            // returned without any work.
            if (inputStr.Length * 2 <= length)
                return inputStr;

            StringBuilder stringBuilder = new StringBuilder();
            int byteLenth = 0;
            bool isOdd = true;

            System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
            // ASCIIEncoding turns each character outside ASCII into '?' (63) with one byte per
            // UTF-16 unit, so byte 63 marks a double-width character; a real '?' in the text is
            // counted as 2 as well.
            byte[] asciicode = ascii.GetBytes(inputStr);

            // Copies characters while tallying their weight and stops once the tally reaches
            // length. For "ab中文cd" and length 4, a brings 1, b brings 2 and 中 brings 4, so the
            // builder holds "ab中" and isOdd is true.
            for (int i = 0; i < asciicode.Length; i++)
            {
                if (asciicode[i] == 63)
                {
                    byteLenth += 2;
                    isOdd = true;
                }
                else
                {
                    byteLenth++;
                    isOdd = false;
                }
                try
                {
                    // Substring(i, 1) copies the i-th UTF-16 unit, which lines up with
                    // asciicode[i] because the ASCII bytes have one entry per unit.
                    stringBuilder.Append(inputStr.Substring(i, 1));
                }
                catch
                {
                    break;
                }
                if (byteLenth >= length)
                {
                    break;
                }
            }

            //判断截取的字符串是否为完整的字符串如果不完整，对字符串进行再处理
            byte[] code = System.Text.Encoding.Default.GetBytes(inputStr);

            //开始截取的字符串被分割为两段
            if (code.Length > length)
            {
                if (needAdd)
                {
                    // A result of a single character is replaced outright by "...".
                    if (stringBuilder.Length < 2)
                    {
                        stringBuilder.Remove(0, 1);
                        stringBuilder.Append("...");
                    }
                    else
                    {
                        //如果截取的点应该计为字符，
                        if (isOdd)
                        {
                            stringBuilder.Remove(stringBuilder.Length - 1, 1);
                            stringBuilder.Append("...");
                        }
                        else
                        {
                            stringBuilder.Remove(stringBuilder.Length - 2, 2);
                            stringBuilder.Append("...");
                        }
                    }
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// 产生随机字符串
        /// </summary>
        /// <param name="pwdlen"></param>
        /// <returns></returns>
        public static string MakePassword(int pwdlen)
        {
            // The alphabet has 62 characters, so each index is a 32-bit value from the
            // cryptographic generator reduced modulo 62; a pwdlen of zero or less returns an empty
            // string.
            string chars = "abcdefghijklmnopqrstuvwxyz0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string str = "";
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < pwdlen; i++)
                {
                    // The same 4-byte buffer is refilled for every character, giving a fresh
                    // random value each time.
                    rng.GetBytes(buffer);
                    int index = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)chars.Length);
                    str = str + chars[index];
                }
            }
            return str;
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="text"></param>
        public static void WriteLog(string fileName, string text)
        {
            // Appends one line to the log; every exception, from directory creation or from file
            // access, is swallowed, so a failed write leaves no trace.
            try
            {
                //确定文件存在再进行存储
                if (fileName.IndexOf(@"\") > -1)
                {
                    // When the name contains a backslash, the folder part before the last one is
                    // created first, so a log in a new folder can be written on the first call.
                    string path = fileName.Substring(0, fileName.LastIndexOf(@"\"));
                    if (!Directory.Exists(path))
                        Directory.CreateDirectory(path);
                }

                // OpenOrCreate keeps existing content; the seek to the end below is what turns the
                // write into an append instead of overwriting from the start.
                using (FileStream stream = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    StreamWriter m_streamWriter = new StreamWriter(stream, System.Text.Encoding.Default);
                    //将写位置移动到结尾处
                    m_streamWriter.BaseStream.Seek(0, SeekOrigin.End);
                    //写入日志内容
                    m_streamWriter.Write(text+"\r\n");
                    // The writer itself is not disposed, so this Flush is what pushes the buffered
                    // text into the stream before the using block closes it.
                    m_streamWriter.Flush();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 过滤非法HTML脚本
        /// </summary>
        /// <param name="inputValue"></param>
        /// <param name="regExp"></param>
        /// <returns></returns>
        public static bool CheckString(string inputValue, string regExp)
        {
            // Returns true when the pattern matches anywhere in the input; no options are applied,
            // so matching is case-sensitive, and a null input or pattern throws.
            Regex ex = new Regex(regExp);
            Match m = ex.Match(inputValue);
            if (m.Success)
                return true;
            return false;
        }

        /// <summary>
        /// 输入文本检查
        /// </summary>
        /// <param name="inputString"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        public static string InputText(string inputString, int maxLength)
        {
            // Null or empty input gives an empty string. Otherwise the text is trimmed and cut to
            // maxLength before escaping, so the result can be longer than maxLength: "a<b" with
            // maxLength 2 becomes "a<" and then "a&lt;".
            StringBuilder retVal = new StringBuilder();
            if ((inputString != null) && (inputString != String.Empty))
            {
                inputString = inputString.Trim();
                if (inputString.Length > maxLength)
                    inputString = inputString.Substring(0, maxLength);
                for (int i = 0; i < inputString.Length; i++)
                {
                    // Double quotes and angle brackets are replaced by their HTML entities; every
                    // other character is copied unchanged.
                    switch (inputString[i])
                    {
                        case '"':
                            retVal.Append("&quot;");
                            break;
                        case '<':
                            retVal.Append("&lt;");
                            break;
                        case '>':
                            retVal.Append("&gt;");
                            break;
                        default:
                            {
                                retVal.Append(inputString[i]);
                                break;
                            }
                    }
                }
                // Apostrophes are turned into spaces after escaping, so "it's" comes back as "it
                // s".
                retVal.Replace("'", " ");
            }
            return retVal.ToString();
        }

        /// <summary>
        /// 检查账户名合法性
        /// </summary>
        /// <param name="ch"></param>
        /// <returns></returns>
        public static bool CheckAccount(string ch)
        {
            // Each character must be an ASCII letter, a digit, '-' or '_'; the first character
            // outside that set returns false, and an empty name passes.
            string checkStr = "1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ-_";
            for (int i = 0; i < ch.Length; i++)
            {
                if (checkStr.IndexOf(ch[i], 0) == -1)
                {
                    return false;
                }
            }

            return true;
        }

        public static string EncodeBase64(string code)
        {
            string encode;
            // The text is encoded as UTF-8 before Base64, so "ab" becomes "YWI="; a null argument
            // throws here, outside the try block.
            byte[] bytes = Encoding.UTF8.GetBytes(code);
            try
            {
                encode = Convert.ToBase64String(bytes);
            }
            catch
            {
                encode = code;
            }
            return encode;
        }

        #region 用户权限检查方法

        /// <summary>
        /// 返回当前用户对当前目录权限与所使用角色权限的交集
        /// </summary>
        /// <param name="guestLimits"></param>
        /// <param name="dirLimits"></param>
        /// <returns></returns>
        public static string GetLimits(string guestLimits, string dirLimits)
        {
            // Keeps each directory permission letter that also appears in the role's letters,
            // preserving the order and repeats of dirLimits: guest "LRW" with directory "LCRD"
            // gives "LR".
            StringBuilder limits = new StringBuilder();
            for (int i = 0; i < dirLimits.Length; i++)
            {
                if (guestLimits.IndexOf(dirLimits[i]) != -1)
                {
                    limits.Append(dirLimits[i]);
                }
            }
            return limits.ToString();
        }

        /// <summary>
        /// 验证目录权限
        /// </summary>
        /// <param name="limits"></param>
        /// <param name="ch"></param>
        /// <returns></returns>
        public static bool VerifyLimit(string limits, char ch)
        {
            // The check is a case-sensitive character search, so 'l' does not match a stored 'L'.
            if (limits.IndexOf(ch) != -1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 检查目录是否合法
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns></returns>
        public static bool CheckFolder(string folderName)
        {
            //用'／'不会创建目录
            string checkStr = @"!@#$%^&*()+=/\｀～！＠＃￥％……＆×（）—＋－＝{}[]：“”,<>.《》?'";
            // Any character from the list, which includes '.', '/' and '\', rejects the name; an
            // empty name passes.
            for (int i = 0; i < folderName.Length; i++)
            {
                if (checkStr.IndexOf(folderName[i], 0) != -1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 检查文件名是否是合法文件名
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool CheckFileName(string fileName)
        {
            //除了.以外的非法字符
            string checkStr = @"!@#$%^&*()+=/\｀～！＠＃￥％……＆×（）—＋－＝{}[]：“”,<>《》?'";
            // Counts dots while scanning; the list above omits '.', so a name with one extension
            // such as "a.txt" passes and "a.b.txt" fails.
            int n = 0;
            for (int i = 0; i < fileName.Length; i++)
            {
                //点不应多于1个
                if (fileName[i] == '.')
                {
                    n++;
                }

                // A listed character rejects the name at once, before the dot count is even looked
                // at.
                if (checkStr.IndexOf(fileName[i], 0) != -1)
                {
                    return false;
                }
            }

            if (n > 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 格式化用户权限为中文友好方式
        /// </summary>
        /// <param name="limits"></param>
        /// <returns></returns>
        public static string FormatLimitDesc(string limits)
        {
            // Directory letters L, C and E map to list, create and delete, and file letters R, W
            // and D to read, write and delete; the result is HTML with <br> separating the two
            // groups.
            StringBuilder limitDesc = new StringBuilder();
            limitDesc.Append(@"你的权限<br> (目录):");
            if (limits.IndexOf('L') != -1)
            {
                limitDesc.Append(" [列表] ");
            }
            if (limits.IndexOf('C') != -1)
            {
                limitDesc.Append(" [创建] ");
            }
            if (limits.IndexOf('E') != -1)
            {
                limitDesc.Append(" [删除] ");
            }
            limitDesc.Append(@"<br>(文件):");
            if (limits.IndexOf('R') != -1)
            {
                limitDesc.Append(" [读取] ");
            }
            if (limits.IndexOf('W') != -1)
            {
                limitDesc.Append(" [写入] ");
            }

            if (limits.IndexOf('D') != -1)
            {
                limitDesc.Append(" [删除] ");
            }

            return limitDesc.ToString();
        }

        #endregion

        /// <summary>
        /// 检查一个顶级域名是否带Http://
        /// </summary>
        /// <param name="text">要检查的文本</param>
        /// <returns>如果有则返回否则返回如果</returns>
        public static string CheckForUrl(string text)
        {
            if (text == null || text.Trim().Length == 0 || text.Trim().ToLower().StartsWith("http://") || text.Trim().ToLower().StartsWith("https://"))
            {
                return text;
            }
            else
            {
                return "http://" + text;
            }
        }

        /// <summary>
        /// Joins tags with commas, as DataHelp splits them; no tags give null.
        /// </summary>
        public static string TagsToString(System.Collections.Generic.List<string> tags)
        {
            if (tags == null || tags.Count == 0)
                return null;
            // For example, a list holding "a" and "b" yields "a,b".
            return string.Join(",", tags.ToArray());
        }

        #region ID的加密解密

        public static string EncryptDir(string source)
        {
            // DecryptDir reverses this with the same folderKey, so both must see the same
            // configured value.
            return Des.Encrypt(source, folderKey);
        }

        public static string DecryptDir(string source)
        {
            return Des.Decrypt(source, folderKey);
        }

        public static string EncryptID(int ID)
        {
            // The ID is turned into its decimal text before encryption; DecryptID parses that text
            // back.
            return Des.Encrypt(ID.ToString(), fileKey);
        }

        public static int DecryptID(string source)
        {
            try
            {
                // Any failure, either in decryption or in parsing the decrypted text as an int,
                // returns -1, so callers treat -1 as an invalid token.
                return int.Parse(Des.Decrypt(source, fileKey));
            }
            catch
            {
                return -1;
            }
        }
        #endregion

        #region 取目录名

        /// <summary>
        /// 取目录名
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetDirName(string path)
        {
            // Split returns at least one element, so the last segment is always returned: "/aa/bb"
            // gives "bb", and "/aa/bb/" gives an empty string.
            string[] dirs = path.Split('/');
            if (dirs.Length > 0)
            {
                return dirs[dirs.Length - 1];
            }
            return path;
        }

        /// <summary>
        /// 取得上级目录
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        public static string GetUpDir(string dir)
        {
            string s = string.Empty;
            // Cuts at the last '/' and ensures a trailing slash: "/aa/bb" gives "/aa/", while
            // "/aa/bb/" cuts at its own trailing slash and comes back unchanged. A string with no
            // '/' makes LastIndexOf return -1 and Substring throw.
            s = dir.Substring(0, dir.LastIndexOf('/'));
            if (!s.EndsWith("/"))
            {
                s += "/";
            }
            return s;
        }

        #endregion

        /// <summary>
        /// 格式化文件名
        /// </summary>
        /// <param name="fileName">文件完整名称</param>
        /// <param name="length">名称最大长度</param>
        /// <returns></returns>
        public static string FormatFileName(string fileName, int length)
        {
            // Only the name part is shortened, and the extension is always kept: "report2024.pdf"
            // with length 6 becomes "report" plus ".." plus ".pdf", that is "report...pdf".
            string ext = Path.GetExtension(fileName);
            string name = Path.GetFileNameWithoutExtension(fileName);
            if (name.Length > length)
            {
                return string.Format("{0}{1}", name.Substring(0, length) + "..", ext);
            }
            else
            {
                return string.Format("{0}{1}", name, ext);
            }
        }

        #region 数据库常用方法
        /// <summary>
        /// 转换为合法的SQL语句
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string SqlInput(string source)
        {
            // Doubles every single quote for use inside a SQL string literal, so O'Neil becomes
            // O''Neil.
            return source.Replace("'", "''");
        }
        #endregion

        /// <summary>
        /// 获取系统版本
        /// </summary>
        /// <returns></returns>
        public static string GetOSVersion()
        {
            // The user-agent tests run in order and the first match wins; "Windows NT 5.1" and
            // "5.2" must come before the broader "Windows NT 5", which would match them too. A
            // request without a user agent throws here.
            string UserAgent = SelroRelContext.Current.Context.Request.UserAgent;

            if (UserAgent.IndexOf("Windows NT 5.1") != -1)
                return "Windows XP";
            if (UserAgent.IndexOf("Windows NT 5.2") != -1)
                return "Windows Server 2003";
            if (UserAgent.IndexOf("Windows NT 6") != -1)
                return "Windows Longhorn";
            if (UserAgent.IndexOf("Windows NT 5") != -1)
                return "Windows 2000";
            if (UserAgent.IndexOf("9x") != -1)
                return "Windows ME";
            if (UserAgent.IndexOf("98") != -1)
                return "Windows 98";
            if (UserAgent.IndexOf("95") != -1)
                return "Windows 95";
            if (UserAgent.IndexOf("NT 4") != -1)
                return "Windows NT 4";

            // If no pattern matches, the platform reported by the browser capabilities is
            // returned, with "WinCE" spelled out.
            return HttpContext.Current.Request.Browser.Platform.Replace("WinCE", "Windows CE");
        }

        /// <summary>
        /// 获取浏览器名称
        /// </summary>
        /// <returns>浏览器名称</returns>
        public static string GetBrowserName()
        {
            // The browser name is kept except that "IE" is spelled out; the version is appended
            // after a space, so IE version 8.0 gives "Internet Explorer 8.0", and beta browsers
            // get a suffix.
            System.Web.HttpBrowserCapabilities bc = SelroRelContext.Current.Context.Request.Browser;
            string retName = bc.Browser;
            if (retName == "IE")
                retName = "Internet Explorer";
            retName += " " + bc.Version;
            if (bc.Beta)
                retName += "(测试版)";
            return retName;
        }

        /// <summary>
        /// 替换HTML中的图像语字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ReplaceXYImg(string str)
        {
            // Each code "#n" becomes an img tag under the application path for emoticon n; codes
            // run from 99 down to 1, and single-digit codes use zero-padded file names such as
            // 01.gif.
            string appPath = Globals.ApplicationPath;
            StringBuilder CurContent = new StringBuilder(str);
            // The order from #99 downward is required because "#1" is a prefix of "#10" to "#19":
            // replacing "#1" first would turn "#12" into image 01 followed by a stray "2".
            CurContent = CurContent.Replace("#99", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/99.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#98", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/98.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#97", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/97.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#96", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/96.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#95", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/95.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#94", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/94.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#93", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/93.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#92", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/92.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#91", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/91.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#90", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/90.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#89", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/89.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#88", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/88.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#87", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/87.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#86", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/86.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#85", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/85.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#84", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/84.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#83", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/83.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#82", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/82.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#81", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/81.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#80", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/80.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#79", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/79.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#78", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/78.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#77", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/77.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#76", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/76.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#75", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/75.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#74", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/74.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#73", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/73.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#72", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/72.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#71", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/71.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#70", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/70.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#69", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/69.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#68", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/68.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#67", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/67.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#66", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/66.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#65", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/65.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#64", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/64.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#63", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/63.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#62", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/62.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#61", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/61.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#60", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/60.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#59", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/59.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#58", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/58.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#57", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/57.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#56", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/56.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#55", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/55.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#54", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/54.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#53", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/53.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#52", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/52.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#51", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/51.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#50", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/50.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#49", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/49.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#48", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/48.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#47", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/47.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#46", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/46.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#45", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/45.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#44", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/44.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#43", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/43.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#42", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/42.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#41", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/41.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#40", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/40.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#39", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/39.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#38", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/38.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#37", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/37.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#36", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/36.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#35", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/35.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#34", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/34.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#33", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/33.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#32", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/32.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#31", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/31.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#30", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/30.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#29", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/29.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#28", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/28.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#27", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/27.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#26", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/26.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#25", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/25.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#24", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/24.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#23", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/23.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#22", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/22.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#21", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/21.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#20", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/20.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#19", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/19.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#18", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/18.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#17", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/17.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#16", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/16.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#15", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/15.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#14", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/14.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#13", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/13.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#12", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/12.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#11", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/11.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#10", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/10.gif""" + @"  />", appPath));
            // Codes above 99 are not recognised as such: "#100" is consumed as "#10" and leaves a
            // trailing "0".
            CurContent = CurContent.Replace("#9", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/09.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#8", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/08.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#7", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/07.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#6", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/06.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#5", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/05.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#4", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/04.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#3", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/03.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#2", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/02.gif""" + @"  />", appPath));
            CurContent = CurContent.Replace("#1", String.Format(@"<img border=""0"" src=""{0}/images/Emoticons/xy/01.gif""" + @"  />", appPath));
            return CurContent.ToString();
        }

        #region 生成缩略图

        /// <summary>
        /// 生成缩略图后回调
        /// </summary>
        /// <returns></returns>
        private static bool ThumbnailCallback()
        {
            //这里一定要写return false ,否则GetThumbnailImage方法不工作
            return false;
        }

        /// <summary>
        /// 生成缩略图
        /// </summary>
        /// <param name="bigImg">大图文件名</param>
        /// <returns>缩略图文件名(是中等图)</returns>
        public static string GetSmallImage(string bigImg)
        {
            // GetThumbnailImage requires an abort delegate, even though it is not called when the
            // source is a bitmap.
            System.Drawing.Image.GetThumbnailImageAbort dCallBack = new System.Drawing.Image.GetThumbnailImageAbort(Utils.ThumbnailCallback);
            // path keeps a trailing separator so that file names can be appended by plain
            // concatenation.
            string path = Path.GetDirectoryName(bigImg);
            if (!path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                path += Path.DirectorySeparatorChar;
            string ext = Path.GetExtension(bigImg);
            // The first candidate name equals the source file's own name; the loop below moves it
            // to a free numbered name.
            string sNewFile = Path.GetFileNameWithoutExtension(bigImg) + Path.GetExtension(bigImg);
            System.Drawing.Bitmap myBitmap = null;
            try
            {
                myBitmap = new System.Drawing.Bitmap(bigImg);

                // A zero height would make the width scaling below divide by zero, so it is
                // rejected up front.
                if (myBitmap.Height == 0)
                {
                    throw new ApplicationException("出错");
                }

                // Images less than 450 pixels high are left in place and their own file name is
                // returned; no new file is written.
                if (myBitmap.Height < 450)
                {
                    myBitmap.Dispose();
                    return Path.GetFileName(bigImg);
                }

                //要生成的中等图片

                float fNewWidth = 0;
                //高度达到450时，按450的比例计算
                fNewWidth = (float)(450 * myBitmap.Width) / (float)(myBitmap.Height);

                int intNoNum = 0;
                //累加得到的缩略图名称与
                while (File.Exists(path + sNewFile))
                {
                    intNoNum++;
                    sNewFile = Path.GetFileNameWithoutExtension(bigImg) + intNoNum.ToString() + ext;
                }

                // The downsized image is always saved in JPEG format, whatever the extension of
                // the chosen name.
                System.Drawing.Image newImage = myBitmap.GetThumbnailImage(Convert.ToInt32(fNewWidth), 450, dCallBack, IntPtr.Zero);
                newImage.Save(path + sNewFile, System.Drawing.Imaging.ImageFormat.Jpeg);

                newImage.Dispose();
                // A Bitmap loaded from a file keeps that file open, so it is disposed before the
                // original is deleted and the new image takes its place.
                myBitmap.Dispose();
                File.Delete(bigImg);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Disposing in finally releases the source file on the error path as well as after
                // success.
                if (myBitmap != null)
                    myBitmap.Dispose();
            }

            // Only the file name is returned, without the folder, matching the early return for
            // small images.
            return Path.GetFileName(path + sNewFile);
        }


        #endregion

    }
}
