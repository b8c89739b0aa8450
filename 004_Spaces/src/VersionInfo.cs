/*
 * Supplies version and branding strings. The assembly version is read from disk on first use and
 * kept in a static field, and the other members combine it with fixed text.
 */
using System;

namespace Spaces
{
    /// <summary>
    /// 版权信息
    /// </summary>
    public class VersionInfo
    {
        /// <summary>
        /// Null until FrameworkVersion is first read; after that it holds the version for the life
        /// of the process.
        /// </summary>
        private static Version _version = null;

        /// <summary>
        /// 获取Framework版本号
        /// </summary>
        public static Version FrameworkVersion
        {
            get
            {
                if (_version == null)
                {
                    // Location is the path of the loaded assembly file, and GetAssemblyName reads
                    // the version from that file's manifest.
                    string path = typeof (VersionInfo).Assembly.Location;
                    _version = System.Reflection.AssemblyName.GetAssemblyName(path).Version;
                }

                return _version;
            }
        }

        /// <summary>
        /// 页面展示格式
        /// </summary>
        public static string Display = "Powered by <a href = \"http://home.site.example\" target=\"_blank\"> myblog v1.2S Bulid </a>";

        /// <summary>
        /// 获取作者主页
        /// </summary>
        public static string HomePage
        {
            get
            {
                return "www.site.example";

            }
        }

        /// <summary>
        /// 获取版权信息
        /// </summary>
        public static string Version
        {
            get
            {
                return string.Format(" myBlog {0}", FrameworkVersion);
            }
        }


        /// <summary>
        /// 获取版权信息
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The same text as the static Version property, so a VersionInfo instance prints as
            // the version line.
            return Version;
        }

        /// <summary>
        /// 获取用户代理
        /// </summary>
        public static string UserAgent
        {
            get
            {
                // Joins the HTML Display string and HomePage with " - ", so the result contains
                // markup.
                return string.Format("{0} - {1}", Display, HomePage);
            }
        }
    }
}
