using System;
using System.Security;
using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
namespace WelneNex
{
    /// <summary>
    /// custom class for the web part editor
    /// </summary>
    public class MyEditor : EditorPart
    {
        /// <summary>
        /// Shows only a vendor line and a version; it has no input controls.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            // render the first line with the link to the vendor homepage
            writer.Write("&nbsp;&copy; 2021 <a href='http://www.fabrikam-software.example/sharepoint' title='Fabrikam Software Sharepoint Homepage'>FABRIKAM SOFTWARE</a>");
            // render the second line with the version number
            writer.Write("<br><span style='color:gray'>&nbsp;&nbsp;Version 1.1.10</span>");
        }
        /// <summary>
        /// Nothing to load, because the editor edits no properties.
        /// </summary>
        public override void SyncChanges()
        {
        }
        public override bool ApplyChanges()
        {
            // Always reports success and leaves the web part unchanged.
            return true;
        }

    }
}
