using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Text.RegularExpressions;

namespace Spaces.Blog
{
	public class Formatter
	{
		/// <summary>
		/// 去除<script>标签，以防止在贴子中发表脚本进行XSS攻击
		/// </summary>
		/// <param name="content"></param>
		/// <returns></returns>
		public static string FilterScript( string content )
		{
			// Null and empty input come back unchanged, so a caller can still get null back.
			if( content == null || content == "" )
			{
				return content;
			}

			// script标签的样式有<script></script>和<script />两种， 因此作以下处理
			// 首先去除<script></script>标签
			string pattern = @"(?i)<script([^>])*>(\w|\W)*?</script([^>])*>";
			// The lazy (\w|\W)*? stops at the first closing tag, so text between two script blocks
			// stays.
			content = Regex.Replace(content, pattern, string.Empty, RegexOptions.IgnoreCase );

			// 然后处理<script />，因为此表签一定不可能带结尾标签，因此直接替换这个标签开关部分
			pattern = @"<script([^>])*>";
			// Order matters: paired tags go first so their bodies go with them, and only then are
			// the lone opening and self-closing tags stripped.
			content = Regex.Replace(content, pattern, string.Empty, RegexOptions.IgnoreCase );

			// 最后去除</script>标签
			pattern = @"</script>";
			content = Regex.Replace(content, pattern, string.Empty, RegexOptions.IgnoreCase );

			// 再去除其他标签上的事件属性(onclick等)和javascript:、vbscript:地址
			pattern = @"(?<=<[^>]*)(\son\w+\s*=\s*(""[^""]*""|'[^']*'|[^\s>]*)|(java|vb)script\s*:)";
			while( Regex.IsMatch(content, pattern, RegexOptions.IgnoreCase) )
			{
				content = Regex.Replace(content, pattern, string.Empty, RegexOptions.IgnoreCase );
			}
			return content;
		}

		public static string EnableUrls( string text )
		{
			string pattern = @"(http|ftp|https):\/\/[\w]+(.[\w]+)([\w\-\.,@?^=%&amp;:/~\+#]*[\w\-\@?^=%&amp;/~\+#])";
			// Compiled makes the first call slower and later matches faster.
			// Each match is replaced once where it stands, so a link given twice is not linked again
			// inside the anchors already written.
			return Regex.Replace( text, pattern, "<a target=\"_new\" href=\"$0\">$0</a>", RegexOptions.IgnoreCase | RegexOptions.Compiled );
		}

		/// <summary>
		/// Encoding must run before EnableUrls, or HtmlEncode would escape the anchor tags it
		/// inserts.
		/// </summary>
		public static string SafeFormatWithUrl( string stringToTransform )
		{
			// first , make the content safe from Cross-Site-Scripting(XSS)
			// well , we replace "\n" with "<br>".
			// Finally, we need to replace the urls with links.
			return EnableUrls( SafeFormat( stringToTransform ) );
		}

		/// <summary>
		/// Needs a live request, since HtmlEncode goes through the current context's Server.
		/// </summary>
		public static string SafeFormat( string stringToTransform )
		{
			// first , make the content safe from Cross-Site-Scripting(XSS)
			stringToTransform = SelroRelContext.Current.Context.Server.HtmlEncode(stringToTransform);

			// well , we replace "\n" with "<br>".
			return stringToTransform.Replace("\n","<br>");        
		}
	}
}
