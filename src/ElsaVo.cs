/*
 * Renders a SharePoint web part that shows a greeting card: a heading and a message over a
 * background image inside a bordered box, covered by snowflake divs that a client script animates.
 * CreateChildControls reads the farm version and whether the code runs in a sandbox, picks the
 * image folder and registers the script include. RenderContents depends on the fields set there.
 * It merges the personalized properties with query-string overrides and the pipe-separated Options
 * string, then picks one of ten motifs for the card's height and border colour. It writes the card
 * HTML and starts the animation with the final card size, while CreateEditorParts adds a custom
 * editor part to the property pane.
 */
using Microsoft.SharePoint;
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
namespace WelneNex
{
    public class ElsaVo : WebPart
    {
        protected string _Heading = "Merry Christmas";
        /// <summary>
        /// When not empty, the heading and body CSS strings are placed as they are inside a style
        /// attribute.
        /// </summary>
        protected string _HeadingCSS = "font-size:42pt;color:gold;font-family:vivaldi,kunstler script,Arial Narrow";
        protected string _Body = "We wish you a Merry Christmas<br>and a happy New Year!";
        protected string _BodyCSS = "font-size:12pt;color:#ffffc0;text-align:center";
        /// <summary>
        /// The motif is 1-based: RenderContents maps 1..10 to table index 0..9 and sends any other
        /// value to index 1.
        /// </summary>
        protected int _Motif = 1;
        /// <summary>
        /// When not empty, this URL replaces the motif image, and the card keeps the configured (or
        /// ifr) size instead of the size from the motif table.
        /// </summary>
        protected string _Backdrop = "";
        protected int _FrameWidth = 375;
        /// <summary>
        /// Besides being the default height, this also caps the height taken from the motif table.
        /// </summary>
        protected int _FrameHeight = 400;
        /// <summary>
        /// This is a pipe-separated name=value list that RenderContents parses on every render.
        /// </summary>
        protected string _Options = "";
        protected bool _EveryDay = false;
        protected bool _CenterWebpart = false;
        private bool sandbox;
        private int SPVersion;
        /// <summary>
        /// CreateChildControls switches this to the /_layouts/15 folder on farm version 15 or
        /// later.
        /// </summary>
        private string imagePath = "/_layouts/images/WelneNex/";

        #region additional webpart properties

        [WebBrowsable(true), WebDisplayName("Header Text"), WebDescription("Enter the card header text"), Personalizable(true)]
        public string Heading
        {
            get
            {
                return _Heading;
            }

            set
            {
                _Heading = value;
            }
        }

        [WebBrowsable(true), WebDisplayName("Header Style"), WebDescription("Enter the header CSS style"), Personalizable(true)]
        public string HeadingCSS
        {
            get
            {
                return _HeadingCSS;
            }

            set
            {
                _HeadingCSS = value;
            }
        }

        [WebBrowsable(true), WebDisplayName("Message Text"), WebDescription("Enter the card nessage"), Personalizable(true)]
        public string Body
        {
            get
            {
                return _Body;
            }

            set
            {
                _Body = value;
            }
        }

        [WebBrowsable(true), WebDisplayName("Message Style"), WebDescription("Enter the message CSS style"), Personalizable(true)]
        public string BodyCSS
        {
            get
            {
                return _BodyCSS;
            }

            set
            {
                _BodyCSS = value;
            }
        }

        [WebBrowsable(true), WebDisplayName("Motif"), WebDescription("choose from one of the pre-set motifs"), Personalizable(true)]
        public int Motif
        {
            get
            {
                return _Motif;
            }

            set
            {
                _Motif = value;
            }
        }

        [WebBrowsable(true), WebDisplayName("Background Image"), WebDescription("Enter the path of the background image"), Personalizable(true)]
        public string Backdrop
        {
            get
            {
                return _Backdrop;
            }

            set
            {
                _Backdrop = value;
            }
        }

        /// <summary>
        /// When true, the motif comes from the current date and the Motif setting is ignored.
        /// </summary>
        [WebBrowsable(true), WebDisplayName("Show new Card every day"), WebDescription("cycle through the 10 built-in cards day by day"), Personalizable(true)]
        public bool EveryDay
        {
            get
            {
                return _EveryDay;
            }
            set
            {
                _EveryDay = value;
            }
        }

        [WebBrowsable(true), WebDisplayName("Card width (px)"), WebDescription("Enter the maximum card width in pixels"), Personalizable(true)]
        public int FrameWidth
        {
            get
            {
                return _FrameWidth;
            }

            set
            {
                _FrameWidth = value;
            }
        }

        [WebBrowsable(true), WebDisplayName("Card height (px)"), WebDescription("Enter the maximum card height in pixels"), Personalizable(true)]
        public int FrameHeight
        {
            get
            {
                return _FrameHeight;
            }

            set
            {
                _FrameHeight = value;
            }
        }

