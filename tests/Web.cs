using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using Jalsano.Framework;

/// <summary>
/// Inside the site (see Site.Run): a logged-in user's request and the .TDS Import page behind the
/// licence check, as the markup and Page_Load would leave it on a postback.
/// </summary>
public static class Web
{
    public const string PagePath = "ImportExport/ImportFVU.aspx";
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>Makes HttpContext.Current a request of a logged-in user (session filled as the login does).</summary>
    public static HttpContext Login(string finYear = "2019", int branch = 1, bool superAdmin = true, Request wr = null)
    {
        var ctx = new HttpContext(wr ?? new Request(PagePath, null, null, null));
        SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer(
            Guid.NewGuid().ToString("N"), new SessionStateItemCollection(), new HttpStaticObjectsCollection(),
            20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        HttpContext.Current = ctx;
        SessionHelper s = SessionHelper.Current;
        s.FinancialYear = finYear;
        s.FinYear = finYear;
        s.SelectedBranchID = branch;
        s.AuthenticationService = new AuthenticationService
        {
            AuthenticatedUser = new AuthenticatedUser { UserID = 1, IsSuperAdmin = superAdmin }
        };
        return ctx;
    }

    /// <summary>
    /// The page on a postback of the given form (1-4) and quarter (1-4), with the file (if any)
    /// posted in fupFvuFile; rdbZip checked when zip.
    /// </summary>
    public static ImportExport_ImportFVU NewPage(int form = 2, int quarter = 1, string finYear = "2019",
        string fileName = null, byte[] file = null, bool zip = false, int branch = 1)
    {
        var page = new ImportExport_ImportFVU();
        Add(page, "hdnFinYear", new HiddenField { Value = finYear });
        Add(page, "rdbTds", new RadioButton { GroupName = "FileType", Checked = !zip });
        Add(page, "rdbZip", new RadioButton { GroupName = "FileType", Checked = zip });
        Add(page, "ddlForm", List(form, "24Q", "26Q", "27Q", "27EQ"));
        Add(page, "ddlQuarter", List(quarter, "Q1", "Q2", "Q3", "Q4"));
        var upload = (FileUpload)Add(page, "fupFvuFile", new FileUpload());
        Add(page, "btnUpload", new Button { Text = "Upload" });
        Set(page, "_formType", Enum.ToObject(typeof(FormType), form));
        Set(page, "_quarter", Enum.ToObject(typeof(Quarter), quarter));

        var wr = new Request(PagePath, fileName == null ? null : upload.UniqueID, fileName, file);
        HttpContext ctx = Login(finYear, branch, true, wr);
        ctx.Handler = page;
        Call(page, "SetContext", ctx);   // Page's own setup of Request/Response/Server
        Set(page, "isPostBack", true);   // Mono: a FileUpload reads the file only on a postback
        return page;
    }

    /// <summary>Posts the file and presses Upload; returns the alert shown (null when none).</summary>
    public static string Upload(string fileName, string content, int form = 2, int quarter = 1,
        string finYear = "2019", bool zip = false)
    {
        return Upload(fileName, Encoding.ASCII.GetBytes(content), form, quarter, finYear, zip);
    }

    public static string Upload(string fileName, byte[] file, int form = 2, int quarter = 1,
        string finYear = "2019", bool zip = false)
    {
        ImportExport_ImportFVU page = NewPage(form, quarter, finYear, fileName, file, zip);
        Call(page, "btnUpload_Click", page, EventArgs.Empty);
        return Alert(page);
    }

    /// <summary>The message of the alert that BasePage.ShowAlertMessage registered (Mono's script list).</summary>
    public static string Alert(Page page)
    {
        object entry = page.ClientScript.GetType().GetField("startupScriptBlocks", All).GetValue(page.ClientScript);
        for (; entry != null; entry = Get(entry, "Next"))
        {
            string script = (string)Get(entry, "Script");
            int start = script.IndexOf("alert('", StringComparison.Ordinal);
            if (start >= 0)
            {
                start += 7;
                return script.Substring(start, script.IndexOf("');", start, StringComparison.Ordinal) - start);
            }
        }
        return null;
    }

    /// <summary>Calls a (private) method of the object, or of the type when target is a Type.</summary>
    public static object Call(object target, string method, params object[] args)
    {
        Type type = target as Type ?? target.GetType();
        MethodInfo m = null;
        for (Type t = type; m == null && t != null; t = t.BaseType)
            m = t.GetMethod(method, All | BindingFlags.DeclaredOnly);
        try
        {
            return m.Invoke(target is Type ? null : target, args);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
    }

    public static object Get(object target, string field)
    {
        return Field(target.GetType(), field).GetValue(target);
    }

    public static void Set(object target, string field, object value)
    {
        Field(target.GetType(), field).SetValue(target, value);
    }

    static FieldInfo Field(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
            if (f != null)
                return f;
        }
        throw new MissingFieldException(type.Name, name);
    }

    static Control Add(Page page, string id, Control control)
    {
        control.ID = id;
        page.Controls.Add(control);
        Set(page, id, control);
        return control;
    }

    static DropDownList List(int selected, params string[] texts)
    {
        var list = new DropDownList();
        for (int i = 0; i < texts.Length; i++)
            list.Items.Add(new ListItem(texts[i], (i + 1).ToString()));
        list.SelectedValue = selected.ToString();
        return list;
    }
}
