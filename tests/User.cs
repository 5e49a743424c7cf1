using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StateTransitionTestCreator.Tests {
	/// <summary>
	/// User does what a user of the main window does: menu items, double clicks, and answers to the modal windows
	/// </summary>
	internal static class User {
		// The text of the last MessageBox the program showed
		public static string message;

		// Clicks a File menu item; a file dialog it opens gets fileName, a MessageBox gets OK
		public static void Menu(string text , string fileName) {
			// Mono's file dialog falls back to ~/Desktop when the folder it last showed is gone, and saves nowhere without it
			Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal) , "Desktop"));
			// A Forms timer ticks on the message loop, and that loop keeps running inside a modal
			// dialog. While PerformClick waits for the dialog, the timer answers it.
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate {
				// The collection is copied because answering a form closes it and changes
				// Application.OpenForms.
				foreach(Form form in new ArrayList(Application.OpenForms)) {
					if(form.Modal) {
						Answer(form , fileName);
					}
				}
			};
			timer.Start();
			try {
				foreach(MenuItem item in MainForm.Instance.Menu.MenuItems[0].MenuItems) {
					// The & mnemonic marker is removed before the text is compared.
					if(item.Text.Replace("&" , "") == text) {
						item.PerformClick();
					}
				}
			}
			finally {
				// Stopped even when a menu item throws, so later dialogs are not answered by a
				// leftover timer.
				timer.Stop();
			}
		}

		public static void Menu(string text) {
			Menu(text , null);
		}

		// Raises an event of a control as a click, a double click or the mouse entering it does
		public static void Raise(Control control , string eventMethod) {
			// OnClick, OnDoubleClick and the like are protected, so NonPublic is needed to find
			// them.
			MethodInfo method = typeof(Control).GetMethod(eventMethod , BindingFlags.Instance | BindingFlags.NonPublic);
			method.Invoke(control , new object[] {EventArgs.Empty});
		}

		// The first state, then each step's event and end state, as the test case shows them
		public static string Steps(TestCase testCase) {
			string steps = testCase.GetTextFirstState();
			for(int i = 0;i < testCase.TransitionCount();i++) {
				steps += " " + testCase.GetTransition(i).GetTextFirstEvent() + " " + testCase.GetTransition(i).endState.Text;
			}
			return steps;
		}

		// New, then the states, events and transitions (start, event, end) as a user types them
		public static void Define(string states , string events , params int[] transitions) {
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;
			Menu("New");
			// Each name adds a row, then renames the last row.
			foreach(string name in states.Split(' ')) {
				stateMachine.tableStates.AddDefinition();
				((Definition)stateMachine.tableStates.definitions[stateMachine.tableStates.definitions.Count - 1]).NameField = name;
			}
			foreach(string name in events.Split(' ')) {
				stateMachine.tableEvents.AddDefinition();
				((Definition)stateMachine.tableEvents.definitions[stateMachine.tableEvents.definitions.Count - 1]).NameField = name;
			}
			// Each triple is start, event and end; triple i/3 sets transition i/3.
			for(int i = 0;i < transitions.Length;i += 3) {
				stateMachine.tableTransitions.AddTransition();
				Transition transition = (Transition)stateMachine.tableTransitions.transitions[i / 3];
				transition.SetSelectedStartState(transitions[i]);
				transition.SetSelectedEvent(transitions[i + 1]);
				transition.SetSelectedEndState(transitions[i + 2]);
			}
		}

		private static void Answer(Form form , string fileName) {
			MessageBox messageBox = form as MessageBox;
			if(messageBox != null) {
				// The first control holds the message text.
				message = messageBox.Controls[0].Text;
				messageBox.DialogResult = DialogResult.OK;
				return;
			}
			foreach(Control control in form.Controls) {
				// An exact type check, so classes derived from ComboBox are skipped. Only the
				// editable box gets the file name.
				if(control.GetType() == typeof(ComboBox) && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown) {
					control.Text = fileName;
				}
			}
			foreach(Control control in form.Controls) {
				// Clicks the first Save or Open button found, then stops.
				if(control is Button && (control.Text == "Save" || control.Text == "Open")) {
					((Button)control).PerformClick();
					return;
				}
			}
		}
	}
}
