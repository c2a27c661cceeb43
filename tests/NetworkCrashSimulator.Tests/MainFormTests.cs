/*
 * Drives MainForm in this process against a workspace's adapters file, setting controls and
 * clicking buttons in code and then checking labels and the file. The first test releases a DHCP
 * lease through the executable, checks the settings the form shows, and checks that manual repair
 * renews the lease. The second test starts timed crashes and stops them at once, with a timer
 * answering the form's message boxes. It then checks that the adapter never changed.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace NetworkCrashSimulator.Tests
{
    /// <summary>
    /// The window, as -GUI opens it; it needs an X display (Xvfb).
    /// </summary>
    [Collection("In process")]
    public class MainFormTests
    {
        /// <summary>
        /// Searches all nested controls and takes the first match. A missing name throws instead of
        /// returning null.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void ChoosingAnAdapterShowsItsSettingsAndRepairRenewsItsLease()
        {
            using (Workspace workspace = new Workspace())
            {
                InProcess.Use(workspace);
                workspace.Run("-Crash", "-Adapter=DHCP Wireless Adapter");
                Assert.Contains("IPAddress=0.0.0.0\n", workspace.Adapter("DHCP Wireless Adapter"));

                Application.EnableVisualStyles();
                using (MainForm form = new MainForm())
                {
                    form.Show();
                    ComboBox adapters = Find<ComboBox>(form, "cbxNetworkAdapters");
                    Label crasheable = Find<Label>(form, "lblCrasheable");

                    Assert.Equal(3, adapters.Items.Count);
                    // The third adapter is reported as not crashable, and the form shows its MAC
                    // address.
                    adapters.SelectedIndex = 2;
                    Assert.Equal("00:00:5E:00:53:03", Find<Label>(form, "lblMacAddressValue").Text);
                    Assert.Equal("This network adapter can not be crashed.", crasheable.Text);

                    adapters.SelectedIndex = 1;
                    Assert.Equal("DHCP Wireless Adapter", adapters.Text);
                    Assert.Equal("Yes", Find<Label>(form, "lblDhcpEnabledValue").Text);
                    Assert.Equal("This network adapter can be crashed.", crasheable.Text);
                    Assert.Equal(Color.Green, crasheable.ForeColor);

                    // The repair renews the lease released above. The file is checked after the
                    // form is disposed.
                    Find<Button>(form, "btnManuallyRepairNetworkAdapter").PerformClick();
                }

                Assert.Contains("IPAddress=198.51.100.20\nIPSubnet=255.255.255.0\nDefaultIPGateway=198.51.100.1\n", workspace.Adapter("DHCP Wireless Adapter"));
            }
        }

        [Fact]
        public void StopTimmedCrashesEndsTheRunAtOnce()
        {
            using (Workspace workspace = new Workspace())
            {
                InProcess.Use(workspace);
                string before = workspace.Adapter("DHCP Wireless Adapter");

                // A Windows Forms timer ticks on the UI thread whenever messages are pumped,
                // including inside the modal loops of message boxes, so it can close those boxes.
                using (MainForm form = new MainForm())
                using (System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 100 })
                {
                    // Answers Yes to each message box that the window opens.
                    answer.Tick += (sender, e) =>
                    {
                        // Setting DialogResult on a modal form closes it, so each open box other
                        // than the main window is answered Yes.
                        foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                            box.DialogResult = DialogResult.Yes;
                    };
                    answer.Start();
                    form.Show();
                    Find<ComboBox>(form, "cbxNetworkAdapters").SelectedIndex = 1;
                    Button start = Find<Button>(form, "btnStartTimmedCrashes");
                    Button stop = Find<Button>(form, "btnStopTimmedCrashes");

                    start.PerformClick();
                    Assert.False(start.Enabled);
                    Assert.True(stop.Visible);
                    stop.PerformClick();

                    // The default run (1 minute, 1 crash, 5 seconds) would crash at 55 seconds.
                    Stopwatch watch = Stopwatch.StartNew();
                    // Pumps messages until the run ends and Start is enabled again, giving up
                    // after 20 seconds, well before the default run's first crash.
                    while (!start.Enabled && watch.Elapsed < TimeSpan.FromSeconds(20))
                    {
                        Application.DoEvents();
                        Thread.Sleep(20);
                    }
                    Assert.True(start.Enabled);
                }

                Assert.Equal(before, workspace.Adapter("DHCP Wireless Adapter"));
            }
        }
    }
}
