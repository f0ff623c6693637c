using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

// the programs refuse a second running copy of themselves: one at a time
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace RenveLor.Mac.Tests
{
    /// <summary>
    /// The Mac program started as the README says: the server stand-in on this machine, then the program with
    /// action lines on standard input, in a folder and home of the test's own.
    /// </summary>
    public sealed class MacProgram : IDisposable
    {
        private readonly Process server;

        public MacProgram()
        {
            Folder = Directory.CreateTempSubdirectory("renvelor").FullName;
            Directory.CreateDirectory(Path.Combine(Folder, "home"));
            // Port 0 lets the system pick a free port. The listener is stopped again so the server
            // can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ServerUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // the server's folder: the test's own copy of the sample data, without the news that would open the News dialog at every start
            foreach (var file in Directory.GetFiles(Path.Combine(Root, "stubs/server/data"), "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(DataFolder, Path.GetRelativePath(Path.Combine(Root, "stubs/server/data"), file));
                // A prefix match, so every file under the data's news folder is skipped.
                if (!copy.StartsWith(Path.Combine(DataFolder, "news")))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(copy));
                    File.Copy(file, copy);
                }
            }
            server = Start(Path.Combine(Root, "stubs/server/bin/Debug/net10.0/RenveLor.Server.dll"), "--urls " + ServerUrl + " --data \"" + DataFolder + "\"");
            using (var client = new System.Net.Http.HttpClient())
            {
                // Polls for up to 100 × 100 ms = 10 s. Any HTTP answer, even an error status,
                // means the server is listening; only a failed request retries. After 100 tries
                // the constructor returns anyway.
                for (var i = 0; i < 100; i++)
                {
                    try
                    {
                        client.GetAsync(ServerUrl + "/").Wait();
                        break;
                    }
                    catch (AggregateException)
                    {
                        Thread.Sleep(100);
                    }
                }
            }
        }

        public string Folder { get; }

        public string ServerUrl { get; }

        public string DataFolder => Path.Combine(Folder, "data");

        private static string Root
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                // Climbs from the test binaries to the folder holding the solution file. Every dll
                // path below is relative to it.
                while (!File.Exists(Path.Combine(dir.FullName, "RenveLor.sln")))
                {
                    dir = dir.Parent;
                }
                return dir.FullName;
            }
        }

        private Process Start(string dll, string arguments)
        {
            var info = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + arguments)
            {
                WorkingDirectory = Folder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // A home of the test's own keeps its files apart from other runs. The English locale
            // makes the program print the English texts the tests compare.
            info.Environment["HOME"] = Path.Combine(Folder, "home");
            info.Environment["LANG"] = "en_US.UTF-8";
            info.Environment["RENVELOR_SERVER_URL"] = ServerUrl;
            return Process.Start(info);
        }

        public int ExitCode { get; private set; }

        /// <summary>
        /// Runs the program with these action lines and returns what it printed.
        /// </summary>
        public string Run(params string[] actions)
        {
            return RunProgram("003_RenveLorMac/bin/Debug/net10.0/RenveLor.Mac.dll", string.Empty, actions);
        }

        /// <summary>
        /// Runs the ScanNCutLink plugin with its command line and these action lines.
        /// </summary>
        public string RunPlugin(string commandLine, params string[] actions)
        {
            return RunProgram("011_ScanNCutLink/Mac/bin/Debug/net10.0/RenveLor.Plugin.Mac.dll", commandLine, actions);
        }

        private string RunProgram(string dll, string commandLine, string[] actions)
        {
            using (var program = Start(Path.Combine(Root, dll), commandLine))
            {
                // Standard error is read and thrown away, so a full pipe cannot stall the program.
                program.ErrorDataReceived += (s, e) => { };
                program.BeginErrorReadLine();
                // Reading standard output starts before any input is written, for the same reason.
                var output = program.StandardOutput.ReadToEndAsync();
                foreach (var action in actions)
                {
                    program.StandardInput.WriteLine(action);
                }
                // Closing standard input marks the end of the action lines.
                program.StandardInput.Close();
                // After 120 s the program is killed, and its exit code is still read.
                if (!program.WaitForExit(120000))
                {
                    program.Kill();
                }
                ExitCode = program.ExitCode;
                // The result completes when standard output closes at the program's exit.
                return output.Result;
            }
        }

        /// <summary>
        /// A 50 mm square in an SVG file of the program's folder, for the import.
        /// </summary>
        public string WriteSquareSvg()
        {
            var svg = Path.Combine(Folder, "square.svg");
            // The viewBox is 100 units over 100 mm, so one unit is 1 mm, and the rect spans 10..60
            // mm.
            File.WriteAllText(svg, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"100mm\" height=\"100mm\" viewBox=\"0 0 100 100\"><rect x=\"10\" y=\"10\" width=\"50\" height=\"50\"/></svg>");
            return svg;
        }

        /// <summary>
        /// The text of a project file the program saved: its XML under AES-CBC with the key and IV of 007's ThumbnailProvider (all zero).
        /// </summary>
        public static string ReadProject(string path)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = new byte[32];
                return Encoding.UTF8.GetString(aes.DecryptCbc(File.ReadAllBytes(path), new byte[16]));
            }
        }

        public void Dispose()
        {
            // Only the server outlives a run: each program process is disposed inside RunProgram.
            server.Kill();
            server.Dispose();
        }
    }
}