        [WebBrowsable(true), WebDisplayName("Center Web Part"), WebDescription("Horizontally center the web part in the available space"), Personalizable(true)]
        public bool CenterWebpart
        {
            get
            {
                return _CenterWebpart;
            }

            set
            {
                _CenterWebpart = value;
            }
        }

        [WebBrowsable(true), WebDisplayName("Options"), WebDescription("Enter additional web part options as needed"), Personalizable(true)]
        public string Options
        {
            get
            {
                return _Options;
            }

            set
            {
                _Options = value;
            }
        }
        #endregion

        /// <summary>
        /// Returns a single MyEditor whose ID is built from this part's ID, so each instance on a
        /// page gets a distinct editor ID.
        /// </summary>
        public override EditorPartCollection CreateEditorParts()
        {
            ArrayList editorParts = new ArrayList();
            MyEditor editorPart = new MyEditor();

            editorPart.ID = this.ID + "_editorPart";
            editorParts.Add(editorPart);

            return new EditorPartCollection(editorParts);
        }

        protected override void CreateChildControls()
        {
            SPVersion = Microsoft.SharePoint.Administration.SPFarm.Local.BuildVersion.Major;
            // In a sandbox the script and images come from an external host URL at render time
            // instead of the layouts folder.
            sandbox = AppDomain.CurrentDomain.FriendlyName.Contains("Sandbox");
            if (!sandbox)
            {
                if (SPVersion >= 15)
                {
                    imagePath = "/_layouts/15/images/WelneNex/";
                }
                string scripturl = imagePath + "xmas.js";
                // The registration is keyed by the script URL, so several instances on one page
                // include the script only once.
                if (!this.Page.ClientScript.IsClientScriptBlockRegistered(scripturl))
                {
                    string scriptlink = String.Format("<script language='javascript' src='{0}'></script>", scripturl);
                    this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), scripturl, scriptlink);
                }
            }
            base.CreateChildControls();
        }
        protected override void RenderContents(HtmlTextWriter writer)
        {

            // Returns before writing any card content when disabled by query string or by a title
            // ending in "/disabled".
            if (this.Page.Request.QueryString["AEdisabled"] == "1" || this.Title.EndsWith("/disabled"))
            {
                return;
            }
            Boolean trace = this.Page.Request.QueryString["AEtrace"] == "1";
            String msg = "";    // trace messages

            String srcCSS = "";
            // Example: "css=.x{color:red}|Trace=1" sets srcCSS to ".x{color:red}" and trace to
            // true, so an option can override the AEtrace query value. A token with no '=', or
            // with '=' first, becomes a name with an empty value. An empty Options string still
            // yields one empty token.
            foreach (String opt in _Options.Split('|'))
            {
                var option = opt;
                String value = "";
                var equalpos = option.IndexOf("=");
                if (equalpos > 0)
                {
                    value = option.Substring(equalpos + 1);
                    option = option.Substring(0, equalpos);
                }
                switch (option.ToLower())
                {
                    case "css":
                        srcCSS = value;
                        break;
                    case "trace":
                        trace = value == "1";
                        break;
                }
                // Every token is recorded, including unknown names, but the list is only shown
                // when trace is on.
                msg += "<li>Option " + option + "=" + value;
            }
            if (trace)
            {
                msg += "<li>SP Version=" + SPVersion;
                msg += "<li>Sandbox=" + sandbox;
            }

            // Any non-empty ifr value forces the starting size to 355x420 before the motif is
            // applied.
            Boolean ifr = !String.IsNullOrEmpty(this.Page.Request.QueryString["ifr"]);
            String content = "";    // Card inner HTML
            String backImage = "";  // card image
            // Each entry is "height;border colour" for index 0..9, and the image file xmasN.jpg
            // uses the same index.
            String[] motifs = {
                "400;#BBC5D5",
                "400;#BBC5D5",
                "324;#f0f0f0",
                "400;#CACADE",
                "300;#CACADE",
                "375;#c0c0c0",
                "400;#BBC5D5",
                "400;#CDBCA0",
                "400;#D5E5EB",
                "400;#E0E0E0" };
            try
            {
                int width = _FrameWidth;
                if (ifr)
                {
                    width = 355;
                }
                int height = _FrameHeight;
                if (ifr)
                {
                    height = 420;
                }
                String backColor = "silver";
                int motif = _Motif;
                // A motif query value overrides the property only when it parses as an integer.
                if (int.TryParse(System.Web.HttpContext.Current.Request.QueryString["motif"], out int queryMotif))
                {
                    motif = queryMotif;
                }
                // Example: motif 3 gives m=2, while motif 0 or 11 falls outside 0..9 and becomes
                // 1, the second entry.
                int m = motif - 1;
                if (m > 9 || m < 0)
                {
                    m = 1;
                }
                Boolean everyDay = _EveryDay;
                if (System.Web.HttpContext.Current.Request.QueryString["everyday"] == "1")
                {
                    everyDay = true;
                }
                if (everyDay)
                {
                    // The index is the number of days since 1 Jan 1800, mod 10, so it moves to the
                    // next index each day and wraps after 9. The trace shows this zero-based
                    // index.
                    var refdate = new DateTime(1800, 1, 1);
                    var diff = DateTime.Today.Subtract(refdate);
                    m = (int)(diff.TotalDays) % 10;
                    if (trace)
                    {
                        msg += "<li>Motif=" + m;
                    }
                }
                // With a backdrop, the border stays silver and the width and height are not taken
                // from the table.
                if (!String.IsNullOrEmpty(_Backdrop))
                {
                    backImage = _Backdrop;
                }
                else
                {
                    // Example m=2: height 324 (lower if FrameHeight is lower), border #f0f0f0 and
                    // width capped at 375. The cap uses _FrameHeight, so in ifr mode the 420 is
                    // replaced by the capped motif height.
                    String[] motifParts = motifs[m].Split(';');
                    height = int.Parse(motifParts[0]);
                    if (height > _FrameHeight)
                    {
                        height = _FrameHeight;
                    }
                    backColor = motifParts[1];
                    if (sandbox)    // replace with your own image hosting provider
                    {
                        backImage = "https://googledrive.com/host/YOUR_FOLDER_ID/xmas" + m + ".jpg";
                    }
                    else
                    {
                        backImage = imagePath + "xmas" + m + ".jpg";
                    }
                    if (m == 2 && width > 375)
                    {
                        width = 375;
                    }
                }
                content = "<table width=100% height=100% cellpadding=5 cellspacing=0 border=0>";
                // Gray shows behind the image inside the cell, while the motif colour is used only
                // for the outer border.
                content += "<tr><td valign=top style='background-image:url(" + backImage + ");background-repeat:no-repeat;background-position:center;background-color:gray'>";
                if (!String.IsNullOrEmpty(_Heading))
                {
                    content += "<span";
                    if (!String.IsNullOrEmpty(_HeadingCSS))
                    {
                        content += " style='" + _HeadingCSS + "'";
                    }
                    content += ">" + _Heading + "</span>";
                }
                String msgtext = _Body;
                // The text query value replaces Body after encoding. If it is present but empty,
                // no paragraph is written.
                if (System.Web.HttpContext.Current.Request.QueryString["text"] != null)
                {
                    msgtext = Microsoft.SharePoint.Utilities.SPHttpUtility.HtmlEncodeAllowSimpleTextFormatting(System.Web.HttpContext.Current.Request.QueryString["text"]);
                }
                if (!String.IsNullOrEmpty(msgtext))
                {
                    content += "<p";
                    if (!String.IsNullOrEmpty(_BodyCSS))
                    {
                        content += " style='" + _BodyCSS + "'";
                    }
                    content += ">" + msgtext + "</p>";
                }
                content += "</td></tr></table>";
                if (_CenterWebpart)
                {
                    writer.Write("<div style='width:100%;text-align:center'><center>");
                }
                // Relative position with hidden overflow keeps the absolutely positioned flakes
                // inside the card box.
                writer.Write("<div class=ElsaVo style='border:10px solid " + backColor + ";position:relative;width:" + width + "px; height:" + height + "px; overflow:hidden'>");
                writer.Write(content);
                int snocount = 120;  // number of snowflakes
                // The inclusive bound writes 121 divs, sno0 to sno120, each starting just above
                // the top edge.
                for (int i = 0; i <= snocount; i++)
                {
                    writer.Write("<div id='sno" + i + "' style='position:absolute;top:-12px'>*</div>");
                }
                writer.Write("</div>");
                if (_CenterWebpart)
                {
                    writer.Write("</center></div>");
                }
                // initsnow receives the width minus 2 and the final height.
                width = width - 2;
                // In a sandbox the include and the call are written inline after each card.
                // Otherwise one startup script keyed "ElsaVoInit" is registered per page, so with
                // several instances the first one's size is used.
                if (sandbox)
                {
                    writer.Write("<script language='javascript' src='https://googledrive.com/host/YOUR_FOLDER_ID/xmas.js'></script>");
                    var initScript = "<script type=\"text/javascript\">\n";
                    initScript += "initsnow(" + width + "," + height + ");";
                    initScript += "</script>";
                    writer.Write(initScript);
                }
                else
                {
                    if (!this.Page.ClientScript.IsStartupScriptRegistered("ElsaVoInit"))
                    {
                        this.Page.ClientScript.RegisterStartupScript(typeof(string),
                        "ElsaVoInit", "initsnow(" + width + "," + height + ");", true);
                    }
                }
                // The css option is written as a style element after the card.
                if (!String.IsNullOrEmpty(srcCSS))
                {
                    writer.Write("<style>" + srcCSS + "</style>");
                }
                if (trace)
                {
                    writer.Write("<ul style='font:8pt Consolas;color:black;background-color:#ffffcc;padding-left:1.5em'>" + msg + "</ul>");
                }
            }
            catch (Exception ex)
            {
                // Any exception writes this message, and markup already written before the failure
                // stays in the output.
                writer.Write("Xmas Web Part Error:" + ex.Message);
            }
        }
    }
}
