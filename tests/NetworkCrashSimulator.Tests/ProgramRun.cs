using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace NetworkCrashSimulator.Tests
{
    /// <summary>
    /// Starts the built NetworkCrashSimulator.exe as its own process (through mono off Windows),
    /// since Program ends in Environment.Exit.
    /// </summary>
    internal sealed class ProgramRun
    {
        public int ExitCode { get; private set; }
        public string Output { get; private set; }

        public static ProgramRun Start(params string[] args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NetworkCrashSimulator.exe");
            string quoted = string.Join(" ", args.Select(a => "\"" + a + "\""));
            bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            ProcessStartInfo info = new ProcessStartInfo(windows ? exe : "mono", windows ? quoted : "\"" + exe + "\" " + quoted)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return new ProgramRun { ExitCode = process.ExitCode, Output = output };
            }
        }
    }
}
