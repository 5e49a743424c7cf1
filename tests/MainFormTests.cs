/*
 * Drives the main window through menu items, double clicks and spinner buttons, then checks the
 * four tables, the saved file, the HTML and clipboard exports, and the settings file kept on
 * closing. The fields and every test share singleton tables, so most tests begin with
 * User.Menu("New") or with User.Define, which calls it, and they rely on running one after
 * another. Tables() flattens the whole model into one string, which the file round trip compares
 * before and after. NewFile gives each written file a fresh temp path.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace StateTransitionTestCreator.Tests {
	public class MainFormTests {
		/// <summary>
		/// Both singletons are shared by every instance of this class, so a later test sees the
		/// state one test leaves until New empties it.
		/// </summary>
		private DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;
		private TableTestCases tableTestCases = PanelTestCases.Instance.tableTestCases;

		[Fact]
		public void WindowShowsTheFourTablesUncovered() {
			MainForm form = MainForm.Instance;
			Control[] tables = {stateMachine.tableStates , stateMachine.tableEvents , stateMachine.tableTransitions , tableTestCases};
			Assert.Equal("States Events Transitions Test cases" , string.Join(" " , Array.ConvertAll(tables , table => table.Text)));
			Assert.IsType<MainMenu>(form.Menu);
			Assert.Equal(new Point(675 , 10) , tableTestCases.Location);
			// Each table must sit on the form inside its client area; the inner loop starts at i +
			// 1, so each of the six pairs of four tables is checked once for overlap.
			for(int i = 0;i < tables.Length;i++) {
				Assert.Same(form , tables[i].Parent);
				Assert.True(form.ClientRectangle.Contains(tables[i].Bounds));
				for(int j = i + 1;j < tables.Length;j++) {
					Assert.False(tables[i].Bounds.IntersectsWith(tables[j].Bounds));
				}
			}
		}

		[Fact]
		public void DoubleClickAddsRowsAndAnEmptiedNameTurnsToQuestionMark() {
			User.Menu("New");
			User.Raise(stateMachine.tableStates , "OnDoubleClick");
			User.Raise(stateMachine.tableStates , "OnDoubleClick");
			User.Raise(stateMachine.tableEvents , "OnDoubleClick");
			User.Raise(stateMachine.tableTransitions , "OnDoubleClick");
			Assert.Equal(2 , stateMachine.tableStates.definitions.Count);
			Assert.Single(stateMachine.tableEvents.definitions);
			Assert.Single(stateMachine.tableTransitions.transitions);

			// definitions[1] is the second state added above. Emptying its name must give the
			// placeholder "?", not an empty string.
			Definition state = (Definition)stateMachine.tableStates.definitions[1];
			state.NameField = "";
			Assert.Equal("?" , state.NameField);
		}

		[Fact]
		public void SaveAsNewAndOpenBringEveryTableBack() {
			// Each triple of indexes is start, event and end: 0,0,1 is A go B; 1,0,2 is B go C;
			// 2,1,0 is C back A; 0,1,2 is A back C.
			User.Define("A B C" , "go back" , 0 , 0 , 1 , 1 , 0 , 2 , 2 , 1 , 0 , 0 , 1 , 2);
			User.Raise(tableTestCases , "OnDoubleClick");
			TestCase testCase = tableTestCases.GetTestCase(0);
			((DomainUpDown)tableTestCases.panelBody.Controls[0]).DownButton();
			// The first test case was spun to B go C. From C the first added step is back A and
			// the next is A go B; spinning step 2's event down turns that step into back C.
			User.Raise(testCase.lastEvent , "OnClick");
			User.Raise(testCase.lastEvent , "OnClick");
			testCase.GetTransition(2).firstEvent.DownButton();
			User.Raise(tableTestCases , "OnDoubleClick");
			testCase = tableTestCases.GetTestCase(1);
			// The second test case starts as A go B. Spinning its event gives A back C, and the
			// added step is C back A.
			testCase.GetTransition(0).firstEvent.DownButton();
			User.Raise(testCase.lastEvent , "OnClick");
			string before = Tables();
			Assert.Equal("A B C|go back|A go B|B go C|C back A|A back C|B go C back A back C|A back C back A" , before);

			string first = NewFile("first.stt");
			User.Menu("Save as..." , first);
			User.Menu("New");
			// After New all four parts are empty, which Tables() renders as "||".
			Assert.Equal("||" , Tables());
			// A stray state added before Open must not survive, because the reopened tables must
			// equal before exactly.
			stateMachine.tableStates.AddDefinition();
			User.Menu("Open..." , first);
			Assert.Equal(before , Tables());

			string second = NewFile("second.stt");
			User.Menu("Save as..." , second);
			// Saving what was just opened must give identical file content, so a load loses or
			// reorders nothing.
			Assert.Equal(File.ReadAllText(first) , File.ReadAllText(second));
		}

		[Fact]
		public void OpenShowsTheErrorOfATransitionToAMissingStateAndGoesOn() {
			string file = NewFile("missing.stt");
			// Destination 3 points past the only state, which has index 0.
			File.WriteAllText(file , "<STTC><States><State><Name>A</Name></State></States><Events><Event><Name>go</Name></Event></Events>"
				+ "<Transitions><Transition><Source>0</Source><Event>0</Event><Destination>3</Destination></Transition></Transitions></STTC>");
			// Clearing message first means only a box shown by this Open can satisfy the check.
			User.message = null;
			User.Menu("Open..." , file);
			Assert.StartsWith("Error occurred while reading file" , User.message);
			// The program must still work after the failed read: New through Define leaves exactly
			// one state.
			User.Define("A" , "go");
			Assert.Single(stateMachine.tableStates.definitions);
		}

		[Fact]
		public void ExportToHtmlWritesTheTablesTheTestCasesAndTheDiagramItNames() {
			User.Define("A B" , "go" , 0 , 0 , 1 , 1 , 0 , 0);
			User.Raise(tableTestCases , "OnDoubleClick");
			User.Raise(tableTestCases.GetTestCase(0).lastEvent , "OnClick");
			string report = NewFile("report.html");
			// The image must have been written by this export; the two-second margin covers
			// timestamps of coarse resolution.
			DateTime start = DateTime.Now.AddSeconds(-2);
			User.Menu("Export to HTML..." , report);

			string html = File.ReadAllText(report);
			// The default descriptions carry the table name and the row index: B is state 1 and go
			// is event 0.
			Assert.Contains("<TR><TD valign=top>B</TD><TD valign=top>StatesDescription1</TD></TR>" , html);
			Assert.Contains("<TR><TD valign=top>go</TD><TD valign=top>EventsDescription0</TD></TR>" , html);
			Assert.Contains("<TR><TD valign=top>B</TD><TD valign=top>go</TD><TD valign=top>A</TD></TR>" , html);
			// The test case lists its start state as S, then only the event of each step, as E1
			// and E2.
			Assert.Contains("<TD><strong><i>TC0</i></strong></TD></TR><TR><TD>S</TD><TD valign=top>A</TD></TR><TR><TD> E1</TD><TD valign=top>go</TD></TR><TR><TD> E2</TD><TD valign=top>go</TD></TR>" , html);
			string image = Regex.Match(html , "<IMG SRC=\"([^\"]*)\"").Groups[1].Value;
			Assert.True(File.GetLastWriteTime(image) > start);
			using(Bitmap diagram = new Bitmap(image)) {
				// The test expects this point of the diagram to be bluish, with blue above 180 and
				// red below 200.
				Color box = diagram.GetPixel(150 , 195);
				Assert.True(box.B > 180 && box.R < 200);
			}
		}

		[Fact]
		public void ExportToClipboardCopiesTheReport() {
			User.Define("A B" , "go" , 0 , 0 , 1);
			User.Menu("Export to clipboard");
			// The HTML clipboard format comes back as a MemoryStream of UTF-8 bytes, with the
			// fragment marker ahead of the doctype.
			MemoryStream data = (MemoryStream)Clipboard.GetData(DataFormats.Html);
			string html = Encoding.UTF8.GetString(data.ToArray());
			Assert.Contains("<!--StartFragment--><!DOCTYPE HTML" , html);
			Assert.Contains("<TR><TD valign=top>A</TD><TD valign=top>go</TD><TD valign=top>B</TD></TR>" , html);
		}

		[Fact]
		public void ClosingKeepsTheLastFileForTheNextStart() {
			string file = NewFile("last.stt");
			User.Define("A" , "go");
			User.Menu("Save as..." , file);
			// Deleting the ini first ensures that the file checked below was written by this
			// close.
			File.Delete("StateTransitionTestCreator.ini");
			MainForm closing = Start();
			closing.Show();
			// This is the seventh item of the File menu on the started form. After the click, the
			// ini's second line must hold the saved file's path.
			closing.Menu.MenuItems[0].MenuItems[6].PerformClick();
			Assert.Equal(file , File.ReadAllLines("StateTransitionTestCreator.ini")[1]);

			// Clearing lastFileName shows that the next construction reads the path back from the
			// ini.
			Setting.Instance.lastFileName = "";
			Start();
			Assert.Equal(file , Setting.Instance.lastFileName);
		}

		// Another start of the main window; the tables stay with MainForm.Instance
		private MainForm Start() {
			// The constructor is not public, so Activator is told to accept non-public ones.
			MainForm form = (MainForm)Activator.CreateInstance(typeof(MainForm) , true);
			form.FormClosed += delegate {
				form.Controls.Clear();
			};
			// A control has only one parent, so adding the shared tables back to MainForm.Instance
			// takes them from the new form, and the other tests still find them there.
			MainForm.Instance.Controls.AddRange(new Control[] {stateMachine.tableStates , stateMachine.tableEvents , stateMachine.tableTransitions , tableTestCases});
			return form;
		}

		// The states, events, transitions and test cases as the tables show them
		private string Tables() {
			// Index 0 holds the states, 1 the events, 2 the transitions and 3 the test cases; an
			// empty part stays null.
			string[] tables = new string[4];
			foreach(Definition state in stateMachine.tableStates.definitions) {
				tables[0] += " " + state.NameField;
			}
			foreach(Definition anEvent in stateMachine.tableEvents.definitions) {
				tables[1] += " " + anEvent.NameField;
			}
			foreach(Transition transition in stateMachine.tableTransitions.transitions) {
				tables[2] += "|" + transition.startStateField + " " + transition.eventTransitionField + " " + transition.EndState;
			}
			for(int i = 0;i < tableTestCases.TestCaseCount();i++) {
				tables[3] += "|" + User.Steps(tableTestCases.GetTestCase(i));
			}
			// The join gives " A B C| go back||A go B|…". The replacements turn this into "A B
			// C|go back|A go B|…". With every part empty, "|||" becomes "||".
			return string.Join("|" , tables).Replace("| " , "|").Replace("||" , "|").TrimStart(' ');
		}

		private static string NewFile(string name) {
			// File.Delete does nothing for a missing file, and deleting first keeps an earlier
			// run's output from passing a check.
			string file = Path.Combine(Path.GetTempPath() , "sttc-" + name);
			File.Delete(file);
			return file;
		}
	}
}
