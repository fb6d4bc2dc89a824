/*
 * Builds a throwaway ASP.NET application folder from the test output, hosts it in its own app
 * domain, and checks the HTML that the web part's example page renders. CreateHost copies every
 * DLL and the web.config into that folder once, through the static initializers. Each test then
 * writes a fresh copy of the page with its own stored attributes and asks the PageRunner proxy to
 * request it with a query string and a farm build version. The static App path, Runner and page
 * counter are shared by all tests.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Microsoft.SharePoint.Administration;
using Xunit;

namespace WelneNex.Tests
{
    // Runs pages inside the ASP.NET application that hosts the example page.
    public class PageRunner : MarshalByRefObject
    {
        public string Get(string page, string query, int spVersion)
        {
            // SPFarm.Local is static inside the hosted domain and lasts across requests, so each
            // call sets the version again; otherwise a 14 set by one test would carry into later
            // ones.
            SPFarm.Local.BuildVersion = new Version(spVersion, 0);
            var writer = new StringWriter();
            // The page path is relative to the application root "/", and the whole response is
            // written into writer.
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, query, writer));
            return writer.ToString();
        }
    }

    public class CardTests
    {
        static readonly string Source = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Default.aspx"));
        /// <summary>
        /// A new GUID folder per run keeps copied files from clashing with earlier runs.
        /// </summary>
        static readonly string App = Path.Combine(Path.GetTempPath(), "elsavo-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Static initializers run in textual order, so App is set before CreateHost reads it;
        /// moving this line above App would hand Path.Combine a null.
        /// </summary>
        static readonly PageRunner Runner = CreateHost();
        /// <summary>
        /// The counter gives each request its own file name, so no call reads a page that another
        /// call wrote; Interlocked keeps names distinct even under concurrent calls.
        /// </summary>
        static int pages;

        static PageRunner CreateHost()
        {
            var bin = Directory.CreateDirectory(Path.Combine(App, "bin")).FullName;
            // The hosted domain resolves assemblies from its bin folder, and it needs the one that
            // holds PageRunner for CreateApplicationHost to create that type there.
            foreach (var dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                File.Copy(dll, Path.Combine(bin, Path.GetFileName(dll)));
            }
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "web.config"), Path.Combine(App, "web.config"));
            // PageRunner derives from MarshalByRefObject, so the returned object is a proxy and
            // Get runs inside the hosted domain.
            return (PageRunner)ApplicationHost.CreateApplicationHost(typeof(PageRunner), "/", App);
        }

        // the example page with the web part's stored properties replaced by the given attributes
        static string Get(string query, string attributes = "Title=\"Christmas card\"", int spVersion = 16)
        {
            var page = "page" + Interlocked.Increment(ref pages) + ".aspx";
            // Tests either keep the default title and append attributes after it, e.g.
            // Title="Christmas card" Motif="4", or replace the title entirely.
            File.WriteAllText(Path.Combine(App, page), Source.Replace("Title=\"Christmas card\"", attributes));
            return Runner.Get(page, query, spVersion);
        }

        [Fact]
        public void DefaultCardShowsHeadingMessageMotifAndFlakes()
        {
            var html = Get("");
            Assert.Contains("<span style='font-size:42pt;color:gold;font-family:vivaldi,kunstler script,Arial Narrow'>Merry Christmas</span>", html);
            Assert.Contains("<p style='font-size:12pt;color:#ffffc0;text-align:center'>We wish you a Merry Christmas<br>and a happy New Year!</p>", html);
            Assert.Contains("background-image:url(/_layouts/15/images/WelneNex/xmas0.jpg)", html);
            Assert.Contains("border:10px solid #BBC5D5;position:relative;width:375px; height:400px", html);
            Assert.Equal(121, Regex.Matches(html, "<div id='sno\\d+' style='position:absolute;top:-12px'>\\*</div>").Count);
        }

        [Theory]
        [InlineData("Motif=\"4\"", "url(/_layouts/15/images/WelneNex/xmas3.jpg)", "solid #CACADE")]
        [InlineData("FrameWidth=\"300\" FrameHeight=\"250\"", "width:300px; height:250px")]
        [InlineData("Backdrop=\"/pictures/tree.jpg\"", "url(/pictures/tree.jpg)", "solid silver")]
        [InlineData("CenterWebpart=\"true\"", "<div style='width:100%;text-align:center'><center><div class=ElsaVo", "</div></center></div>")]
        [InlineData("Heading=\"\"", "background-color:gray'><p style=")]
        public void StoredPropertiesChangeTheCard(string attributes, params string[] expected)
        {
            var html = Get("", "Title=\"Christmas card\" " + attributes);
            foreach (var part in expected)
            {
                Assert.Contains(part, html);
            }
        }

        [Fact]
        public void SnowScriptIsLinkedOnceAndStarted()
        {
            var html = Get("");
            Assert.Single(Regex.Matches(html, "<script language='javascript' src='/_layouts/15/images/WelneNex/xmas.js'></script>"));
            Assert.Contains("initsnow(373,400);", html);

            // Build version 14 switches script and image paths from /_layouts/15/images to
            // /_layouts/images.
            html = Get("", spVersion: 14);
            Assert.Contains("src='/_layouts/images/WelneNex/xmas.js'", html);
            Assert.Contains("url(/_layouts/images/WelneNex/xmas0.jpg)", html);
        }

        /// <summary>
        /// Motif n is expected to show xmas(n-1), so motif=3 gives xmas2; motif=11 is expected to
        /// give xmas1 and a non-number to fall back to xmas0.
        /// </summary>
        [Theory]
        [InlineData("motif=3", "url(/_layouts/15/images/WelneNex/xmas2.jpg)", "solid #f0f0f0;position:relative;width:375px; height:324px")]
        [InlineData("motif=11", "url(/_layouts/15/images/WelneNex/xmas1.jpg)")]
        [InlineData("motif=abc", "url(/_layouts/15/images/WelneNex/xmas0.jpg)")]
        [InlineData("text=%3cb%3eHi%3c%2fb%3e%3cscript%3ex%3c%2fscript%3e", "<b>Hi</b>&lt;script&gt;x&lt;/script&gt;</p>")]
        [InlineData("ifr=1", "width:355px;")]
        public void QueryStringOverridesTheCard(string query, params string[] expected)
        {
            // The stored FrameWidth of 500 is set so the widths expected from the query, 375 for
            // motif=3 and 355 for ifr=1, show that the query wins.
            var html = Get(query, "Title=\"Christmas card\" FrameWidth=\"500\"");
            foreach (var part in expected)
            {
                Assert.Contains(part, html);
            }
        }

        [Theory]
        [InlineData("everyday=1&", "")]
        [InlineData("", "EveryDay=\"true\"")]
        public void EveryDayPicksTheCardByTheDay(string query, string attributes)
        {
            // m is 0 to 9. Example: m=3 sends motif=(3+5)%10+1=9, which alone would show xmas8, so
            // finding xmas3 proves the daily choice overrides the motif.
            int m = (int)DateTime.Today.Subtract(new DateTime(1800, 1, 1)).TotalDays % 10;
            var html = Get(query + "motif=" + ((m + 5) % 10 + 1), "Title=\"Christmas card\" " + attributes);
            Assert.Contains("xmas" + m + ".jpg", html);
        }

        [Theory]
        [InlineData("AEdisabled=1", "Title=\"Christmas card\"")]
        [InlineData("", "Title=\"Christmas card/disabled\"")]
        public void DisabledPartRendersNoCard(string query, string attributes)
        {
            // With the part disabled by the query flag or by a "/disabled" title suffix, the zone
            // div still renders but stays empty.
            var html = Get(query, attributes);
            Assert.DoesNotContain("class=ElsaVo", html);
            Assert.Contains("<div class='zone'></div>", html);
        }

        [Theory]
        [InlineData("", "Options=\"css=.ElsaVo td{color:red}\"", "<style>.ElsaVo td{color:red}</style>")]
        [InlineData("", "Options=\"trace=1|css=p{}\"", "<li>Option trace=1<li>Option css=p{}<li>SP Version=16<li>Sandbox=False</ul>")]
        [InlineData("AEtrace=1", "", "<li>Option =<li>SP Version=16<li>Sandbox=False</ul>")]
        public void OptionsAddStyleAndTrace(string query, string attributes, string expected)
        {
            // With AEtrace=1 and no Options, the trace lists a single empty option as "Option =".
            var html = Get(query, "Title=\"Christmas card\" " + attributes);
            Assert.Contains(expected, html);
        }

        [Fact]
        public void ToolPaneShowsVendorAndVersion()
        {
            var html = Get("");
            Assert.Contains("<a href='http://www.fabrikam-software.example/sharepoint' title='Fabrikam Software Sharepoint Homepage'>FABRIKAM SOFTWARE</a>", html);
            Assert.Contains("Version 1.1.10", html);
        }
    }
}
