using System.Drawing;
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
                    adapters.SelectedIndex = 2;
                    Assert.Equal("00:00:5E:00:53:03", Find<Label>(form, "lblMacAddressValue").Text);
                    Assert.Equal("This network adapter can not be crashed.", crasheable.Text);

                    adapters.SelectedIndex = 1;
                    Assert.Equal("DHCP Wireless Adapter", adapters.Text);
                    Assert.Equal("Yes", Find<Label>(form, "lblDhcpEnabledValue").Text);
                    Assert.Equal("This network adapter can be crashed.", crasheable.Text);
                    Assert.Equal(Color.Green, crasheable.ForeColor);

                    Find<Button>(form, "btnManuallyRepairNetworkAdapter").PerformClick();
                }

                Assert.Contains("IPAddress=198.51.100.20\nIPSubnet=255.255.255.0\nDefaultIPGateway=198.51.100.1\n", workspace.Adapter("DHCP Wireless Adapter"));
            }
        }
    }
}
