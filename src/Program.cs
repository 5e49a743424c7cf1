/*
 * Entry point that enables visual styles and runs the shared MainForm instance until it closes.
 */
using System;
using System.Windows.Forms;

namespace StateTransitionTestCreator {
	internal static class Program {
		[STAThread]
		private static void Main() {
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			MainForm instance = MainForm.Instance;
			Application.Run(instance);
		}
	}
}
