using System.Web.UI;
using System.Web.UI.WebControls;

namespace Spaces.Controls
{
    /// <summary>
    /// A control whose markup is a skin: the user control SkinFilename in the Skins folder of the
    /// theme (Globals.GetSkinPath(), else the site's default theme), handed to InitializeSkin.
    /// </summary>
    public abstract class SkinnedWebControl : WebControl
    {
        private string skinFilename;

        public string SkinFilename
        {
            get { return skinFilename; }
            set { skinFilename = value; }
        }

        protected override void CreateChildControls()
        {
            string skinPath = Globals.GetSkinPath();
            if (skinPath.Length == 0)
            {
                skinPath = Globals.ApplicationPath + "/Themes/" + Globals.Skin;
            }
            Control skin = Page.LoadControl(skinPath + "/Skins/" + SkinFilename);
            InitializeSkin(skin);
            Controls.Add(skin);
        }

        protected abstract void InitializeSkin(Control skin);
    }
}
