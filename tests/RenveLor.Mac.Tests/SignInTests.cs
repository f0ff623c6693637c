using Xunit;

namespace RenveLor.Mac.Tests
{
    public class SignInTests
    {
        [Fact]
        public void SignsInThroughTheLoginWindowShowsTheMainWindowAndAStoredSignInIsFoundAtTheNextStart()
        {
            using (var program = new MacProgram())
            {
                var first = program.Run("set textLoginID alice", "set secureTextPassword secret", "click checkBoxLoginSave", "click buttonLogin", "show menu");

                Assert.Contains("[window open] \"Login\" LoginWindow", first);
                Assert.Contains("[window close] \"Login\" LoginWindow", first);
                Assert.Contains("[window open] \"New file - ScanNCut Canvas\" MainWindow", first);
                Assert.Contains("MainMenu_File \"File \"\n", first);
                Assert.Contains("  File_New \"New\"\n", first);

                var second = program.Run("show");

                Assert.DoesNotContain("LoginWindow", second);
                Assert.Contains("[window open] \"New file - ScanNCut Canvas\" MainWindow", second);
            }
        }
    }
}
