/*
 * Renders a plug-in panel that shows a titled header, the current time, two lines of static text
 * with a link, and a closing footer. Render writes Globals.BeginTag with the title filled in, then
 * the body lines, then Globals.EndTag, so the header's open tables are closed before base
 * rendering runs.
 */
namespace ExamplePlug
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Spaces.Controls;

    [Plug("TestPlug", "Title", "description")]
    public class TestPlug : WebControl
    {

        public TestPlug()
        {
            
        }

        protected override void Render(HtmlTextWriter writer)
        {
            //output stand item header
            string sItemTitle = "测试标题";
            // BeginTag has a single {0} slot, which String.Format fills with the title inside the
            // header div.
            writer.Write(String.Format(Globals.BeginTag, sItemTitle));
            //output content
            writer.Write("　现在时间:" + DateTime.Now.ToString("yyyy年MM月dd日 HH:mm") + "<br />");
            writer.Write("这是belralor的插件例子<br />");
            writer.Write(@"怎么写插件？去论坛看看吧:) <a href=http://forum.example/bbs>点击进入</a><br />");
            //output stand item end
            writer.Write(Globals.EndTag);
            
            //调用base.render 这个方法一定要有
            base.Render(writer);
        }

    }

    public class Globals
    {
        /// <summary>
        /// This header opens tables that EndTag closes, so every panel must write BeginTag and
        /// EndTag as a pair.
        /// </summary>
        public const string BeginTag = @"<table cellspacing=""0"" class=""pheader"" border=""0"" style=""width: 100%"" height=""22"">
<tr>
<td class=""mod_tlc"" width=""6"" nowrap>
&nbsp;</td><td width=""100%"" class=""modhead"">
<table cellspacing=""0"" width=""100%"" class=""fixedTable partheader"" style=""width: 100%""><tr>
<td id="""" class=""bold ellipse partDetail"" nowrap><div class='ellipse'>{0}</div>
</td><td class=""partBuffer"" align=""right"" nowrap></td></tr></table></td><td class=""mod_trc"" width=""6"" nowrap>&nbsp;</td></tr></table>
</div><table Class=""partsmb"" border=""0"" cellpadding=""0"" cellspacing=""0"" width=""100%"" ><tr><td class=""pad8"">
<table height=""6""><tr><td></td></tr></table>";
        /// <summary>
        /// EndTag writes a spacer table, then closes the content cell and the outer table that
        /// BeginTag left open.
        /// </summary>
        public const string EndTag = @"<table width=""100%"" border=""0"" cellpadding=""0"" cellspacing=""0"">
<tr height=""10""><td></td></tr><tr height=""1px""><td></td></tr> </table></td></tr></table>";
    }
}
