using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Xunit;

// One host shared by every test, and tests that share the database: no parallel runs.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Outside the site: the tests' entry points. The site folder is hosted once per run in its own
/// application domain (System.Web.Hosting.ApplicationHost), which loads this assembly from site/bin.
/// </summary>
public static class Site
{
    static SiteHost host;

    /// <summary>site/, found from this assembly's original place in site/bin (not a shadow copy).</summary>
    public static string Root
    {
        get
        {
            string bin = Path.GetDirectoryName(new Uri(typeof(Site).Assembly.CodeBase).LocalPath);
            return Path.GetFullPath(Path.Combine(bin, ".."));
        }
    }

    static SiteHost Host
    {
        get
        {
            if (host == null)
                host = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", Root);
            return host;
        }
    }

    /// <summary>GET a path of the site: "status location", e.g. "302 /Shared/Home.aspx".</summary>
    public static string Get(string path)
    {
        return Host.Get(path);
    }

    /// <summary>Runs public static type.method(args) inside the site; its exception fails the test.</summary>
    public static void Run(Type type, string method, params object[] args)
    {
        string error = Host.Run(type.FullName, method, args);
        if (error != null)
            throw new Xunit.Sdk.XunitException(error);
    }
}

/// <summary>Inside the site's application domain.</summary>
public class SiteHost : MarshalByRefObject
{
    public override object InitializeLifetimeService()
    {
        return null; // lives as long as the test run
    }

    public string Get(string path)
    {
        var wr = new Request(path.TrimStart('/'), null, null, null);
        HttpRuntime.ProcessRequest(wr);
        if (!wr.Done.WaitOne(60000))
            return "timeout";
        return wr.Status + " " + wr.Location;
    }

    public string Run(string typeName, string method, object[] args)
    {
        try
        {
            Type type = typeof(SiteHost).Assembly.GetType(typeName, true);
            type.GetMethod(method, BindingFlags.Public | BindingFlags.Static).Invoke(null, args);
            return null;
        }
        catch (TargetInvocationException e)
        {
            return e.InnerException.ToString();
        }
        catch (Exception e)
        {
            return e.ToString();
        }
        finally
        {
            HttpContext.Current = null;
        }
    }
}

/// <summary>
/// A request to the site: a GET, or a POST of one file as multipart/form-data. Records the
/// status and the Location header, and signals the end of the request.
/// </summary>
public class Request : SimpleWorkerRequest
{
    const string Boundary = "----TestBoundary7MA4YWxkTrZu0gW";
    readonly byte[] body;
    readonly string path;
    public int Status;
    public string Location;
    public readonly ManualResetEvent Done = new ManualResetEvent(false);

    public Request(string page, string field, string fileName, byte[] file)
        : base(page, "", TextWriter.Null)
    {
        path = "/" + page;
        if (field == null)
            return;
        var s = new MemoryStream();
        byte[] head = Encoding.UTF8.GetBytes("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + field
            + "\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
        byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + Boundary + "--\r\n");
        s.Write(head, 0, head.Length);
        s.Write(file, 0, file.Length);
        s.Write(tail, 0, tail.Length);
        body = s.ToArray();
    }

    // Mono's SimpleWorkerRequest takes "ImportExport" for the file and the rest for path info.
    public override string GetFilePath() { return path; }
    public override string GetUriPath() { return path; }
    public override string GetPathInfo() { return ""; }
    public override string GetFilePathTranslated() { return MapPath(path); }

    public override string GetHttpVerbName() { return body == null ? "GET" : "POST"; }
    public override byte[] GetPreloadedEntityBody() { return body; }
    public override bool IsEntireEntityBodyIsPreloaded() { return true; }
    public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

    public override string GetKnownRequestHeader(int index)
    {
        if (body != null && index == HeaderContentType)
            return "multipart/form-data; boundary=" + Boundary;
        if (body != null && index == HeaderContentLength)
            return body.Length.ToString();
        return base.GetKnownRequestHeader(index);
    }

    public override void SendStatus(int statusCode, string statusDescription)
    {
        Status = statusCode;
        base.SendStatus(statusCode, statusDescription);
    }

    public override void SendKnownResponseHeader(int index, string value)
    {
        if (index == HeaderLocation)
            Location = value;
        base.SendKnownResponseHeader(index, value);
    }

    public override void SendUnknownResponseHeader(string name, string value)
    {
        if (string.Equals(name, "Location", StringComparison.OrdinalIgnoreCase))
            Location = value;
        base.SendUnknownResponseHeader(name, value);
    }

    public override void EndOfRequest()
    {
        base.EndOfRequest();
        Done.Set();
    }
}
