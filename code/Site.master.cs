public class SaralTDS : System.Web.UI.MasterPage
{
    public string PanelHeader { get; set; }
}

namespace ASP
{
    /// <summary>
    /// The application class that ASP.NET generates from Global.asax; the site has no Global.asax.
    /// </summary>
    public class global_asax : System.Web.HttpApplication
    {
    }
}
