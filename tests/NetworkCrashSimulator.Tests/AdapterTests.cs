/*
 * Exercises the program's adapter actions against each test's own copy of the adapters file. Some
 * tests run the executable through Workspace.Run, and others call Actions directly after
 * InProcess.Use points this process at the workspace. Assertions read the console output and the
 * adapter's block from the file. Those lines end in \n because Workspace.Adapter drops carriage
 * returns. A static adapter's crash saves its settings to AdapterConfig.ncs and repair reads them
 * back. A DHCP adapter's crash releases its lease and repair renews it, with no file involved.
 */
using System;
using System.IO;
using NetworkCrashSimulator.Core;
using Xunit;

namespace NetworkCrashSimulator.Tests
{
    /// <summary>
    /// Tests that call Actions in this process share its WMI_ADAPTERS_FILE and working folder, so
    /// they run one at a time.
    /// </summary>
    [CollectionDefinition("In process")]
    public class InProcess
    {
        /// <summary>
        /// Changes process-wide state, so it must run before any in-process Actions call. The
        /// collection keeps xUnit from running these tests in parallel.
        /// </summary>
        internal static void Use(Workspace workspace)
        {
            Environment.SetEnvironmentVariable("WMI_ADAPTERS_FILE", workspace.AdaptersFile);
            // Actions builds the AdapterConfig.ncs path from the current directory, so this keeps
            // the saved file with the workspace.
            Environment.CurrentDirectory = workspace.Folder;
        }
    }

    [Collection("In process")]
    public class AdapterTests
    {
        /// <summary>
        /// These are the descriptions as they appear in the sample adapters file copied into each
        /// workspace.
        /// </summary>
        private const string Static = "Static Ethernet Adapter";
        private const string Dhcp = "DHCP Wireless Adapter";

        [Fact]
        public void ListAdaptersNumbersTheAdaptersFromOne()
        {
            using (Workspace workspace = new Workspace())
            {
                ProgramRun run = workspace.Run("-ListAdapters");

                Assert.Equal(0, run.ExitCode);
                Assert.Contains("   1. Static Ethernet Adapter", run.Output);
                Assert.Contains("   2. DHCP Wireless Adapter", run.Output);
                Assert.Contains("   3. Bluetooth Device (Personal Area Network)", run.Output);
            }
        }

        [Fact]
        public void CrashSavesAndRepairRestoresAStaticAdapter()
        {
            using (Workspace workspace = new Workspace())
            {
                workspace.Run("-Crash", "-Adapter=" + Static);

                Assert.True(File.Exists(Path.Combine(workspace.Folder, "AdapterConfig.ncs")));
                // The crash gives the static adapter a link-local address, a /16 mask and the
                // loopback gateway.
                Assert.Contains("IPAddress=169.254.0.10\nIPSubnet=255.255.0.0\nDefaultIPGateway=127.0.0.1\n", workspace.Adapter(Static));

                ProgramRun run = workspace.Run("-Repair", "-Adapter=" + Static);

                Assert.Contains("Network adapter repaired successfully.", run.Output);
                Assert.Contains("IPAddress=192.0.2.10\nIPSubnet=255.255.255.0\nDefaultIPGateway=192.0.2.1\n", workspace.Adapter(Static));
            }
        }

        [Fact]
        public void CrashReleasesAndRepairRenewsADhcpLease()
        {
            using (Workspace workspace = new Workspace())
            {
                // The whole block is compared after repair, so any leftover key from the released
                // lease would also fail the test.
                string before = workspace.Adapter(Dhcp);

                workspace.Run("-Crash", "-Adapter=" + Dhcp);

                Assert.Contains("IPAddress=0.0.0.0\n", workspace.Adapter(Dhcp));
                Assert.False(File.Exists(Path.Combine(workspace.Folder, "AdapterConfig.ncs")));

                workspace.Run("-Repair", "-Adapter=" + Dhcp);

                Assert.Equal(before, workspace.Adapter(Dhcp));
            }
        }

        [Fact]
        public void TimedCrashesEndWithTheAdapterAsItWas()
        {
            using (Workspace workspace = new Workspace())
            {
                string before = workspace.Adapter(Static);

                // Each 30 second cycle is 10 seconds up and 20 seconds down.
                ProgramRun run = workspace.Run("-Timed", "-Adapter=" + Static, "-Timers=1,2,20");

                Assert.Equal(0, run.ExitCode);
                Assert.Contains("The crashes has stopped.", run.Output);
                // Splitting on a message gives one more piece than the message has occurrences, so
                // two crashes and two repairs must have been printed.
                Assert.Equal(2, run.Output.Split(new[] { "Network adapter crashed successfully." }, StringSplitOptions.None).Length - 1);
                Assert.Equal(2, run.Output.Split(new[] { "Network adapter repaired successfully." }, StringSplitOptions.None).Length - 1);
                Assert.Equal(before, workspace.Adapter(Static));
            }
        }

        [Fact]
        public void AdaptersAreFoundByTheirExactDescription()
        {
            using (Workspace workspace = new Workspace())
            {
                InProcess.Use(workspace);
                Assert.Equal(ActionError.AdapterNotFound, Actions.CrashAdapter("No Such Adapter"));
                Assert.Contains("Network adapter not found.", workspace.Run("-Repair", "-Adapter=No Such Adapter").Output);

                // The name holds an apostrophe and a backslash, and both must be escaped inside a
                // WQL string literal for the exact-match query to find the adapter.
                const string quoted = @"O'Brien\Lab Adapter";
                File.WriteAllText(workspace.AdaptersFile, File.ReadAllText(workspace.AdaptersFile).Replace(Static, quoted));
                workspace.Run("-Crash", "-Adapter=" + quoted);

                Assert.Contains("IPAddress=169.254.0.10\n", workspace.Adapter(quoted));
            }
        }

        [Fact]
        public void CrashWithoutForceSaveSavesWhenNothingIsSavedAndRepairNeedsTheFile()
        {
            using (Workspace workspace = new Workspace())
            {
                InProcess.Use(workspace);
                Assert.Equal(ActionError.NoError, Actions.CrashAdapter(Static));
                Assert.Equal(ActionError.NoError, Actions.RepairAdapter(Static));
                Assert.Contains("IPAddress=192.0.2.10\nIPSubnet=255.255.255.0\nDefaultIPGateway=192.0.2.1\n", workspace.Adapter(Static));

                // The path as Actions builds it; without MONO_IOMAP it is a file beside the folder.
                Actions.CrashAdapter(Static);
                File.Delete(workspace.Folder + @"\AdapterConfig.ncs");
                // With the saved file gone, repair fails both in process and from the command
                // line, and the adapter keeps its crashed address.
                Assert.Equal(ActionError.UnableToRestore, Actions.RepairAdapter(Static));
                Assert.Contains("Unable to load the network adapter configurations.", workspace.Run("-Repair", "-Adapter=" + Static).Output);
                Assert.Contains("IPAddress=169.254.0.10\n", workspace.Adapter(Static));
            }
        }
    }
}
