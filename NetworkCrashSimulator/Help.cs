using System;
namespace NetworkCrashSimulator {
	/// <summary>
	/// This class shows the application Help Screens.
	/// </summary>
	class Help {
		/// <summary>
		/// This mrthod list all the help topics.
		/// </summary>
		public static void ShowFull() {
			// Each topic writes its own lines, so the blank lines between calls are the only
			// spacing in the help screen; reordering calls reorders the printed sections.
			Header();
			Console.WriteLine(string.Empty);
			CommandExample();
			Console.WriteLine(string.Empty);
			// A second blank line sets the usage block apart from the argument list that follows.
			Console.WriteLine(string.Empty);
			ListAdapter();
			Console.WriteLine(string.Empty);
			ThisScreen();
			Console.WriteLine(string.Empty);
			Crash();
			Console.WriteLine(string.Empty);
			Repair();
			Console.WriteLine(string.Empty);
			Timed();
			Console.WriteLine(string.Empty);
			Adapter();
			Console.WriteLine(string.Empty);
			Timers();
			Console.WriteLine(string.Empty);
			Gui();
			Console.WriteLine(string.Empty);
			Footer();
		}
		/// <summary>
		/// This method writes the header of the help.
		/// </summary>
		private static void Header() {
			Console.WriteLine(string.Empty);
			Console.WriteLine("This application is designed to simulate network crashes in a selected");
			Console.WriteLine("period of time.");
		}
		/// <summary>
		/// This method exemplifies how to call the program using the command line or a shortcut.
		/// </summary>
		private static void CommandExample() {
			// The usage text must match what CrawlArgs accepts: the command is checked only in the
			// first argument, the adapter in the second and the timers in the third.
			Console.WriteLine("NetworkCrashSimulator.exe -ListAdapters | -Help |");
			Console.WriteLine("                          -Crash -Adapter=<Network Adapter Name> |");
			Console.WriteLine("                          -Repair -Adapter=<Network Adapter Name> |");
			Console.WriteLine("                          -Timed -Adapter=<Network Adapter Name>");
			Console.WriteLine("                                 -Timers=<Run Time>,<Crashes>,<Recovery Time>");
			Console.WriteLine(string.Empty);
			// The parser reads arguments by position, so a command whose arguments are swapped is
			// rejected as invalid.
			Console.WriteLine("The arguments should be passed in the same order as diplayed here.");
		}
		/// <summary>
		///  This method explains the usage of the argument -ListAdapter.
		/// </summary>
		private static void ListAdapter() {
			Console.WriteLine("    -ListAdapters                 List all the available adapters in the");
			Console.WriteLine("                                  machine.");
		}
		/// <summary>
		///  This method explains the usage of the argument -Help.
		/// </summary>
		private static void ThisScreen() {
			Console.WriteLine("    -Help                         Show this screen.");
		}
		/// <summary>
		///  This method explains the usage of the argument -Crash.
		/// </summary>
		private static void Crash() {
			Console.WriteLine("    -Crash                        Crash a specific network adapter.");
		}
		/// <summary>
		///  This method explains the usage of the argument -Repair.
		/// </summary>
		private static void Repair() {
			Console.WriteLine("    -Repair                       Repair a specific network adapter.");
		}
		/// <summary>
		///  This method explains the usage of the argument -Timed.
		/// </summary>
		private static void Timed() {
			Console.WriteLine("    -Timed                        Crash and repair a network adapter in a");
			Console.WriteLine("                                  space of time.");
		}
		/// <summary>
		///  This method explains the argument -Adapter.
		/// </summary>
		private static void Adapter() {
			Console.WriteLine("    -Adapter                      Name of the nerwork adapter that will be");
			Console.WriteLine("                                  used, if the name have spaces it should be");
			// On the command line the name arrives as one argument only when quoted; unquoted
			// spaces split it and the argument count check fails.
			Console.WriteLine("                                  passed using double quotes.");
		}
		/// <summary>
		///  This method explains the argument -Timers.
		/// </summary>
		private static void Timers() {
			Console.WriteLine("    -Timers                       Timers that will be used in the operation.");
			Console.WriteLine("                                  The timer values are separated from each");
			// The timer values are parsed as integers, so spaces or decimals in the list make the
			// whole argument malformed.
			Console.WriteLine("                                  other using commas(,).");
			Console.WriteLine("                                  Tose timmers are:");
			Console.WriteLine(string.Empty);
			Console.WriteLine("      <Run Time>                  The complete time in minutes the application");
			Console.WriteLine("                                  will run.");
			Console.WriteLine(string.Empty);
			Console.WriteLine("      <Crashes>                   Whow many crashes the application will have");
			Console.WriteLine("                                  in the selcted time.");
			Console.WriteLine(string.Empty);
			// Run time is in minutes while recovery time is in seconds; the window labels its
			// fields with the same units.
			Console.WriteLine("      <Recovery Time>             The time in seconds the adapter will take");
			Console.WriteLine("                                  to repair after each crash.");
		}
		/// <summary>
		///  This method explains the usage of the argument -GUI.
		/// </summary>
		private static void Gui() {
			// This switch opens the window and only returns when the window is closed.
			Console.WriteLine("    -GUI                          Show the application Graphic User Interface.");
		}
		/// <summary>
		/// This method writes the footer of the help.
		/// </summary>
		private static void Footer() {
		}
	}
}
