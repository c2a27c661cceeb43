/*
 * Runs the executable with help and with malformed arguments, and checks the exit code and the
 * printed text for each case.
 */
using Xunit;

namespace NetworkCrashSimulator.Tests
{
    public class ArgumentTests
    {
        [Fact]
        public void HelpPrintsTheHelpScreenAndExitsZero()
        {
            ProgramRun run;
            using (Workspace workspace = new Workspace())
                run = workspace.Run("-Help");

            Assert.Equal(0, run.ExitCode);
            Assert.Contains("NetworkCrashSimulator.exe -ListAdapters | -Help |", run.Output);
            Assert.Contains("-GUI                          Show the application Graphic User Interface.", run.Output);
            Assert.Contains("GNU General Public License", run.Output);
        }

        /// <summary>
        /// Each case gives the expected error text first, matched verbatim, and then the arguments.
        /// The first case passes no arguments at all.
        /// </summary>
        [Theory]
        [InlineData("ERROR: No arguments where passed.")]
        [InlineData("ERROR: Invalid arguments where passed.", "-Unknown")]
        [InlineData("ERROR: The argument -Adapter where not passed.", "-Crash", "Ethernet")]
        [InlineData("ERROR: The argument -Timers is not well formed.", "-Timed", "-Adapter=Ethernet", "-Timers=1,x,5")]
        public void ArgumentErrorsPrintTheErrorAndExitOne(string error, params string[] args)
        {
            ProgramRun run;
            // The output and exit code are captured before the workspace is deleted, so the
            // assertions run after disposal.
            using (Workspace workspace = new Workspace())
                run = workspace.Run(args);

            // Every argument error exits with 1 and points the user to -Help.
            Assert.Equal(1, run.ExitCode);
            Assert.Contains(error, run.Output);
            Assert.Contains("Try using the -Help argument to see the Help.", run.Output);
        }
    }
}
