using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace NetworkCrashSimulator.Tests
{
    /// <summary>
    /// A temporary working folder with its own copy of the WMI stand-in's sample adapters file.
    /// Run starts the built NetworkCrashSimulator.exe there as its own process (through mono off
    /// Windows), since Program ends in Environment.Exit.
    /// </summary>
    internal sealed class Workspace : IDisposable
    {
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        public string AdaptersFile { get { return Path.Combine(Folder, "adapters.txt"); } }

        public Workspace()
        {
            Directory.CreateDirectory(Folder);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "adapters.txt"), AdaptersFile);
        }

        public ProgramRun Run(params string[] args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NetworkCrashSimulator.exe");
            string quoted = string.Join(" ", args.Select(a => "\"" + a + "\""));
            bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            ProcessStartInfo info = new ProcessStartInfo(windows ? exe : "mono", windows ? quoted : "\"" + exe + "\" " + quoted)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Folder,
            };
            info.EnvironmentVariables["WMI_ADAPTERS_FILE"] = AdaptersFile;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return new ProgramRun { ExitCode = process.ExitCode, Output = output };
            }
        }

        /// <summary>
        /// The adapters file's block for this adapter, a Property=Value line each.
        /// </summary>
        public string Adapter(string description)
        {
            return File.ReadAllText(AdaptersFile).Replace("\r", "").Split(new[] { "\n\n" }, StringSplitOptions.None)
                .Single(block => block.StartsWith("Description=" + description + "\n"));
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }

    internal sealed class ProgramRun
    {
        public int ExitCode { get; set; }
        public string Output { get; set; }
    }
}
