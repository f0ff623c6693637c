/*
 * Tests the web-backed windows against the test server at program.ServerUrl, whose files come from
 * program.DataFolder. The tests cover the news page shown at sign-in, the catalog window, help
 * links opened in the browser, and the account page. They also cover catalog links that place a
 * design and save its recipe PDF, and Check for Updates, which reads a version setting file and
 * opens the installer it names.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace RenveLor.Mac.Tests
{
    public class WebTests
    {
        /// <summary>
        /// This sign-in script is joined in front of each test's own commands.
        /// </summary>
        private static readonly string[] SignIn = { "set textLoginID alice", "set secureTextPassword secret", "click buttonLogin" };

        [Fact]
        public void TheNewsCatalogAndSignedInAccountPagesLoadAndHelpLinksGoToTheBrowser()
        {
            using (var program = new MacProgram())
            {
                // A news list with one entry, "hello", and its English page make the news window
                // appear at sign-in.
                Directory.CreateDirectory(Path.Combine(program.DataFolder, "news", "hello"));
                File.WriteAllText(Path.Combine(program.DataFolder, "news", "news.json"), "{ \"News\": [ { \"Id\": \"hello\" } ] }");
                File.WriteAllText(Path.Combine(program.DataFolder, "news", "hello", "en.html"), "<p>Hello</p>");

                // The first "close" shuts the news window. The catalog button is clicked twice to
                // open and then close it, and the last "close" shuts the account window.
                var output = program.Run(SignIn.Concat(new[] { "close", "click buttonCatalog", "click buttonCatalog", "menu Help_QRG", "menu Help_PrintToCut", "menu Help_VBK", "menu Help_AccountSetting", "close" }).ToArray());
                // The plugin run with -checkactivation ends by clicking Account, which opens the
                // account page in the browser.
                var plugin = program.RunPlugin("-checkactivation", SignIn.Append("click Account").ToArray());

                // The news page is fetched right before the News window opens.
                Assert.Contains("[page] " + program.ServerUrl + "/news/hello/en.html\n[window open] \"News\" GeneralDialog", output);
                // The "Contents" float dialog is the catalog window, closed by the second click.
                Assert.Contains("[window close] \"Contents\" FloatDialog", output);
                // Splitting on the catalog page line gives 3 parts, so the page was fetched
                // exactly twice, once per click.
                Assert.Equal(3, output.Split("[page] " + program.ServerUrl + "/en/Catalog/Index\n").Length);
                Assert.Contains("[url] " + program.ServerUrl + "/support/qrg/mac/", output);
                // The print-to-cut URL is followed directly by the next command, so each help item
                // opens one URL.
                Assert.Contains("[url] " + program.ServerUrl + "/help/mac/printtocut/\n> menu Help_VBK\n[url] " + program.ServerUrl + "/help/mac/vbk/", output);
                // the page is loaded once, with the sign-in header; once it loaded, closing it reads the activation again
                Assert.Contains("[page] " + program.ServerUrl + "/en/Account/Preferences\n[window open] \"Account\" GeneralDialog\n  webView: WKWebView " + program.ServerUrl + "/en/Account/Preferences \"Account: Preferences Signed in.", output);
                // Right after the account window closes, a wait panel opens while the activation
                // is read again.
                Assert.Contains("[window close] \"Account\" GeneralDialog\n[window open] \"\" NSPanel\n  textMessage: NSTextField \"Please wait...\"", output);
                Assert.Contains("[url] " + program.ServerUrl + "/en/Account/Preferences", plugin);
            }
        }

        [Fact]
        public void FollowingTheCatalogsLinksPutsItsDesignOnTheCanvasAndSavesItsRecipe()
        {
            using (var program = new MacProgram())
            {
                var project = Path.Combine(program.Folder, "heart.cwprj");
                var recipe = Path.Combine(program.Folder, "heart.pdf");

                // "link #download#heart" puts the design on the canvas; the project is saved, and
                // then "file" names where the "#pdf#heart" link saves the recipe.
                program.Run(SignIn.Concat(new[] { "link #download#heart", "file " + project, "menu File_SaveAs", "file " + recipe, "link #pdf#heart" }).ToArray());

                Assert.Contains("<PieceCount>1</PieceCount>", MacProgram.ReadProject(project));
                // The saved recipe is byte-for-byte the PDF the server holds.
                Assert.Equal(File.ReadAllBytes(Path.Combine(program.DataFolder, "recipe", "heart.pdf")), File.ReadAllBytes(recipe));
            }
        }

        [Fact]
        public void CheckForUpdatesSaysUpToDateOrOffersTheUpdateWhoseInstallerIsOpened()
        {
            using (var program = new MacProgram())
            {
                // This setting file tells the update check which version is latest.
                var setting = Path.Combine(program.DataFolder, "AppUpgSetting", "CanvasWorkspace_Mac.xml");

                // With the setting as provided, the check reports that the application is up to
                // date.
                var latest = program.Run(SignIn.Concat(new[] { "menu Help_Update", "click okButton" }).ToArray());
                // Raising the version in the setting to 2.5.0 makes an update available.
                File.WriteAllText(setting, File.ReadAllText(setting).Replace("1.0.0", "2.5.0"));
                // An installer named for 2.5.0 has to exist for the update button to open it.
                File.WriteAllText(Path.Combine(program.DataFolder, "AppUpgSetting", "CanvasWorkspace_Mac-2.5.0.pkg"), "pkg");
                var update = program.Run(SignIn.Concat(new[] { "menu Help_Update", "click updateButton" }).ToArray());

                Assert.Contains("textMessage: NSTextField \"The application is up to date.\"", latest);
                Assert.Contains("[window close] \"Update\" GeneralDialog", latest);
                Assert.Contains("textMessage: NSTextField \"A new version is available. Do you want to update?\"", update);
                // The update opens the installer file and then the program terminates.
                Assert.Contains("[file] Library/Rendatix/CanvasWorkspace/CanvasWorkspace_Mac-2.5.0.pkg\n[terminate]", update);
            }
        }
    }
}
