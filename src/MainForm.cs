/*
 * Builds the single application window: a File menu wired to handlers, plus the three state
 * machine tables and the test case table taken from their shared singletons. It also holds a
 * Graphic drawn on this form. Settings are read once while the window is built and written back
 * when it closes. Opening a file first clears both tables, then reads the file named by the
 * settings and refreshes every table, so loaded rows do not join old ones.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace StateTransitionTestCreator {
	/// <summary>
	/// MainForm is the main window showing the tables of states, events, transitions and test cases
	/// </summary>
	internal class MainForm : Form {
		/// <summary>
		/// The only instance, created when the class is first used; the private constructor keeps
		/// other code from building a second window.
		/// </summary>
		private static MainForm instance = new MainForm();
		private Graphic graphic;

		public static MainForm Instance {
			get {
				return instance;
			}
		}

		private MainForm() {
			// The tables added below belong to the shared singletons, so this window shows the
			// same table objects that other code edits through them.
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;
			MenuItem menuFile = new MenuItem("&File");
			menuFile.MenuItems.Add(new MenuItem("&New" , new EventHandler(NewMenuItemClick)));
			menuFile.MenuItems.Add(new MenuItem("&Open..." , new EventHandler(OpenMenuItemClick)));
			menuFile.MenuItems.Add(new MenuItem("&Save" , new EventHandler(SaveMenuItemClick)));
			menuFile.MenuItems.Add(new MenuItem("Save &as..." , new EventHandler(SaveAsMenuItemClick)));
			menuFile.MenuItems.Add(new MenuItem("Export to &HTML..." , new EventHandler(ExportHTMLMenuItemClick)));
			menuFile.MenuItems.Add(new MenuItem("Export to &clipboard" , new EventHandler(ExportClipboardMenuItemClick)));
			menuFile.MenuItems.Add(new MenuItem("E&xit" , new EventHandler(ExitMenuItemClick)));
			Menu = new MainMenu(new MenuItem[] {menuFile});

			Controls.Add(stateMachine.tableStates);
			Controls.Add(stateMachine.tableEvents);
			Controls.Add(stateMachine.tableTransitions);
			Controls.Add(PanelTestCases.Instance.tableTestCases);
			ClientSize = new Size(1210 , 700);
			Text = "State Transition Test Creator";
			graphic = new Graphic(this);

			// Read after the tables and graphic are in place, and written back by MainFormClosed,
			// which Exit also reaches through Close.
			Setting.Instance.ReadSettingsFile();
			FormClosed += new FormClosedEventHandler(MainFormClosed);
		}

		/// <summary>
		/// The graphic is redrawn before saving so the bitmap shows the current tables and not an
		/// older drawing.
		/// </summary>
		public void SaveGraphic() {
			graphic.UpdateGraphic();
			graphic.SaveBitmap();
		}

		private void NewMenuItemClick(object sender , EventArgs e) {
			DefinitionStateMachine.Instance.ClearTable();
			PanelTestCases.Instance.ClearTable();
		}

		private void OpenMenuItemClick(object sender , EventArgs e) {
			// Runs only when LoadFile returns true. It clears through the New handler, reads the
			// file named by lastFileName, then refreshes the tables so the rows match the loaded
			// data.
			if(FileIO.Instance.LoadFile()) {
				NewMenuItemClick(sender , e);
				FileIO.Instance.ReadFromFile(Setting.Instance.lastFileName);
				DefinitionStateMachine.Instance.UpdateTables();
				PanelTestCases.Instance.tableTestCases.UpdateTable();
			}
		}

		private void SaveMenuItemClick(object sender , EventArgs e) {
			FileIO.Instance.SaveFile();
		}

		private void SaveAsMenuItemClick(object sender , EventArgs e) {
			FileIO.Instance.SaveAsFile();
		}

		private void ExportHTMLMenuItemClick(object sender , EventArgs e) {
			Export.Instance.ExportToHTML();
		}

		private void ExportClipboardMenuItemClick(object sender , EventArgs e) {
			Export.Instance.ExportToClipboard();
		}

		private void ExitMenuItemClick(object sender , EventArgs e) {
			Close();
		}

		/// <summary>
		/// Runs on every way of closing, including the Exit menu item, so settings are written once
		/// per session end.
		/// </summary>
		private void MainFormClosed(object sender , FormClosedEventArgs e) {
			Setting.Instance.WriteSettingsFile();
		}
	}
}
