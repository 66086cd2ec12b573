using System.Web;

/// <summary>
/// The logged-in user's state, kept in the ASP.NET session. The login fills it; an empty
/// session gives the defaults.
/// </summary>
public class SessionHelper
{
    private const string SessionKey = "SessionHelper";

    public static SessionHelper Current
    {
        get
        {
            SessionHelper current = HttpContext.Current.Session[SessionKey] as SessionHelper;
            if (current == null)
            {
                current = new SessionHelper();
                HttpContext.Current.Session[SessionKey] = current;
            }
            return current;
        }
    }

    public string FinancialYear { get; set; }
    public string FinYear { get; set; }
    public int SelectedBranchID { get; set; }
    public AuthenticationService AuthenticationService { get; set; }
}

public class AuthenticationService
{
    public AuthenticatedUser AuthenticatedUser { get; set; }
}

public class AuthenticatedUser
{
    public int UserID { get; set; }
    public bool IsSuperAdmin { get; set; }
}
