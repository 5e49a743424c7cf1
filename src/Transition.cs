/*
 * One row of the transitions table: a read-only number box followed by three read-only, wrapping
 * spin boxes for start state, event and end state, 327 pixels wide in all. The spin boxes start
 * empty; other code fills them with AddStartState, AddEvent and AddEndState, renames entries in
 * place with the Update methods, and reads or sets choices by index. Changing the chosen start or
 * end state reports this row's index to TableTransition.ContentChanged, while changing the event
 * does not. The row keeps its own zero-based index, which the table shifts with IncreaseID and
 * DecreaseID and which every menu and double-click callback hands back to it.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;

namespace StateTransitionTestCreator {
	internal class Transition : Panel {
		public const int TransitionHeight = 20;
		public const int WidthEvent = 100;
		public const int WidthID = 27;
		public const int WidthState = 100;
		private ContextMenuStrip contextMenu;
		private ToolStripMenuItem contextMenuDelete;
		private ToolStripMenuItem contextMenuInsert;
		private ToolStripMenuItem contextMenuMoveDown;
		private ToolStripMenuItem contextMenuMoveUp;
		/// <summary>
		/// Zero-based slot in the parent table; the number box shows this plus one.
		/// </summary>
		private int transitionIndex;
		private DomainUpDown eventTransition;
		private TextBox labelID;
		private DomainUpDown endState;
		private DomainUpDown startState;
		private TableTransition tableParent;
		/// <summary>
		/// Idle background is the system control colour rather than white, so clearing a highlight
		/// returns every box to it.
		/// </summary>
		private Color ColorIdleBackground = Color.FromKnownColor(KnownColor.Control);
		private Color ColorIndicationBackground = Color.Yellow;
		private Color ColorIdleForeground = Color.Black;
		private Color ColorIndicationForeground = Color.Black;

		public Transition(TableTransition tableTransition, int index) {
			transitionIndex = index;
			tableParent = tableTransition;
			contextMenu   = new ContextMenuStrip();
			contextMenuMoveUp   = new ToolStripMenuItem();
			contextMenuMoveDown = new ToolStripMenuItem();
			contextMenuInsert   = new ToolStripMenuItem();
			contextMenuInsert.Enabled = false;
			contextMenuDelete   = new ToolStripMenuItem();
			contextMenu.Items.AddRange(new ToolStripItem[] {contextMenuMoveUp , contextMenuMoveDown, contextMenuInsert, contextMenuDelete});
			contextMenuMoveUp.Text   = "Move up";
			contextMenuMoveDown.Text = "Move down";
			contextMenuInsert.Text   = "Insert definition";
			contextMenuDelete.Text   = "Delete definition";
			contextMenu.MouseLeave      += new EventHandler(ContextMenuLeave);
			contextMenu.MouseEnter      += new EventHandler(ContextMenuEnter);
			contextMenuMoveUp.Click     += new EventHandler(MoveUpMenuItemClick);
			contextMenuMoveDown.Click   += new EventHandler(MoveDownMenuItemClick);
			contextMenuInsert.Click     += new EventHandler(InsertMenuItemClick);
			contextMenuDelete.Click     += new EventHandler(DeleteMenuItemClick);

			labelID = new TextBox();
			labelID.BackColor = ColorIdleBackground;
			labelID.BorderStyle = BorderStyle.Fixed3D;
			labelID.Location = new Point(0,0);
			labelID.ReadOnly = true;
			labelID.Size     = new Size(WidthID, TransitionHeight);
			labelID.TabStop  = false;
			labelID.Text = (transitionIndex + 1).ToString(CultureInfo.InvariantCulture);
			labelID.TextAlign = HorizontalAlignment.Center;
			labelID.MouseDoubleClick += new MouseEventHandler(DoubleClickLabel);
			labelID.MouseEnter       += new EventHandler(MouseEnterEvent);
			labelID.MouseLeave       += new EventHandler(MouseLeaveEvent);
			labelID.ContextMenuStrip   = contextMenu;

			startState = new DomainUpDown();
			startState.Location = new Point(26 , 0);
			// ReadOnly limits the box to its item list, and Wrap makes stepping past the last item
			// return to the first.
			startState.ReadOnly = true;
			startState.Size     = new Size(WidthState , TransitionHeight);
			startState.Wrap     = true;
			startState.Enter      += new EventHandler(StartStateEnter);
			startState.Leave      += new EventHandler(StartStateLeave);
			// Only the start and end state boxes wire SelectedItemChanged; the event box below has
			// no such handler.
			startState.SelectedItemChanged += new EventHandler(startStateChanged);

			eventTransition = new DomainUpDown();
			eventTransition.BorderStyle = BorderStyle.FixedSingle;
			eventTransition.Location    = new Point(125 , 0);
			eventTransition.ReadOnly    = true;
			// The event box spans x 125 to 227 and the end state box starts at 226 and ends at
			// 326, inside the 327-pixel row.
			eventTransition.Size        = new Size(WidthEvent + 2, TransitionHeight);
			eventTransition.Wrap        = true;
			eventTransition.Enter      += new EventHandler(EventTransitionEnter);
			eventTransition.Leave      += new EventHandler(EventTransitionLeave);

			endState = new DomainUpDown();
			endState.Location = new Point(226 , 0);
			endState.ReadOnly = true;
			endState.Size     = new Size(WidthState, TransitionHeight);
			endState.Wrap     = true;
			endState.Enter      += new EventHandler(EndStateEnter);
			endState.Leave      += new EventHandler(EndStateLeave);
			endState.SelectedItemChanged += new EventHandler(endStateChanged);

			this.Controls.Add(labelID);
			this.Controls.Add(startState);
			this.Controls.Add(eventTransition);
			this.Controls.Add(endState);
			this.Size = new Size(WidthID + WidthState + WidthEvent + WidthState, TransitionHeight);
		}

		/// <summary>
		/// SelectedIndex is -1 while nothing is chosen; this returns the same value as
		/// GetSelectedStartState.
		/// </summary>
		public int GetStartStateIndex() {
			return startState.SelectedIndex;
		}

		public int GetEventIndex() {
			return eventTransition.SelectedIndex;
		}

    /// <summary>
    /// Returns the text shown in the event box, the same value as eventTransitionField.
    /// </summary>
    public string GetEventText() {
      return eventTransition.Text;
    }

		public int GetEndStateIndex() {
			return endState.SelectedIndex;
		}

		public string eventTransitionField {
			get {
				return eventTransition.Text;
			}
		}

		public string startStateField {
			get {
				return startState.Text;
			}
		}

		/// <summary>
		/// Appends a choice to the end state list; its position there is the index used by the
		/// matching Get, Set and Update methods.
		/// </summary>
		public void AddEndState(string name) {
			endState.Items.Add(name);
		}

		public void AddEvent(string name) {
			eventTransition.Items.Add(name);
		}

		public void AddStartState(string name) {
			startState.Items.Add(name);
		}

		public int GetSelectedEndState() {
			return endState.SelectedIndex;
		}

		public int GetSelectedStartState() {
			return startState.SelectedIndex;
		}

		public int GetSelectedEvent() {
			return eventTransition.SelectedIndex;
		}

		/// <summary>
		/// Setting a new index raises SelectedItemChanged, which for the start and end boxes
		/// reaches ContentChanged with this row's index.
		/// </summary>
		public void SetSelectedEndState(int index) {
			endState.SelectedIndex = index;
		}

		public void SetSelectedEvent(int index) {
			eventTransition.SelectedIndex = index;
		}

		public void SetSelectedStartState(int index) {
			startState.SelectedIndex = index;
		}

		/// <summary>
		/// Replaces the text of the existing item at index, leaving the list length and other
		/// positions unchanged.
		/// </summary>
		public void UpdateEndState(int index , string name) {
			endState.Items[index] = name;
		}

		public void UpdateEvent(int index , string name) {
			eventTransition.Items[index] = name;
		}

		public void UpdateStartState(int index , string name) {
			startState.Items[index] = name;
		}

		public string EndState {
			get {
				return endState.Text;
			}
		}
		
		/// <summary>
		/// The table calls this when a row above is removed or this row moves up; index, tab order
		/// and shown number change together.
		/// </summary>
		public void DecreaseID() {
			transitionIndex--;
			TabIndex -= 1;
			labelID.Text = (transitionIndex + 1).ToString(CultureInfo.InvariantCulture);
		}

		public void IncreaseID() {
			transitionIndex++;
			TabIndex += 1;
			labelID.Text = (transitionIndex + 1).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Double-clicking the number appends a new transition at the end of the table.
		/// </summary>
		private void DoubleClickLabel(object sender , EventArgs e) {
			tableParent.AddTransition();
		}

		private void UpdatePopupMenu() {
			contextMenuMoveUp.Enabled   = false;
			contextMenuMoveDown.Enabled = false;
			contextMenuDelete.Enabled = false;
		}

		/// <summary>
		/// Highlights or restores all four controls together; the Enter and Leave handlers below
		/// colour only the focused box.
		/// </summary>
		private void SetIndication(bool flag) {
			if(flag) {
				endState.BackColor        = ColorIndicationBackground;
				endState.ForeColor        = ColorIndicationForeground;
				eventTransition.BackColor = ColorIndicationBackground;
				eventTransition.ForeColor = ColorIndicationForeground;
				labelID.BackColor         = ColorIndicationBackground;
				labelID.ForeColor         = ColorIndicationForeground;
				startState.BackColor      = ColorIndicationBackground;
				startState.ForeColor      = ColorIndicationForeground;
			}
			else {
				endState.BackColor        = ColorIdleBackground;
				endState.ForeColor        = ColorIdleForeground;
				eventTransition.BackColor = ColorIdleBackground;
				eventTransition.ForeColor = ColorIdleForeground;
				labelID.BackColor         = ColorIdleBackground;
				labelID.ForeColor         = ColorIdleForeground;
				startState.BackColor      = ColorIdleBackground;
				startState.ForeColor      = ColorIdleForeground;
			}
		}

		private void ContextMenuEnter(object sender , EventArgs e) {
			SetIndication(true);
			UpdatePopupMenu();
		}

		/// <summary>
		/// Restores idle colours and hides the menu as soon as the pointer leaves it.
		/// </summary>
		private void ContextMenuLeave(object sender , EventArgs e) {
			SetIndication(false);
			contextMenu.Hide();
		}

		private void MouseEnterEvent(object sender , EventArgs e) {
			SetIndication(true);
		}

		/// <summary>
		/// Restores idle colours on every box, including one that currently has focus and was
		/// highlighted by its Enter handler.
		/// </summary>
		private void MouseLeaveEvent(object sender , EventArgs e) {
			SetIndication(false);
		}

		private void DeleteMenuItemClick(object sender , EventArgs e) {
			tableParent.DeleteTransition(transitionIndex);
		}

		private void InsertMenuItemClick(object sender , EventArgs e) {
			tableParent.InsertTransition(transitionIndex);
		}

		/// <summary>
		/// Passes the slot above this row; moving down passes this row's own index.
		/// </summary>
		private void MoveUpMenuItemClick(object sender , EventArgs e) {
			tableParent.SwapTransition(transitionIndex - 1);
		}
		
		private void MoveDownMenuItemClick(object sender , EventArgs e) {
			tableParent.SwapTransition(transitionIndex);
		}

		/// <summary>
		/// Passes only this row's index to the table; the chosen item itself is read back through
		/// the getters.
		/// </summary>
		private void endStateChanged(object sender , EventArgs e) {
			tableParent.ContentChanged(transitionIndex);
		}

		private void startStateChanged(object sender , EventArgs e) {
			tableParent.ContentChanged(transitionIndex);
		}

		/// <summary>
		/// Focus colours only the background of the box being edited.
		/// </summary>
		private void EndStateEnter(object sender , EventArgs e) {
			endState.BackColor = ColorIndicationBackground;
		}

		private void EndStateLeave(object sender , EventArgs e) {
			endState.BackColor = ColorIdleBackground;
		}

		private void EventTransitionEnter(object sender , EventArgs e) {
			eventTransition.BackColor = ColorIndicationBackground;
		}

		private void EventTransitionLeave(object sender , EventArgs e) {
			eventTransition.BackColor = ColorIdleBackground;
		}

		private void StartStateEnter(object sender , EventArgs e) {
			startState.BackColor = ColorIndicationBackground;
		}

		private void StartStateLeave(object sender , EventArgs e) {
			startState.BackColor = ColorIdleBackground;
		}
	}
}
