<%@ Page Language="C#" %>
<%@ Register TagPrefix="WelneNex" Namespace="WelneNex" Assembly="WelneNex" %>
<%@ Import Namespace="System.Web.UI.WebControls.WebParts" %>
<%-- Stands in for the SharePoint page that holds the web part. --%>
<script runat="server">
    public class ZoneAdapter : System.Web.UI.WebControls.Adapters.WebControlAdapter
    {
        protected override void Render(HtmlTextWriter writer)
        {
            // Mono's WebPart can't render its own frame (Direction throws) and Mono has no WebPartZone: draw the zone here
            writer.Write("<div class='zone'>");
            RenderContents(writer);
            writer.Write("</div><div class='toolpane'>");
            // Mono has no EditorZone and EditorPart.OnPreRender throws outside one: render the tool pane here
            foreach (EditorPart part in ((WelneNex.ElsaVo)Control).CreateEditorParts())
            {
                part.RenderControl(writer);
            }
            writer.Write("</div>");
        }
    }

    void Page_PreInit(object sender, EventArgs e)
    {
        Request.Browser.Adapters[typeof(WelneNex.ElsaVo)] = typeof(ZoneAdapter);
    }
</script>
<html>
<head><title>Christmas card</title></head>
<body>
<form runat="server">
<WelneNex:ElsaVo ID="card" runat="server" Title="Christmas card" />
</form>
</body>
</html>
