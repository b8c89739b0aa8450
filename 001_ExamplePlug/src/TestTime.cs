/*
 * Shows the current time through a skin: the constructor names TestTime.ascx, and InitializeSkin
 * writes the time into its Literal with ID time.
 */
namespace ExamplePlug
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Spaces.Controls;

    [Plug("TestTime", "我是时间现在时间", "时间插件")]
    public class TestTime : SkinnedWebControl
    {

        public TestTime()
        {
            this.SkinFilename = "TestTime.ascx";
        }

        protected override void InitializeSkin(Control skin)
        {
            // The skin must define that Literal; without it, time is null.
            Literal time = skin.FindControl("time") as Literal;
            time.Text = String.Format("现在时间:{0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
        }
    }
}
