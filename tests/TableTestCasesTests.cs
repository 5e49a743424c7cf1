/*
 * Exercises the test case table: adding test cases and steps, captions and their context menus,
 * renaming states and events, spinning the first state or a step's event, and the Insert,
 * Duplicate and Swap methods. Each test defines its own state machine through User.Define on the
 * shared PanelTestCases table. It reads a test case back with User.Steps, which writes the first
 * state, then each step's event and end state, separated by spaces. Open, Item, DeleteSecond and
 * All give access to the caption menus and the list of test cases.
 */
using System.Windows.Forms;
using Xunit;

namespace StateTransitionTestCreator.Tests {
	public class TableTestCasesTests {
		private TableTestCases table = PanelTestCases.Instance.tableTestCases;

		[Fact]
		public void DoubleClickAddsATestCaseAndTheBoxUnderTheLastStepAddsAStep() {
			// The transitions are A go B and B go A, so from either state the only event is go.
			User.Define("A B" , "go" , 0 , 0 , 1 , 1 , 0 , 0);
			User.Raise(table , "OnDoubleClick");
			TestCase testCase = table.GetTestCase(0);
			Assert.Equal("A go B" , User.Steps(testCase));
			// Captions default to TC followed by the index.
			Assert.Equal("TC0" , table.panelHeader.Controls[0].Text);

			User.Raise(testCase.lastEvent , "OnClick");
			Assert.Equal("A go B go A" , User.Steps(testCase));

			User.Raise(table.panelBody , "OnDoubleClick");
			Assert.Equal(2 , table.TestCaseCount());
			// The second caption sits one element width to the right of the first.
			Assert.Equal(Setting.ElementWidth , table.panelHeader.Controls[1].Left);
			Assert.Equal("TC1" , table.panelHeader.Controls[1].Text);
		}

		[Fact]
		public void CaptionsFollowTheCaptionType() {
			User.Define("A B" , "go" , 0 , 0 , 1);
			table.AddTestCase();
			table.AddTestCase();
			try {
				// Setting.Instance is shared, so the finally block restores the TC caption type
				// that other tests expect.
				Setting.Instance.CaptionType = CaptionEnumerator.Alphabetic;
				// UpdateTable runs after each change and before the captions are read.
				table.UpdateTable();
				Assert.Equal("A B" , table.panelHeader.Controls[0].Text + " " + table.panelHeader.Controls[1].Text);
				Setting.Instance.CaptionType = CaptionEnumerator.Numeric;
				table.UpdateTable();
				Assert.Equal("0 1" , table.panelHeader.Controls[0].Text + " " + table.panelHeader.Controls[1].Text);
			}
			finally {
				Setting.Instance.CaptionType = CaptionEnumerator.TC;
			}
		}

		[Fact]
		public void CaptionMenuDeletesSplitsAndJoins() {
			User.Define("A B" , "go" , 0 , 0 , 1 , 1 , 0 , 0);
			User.Raise(table , "OnDoubleClick");
			User.Raise(table , "OnDoubleClick");
			Label first = (Label)table.panelHeader.Controls[0];
			Label second = (Label)table.panelHeader.Controls[1];

			// Each check follows Open, so it reads what that caption's menu offered when it was
			// last opened. The first caption cannot be split.
			Open(first);
			Assert.False(Item(first , "Split table").Available);
			Open(second);
			Assert.True(Item(second , "Delete test case").Enabled);
			Assert.False(Item(second , "Join table").Available);
			// Splitting at the second caption moves it to the right of its joined place.
			Item(second , "Split table").PerformClick();
			Assert.True(second.Left > Setting.ElementWidth);

			Open(second);
			Assert.False(Item(second , "Split table").Available);
			Item(second , "Join table").PerformClick();
			Assert.Equal(Setting.ElementWidth , second.Left);

			// After the first is deleted, the remaining caption is renamed TC0 and moves to the
			// left edge. The body keeps four controls, and the last test case cannot be deleted.
			Item(first , "Delete test case").PerformClick();
			Assert.Equal(1 , table.TestCaseCount());
			Assert.Same(second , Assert.Single(table.panelHeader.Controls));
			Assert.Equal(4 , table.panelBody.Controls.Count);
			Assert.Equal("TC0" , second.Text);
			Assert.Equal(0 , second.Left);
			Open(second);
			Assert.False(Item(second , "Delete test case").Enabled);
		}

		[Fact]
		public void RenamingAStateOrAnEventShowsTheNewNameInTheTestCases() {
			User.Define("A B" , "go" , 0 , 0 , 1 , 1 , 0 , 0);
			User.Raise(table , "OnDoubleClick");
			TestCase testCase = table.GetTestCase(0);
			User.Raise(testCase.lastEvent , "OnClick");
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;

			((Definition)stateMachine.tableStates.definitions[1]).NameField = "Closed";
			((Definition)stateMachine.tableStates.definitions[0]).NameField = "Open";
			Assert.Equal("Open go Closed go Open" , User.Steps(testCase));
			((Definition)stateMachine.tableEvents.definitions[0]).NameField = "push";
			Assert.Equal("Open push Closed push Open" , User.Steps(testCase));
			// Only the names change: the step's event index stays 0 and the end state index stays
			// 1.
			Assert.Equal(0 , testCase.GetTransition(1).GetIndexFirstEvent());
			Assert.Equal(1 , testCase.GetTransition(0).GetIndexEndState());
		}

