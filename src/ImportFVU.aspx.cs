/*
 * Declares the controls of a file-upload page (file picker, form and quarter lists, two radio
 * buttons) and typed accessors that cast the context's profile, application instance and master
 * page to their concrete types.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb;

using Ionic.Zip;

using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;

public partial class ImportExport_ImportFVU : BasePage, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.WebControls.HiddenField hdnFinYear;
    protected System.Web.UI.Timer timer1;
    protected System.Web.UI.UpdatePanel UpdatePanel1;
    protected System.Web.UI.WebControls.RadioButton rdbTds;
    protected System.Web.UI.WebControls.RadioButton rdbZip;
    protected System.Web.UI.WebControls.DropDownList ddlForm;
    protected System.Web.UI.WebControls.DropDownList ddlQuarter;
    protected System.Web.UI.WebControls.FileUpload fupFvuFile;
    protected System.Web.UI.WebControls.Button btnUpload;

    /// <summary>
    /// These are instance fields, so their values last only for the current request's page object.
    /// </summary>
    private FormType _formType;
    private Quarter _quarter;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    protected global::ASP.global_asax ApplicationInstance
    {
        get
        {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
    /// <summary>
    /// The new keyword hides the base Master property; the cast yields null when there is no master
    /// and throws when it is not SaralTDS.
    /// </summary>
    public new SaralTDS Master
    {
        get
        {
            return ((SaralTDS)(base.Master));
        }
    }
}
