/*
 * Carries an account, a directory and a limits string; every field starts null.
 */
using System.IO;

namespace Spaces
{
    /// <summary>
    /// 浏览限制结构
    /// </summary>
    public class VisitLimit
    {
        public string Account = null;
        public string Directory = null;
        public string Limits = null;
    }
}
