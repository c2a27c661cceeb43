using System;
using System.Windows.Forms;
namespace NetworkCrashSimulator.Generic {
	/// <summary>
	/// This class shows all the Message Boxes.
	/// </summary>
	class Message {
		/// <summary>
		/// This method shows an error message.
		/// </summary>
		/// <param name="message">The message to show.</param>
		public static void ShowErrorMessage(string message) {
			MessageBox.Show("Error: \n" + message,
				"Network Crash Simulator",
				MessageBoxButtons.OK,
				MessageBoxIcon.Error);
		}
		/// <summary>
		/// This method shows a confirmation for a specific operation.
		/// </summary>
		/// <param name="action"></param>
		/// <returns></returns>
		public static bool ConfirmAction(string action) {
			bool confirmAction = false;
			// Any answer other than Yes, including closing the box, counts as a refusal.
			if (MessageBox.Show(action,
				"Network Crash Simulator",
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question).Equals(DialogResult.Yes)) {
				confirmAction = true;
			}
			return confirmAction;
		}
		/// <summary>
		/// This method shows an information message.
		/// </summary>
		/// <param name="message"></param>
		public static void ShowInformationMessage(string message) {
			MessageBox.Show(message,
				"Network Crash Simulator",
				MessageBoxButtons.OK,
				MessageBoxIcon.Information);
		}
	}
}
