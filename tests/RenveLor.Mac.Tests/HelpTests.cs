/*
 * Opens the Language dialog after login, picks Deutsch and confirms. It then checks the table
 * rows, the restart box that opens, and the language code written to the setting file.
 */
using System.IO;
using Xunit;

namespace RenveLor.Mac.Tests
{
    public class HelpTests
    {
        [Fact]
        public void TheLanguageDialogListsTheLanguagesStoresThePickedOneAndAsksForARestart()
        {
            using (var program = new MacProgram())
            {
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "menu Help_Language", "pick tableLanguage Deutsch", "click buttonOK", "show", "click Cancel", "show");

                Assert.Contains("tableLanguage: NSTableView rows: *English; Deutsch; ", output);
                // the restart box outlives the Language dialog it was opened over, until its Cancel closes it
                Assert.Contains("> show\n[window] \"Restart required\" MessageDialog", output);
                Assert.Contains("> click Cancel\n[window close] \"Restart required\"", output);
                // The setting file is read under the program's working folder, not under its HOME.
                var setting = Path.Combine(program.Folder, "Library/Rendatix/CanvasWorkspace/ApplicationSetting.xml");
                // Deutsch is stored as the code de.
                Assert.Contains("<Language>de</Language>", File.ReadAllText(setting));
            }
        }
    }
}
