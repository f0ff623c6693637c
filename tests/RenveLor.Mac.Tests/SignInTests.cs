/*
 * Tests signing in: a first run signs in through the login window with "save sign-in" checked, and
 * a second run on the same program folder must start straight at the main window and end on Cmd-Q.
 * A second test routes the sign-in through a manual proxy on a port where nothing listens and
 * expects the cannot-connect message.
 */
using Xunit;

namespace RenveLor.Mac.Tests
{
    public class SignInTests
    {
        [Fact]
        public void SignsInThroughTheLoginWindowShowsTheMainWindowAndAStoredSignInIsFoundAtTheNextStartThatCmdQEnds()
        {
            using (var program = new MacProgram())
            {
                // "click checkBoxLoginSave" stores the sign-in, and the second run depends on it.
                var first = program.Run("set textLoginID alice", "set secureTextPassword secret", "click checkBoxLoginSave", "click buttonLogin", "show menu");

                Assert.Contains("[window open] \"Login\" LoginWindow", first);
                Assert.Contains("[window close] \"Login\" LoginWindow", first);
                Assert.Contains("[window open] \"New file - ScanNCut Canvas\" MainWindow", first);
                // The File menu title is dumped with a trailing space inside its quotes.
                Assert.Contains("MainMenu_File \"File \"\n", first);
                Assert.Contains("  File_New \"New\"\n", first);

                // The same MacProgram instance, and so the same folder, lets this run find the
                // sign-in stored by the first run.
                var second = program.Run("show", "key cmd-q");

                Assert.DoesNotContain("LoginWindow", second);
                Assert.Contains("[window open] \"New file - ScanNCut Canvas\" MainWindow", second);
                // Terminate follows Cmd-Q directly, with no prompt in between.
                Assert.Contains("> key cmd-q\n[terminate]", second);
            }
        }

        [Fact]
        public void ASignInThroughAProxyWhereNothingListensSaysTheServerCannotBeReached()
        {
            using (var program = new MacProgram())
            {
                // Binding port 0 lets the system choose a free port; stopping the listener right
                // away leaves that port with nothing listening.
                var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                listener.Start();
                var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();

                var output = program.Run("click buttonProxy", "click IsManualProxy", "set TextFieldAddress 127.0.0.1", "set TextFieldPort " + port, "click ButtonOK",
                    "set textLoginID alice", "set secureTextPassword secret", "click buttonLogin");

                // Connecting to the dead proxy makes sign-in fail with the network error E00003.
                Assert.Contains("textMessage: NSTextField \"Could not connect to the server. Check your network connection. (E00003)\"", output);
            }
        }
    }
}
