/*
 * Keeps an ordered list of TestCase columns and lays them out in two scrolling panels, a header
 * and a body, inside a group box sized for five visible columns. Each TestCase holds its own
 * column index, so insert, delete and swap shift the indexes of the cases after them to keep
 * indexes equal to list positions. UpdateTable places the columns left to right from the body's
 * scroll offset, adding a gap before split columns, and sets captions and alternating colours. The
 * rename methods push new state and event names into columns already built.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace StateTransitionTestCreator {
	/// <summary>
	/// TableTestCases is the table of the test cases, one test case a column
	/// </summary>
	internal class TableTestCases : GroupBox, ITableTestCases {
		/// <summary>
		/// Room kept in the body and box width for the body's vertical scroll bar.
		/// </summary>
		private const int widthScrollbar = 22;
		private const int widthSplit = 10;
		/// <summary>
		/// Number of columns the box is sized to show at once; further columns are reached by
		/// scrolling.
		/// </summary>
		private const int testCasesVisible = 5;
		public Panel panelBody;
		public Panel panelHeader;
		private ArrayList testCases = new ArrayList();
		private Point positionBody = new Point(3, 34);
		private Point positionHeader = new Point(3, 16);

		public TableTestCases(Point position , int rowMaximum) {
			// The header scrolls with the body (PanelTestCases); its own scroll bar lies under the body
			panelHeader = new Panel();
			panelHeader.AutoScroll = true;
			panelHeader.BorderStyle = BorderStyle.FixedSingle;
			panelHeader.Location = positionHeader;
			// Width covers five columns plus 2 pixels of border; height is one 18-pixel caption
			// row plus room for a horizontal scroll bar.
			panelHeader.Size = new Size(Setting.ElementWidth * testCasesVisible + 2, 18 + SystemInformation.HorizontalScrollBarHeight);
			panelHeader.DoubleClick += new EventHandler(TableDoubleClick);

			panelBody = new Panel();
			panelBody.AutoScroll = true;
			panelBody.BorderStyle = BorderStyle.FixedSingle;
			panelBody.Location = positionBody;
			// Each row is 20 pixels, so rowMaximum rows fit without vertical scrolling; rowMaximum
			// 10 gives a 202-pixel body.
			panelBody.Size = new Size(Setting.ElementWidth * testCasesVisible + 2 + widthScrollbar, rowMaximum * 20 + 2);
			panelBody.DoubleClick += new EventHandler(TableDoubleClick);

			// Double-clicking the box or either panel appends a test case.
			DoubleClick += new EventHandler(TableDoubleClick);
			Controls.Add(panelBody);
			Controls.Add(panelHeader);
			Font = new Font("Microsoft Sans Serif" , 8.25f , FontStyle.Bold , GraphicsUnit.Point , 0);
			// With rowMaximum 10 the box is 34 + 200 + 5 = 239 pixels high.
			Height = positionBody.Y + rowMaximum * 20 + 5;
			Location = position;
			Text = "Test cases";
			Width = Setting.ElementWidth * testCasesVisible + 8 + widthScrollbar;
		}

		public void AddControlBody(Control control) {
			panelBody.Controls.Add(control);
		}

		public void AddControlHeader(Control control) {
			panelHeader.Controls.Add(control);
		}

		public void AddTestCase() {
			// The new case takes the current count as its index, one past the last column.
			testCases.Add(new TestCase(this , testCases.Count));
		}

		public void InsertTestCase(int indexTestCase) {
			// Indexes from indexTestCase on are raised before the insert so that each index again
			// equals its list position; inserting at 1 among three cases moves indexes 1 and 2 to
			// 2 and 3. Columns are not re-laid out here; callers run UpdateTable, as
			// DuplicateTestCase does.
			for(int i = indexTestCase;i < testCases.Count;i++) {
				TestCase testCase = (TestCase)testCases[i];
				testCase.IncreaseIndex();
			}
			testCases.Insert(indexTestCase , new TestCase(this , indexTestCase));
		}

		public void DuplicateTestCase(int indexTestCase) {
			TestCase original = (TestCase)testCases[indexTestCase];
			// The copy goes right after the original and takes its first state.
			InsertTestCase(indexTestCase + 1);
			TestCase copy = (TestCase)testCases[indexTestCase + 1];
			copy.SetFirstState(original.GetIndexFirstState());
			copy.GetTransition(0).UpdateTransition(original.GetIndexFirstState());
			for(int i = 0;i < original.TransitionCount();i++) {
				// Transition 0 already exists; each later transition is added before its selected
				// first event is copied from the original's step of the same index.
				if(i > 0) {
					copy.AddTestCaseTransition();
				}
				copy.GetTransition(i).firstEvent.SelectedIndex = original.GetTransition(i).firstEvent.SelectedIndex;
			}
			UpdateTable();
		}

		public void DeleteTestCase(int indexTestCase) {
			// Removes the column's header controls, its last event box and each step's event and
			// end state controls, then drops the case and lowers the following indexes; the table
			// is not re-laid out here.
			TestCase testCase = (TestCase)testCases[indexTestCase];
			testCase.Remove(panelHeader , panelBody);
			panelBody.Controls.Remove(testCase.lastEvent);
			for(int i = 0;i < testCase.TransitionCount();i++) {
				panelBody.Controls.Remove(testCase.GetTransition(i).firstEvent);
				panelBody.Controls.Remove(testCase.GetTransition(i).endState);
			}
			testCases.RemoveAt(indexTestCase);
			for(int i = indexTestCase;i < testCases.Count;i++) {
				testCase = (TestCase)testCases[i];
				testCase.DecreaseIndex();
			}
		}

		/// <summary>
		/// Exchanges the case at indexTestCase with the next one: the next index drops, this one
		/// rises, and reversing the two-item range swaps them in the list. indexTestCase must be
		/// below TestCaseCount() - 1.
		/// </summary>
		public void SwapTestCase(int indexTestCase) {
			TestCase testCase = (TestCase)testCases[indexTestCase + 1];
			testCase.DecreaseIndex();
			testCase = (TestCase)testCases[indexTestCase];
			testCase.IncreaseIndex();
			testCases.Reverse(indexTestCase , 2);
			UpdateTable();
		}

		public void SplitTable(int indexTestCase) {
			// A split case makes UpdateTable leave a widthSplit gap before its column.
			GetTestCase(indexTestCase).SetSplit(true);
		}

		public void JoinTable(int indexTestCase) {
			GetTestCase(indexTestCase).SetSplit(false);
		}

		public void ClearTable() {
			// Clears the list and both panels without a refresh; with an empty list UpdateTable
			// places nothing.
			testCases.Clear();
			panelHeader.Controls.Clear();
			panelBody.Controls.Clear();
		}

		public int TestCaseCount() {
			return testCases.Count;
		}

		public TestCase GetTestCase(int indexTestCase) {
			return (TestCase)testCases[indexTestCase];
		}

		public void UpdateTable() {
			Setting setting = Setting.Instance;
			// Starting at the body's scroll offset keeps columns aligned with the scrolled view;
			// with offset 0, width w and case 1 split, cases land at 0, w + 10 and 2w + 10.
			int left = panelBody.AutoScrollPosition.X;
			for(int i = 0;i < testCases.Count;i++) {
				TestCase testCase = (TestCase)testCases[i];
				if(testCase.Split()) {
					left += widthSplit;
				}
				testCase.SetPosition(left);
				switch(setting.CaptionType) {
					case CaptionEnumerator.Numeric:
						testCase.SetCaptionText(i.ToString(CultureInfo.InvariantCulture));
						break;
					case CaptionEnumerator.Alphabetic:
						testCase.SetCaptionText(((char)('A' + i)).ToString());
						break;
					// Any other caption type gives TC0, TC1 and so on.
					default:
						testCase.SetCaptionText("TC" + i.ToString(CultureInfo.InvariantCulture));
						break;
				}
				// Even indexes get one caption colour and odd the other, so neighbouring columns
				// alternate.
				testCase.SetCaptionColor(i % 2 == 0);
				left += Setting.ElementWidth;
			}
		}

		// Shows the new name of the state wherever a test case showed the state; every first-state selector follows the States table
		public void UpdateStateName(int index) {
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;
			for(int i = 0;i < testCases.Count;i++) {
				TestCase testCase = (TestCase)testCases[i];
				// Re-setting the first state from its stored index refreshes its shown name; end
				// states are matched by endStateID, so only steps that reached the renamed state
				// change.
				testCase.SetFirstState(testCase.GetIndexFirstState());
				for(int j = 0;j < testCase.TransitionCount();j++) {
					TestCaseTransition transition = testCase.GetTransition(j);
					if(transition.endStateID == index) {
						Definition definition = (Definition)stateMachine.tableStates.definitions[index];
						transition.SetTextEndState(definition.NameField);
					}
				}
			}
		}

		// Shows the new name of the event wherever a test case's step offered the event
		public void UpdateEventName(int index) {
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;
			for(int i = 0;i < testCases.Count;i++) {
				TestCase testCase = (TestCase)testCases[i];
				for(int j = 0;j < testCase.TransitionCount();j++) {
					TestCaseTransition transition = testCase.GetTransition(j);
					for(int k = 0;k < transition.firstEventID.Count;k++) {
						// firstEventID holds the event index of each selector item, so item k is
						// renamed in place and the selection position stays.
						if((int)transition.firstEventID[k] == index) {
							Definition definition = (Definition)stateMachine.tableEvents.definitions[index];
							transition.firstEvent.Items[k] = definition.NameField;
						}
					}
				}
			}
		}

		private void TableDoubleClick(object sender , EventArgs e) {
			// Appends a case and re-lays out the table so the new column appears.
			AddTestCase();
			UpdateTable();
		}
	}
}
