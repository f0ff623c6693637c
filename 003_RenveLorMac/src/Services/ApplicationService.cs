/*
 * Restarts the app by starting a shell that force-kills this process and then reopens the app
 * bundle.
 */
using RenveLor.Core.Services;
using Foundation;

namespace RenveLor.Mac.Services
{
    public class ApplicationService : IApplicationService
    {
        public ApplicationService()
        {
        }

        public void Restart()
        {
            // アプリケーションの再起動
            NSTask exec = new NSTask();
            // With sh -c, the empty string fills $0, so the process id becomes $1 and the bundle
            // path $2.
            string[] args = new string[]{
                "-c",
                "kill -9 $1 \n open \"$2\"",
                "",
                NSProcessInfo.ProcessInfo.ProcessIdentifier.ToString(),
                NSBundle.MainBundle.BundlePath
            };
            exec.LaunchPath = "/bin/sh";
            exec.Arguments = args;
            exec.Launch();
            exec.WaitUntilExit();

        }
    }
}
