/*
 * Runs the plugin entry of the program with a command-line switch and a command script, then
 * checks the dumped windows and the process exit code. -signin is expected to show the account
 * page and exit with 0. -open on a design file is expected to end at the need-authentication
 * message with exit code 255.
 */
using System.IO;
using Xunit;

namespace RenveLor.Mac.Tests
{
    public class PluginTests
    {
        /// <summary>
        /// These are the three sign-in commands, passed one by one to RunPlugin after its switch
        /// argument.
        /// </summary>
        private static readonly string[] SignIn = { "set textLoginID alice", "set secureTextPassword secret", "click buttonLogin" };

        [Fact]
        public void SigninShowsTheAccountPageAndEndsWithTheSignedInCode()
        {
            using (var program = new MacProgram())
            {
                // The final "close" shuts the account window that opens after sign-in.
                var output = program.RunPlugin("-signin", SignIn[0], SignIn[1], SignIn[2], "close");

                Assert.Contains("[window open] \"Account\" GeneralDialog", output);
                Assert.Contains("[window close] \"Account\" GeneralDialog", output);
                // The end-of-input marker is absent, so the run stopped before the command script
                // ran out.
                Assert.DoesNotContain("[end of input]", output);
                // 0 is the exit code after a sign-in.
                Assert.Equal(0, program.ExitCode);
            }
        }

        [Fact]
        public void OpenEndsInTheNeedAuthenticationBoxWhileScanNCutLinkIsNotActivated()
        {
            using (var program = new MacProgram())
            {
                var file = Path.Combine(program.Folder, "design.fcm");
                // The design file only needs to exist at the path passed to -open; it holds 16
                // zero bytes.
                File.WriteAllBytes(file, new byte[16]);

                // The file path is quoted inside the switch string; "click OK" dismisses the
                // message box.
                var output = program.RunPlugin("-open \"" + file + "\"", SignIn[0], SignIn[1], SignIn[2], "click OK");

                Assert.Contains("textMessage: NSTextField \"Sign in to use this function.\"", output);
                // The plugin exits with 255 after the sign-in message.
                Assert.Equal(255, program.ExitCode);
            }
        }
    }
}
