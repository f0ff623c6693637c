using System.IO;
using Xunit;

namespace RenveLor.Mac.Tests
{
    public class HelpTests
    {
        [Fact]
        public void TheLanguageDialogListsTheLanguagesAndStoresThePickedOne()
        {
            using (var program = new MacProgram())
            {
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "menu Help_Language", "pick tableLanguage Deutsch", "click buttonOK");

                Assert.Contains("tableLanguage: NSTableView rows: *English; Deutsch; ", output);
                var setting = Path.Combine(program.Folder, "Library/Rendatix/CanvasWorkspace/ApplicationSetting.xml");
                Assert.Contains("<Language>de</Language>", File.ReadAllText(setting));
            }
        }
    }
}
