using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using NetworkCrashSimulator.Core;

namespace NetworkCrashSimulator {
	class Program {
		static void Main(string[] args) {
			Header();
			// Every error path ends in Footer, which exits the process, so reaching the next line
			// means the command succeeded.
			CrawlArgs(args);
			Footer(0);
		}
		/// <summary>
		/// Write the console header.
		/// </summary>
		private static void Header() {
			Console.WriteLine(string.Empty);
			Console.WriteLine("Network Crash Simulator Version " +
				Assembly.GetExecutingAssembly().GetName().Version.Major + "." +
				Assembly.GetExecutingAssembly().GetName().Version.Minor + "                   Build " +
				Assembly.GetExecutingAssembly().GetName().Version.Build + " Revision " +
				Assembly.GetExecutingAssembly().GetName().Version.Revision);
		}
		/// <summary>
		/// Write the console footer.
		/// </summary>
		private static void Footer(int exitCode) {
			Console.WriteLine(string.Empty);
			Console.WriteLine("This application intend to be a free open source project.");
			Console.WriteLine("This is licenced over a GNU General Public License version 2 (GPLv2)");
			Console.WriteLine("You can visit the application web site on http://simulator-site.example");
			// Environment.Exit ends the process here, so no caller code after Footer or
			// GenerateArgumentError ever runs.
			Environment.Exit(exitCode);
		}
		/// <summary>
		/// Crawl the arguments passed in.
		/// </summary>
		/// <param name="args"></param>
		private static void CrawlArgs(string[] args) {
			if (args.Length > 0) {//Checking if any argument where passed.
				if (args[0].Equals("-ListAdapters")) {
					Actions.ListAdaptersConsole();
				}
				else if (args[0].Equals("-Crash")) {
					// Exactly two arguments are accepted; any extra argument is an error rather
					// than being ignored.
					if (args.Length == 2) {
						// The second argument passed to CrashAdapter is true only on this path;
						// the window calls CrashAdapter without it.
						Actions.CrashAdapter(GetAdapterName(args[1]), true);
					}
					else {
						GenerateArgumentError("Invalid arguments where passed.");
					}
				}
				else if (args[0].Equals("-Repair")) {
					if (args.Length == 2) {
						Actions.RepairAdapter(GetAdapterName(args[1]));
					}
					else {
						GenerateArgumentError("Invalid arguments where passed.");
					}
				}
				else if (args[0].Equals("-Timed")) {
					if (args.Length == 3) {
						// Timers are parsed before the adapter name, so a bad timers argument is
						// reported before a missing adapter.
						List<int> timmer = GetTimers(args[2]);
						string adapter = GetAdapterName(args[1]);
						try {
							// Fewer than three timer values make the indexing throw, which this
							// catch reports as invalid arguments; extra values are ignored.
							Actions.TimedCrash(adapter, timmer[0], timmer[1], timmer[2]);
						}
						catch {
							GenerateArgumentError("Invalid arguments where passed.");
						}
					}
					else {
						GenerateArgumentError("Invalid arguments where passed.");
					}
				}
				else if (args[0].Equals("-Help")) {
					Help.ShowFull();
				}
				else if (args[0].Equals("-GUI")) {
					StartWindowsForm();
				}
				else {
					GenerateArgumentError("Invalid arguments where passed.");
				}
			}
			else {
				GenerateArgumentError("No arguments where passed.");
			}
		}
		/// <summary>
		/// Get the adapter name from the second argument.
		/// </summary>
		/// <param name="arg">The second argument passed in.</param>
		/// <returns>The adapter name.</returns>
		private static string GetAdapterName(string arg) {
			string selectedAdapter = string.Empty;
			// The marker may appear anywhere in the argument and every occurrence is removed, so
			// "-Adapter=eth" gives "eth".
			if (arg.Contains("-Adapter=")) {
				selectedAdapter = arg.Replace("-Adapter=", "");
			}
			else {
				GenerateArgumentError("The argument -Adapter where not passed.");
			}
			// On error the process has already exited, so the empty name is never used.
			return selectedAdapter;
		}
		/// <summary>
		/// Pass the timmer values to a list.
		/// </summary>
		/// <param name="arg">The third argument passed in.</param>
		/// <returns>The values passed in as <see cref="List{Int32}"/></returns>
		private static List<int> GetTimers(string arg) {
			List<int> timmer = new List<int>();
			if (arg.Contains("-Timers=")) {
				try {
					string timmerRaw = arg.Replace("-Timers=", "");
					// For "-Timers=10,3,30" this gives the list 10, 3, 30.
					foreach (string item in timmerRaw.Split(',')) {
						timmer.Add(Convert.ToInt32(item));
					}
				}
				catch {
					GenerateArgumentError("The argument -Timers is not well formed.");
				}
			}
			else {
				GenerateArgumentError("The argument -Timers where not passed.");
			}
			return timmer;
		}
		/// <summary>
		/// Generate a console error for wrong parameters.
		/// </summary>
		private static void GenerateArgumentError(string message) {
			Console.WriteLine(string.Empty);
			Console.WriteLine("ERROR: " + message);
			Console.WriteLine(string.Empty);
			Console.WriteLine("Try using the -Help argument to see the Help.");
			// Exit code 1 marks an argument error; successful runs exit with 0 from Main.
			Footer(1);
		}
		/// <summary>
		/// Start the Windows Form Application.
		/// </summary>
		private static void StartWindowsForm() {
			Application.EnableVisualStyles();
			// Run blocks until the form closes, after which Main prints the footer and exits with
			// 0.
			Application.Run(new MainForm());
		}
	}
}
