// Stand-in for the program's web server (sign-in, activation, news, the user's cloud files, app/firmware update) on this machine; see README.md
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.FileProviders;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
{
    builder.WebHost.UseUrls("http://127.0.0.1:5000");
}
var app = builder.Build();

// the server's folder: news, scan data, FCM/SVG/recipe files, firmware, update information; DataTransfer stores into transfer/
var data = Path.GetFullPath(app.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data"));
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(data), ServeUnknownFileTypes = true });

// the paid features AccessaryActivationInfo knows; this server activates none of them
var roles = new[] { "CanvasUpg1", "Emboss1", "Emboss2", "Foil1", "RhineStone1", "Stamp1", "Sticker1", "RollFeeder1", "Perforating1", "PrintToCut1", "ScanNCutLink1", "VinylBlade1" };

// the answers the program parses (CommonXml and its subclasses): <Result><Success/>[<ErrorCode/>]...</Result>
IResult Xml(XElement xml) => Results.Content(xml.ToString(), "application/xml");
IResult Success(params object[] content) => Xml(new XElement("Result", new XElement("Success", true), content));
IResult Error(string code) => Xml(new XElement("Result", new XElement("Success", false), new XElement("ErrorCode", code)));
IResult Page(string title, string body) => Results.Content("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(title) +
    "</title></head><body><h1>" + WebUtility.HtmlEncode(title) + "</h1>" + body + "</body></html>\n", "text/html");
string Base(HttpRequest request) => request.Scheme + "://" + request.Host;
string[] Files(string folder, string pattern) => Directory.Exists(Path.Combine(data, folder)) ? Directory.GetFiles(Path.Combine(data, folder), pattern) : new string[0];
string Newest(string folder, string pattern) => Files(folder, pattern).OrderByDescending(File.GetLastWriteTimeUtc).FirstOrDefault();
string DataUri(string type, byte[] bytes) => "data:" + type + ";base64," + Convert.ToBase64String(bytes);

// the calls after sign-in carry the access code it gave (a firmware check carries the machine's data only)
app.MapPost("/appcon/{name}", async (HttpRequest request, string name) =>
{
    var form = await request.ReadFormAsync();
    if (name == "AuthByAccount")
    {
        // sign-in stand-in: any non-empty id and password get an access code
        return string.IsNullOrEmpty(form["UserName"]) || string.IsNullOrEmpty(form["Password"])
            ? Error("E001") : Success(new XElement("AccessCode", Guid.NewGuid().ToString("N")));
    }
    if (name == "Logout")
    {
        return Success();
    }
    if (name == "CheckFirmware")
    {
        // firmware/<version>.<ext> of the folder, the highest version, for any machine; none: version "100", no update
        var firmware = Files("firmware", "*").OrderByDescending(f => int.TryParse(Path.GetFileNameWithoutExtension(f), out var v) ? v : -1).FirstOrDefault();
        return firmware == null ? Success(new XElement("Version", "100")) : Success(
            new XElement("Version", Path.GetFileNameWithoutExtension(firmware)),
            new XElement("Href", Base(request) + "/firmware/" + Path.GetFileName(firmware)),
            new XElement("Size", new FileInfo(firmware).Length));
    }
    if (string.IsNullOrEmpty(form["AccessCode"]))
    {
        return Error("E002");
    }
    switch (name)
    {
        case "AuthByAccessCode":
            return Success();
        case "GetAccesaryInfo":
            return Success(new XElement("AccesaryInfoList", roles.Select(role =>
                new XElement("AccesaryInfoDetail", new XElement("RoleName", role), new XElement("Activated", false)))));
        case "DataTransfer":
            var upload = form.Files["UpFile"];
            if (upload == null || upload.Length == 0)
            {
                return Error("E021");
            }
            Directory.CreateDirectory(Path.Combine(data, "transfer"));
            var uniqueCode = Path.GetFileNameWithoutExtension(upload.FileName);
            using (var stream = File.Create(Path.Combine(data, "transfer", Path.GetFileName(upload.FileName))))
            {
                await upload.CopyToAsync(stream);
            }
            return Success(new XElement("UniqueCode", uniqueCode));
        case "DownloadScanData":
            // the newest PNG of scan/, as a 300 dpi scan (width and height from its IHDR)
            var scan = Newest("scan", "*.png");
            if (scan == null)
            {
                return Error("E023");
            }
            var png = File.ReadAllBytes(scan);
            return Success(new XElement("ScanData", DataUri("image/png", png)),
                new XElement("Width", IPAddress.NetworkToHostOrder(BitConverter.ToInt32(png, 16))),
                new XElement("Height", IPAddress.NetworkToHostOrder(BitConverter.ToInt32(png, 20))),
                new XElement("Dpi", 300), new XElement("OffsetX", 0), new XElement("OffsetY", 0));
        case "DownloadFCMData":
            var fcm = Newest("fcm", "*.fcm");
            return fcm == null ? Error("E024") : Success(new XElement("Data", DataUri("application/octet-stream", File.ReadAllBytes(fcm))),
                new XElement("FileName", Path.GetFileName(fcm)), new XElement("ContentType", "application/octet-stream"));
        case "DownloadSVGData":
        case "DownloadRecipeData":
            // the file of svg/ or recipe/ the catalog's key names; SVG travels as text, a recipe as base64
            var svg = name == "DownloadSVGData";
            var file = Files(svg ? "svg" : "recipe", "*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == form["DLAccessKey"]);
            return file == null ? Error("E024") : Success(
                new XElement("Data", svg ? File.ReadAllText(file) : DataUri("application/octet-stream", File.ReadAllBytes(file))),
                new XElement("FileName", Path.GetFileName(file)), new XElement("ContentType", svg ? "image/svg+xml" : "application/octet-stream"));
    }
    return Error("E012");
});

// app update information: AppUpgSetting/CanvasWorkspace_<Mac|Win>.xml of the folder; an href starting with "/" is on this server
app.MapGet("/AppUpgSetting/{file}", (HttpRequest request, string file) =>
{
    var path = Path.Combine(data, "AppUpgSetting", Path.GetFileName(file));
    return File.Exists(path) ? Results.Content(File.ReadAllText(path).Replace("href=\"/", "href=\"" + Base(request) + "/"), "application/xml") : Results.NotFound();
});

// the pages the program's web views and links open
app.MapGet("/", () => Page("RenveLor", "<p>The stand-in of the program's web site on this machine.</p>"));
app.MapGet("/{lang}/Account/{page}", (HttpRequest request, string page) => Page("Account: " + page,
    "<p>" + (request.Headers.Authorization.Count > 0 ? "Signed in." : "Not signed in.") + " No paid feature is activated by this server.</p>"));
app.MapGet("/{lang}/Catalog/Index", () => Page("Contents catalog", "<ul>" +
    string.Concat(Files("svg", "*.svg").Select(f => "<li><a href=\"#download#" + Path.GetFileNameWithoutExtension(f) + "\">" + Path.GetFileName(f) + "</a></li>")) +
    string.Concat(Files("recipe", "*").Select(f => "<li><a href=\"#pdf#" + Path.GetFileNameWithoutExtension(f) + "\">" + Path.GetFileName(f) + "</a></li>")) + "</ul>"));
app.MapGet("/help/{**page}", (string page) => Page("Help: " + page, "<p>Online help.</p>"));
app.MapGet("/support/{**page}", (string page) => Page("Support: " + page, "<p>Support page.</p>"));

app.Run();
