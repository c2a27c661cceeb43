/*
 * Windows form that lists the system's network adapters, shows the MAC address, DHCP state and
 * crashability of the selected one, and crashes or repairs it by hand or on a timer. On Load the
 * combo box is filled with one entry per adapter configuration. Each selection change stores that
 * configuration in SelectedNetworkAdapterConfiguration, which every button handler then reads
 * after ValidateNetworkAdapter passes, passing the adapter's description to Actions. A timed run
 * disables the inputs, starts the marquee bar and hands Actions.TimedCrash to a BackgroundWorker.
 * The Stop button only requests cancellation, and the completion handler restores the controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NetworkCrashSimulator.Core;
using NetworkCrashSimulator.Generic;
using Message = NetworkCrashSimulator.Generic.Message;

namespace NetworkCrashSimulator {
	/// <summary>
	/// This class is the windows form application.
	/// </summary>
	public class MainForm : Form {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private ComboBox cbxNetworkAdapters;
		private Label lblAvailableNetworkAdapters;
		private GroupBox groupBox1;
		private Label lblMacAddress;
		private Label lblCrasheable;
		private Label lblDhcpEnabledValue;
		private Label lblDhcpEnabled;
		private Label lblMacAddressValue;
		private Button btnManuallyCrashNetworkAdapter;
		private Button btnManuallyRepairNetworkAdapter;
		private GroupBox groupBox2;
		private NumericUpDown nudTimesToCrash;
		private Label label4;
		private Label label3;
		private Label label2;
		private NumericUpDown nudTotalTimeRun;
		private Label label1;
		private NumericUpDown nudTimeToRecover;
		private Label label5;
		private Button btnStartTimmedCrashes;
		private Button btnStopTimmedCrashes;
		/// <summary>
		/// Runs the timed crash sequence off the UI thread; WorkerSupportsCancellation, set in
		/// InitializeComponent, is what allows CancelAsync from the Stop button.
		/// </summary>
		private BackgroundWorker bgwTimmedCrashes;
		private ProgressBar pgbTimmedRunning;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			// Managed components are released only on an explicit dispose, and only if a container
			// was ever created.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.cbxNetworkAdapters = new System.Windows.Forms.ComboBox();
			this.lblAvailableNetworkAdapters = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lblCrasheable = new System.Windows.Forms.Label();
			this.lblDhcpEnabledValue = new System.Windows.Forms.Label();
			this.lblDhcpEnabled = new System.Windows.Forms.Label();
			this.lblMacAddressValue = new System.Windows.Forms.Label();
			this.lblMacAddress = new System.Windows.Forms.Label();
			this.btnManuallyCrashNetworkAdapter = new System.Windows.Forms.Button();
			this.btnManuallyRepairNetworkAdapter = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.nudTimeToRecover = new System.Windows.Forms.NumericUpDown();
			this.nudTimesToCrash = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.nudTotalTimeRun = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.btnStartTimmedCrashes = new System.Windows.Forms.Button();
			this.btnStopTimmedCrashes = new System.Windows.Forms.Button();
			this.bgwTimmedCrashes = new System.ComponentModel.BackgroundWorker();
			this.pgbTimmedRunning = new System.Windows.Forms.ProgressBar();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudTimeToRecover)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudTimesToCrash)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudTotalTimeRun)).BeginInit();
			this.SuspendLayout();
			//
			// cbxNetworkAdapters
			//
			this.cbxNetworkAdapters.FormattingEnabled = true;
			this.cbxNetworkAdapters.Location = new System.Drawing.Point(154, 12);
			this.cbxNetworkAdapters.Name = "cbxNetworkAdapters";
			this.cbxNetworkAdapters.Size = new System.Drawing.Size(321, 21);
			this.cbxNetworkAdapters.TabIndex = 0;
			this.cbxNetworkAdapters.SelectedIndexChanged += new System.EventHandler(this.SetSelectedNetworkAdapterSettings);
			//
			// lblAvailableNetworkAdapters
			//
			this.lblAvailableNetworkAdapters.AutoSize = true;
			this.lblAvailableNetworkAdapters.Location = new System.Drawing.Point(10, 15);
			this.lblAvailableNetworkAdapters.Name = "lblAvailableNetworkAdapters";
			this.lblAvailableNetworkAdapters.Size = new System.Drawing.Size(138, 13);
			this.lblAvailableNetworkAdapters.TabIndex = 1;
			this.lblAvailableNetworkAdapters.Text = "Available Network Adapters";
			//
			// groupBox1
			//
			this.groupBox1.Controls.Add(this.lblCrasheable);
			this.groupBox1.Controls.Add(this.lblDhcpEnabledValue);
			this.groupBox1.Controls.Add(this.lblDhcpEnabled);
			this.groupBox1.Controls.Add(this.lblMacAddressValue);
			this.groupBox1.Controls.Add(this.lblMacAddress);
			this.groupBox1.Location = new System.Drawing.Point(13, 49);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(291, 91);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Network Adapter Settings";
			//
			// lblCrasheable
			//
			this.lblCrasheable.AutoSize = true;
			this.lblCrasheable.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCrasheable.ForeColor = System.Drawing.Color.Red;
			this.lblCrasheable.Location = new System.Drawing.Point(6, 66);
			this.lblCrasheable.Name = "lblCrasheable";
			this.lblCrasheable.Size = new System.Drawing.Size(245, 13);
			this.lblCrasheable.TabIndex = 4;
			this.lblCrasheable.Text = "This network adapter can not be crashed.";
			//
			// lblDhcpEnabledValue
			//
			this.lblDhcpEnabledValue.AutoSize = true;
			this.lblDhcpEnabledValue.Location = new System.Drawing.Point(104, 44);
			this.lblDhcpEnabledValue.Name = "lblDhcpEnabledValue";
			this.lblDhcpEnabledValue.Size = new System.Drawing.Size(43, 13);
			this.lblDhcpEnabledValue.TabIndex = 3;
			this.lblDhcpEnabledValue.Text = "Not Set";
			//
			// lblDhcpEnabled
			//
			this.lblDhcpEnabled.AutoSize = true;
			this.lblDhcpEnabled.Location = new System.Drawing.Point(6, 44);
			this.lblDhcpEnabled.Name = "lblDhcpEnabled";
			this.lblDhcpEnabled.Size = new System.Drawing.Size(82, 13);
			this.lblDhcpEnabled.TabIndex = 2;
			this.lblDhcpEnabled.Text = "DHCP Enabled:";
			//
			// lblMacAddressValue
			//
			this.lblMacAddressValue.AutoSize = true;
			this.lblMacAddressValue.Location = new System.Drawing.Point(104, 23);
			this.lblMacAddressValue.Name = "lblMacAddressValue";
			this.lblMacAddressValue.Size = new System.Drawing.Size(43, 13);
			this.lblMacAddressValue.TabIndex = 1;
			this.lblMacAddressValue.Text = "Not Set";
			//
			// lblMacAddress
			//
			this.lblMacAddress.AutoSize = true;
			this.lblMacAddress.Location = new System.Drawing.Point(6, 23);
			this.lblMacAddress.Name = "lblMacAddress";
			this.lblMacAddress.Size = new System.Drawing.Size(74, 13);
			this.lblMacAddress.TabIndex = 0;
			this.lblMacAddress.Text = "MAC Address:";
			//
			// btnManuallyCrashNetworkAdapter
			//
			this.btnManuallyCrashNetworkAdapter.Location = new System.Drawing.Point(310, 54);
			this.btnManuallyCrashNetworkAdapter.Name = "btnManuallyCrashNetworkAdapter";
			this.btnManuallyCrashNetworkAdapter.Size = new System.Drawing.Size(165, 23);
			this.btnManuallyCrashNetworkAdapter.TabIndex = 3;
			this.btnManuallyCrashNetworkAdapter.Text = "Manually Crash Adapter";
			this.btnManuallyCrashNetworkAdapter.UseVisualStyleBackColor = true;
			this.btnManuallyCrashNetworkAdapter.Click += new System.EventHandler(this.CrashNetworkAdapter);
			//
			// btnManuallyRepairNetworkAdapter
			//
			this.btnManuallyRepairNetworkAdapter.Location = new System.Drawing.Point(310, 83);
			this.btnManuallyRepairNetworkAdapter.Name = "btnManuallyRepairNetworkAdapter";
			this.btnManuallyRepairNetworkAdapter.Size = new System.Drawing.Size(165, 23);
			this.btnManuallyRepairNetworkAdapter.TabIndex = 4;
			this.btnManuallyRepairNetworkAdapter.Text = "Manually Repair Adapter";
			this.btnManuallyRepairNetworkAdapter.UseVisualStyleBackColor = true;
			this.btnManuallyRepairNetworkAdapter.Click += new System.EventHandler(this.RepairNetworkAdapter);
			//
			// groupBox2
			//
			this.groupBox2.Controls.Add(this.nudTimeToRecover);
			this.groupBox2.Controls.Add(this.nudTimesToCrash);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this.nudTotalTimeRun);
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.label5);
			this.groupBox2.Location = new System.Drawing.Point(13, 158);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(291, 100);
			this.groupBox2.TabIndex = 5;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Timed Crash Settings";
			//
			// nudTimeToRecover
			//
			this.nudTimeToRecover.Location = new System.Drawing.Point(167, 68);
			this.nudTimeToRecover.Maximum = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
			this.nudTimeToRecover.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.nudTimeToRecover.Name = "nudTimeToRecover";
			this.nudTimeToRecover.Size = new System.Drawing.Size(50, 20);
			this.nudTimeToRecover.TabIndex = 11;
			this.nudTimeToRecover.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
			//
			// nudTimesToCrash
			//
			this.nudTimesToCrash.Location = new System.Drawing.Point(167, 44);
			this.nudTimesToCrash.Maximum = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
			this.nudTimesToCrash.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.nudTimesToCrash.Name = "nudTimesToCrash";
			this.nudTimesToCrash.Size = new System.Drawing.Size(50, 20);
			this.nudTimesToCrash.TabIndex = 10;
			this.nudTimesToCrash.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			//
			// label4
			//
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 70);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(163, 13);
			this.label4.TabIndex = 8;
			this.label4.Text = "Time to recover from each crash:";
			//
			// label3
			//
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 46);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(158, 13);
			this.label3.TabIndex = 8;
			this.label3.Text = "Times the adapter should crash:";
			//
			// label5
			//
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(216, 70);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(67, 13);
			this.label5.TabIndex = 7;
			this.label5.Text = "(In Seconds)";
			//
			// label2
			//
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(216, 23);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(62, 13);
			this.label2.TabIndex = 7;
			this.label2.Text = "(In Minutes)";
			//
			// nudTotalTimeRun
			//
			this.nudTotalTimeRun.Location = new System.Drawing.Point(167, 21);
			this.nudTotalTimeRun.Maximum = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
			this.nudTotalTimeRun.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.nudTotalTimeRun.Name = "nudTotalTimeRun";
			this.nudTotalTimeRun.Size = new System.Drawing.Size(50, 20);
			this.nudTotalTimeRun.TabIndex = 0;
			this.nudTotalTimeRun.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.nudTotalTimeRun.ValueChanged += new System.EventHandler(this.ValidadeNuds);
			//
			// label1
			//
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 23);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(83, 13);
			this.label1.TabIndex = 6;
			this.label1.Text = "Total Run Time:";
			//
			// btnStartTimmedCrashes
			//
			this.btnStartTimmedCrashes.Location = new System.Drawing.Point(310, 164);
			this.btnStartTimmedCrashes.Name = "btnStartTimmedCrashes";
			this.btnStartTimmedCrashes.Size = new System.Drawing.Size(165, 23);
			this.btnStartTimmedCrashes.TabIndex = 6;
			this.btnStartTimmedCrashes.Text = "Start Timmed Crashes";
			this.btnStartTimmedCrashes.UseVisualStyleBackColor = true;
			this.btnStartTimmedCrashes.Click += new System.EventHandler(this.StartTimmedCrash);
			//
			// btnStopTimmedCrashes
			//
			this.btnStopTimmedCrashes.Enabled = false;
			this.btnStopTimmedCrashes.Location = new System.Drawing.Point(310, 193);
			this.btnStopTimmedCrashes.Name = "btnStopTimmedCrashes";
			this.btnStopTimmedCrashes.Size = new System.Drawing.Size(165, 23);
			this.btnStopTimmedCrashes.TabIndex = 7;
			this.btnStopTimmedCrashes.Text = "Stop Timmed Crashes";
			this.btnStopTimmedCrashes.UseVisualStyleBackColor = true;
			this.btnStopTimmedCrashes.Visible = true;
			this.btnStopTimmedCrashes.Click += new System.EventHandler(this.StopTimmedCrash);
			//
			// bgwTimmedCrashes
			//
			this.bgwTimmedCrashes.WorkerSupportsCancellation = true;
			this.bgwTimmedCrashes.DoWork += new System.ComponentModel.DoWorkEventHandler(this.RunTimmedCrashes);
			this.bgwTimmedCrashes.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.TimmedCrashesStoped);
			//
			// pgbTimmedRunning
			//
			this.pgbTimmedRunning.Location = new System.Drawing.Point(311, 234);
			this.pgbTimmedRunning.Name = "pgbTimmedRunning";
			this.pgbTimmedRunning.Size = new System.Drawing.Size(164, 23);
			this.pgbTimmedRunning.Step = 0;
			this.pgbTimmedRunning.TabIndex = 8;
			//
			// MainForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(484, 276);
			this.Controls.Add(this.pgbTimmedRunning);
			this.Controls.Add(this.btnStopTimmedCrashes);
			this.Controls.Add(this.btnStartTimmedCrashes);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.btnManuallyRepairNetworkAdapter);
			this.Controls.Add(this.btnManuallyCrashNetworkAdapter);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.lblAvailableNetworkAdapters);
			this.Controls.Add(this.cbxNetworkAdapters);
			this.Name = "MainForm";
			this.Text = "Network Crash Simulator";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudTimeToRecover)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudTimesToCrash)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudTotalTimeRun)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// This method get all the available network adapters in the system.
		/// </summary>
		private void GetNetworkAdapters() {
			// Called once from Load, and the items are not cleared first, so a second call would
			// list every adapter twice.
			foreach (NetworkAdapterConfiguration item in Actions.ListAdapters()) {
				// The configuration travels as the binding value and the description is the
				// display text; SetSelectedNetworkAdapterSettings casts the value back.
				cbxNetworkAdapters.Items.Add(new ComboItem(item, item.Description));
			}
		}
		/// <summary>
		/// This property contains the selected network adapter.
		/// </summary>
		NetworkAdapterConfiguration SelectedNetworkAdapterConfiguration { get; set; }
		/// <summary>
		/// This method get the network adapter settings.
		/// </summary>
		private void GetNetworkAdapterSettings() {
			// Callers must set SelectedNetworkAdapterConfiguration first; the MAC address and DHCP
			// labels reflect only that adapter.
			lblMacAddressValue.Text = SelectedNetworkAdapterConfiguration.MACAddress;
			if (SelectedNetworkAdapterConfiguration.DHCPEnabled) {
				lblDhcpEnabledValue.Text = "Yes";
			}
			else {
				lblDhcpEnabledValue.Text = "No";
			}
			// IPEnabled is the single test that decides whether an adapter may be crashed, both
			// here and in ValidateNetworkAdapter.
			if (SelectedNetworkAdapterConfiguration.IPEnabled) {
				lblCrasheable.Text = "This network adapter can be crashed.";
				lblCrasheable.ForeColor = Color.Green;
			}
			else {
				lblCrasheable.Text = "This network adapter can not be crashed.";
				lblCrasheable.ForeColor = Color.Red;
			}
		}
		/// <summary>
		/// Only builds the controls; the adapter list is filled later by the Load event.
		/// </summary>
		public MainForm() {
			InitializeComponent();
		}
		private void MainForm_Load(object sender, EventArgs e) {
			GetNetworkAdapters();
		}
		private void SetSelectedNetworkAdapterSettings(object sender, EventArgs e) {
			ComboItem selectedAdapter = (ComboItem)cbxNetworkAdapters.SelectedItem;
			// Each combo item is built in GetNetworkAdapters with the configuration as its binding
			// value, so this cast holds for every item.
			SelectedNetworkAdapterConfiguration = (NetworkAdapterConfiguration)selectedAdapter.BindingValue;
			GetNetworkAdapterSettings();
		}
		private void CrashNetworkAdapter(object sender, EventArgs e) {
			// The && short-circuits, so the confirmation dialog appears only after validation
			// passes; an invalid selection shows just the error.
			if (ValidateNetworkAdapter() && Message.ConfirmAction("Do you really want to crash the selected network adapter?")) {
				// The adapter is identified by its description, the same text shown in the combo
				// box.
				Actions.CrashAdapter(SelectedNetworkAdapterConfiguration.Description);
			}
		}
		private void RepairNetworkAdapter(object sender, EventArgs e) {
			if (ValidateNetworkAdapter()) {
				// Repair asks for no confirmation, unlike crash.
				Actions.RepairAdapter(SelectedNetworkAdapterConfiguration.Description);
			}
		}
		private void ValidadeNuds(object sender, EventArgs e) {
		}
		private void StartTimmedCrash(object sender, EventArgs e) {
			if (ValidateNetworkAdapter()) {
				if (Message.ConfirmAction("Do you really want to start timmed crashes on the selected network adapter?")) {
					// Inputs stay disabled while the worker runs, so the values read in
					// RunTimmedCrashes cannot change mid-run.
					cbxNetworkAdapters.Enabled = false;
					btnManuallyCrashNetworkAdapter.Enabled = false;
					btnManuallyRepairNetworkAdapter.Enabled = false;
					nudTimesToCrash.Enabled = false;
					nudTimeToRecover.Enabled = false;
					nudTotalTimeRun.Enabled = false;
					btnStopTimmedCrashes.Enabled = true;
					btnStartTimmedCrashes.Enabled = false;
					StartProgressBar();
					// RunWorkerAsync throws if the worker is already busy; disabling the start
					// button above prevents a second call.
					bgwTimmedCrashes.RunWorkerAsync();
				}
			}
		}
		/// <summary>
		/// The checks run in order and the first failure shows its message and returns false.
		/// Testing SelectedIndex first means SelectedNetworkAdapterConfiguration is never read
		/// before a selection has set it.
		/// </summary>
		private bool ValidateNetworkAdapter() {
			bool IsValid = true;
			if (cbxNetworkAdapters.SelectedIndex < 0) {
				Message.ShowErrorMessage("No network adapter is selected.");
				IsValid = false;
			}
			else if (!SelectedNetworkAdapterConfiguration.IPEnabled) {
				Message.ShowErrorMessage("This network adapter can not be crashed.");
				IsValid = false;
			}
			return IsValid;
		}
		private void StopTimmedCrash(object sender, EventArgs e) {
			if (Message.ConfirmAction("Do you really want to stop the timmed crashes?\nIf your adapter is crashed you have to manually repair it.")) {
				// CancelAsync only raises a cancel request; TimedCrash checks it and returns at once.
				bgwTimmedCrashes.CancelAsync();
			}
		}
		/// <summary>
		/// Raised by RunWorkerAsync. The last argument lets TimedCrash poll CancellationPending,
		/// which StopTimmedCrash sets. An exception thrown here reaches TimmedCrashesStoped as
		/// e.Error.
		/// </summary>
		private void RunTimmedCrashes(object sender, System.ComponentModel.DoWorkEventArgs e) {
			// This runs on the worker thread and reads the control values from there; the nud
			// minimums keep each value at 1 or above, or 5 for recovery.
			Actions.TimedCrash(SelectedNetworkAdapterConfiguration.Description, (int)nudTotalTimeRun.Value, (int)nudTimesToCrash.Value, (int)nudTimeToRecover.Value, () => bgwTimmedCrashes.CancellationPending);
		}
		private void TimmedCrashesStoped(object sender, RunWorkerCompletedEventArgs e) {
			// RunWorkerCompleted is raised on the UI thread, so the controls can be re-enabled
			// directly.
			StopProgressBar();
			// DoWork never sets e.Cancel, so a run stopped by the user and one that finished both
			// show the ended message; only an exception takes the error branch.
			if (e.Error != null) {
				Message.ShowErrorMessage(e.Error.Message);
			}
			else {
				Message.ShowInformationMessage("Timmed crash has ended.");
			}
			// Mirrors the disabling done in StartTimmedCrash, with Start and Stop swapped back, so
			// a new run can begin.
			cbxNetworkAdapters.Enabled = true;
			btnManuallyCrashNetworkAdapter.Enabled = true;
			btnManuallyRepairNetworkAdapter.Enabled = true;
			nudTimesToCrash.Enabled = true;
			nudTimeToRecover.Enabled = true;
			nudTotalTimeRun.Enabled = true;
			btnStopTimmedCrashes.Enabled = false;
			btnStartTimmedCrashes.Enabled = true;
		}
		/// <summary>
		/// Called from StartTimmedCrash just before the worker starts.
		/// </summary>
		internal void StartProgressBar() {
			// Marquee style animates by itself, so the worker needs no progress reports.
			pgbTimmedRunning.Style = ProgressBarStyle.Marquee;
		}
		/// <summary>
		/// Called from TimmedCrashesStoped on the UI thread once the worker has finished.
		/// </summary>
		internal void StopProgressBar() {
			pgbTimmedRunning.Style = ProgressBarStyle.Blocks;
			// Value is reset so the bar is empty again in block style.
			pgbTimmedRunning.Value = 0;
		}
	}
}
