using System.Web;
using System.Web.UI;

public class BasePage : System.Web.UI.Page
{
    /// <summary>
    /// Registers a JavaScript alert with the message on the page being processed. The message
    /// already carries its JavaScript escapes.
    /// </summary>
    public static void ShowAlertMessage(string message)
    {
        Page page = HttpContext.Current.Handler as Page;
        if (page != null)
        {
            page.ClientScript.RegisterStartupScript(typeof(System.Web.UI.Page), "alertMessage", "<script type='text/javascript'>alert('" + message + "');</script>");
        }
    }
}