		[Fact]
		public void AfterARenameTheFirstStateSpinsOnThroughTheNewNames() {
			// The transitions are A go B, B go C and C go A. Spinning down moves the first state
			// from A to B.
			User.Define("A B C" , "go" , 0 , 0 , 1 , 1 , 0 , 2 , 2 , 0 , 0);
			User.Raise(table , "OnDoubleClick");
			DomainUpDown firstState = (DomainUpDown)table.panelBody.Controls[0];
			firstState.DownButton();
			((Definition)DefinitionStateMachine.Instance.tableStates.definitions[2]).NameField = "Cee";
			Assert.Equal("B go Cee" , User.Steps(table.GetTestCase(0)));
			// After the rename, the spinner goes on from B to the renamed C at index 2, and the
			// only step from C leads to A.
			firstState.DownButton();
			Assert.Equal("Cee go A" , User.Steps(table.GetTestCase(0)));
			Assert.Equal(2 , table.GetTestCase(0).GetIndexFirstState());
		}

		// The Insert, Duplicate and Move menu items are disabled; the methods behind them still keep the indexes right
		[Fact]
		public void InsertDuplicateAndSwapKeepEachTestCaseAtItsIndex() {
			User.Define("A B C" , "go back" , 0 , 0 , 1 , 1 , 0 , 2 , 2 , 1 , 0 , 0 , 1 , 2);
			table.AddTestCase();
			((DomainUpDown)table.panelBody.Controls[0]).DownButton();
			// TC0, spun to B, gets a step and reads B go C back A. TC1, spun on its event, reads A
			// back C.
			table.GetTestCase(0).AddTestCaseTransition();
			table.AddTestCase();
			table.GetTestCase(1).GetTransition(0).firstEvent.DownButton();

			table.DuplicateTestCase(0);
			table.SwapTestCase(1);
			// Together the three calls must put a default A go B in front, with B go C back A both
			// before and after A back C.
			table.InsertTestCase(0);
			// Captions are refreshed here because DeleteSecond searches by caption text and must
			// find the test case now at index 1.
			table.UpdateTable();
			Assert.Equal("A go B|B go C back A|A back C|B go C back A" , All());

			// Captions renumber after a delete, so each call removes whatever sits at index 1.
			DeleteSecond();
			Assert.Equal("A go B|A back C|B go C back A" , All());
			DeleteSecond();
			Assert.Equal("A go B|B go C back A" , All());
		}

		[Fact]
		public void SpinningTheFirstStateMovesTheFirstStep() {
			User.Define("A B C" , "go back" , 0 , 0 , 1 , 1 , 0 , 2 , 2 , 0 , 0 , 0 , 1 , 2);
			User.Raise(table , "OnDoubleClick");
			((DomainUpDown)table.panelBody.Controls[0]).DownButton();
			// Spinning to B rebuilds the first step from B's first transition, B go C.
			Assert.Equal("B go C" , User.Steps(table.GetTestCase(0)));
		}

		[Fact]
		public void SpinningAStepsEventChangesItsEndState() {
			User.Define("A B C" , "go back" , 0 , 0 , 1 , 1 , 0 , 2 , 2 , 0 , 0 , 0 , 1 , 2);
			User.Raise(table , "OnDoubleClick");
			TestCase testCase = table.GetTestCase(0);
			// Spinning go down to back also changes the end state from B to C, and the added step
			// then starts from C.
			testCase.GetTransition(0).firstEvent.DownButton();
			Assert.Equal("A back C" , User.Steps(testCase));
			User.Raise(testCase.lastEvent , "OnClick");
			Assert.Equal("A back C go A" , User.Steps(testCase));
		}

		// A state without outgoing transitions offers no event and leads to no state; no step follows it
		[Fact]
		public void AStepFromAStateWithoutTransitionsIsEmptyAndTheLast() {
			// Only B go A exists, so state A has no outgoing transition.
			User.Define("A B" , "go" , 1 , 0 , 0);
			User.Raise(table , "OnDoubleClick");
			TestCase testCase = table.GetTestCase(0);
			DomainUpDown firstState = (DomainUpDown)table.panelBody.Controls[0];
			// An empty event and an empty end state each still add a space, which gives A followed
			// by two spaces.
			Assert.Equal("A  " , User.Steps(testCase));
			firstState.DownButton();
			// From B the first step is go A. The first click adds an empty step from A, and the
			// second click adds nothing.
			User.Raise(testCase.lastEvent , "OnClick");
			User.Raise(testCase.lastEvent , "OnClick");
			Assert.Equal("B go A  " , User.Steps(testCase));
			// Spinning back to A keeps both steps, now both empty, which gives A followed by four
			// spaces.
			firstState.UpButton();
			Assert.Equal("A    " , User.Steps(testCase));
		}

		// Right-clicks a caption: its menu opens and closes again
		private static void Open(Control caption) {
			caption.ContextMenuStrip.Show(caption , 0 , 0);
			caption.ContextMenuStrip.Close();
		}

		/// <summary>
		/// Returns the first item whose text matches, or null when none does.
		/// </summary>
		private static ToolStripItem Item(Control caption , string text) {
			foreach(ToolStripItem item in caption.ContextMenuStrip.Items) {
				if(item.Text == text) {
					return item;
				}
			}
			return null;
		}

		// Deletes the test case captioned TC1 through its own menu
		private void DeleteSecond() {
			// If several captions read TC1, the last one found is used.
			Control second = null;
			foreach(Control caption in table.panelHeader.Controls) {
				if(caption.Text == "TC1") {
					second = caption;
				}
			}
			Item(second , "Delete test case").PerformClick();
		}

		/// <summary>
		/// Needs at least one test case; the steps of the test cases are joined with "|".
		/// </summary>
		private string All() {
			string all = User.Steps(table.GetTestCase(0));
			for(int i = 1;i < table.TestCaseCount();i++) {
				all += "|" + User.Steps(table.GetTestCase(i));
			}
			return all;
		}
	}
}
