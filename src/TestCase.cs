using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace StateTransitionTestCreator
{
	/// <summary>
	/// TestCase ist eine Klasse, welche einen Testfall in einer TableTestCases darstellt
	/// </summary>
	internal class TestCase:Panel, ITestCase
	{
		// Header label of one test case (showing the index)
		private Label caption;
		
		
		/// <summary>
		/// One menu shared through the caption label. Its items are recomputed on every opening.
		/// </summary>
		private ContextMenuStrip contextMenu;
		// Popup menu item allowing the user to delete the current test case and queueing a refresh of the TableTestCases
		private ToolStripMenuItem contextMenuDelete;
		private ToolStripMenuItem contextMenuDuplicate;
		private ToolStripMenuItem contextMenuInsert;
		private ToolStripMenuItem contextMenuJoin;
		private ToolStripMenuItem contextMenuLeft;
		private ToolStripMenuItem contextMenuRight;
		private ToolStripMenuItem contextMenuSplit;
		/// <summary>
		/// Dropdown showing the selectable states this test case can start 
		/// with.
		/// </summary>
		private DomainUpDown firstState;
		/// <summary>
		/// Label below the last step. Clicking it appends a step.
		/// </summary>
		public Label lastEvent;
		// Parent TableTestCases this test case belongs to
		private TableTestCases tableParent;
		// Index of this test case
		private int testCaseIndex;
		// Current ID of the startstate of this test case
		private int firstStateID;

		/// <summary>
		/// Whether the table is split at this test case
		/// </summary>
		private bool isSplit;
		public bool split {
			get{
				return isSplit;
			}
			set{
				isSplit = value;
			}
		}
		
		/// <summary>
		/// TestCaseTransition steps in order. Step 0 begins at the chosen start state.
		/// </summary>
		private System.Collections.ArrayList transitions = new System.Collections.ArrayList();
        
		/// <summary>
		/// Needs at least one state definition, because definitions[0] is read for the default
		/// start state.
		/// </summary>
		public TestCase(TableTestCases table, int index)
		{
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;
			Setting setting = Setting.Instance;
			
			tableParent = table;
			testCaseIndex = index;
			
			// Create componentMenu
			this.contextMenu = new System.Windows.Forms.ContextMenuStrip();
			contextMenuInsert = new System.Windows.Forms.ToolStripMenuItem();
			contextMenuInsert.Enabled = false;
			contextMenuDelete = new System.Windows.Forms.ToolStripMenuItem();
			contextMenuDuplicate = new System.Windows.Forms.ToolStripMenuItem();
			// UpdatePopupMenu does not change Insert or Duplicate, so they keep this enabled
			// state.
			contextMenuDuplicate.Enabled = false;
			contextMenuJoin = new System.Windows.Forms.ToolStripMenuItem();
			contextMenuLeft = new System.Windows.Forms.ToolStripMenuItem();
			contextMenuRight = new System.Windows.Forms.ToolStripMenuItem();
			contextMenuSplit = new System.Windows.Forms.ToolStripMenuItem();
			
			this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			contextMenuLeft,
			contextMenuRight,
			contextMenuInsert,
			contextMenuDuplicate,
			contextMenuSplit,
			contextMenuJoin,
			contextMenuDelete});
			
			contextMenuLeft.Text = "Move left";
			contextMenuRight.Text = "Move right";
			contextMenuInsert.Text = "Insert test case";
			contextMenuDuplicate.Text = "Duplicate test case";
			contextMenuDelete.Text = "Delete test case";
			contextMenuJoin.Text = "Join table";
			// Join is hidden until the test case is marked split.
			contextMenuJoin.Visible = false;
			contextMenuSplit.Text = "Split table";
			
			// Install eventhandler for popup menu events
			// ContextMenu Leave Event
			contextMenu.MouseLeave += new System.EventHandler(ContextMenuLeave);
			contextMenu.MouseEnter += new System.EventHandler(ContextMenuEnter);
			// Opening uses the same handler as MouseEnter, so item states are refreshed before the
			// menu shows. A CancelEventHandler may target a method taking EventArgs.
			contextMenu.Opening += new CancelEventHandler(ContextMenuEnter);
			
			// MenuItem Move to left Event
			contextMenuLeft.Click += new System.EventHandler(MoveLeftMenuItemClick);

			// MenuItem Move to right Event
			contextMenuRight.Click += new System.EventHandler(MoveRightMenuItemClick);

			// MenuItem Add new test case Event
			contextMenuInsert.Click += new System.EventHandler(InsertMenuItemClick);
			
			// MenuItem Duplicate test case Event
			contextMenuDuplicate.Click += new System.EventHandler(DuplicateMenuItemClick);

			// MenuItem Delete test case Event
			contextMenuDelete.Click += new System.EventHandler(DeleteMenuItemClick);
			
			// MenuItem Split test case Event
			contextMenuSplit.Click += new System.EventHandler(SplitMenuItemClick);
			
			// MenuItem Join test case Event
			contextMenuJoin.Click += new System.EventHandler(JoinMenuItemClick);
			
			
			// Setup Caption
			caption = new Label();
			caption.BackColor = setting.ColorIdleBackground;
			caption.BorderStyle = BorderStyle.FixedSingle;
			caption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			caption.ForeColor = setting.ColorIdleForeground;
			caption.Size = new System.Drawing.Size(Setting.ElementWidth, 16);
			caption.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			caption.ContextMenuStrip = contextMenu;
			
			caption.MouseEnter += new System.EventHandler(MouseEnterLabelEvent);
			caption.MouseLeave += new System.EventHandler(MouseLeaveEvent);
			// Double click adds a new test case
			caption.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(DoubleClickTestCase);
		
			// Color the caption depending wether this is an even or an odd test case
			if((testCaseIndex % 2) == 0) {
				caption.BackColor = setting.ColorShade2;
			}else{
				caption.BackColor = setting.ColorShade1;
			}

			// Create the dropdown control for startstate and fill it with the states in the 
			// definitionStates' table 
			firstState = new System.Windows.Forms.DomainUpDown();
			firstState.BorderStyle = BorderStyle.FixedSingle;
			firstState.Location = new System.Drawing.Point(0, 0);
			// ReadOnly limits the choice to listed states. Wrap cycles from the last state back to
			// the first.
			firstState.ReadOnly = true;
			firstState.Size = new System.Drawing.Size(Setting.ElementWidth, Setting.ElementHeight);
			firstState.Wrap = true;
						
			firstState.Enter += new EventHandler(StartStateEnter);
			firstState.Leave += new EventHandler(StartStateLeave);
			
			
			
			for (int i = 0; i < stateMachine.tableStates.definitions.Count; i++) {		
				Definition definition;
				definition = (Definition)stateMachine.tableStates.definitions[i];
				firstState.Items.Add(definition.NameField);
			}
			
			// Show the user a reasonable guess
			Definition defaultState;
			// SuggestState also resets firstStateID to 0.
			defaultState = (Definition)stateMachine.tableStates.definitions[SuggestState()];
			firstState.Text = defaultState.NameField;
			
			// Select the current state in the dropdown
			firstState.SelectedIndex = SuggestState();
			// The handler is attached only after the initial selection. Otherwise it would read
			// transitions[0] before the first step exists.
			firstState.SelectedItemChanged += new EventHandler(firstStateClick);
			
			// Last Event of test case
			lastEvent = new Label();
			lastEvent.BorderStyle = BorderStyle.FixedSingle;
			// 57 is 19 + 38, the spot below one step. SetPosition recomputes it.
			lastEvent.Location = new System.Drawing.Point(0, 57);
			lastEvent.Size = new System.Drawing.Size(Setting.ElementWidth, Setting.ElementHeight);
			
			// MenuItem Add new transition Event
			lastEvent.Click += new EventHandler(lastEventClick);
			
			
			
			// Add Control to parent table (just for rendering and layouting)			
			table.AddControlHeader(this.caption);
			
			table.AddControlBody(this.firstState);
			table.AddControlBody(this.lastEvent);
			
			// Add initial transition
			AddTestCaseTransition();
		}
		
		public int GetFirstStateID()
		{
			return firstStateID;
		}
		
        public void AddTestCaseTransition()
        {
        	TestCaseTransition transition;
        	// The first step starts at state 0. Later steps start where the previous step ended.
        	if(transitions.Count==0){
        		transition = new TestCaseTransition(tableParent,transitions.Count,0);
        	}else{
        		TestCaseTransition otherTransition = (TestCaseTransition)transitions[transitions.Count-1];
        		// no step follows a step that leads to no state
        		if(otherTransition.GetIndexEndState() < 0) {
        			return;
        		}
    			transition = new TestCaseTransition(tableParent,transitions.Count,otherTransition.GetIndexEndState());

        	}
			transitions.Add(transition);
        }
        
        public void DecreaseIndex()
        {
			testCaseIndex--;
        }
        
        public int GetIndexFirstState()
        {
            return firstStateID;
        }
        
        public string GetTextFirstState()
        {
			return firstState.Text;
        }

        /// <summary>
        /// Refills the dropdown and selects index without rewriting the first step. index must be a
        /// valid state index.
        /// </summary>
        public void SetFirstState(int index)
        {
        	Definition definition;
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;
			
			// Fill the dropdown with the states anew, as the constructor does, without moving the first transition
			firstState.SelectedItemChanged -= new EventHandler(firstStateClick);
			// Deselecting before Clear leaves no selected item pointing into the old list.
			firstState.SelectedIndex = -1;
			firstState.Items.Clear();
			for (int i = 0; i < stateMachine.tableStates.definitions.Count; i++) {
				definition = (Definition)stateMachine.tableStates.definitions[i];
				firstState.Items.Add(definition.NameField);
			}
			
			definition = (Definition)stateMachine.tableStates.definitions[index];
			firstState.Text = definition.NameField;
			firstState.SelectedIndex = index;
			firstState.SelectedItemChanged += new EventHandler(firstStateClick);
			firstStateID = index;
        }
        
        /// <summary>
        /// index must be below TransitionCount().
        /// </summary>
        public TestCaseTransition GetTransition(int index)
        {
        	return (TestCaseTransition)transitions[index];
        }
        
		public void IncreaseIndex()
		{
			testCaseIndex++;
		}
		
		
        public void Remove( Panel panelHeader, Panel panelBody)
        {

        	// Remove Control from parent table
			panelHeader.Controls.Remove(caption);
			
			panelBody.Controls.Remove(firstState);
			
        }
		
        public void SetCaptionText(string text)
        {
			caption.Text = text;
        }
        
		/// <summary>
		/// true gives LightBlue and false gives Lavender, the same colors SetIndication uses by
		/// parity.
		/// </summary>
		public void SetCaptionColor(bool flag)
		{
		
			if(flag) {
				caption.BackColor = Color.LightBlue;
			}else{
				caption.BackColor = Color.Lavender;
			}
		}
		
		/// <summary>
		/// Caption and start state sit at y 0 in their own panels. Steps start at 19 and are 38
		/// apart. For example, two steps put lastEvent at 19 + 76 = 95.
		/// </summary>
		public void SetPosition(int x)
		{
			
			TestCaseTransition transition;
			
			int y = 19;
			
			caption.Location = new System.Drawing.Point(x, 0);
			firstState.Location = new System.Drawing.Point(x, 0);
			
			for (int i = 0; i < transitions.Count; i++)
			{
				transition = (TestCaseTransition)transitions[i];
				transition.SetPosition(x,y);
				
				y = y + 38;
			}
			
			lastEvent.Location = new System.Drawing.Point(x, y);
		}
		
		public void SetSplit(bool flag)
		{
            split = flag;
		}
		
		public bool Split()
		{
			return split;
		}

		public int TransitionCount()
		{
			return transitions.Count;
		}
		
		public void UpdateParentTable()
		{
			this.tableParent.UpdateTable();
		}
		
		private void lastEventClick(object sender, System.EventArgs e)
		{
			PanelTestCases panelTestCases = PanelTestCases.Instance;
			// Looks itself up by testCaseIndex, so that index must match this test case's position
			// in the shared table.
			TestCase testCase = panelTestCases.tableTestCases.GetTestCase(testCaseIndex);
        	testCase.AddTestCaseTransition();
        	
        	testCase.UpdateParentTable();
		}
		
		private void MouseEnterLabelEvent(object sender, System.EventArgs e)
		{
			// MouseLeaveEvent restores the color through SetIndication(false).
			caption.BackColor = Color.Yellow;
		}
		
		/// <summary>
		/// Suggest the testcases startstate.
		/// </summary>
		private int SuggestState()
		{
			firstStateID = 0;
			return firstStateID;
		}
		
		/// <summary>
		/// Whenever a user changes the testcases' startstate the following method 
		/// will be called. The first transition is updated to the new startstate 
		/// and the table is refreshed.
		/// </summary>
		private void firstStateClick(object sender, System.EventArgs e)
		{
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;
			
			TestCaseTransition transition;
			// Requires at least one step. The constructor always adds one.
			transition = (TestCaseTransition)transitions[0];
			
			transition.UpdateTransition(firstState.SelectedIndex);
			
			// The ID is looked up by the shown name rather than taken from SelectedIndex.
			firstStateID = stateMachine.tableStates.GetIndex(firstState.Text);
			tableParent.UpdateTable();
		}
		
		private void SetIndication(bool flag)
		{
			Setting setting = Setting.Instance;
			
			if(flag == true) {
				caption.BackColor = setting.ColorIndicationBackground;
				caption.ForeColor = setting.ColorIndicationForeground;
				
				this.firstState.BackColor = setting.ColorIndicationBackground;
				this.firstState.ForeColor = setting.ColorIndicationForeground;
			}else{
				if((testCaseIndex % 2) == 0) {
					caption.BackColor = Color.LightBlue;
				}else{
					caption.BackColor = Color.Lavender;
				}
				
				this.firstState.BackColor = setting.ColorIdleBackground;
				this.firstState.ForeColor = setting.ColorIdleForeground;
			}
			
		}
		
		private void MouseLeaveEvent(object sender, System.EventArgs e)
		{
			SetIndication(false);
		}
		
		private void StartStateEnter(object sender, System.EventArgs e)
		{
			Setting setting = Setting.Instance;
			
			this.firstState.BackColor = setting.ColorIndicationBackground;
		}
		
		private void StartStateLeave(object sender, System.EventArgs e)
		{
			Setting setting = Setting.Instance;
			this.firstState.BackColor = setting.ColorIdleBackground;
		}

		
		private void ContextMenuLeave(object sender, System.EventArgs e)
		{
			this.BackColor = Color.White;
			// Hides the menu as soon as the pointer leaves it.
			contextMenu.Hide();
		}
		
		private void ContextMenuEnter(object sender, System.EventArgs e)
		{
			// Update popup menu status
			UpdatePopupMenu();
			this.BackColor = Color.Yellow;
		}
		
		private void DoubleClickTestCase(object sender, EventArgs e)
		{
			PanelTestCases panelTestCases = PanelTestCases.Instance;
			
			panelTestCases.tableTestCases.AddTestCase();
			panelTestCases.tableTestCases.UpdateTable();
		}
		
		private void MoveLeftMenuItemClick(object sender, EventArgs e)
		{
			PanelTestCases panelTestCases = PanelTestCases.Instance;
			
			// Swaps with the left neighbour. UpdatePopupMenu disables this item on every opening.
			panelTestCases.tableTestCases.SwapTestCase(testCaseIndex-1);
		}
		
		private void MoveRightMenuItemClick(object sender, EventArgs e)
		{
			PanelTestCases panelTestCases = PanelTestCases.Instance;
	
			// Passes this index, as Move left passes the one before.
			panelTestCases.tableTestCases.SwapTestCase(testCaseIndex);
		}
		
		private void InsertMenuItemClick(object sender, EventArgs e)
		{
			PanelTestCases panelTestCases = PanelTestCases.Instance;
			
			panelTestCases.tableTestCases.InsertTestCase(testCaseIndex);
			panelTestCases.tableTestCases.UpdateTable();
		}
		
		private void DuplicateMenuItemClick(object sender, EventArgs e)
		{
			PanelTestCases panelTestCases = PanelTestCases.Instance;
			
			panelTestCases.tableTestCases.DuplicateTestCase(testCaseIndex);
		}
		
		private void DeleteMenuItemClick(object sender, EventArgs e)
		{
			PanelTestCases panelTestCases = PanelTestCases.Instance;
			
			panelTestCases.tableTestCases.DeleteTestCase(testCaseIndex);
			panelTestCases.tableTestCases.UpdateTable();
		}
		
		private void JoinMenuItemClick(object sender, EventArgs e)
		{
			PanelTestCases panelTestCases = PanelTestCases.Instance;
			
			panelTestCases.tableTestCases.JoinTable(testCaseIndex);
			
			
			panelTestCases.tableTestCases.UpdateTable();
		}
		
		private void SplitMenuItemClick(object sender, EventArgs e)
		{
			PanelTestCases panelTestCases = PanelTestCases.Instance;
			
			panelTestCases.tableTestCases.SplitTable(testCaseIndex);
			
			panelTestCases.tableTestCases.UpdateTable();
		}
		
		/// <summary>
		/// Recomputes item states on each opening. Delete needs more than one test case so the
		/// table never empties. The first test case cannot be split. Join replaces Split once split
		/// is set.
		/// </summary>
		private void UpdatePopupMenu()
		{
			PanelTestCases panelTestCases = PanelTestCases.Instance;
			
			contextMenuLeft.Enabled = false;
			contextMenuRight.Enabled = false;
			
			contextMenuDelete.Enabled = false;
			if(panelTestCases.tableTestCases.TestCaseCount()> 1) {
				contextMenuDelete.Enabled = true;
			}
			
			contextMenuJoin.Visible = false;
			contextMenuSplit.Visible = true;
			
			if(testCaseIndex == 0) {
				contextMenuSplit.Visible = false;
			}
			
			if(split == true) {
				contextMenuJoin.Visible = true;
				contextMenuSplit.Visible = false;
			}
			
		}
	}
}
