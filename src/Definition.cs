/*
 * One editable row of a definition table: a read-only box showing the row's 1-based number, then
 * name and description text boxes side by side in a 287 by 20 pixel panel. The row keeps its own
 * zero-based position and hands it to its owning TableDefinition for every structural action
 * (append, insert, delete, swap) and for every text change. The table stays the owner of order and
 * must call IncreaseID or DecreaseID whenever rows shift, or later callbacks report a stale index.
 * Mouse and focus events only recolour the boxes.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace StateTransitionTestCreator {
	internal class Definition : Panel {
		/// <summary>
		/// Row height in pixels; TableDefinition steps each laid-out row down by this amount.
		/// </summary>
		public const int DefinitionHeight = 20;
		public const int WidthDescription = 170;
		public const int WidthID = 27;
		public const int WidthName = 90;
		private ContextMenuStrip contextMenu;
		private ToolStripMenuItem contextMenuDelete;
		private ToolStripMenuItem contextMenuInsert;
		private ToolStripMenuItem contextMenuMoveDown;
		private ToolStripMenuItem contextMenuMoveUp;
		/// <summary>
		/// Zero-based slot in the parent's definitions list; the number box shows this plus one,
		/// and every callback to the table passes this value.
		/// </summary>
		private int definitionIndex;
		private TextBox description;
		private TextBox labelID;
		private TextBox name;
		private TableDefinition tableParent;
		private Color ColorIdleBackground = Color.White;
		private Color ColorIndicationBackground = Color.Yellow;
		private Color ColorIdleForeground = Color.Black;
		private Color ColorIndicationForeground = Color.Black;

		public Definition(TableDefinition tableDefinition, int index) {
			definitionIndex = index;
			tableParent     = tableDefinition;
			contextMenu     = new ContextMenuStrip();
			contextMenuMoveUp     = new ToolStripMenuItem();
			contextMenuMoveDown   = new ToolStripMenuItem();
			contextMenuInsert     = new ToolStripMenuItem();
			contextMenuInsert.Enabled = false;
			contextMenuDelete     = new ToolStripMenuItem();
			contextMenu.Items.AddRange(new ToolStripItem[] {contextMenuMoveUp, contextMenuMoveDown, contextMenuInsert, contextMenuDelete});
			contextMenu.Name      = "contextMenu";
			contextMenuMoveUp.Text        = "Move up";
			contextMenuMoveDown.Text      = "Move down";
			contextMenuInsert.Text        = "Insert definition";
			contextMenuDelete.Text        = "Delete definition";
			contextMenu.MouseLeave          += new EventHandler(ContextMenuLeave);
			contextMenu.MouseEnter          += new EventHandler(ContextMenuEnter);
			contextMenuMoveUp.Click         += new EventHandler(MoveUpMenuItemClick);
			contextMenuMoveDown.Click       += new EventHandler(MoveDownMenuItemClick);
			contextMenuInsert.Click         += new EventHandler(InsertMenuItemClick);
			contextMenuDelete.Click         += new EventHandler(DeleteMenuItemClick);

			labelID = new TextBox();
			labelID.BackColor = ColorIdleBackground;
			labelID.BorderStyle = BorderStyle.FixedSingle;
			labelID.Location = new Point(0 , 0);
			labelID.ReadOnly = true;
			labelID.Size     = new Size(WidthID , DefinitionHeight);
			labelID.TabStop  = false;
			labelID.Text = (definitionIndex + 1).ToString(CultureInfo.InvariantCulture);
			labelID.TextAlign = HorizontalAlignment.Center;
			labelID.MouseDoubleClick += new MouseEventHandler(DoubleClickLabel);
			labelID.MouseEnter       += new EventHandler(MouseEnterEvent);
			labelID.MouseLeave       += new EventHandler(MouseLeaveEvent);
			labelID.ContextMenuStrip   = contextMenu;

			name = new TextBox();
			name.BorderStyle = BorderStyle.FixedSingle;
			name.Location    = new Point(26 , 0);
			name.Size        = new Size(WidthName , DefinitionHeight);
			// The default name joins the table caption and the zero-based index, so in a table
			// captioned "States" the first row is named "StatesName0" while its number box shows
			// 1.
			name.Text = tableParent.Text + "Name" + index.ToString(CultureInfo.InvariantCulture);
			name.Enter          += new EventHandler(NameEnter);
			name.Leave          += new EventHandler(NameLeave);
			name.TextChanged    += new EventHandler(NameChanged);

			description = new TextBox();
			description.BorderStyle = BorderStyle.FixedSingle;
			description.Location = new Point(115 , 0);
			// The description starts at x = 115 and is 172 wide, so it ends at 287, the panel
			// width set below (27 + 90 + 170).
			description.Size     = new Size(WidthDescription + 2 , DefinitionHeight);
			description.Text = tableParent.Text + "Description" + index.ToString(CultureInfo.InvariantCulture);
			description.Enter          += new EventHandler(DescriptionEnter);
			description.Leave          += new EventHandler(DescriptionLeave);
			description.TextChanged    += new EventHandler(DescriptionChanged);

			this.Controls.Add(labelID);
			this.Controls.Add(name);
			this.Controls.Add(description);
			this.Size = new Size(WidthID + WidthName + WidthDescription , DefinitionHeight);
		}

		public string DescriptionField {
			get {
				return description.Text;
			}
			set {
				description.Text = value;
			}
		}

		public string NameField {
			get {
				return name.Text;
			}
			set {
				name.Text = value;
			}
		}

		/// <summary>
		/// The table calls this when a row above is removed or when this row swaps upward; index,
		/// tab order and shown number change together.
		/// </summary>
		public void DecreaseID() {
			definitionIndex--;
			TabIndex -= 1;
			labelID.Text = (definitionIndex + 1).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The counterpart of DecreaseID, used when a row is inserted above or this row swaps
		/// downward.
		/// </summary>
		public void IncreaseID() {
			definitionIndex++;
			TabIndex += 1;
			labelID.Text = (definitionIndex + 1).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Double-clicking the number appends a new row at the end of the table, not directly after
		/// this one.
		/// </summary>
		private void DoubleClickLabel(object sender , EventArgs e) {
			tableParent.AddDefinition();
		}

		private void UpdatePopupMenu() {
			contextMenuMoveUp.Enabled = false;
			contextMenuMoveDown.Enabled = false;
			contextMenuDelete.Enabled = false;
		}

		/// <summary>
		/// Sets highlight or idle colours on all three boxes at once.
		/// </summary>
		private void SetIndication(bool flag) {
			if(flag == true) {
				labelID.BackColor = ColorIndicationBackground;
				labelID.ForeColor = ColorIndicationForeground;
				name.BackColor = ColorIndicationBackground;
				name.ForeColor = ColorIndicationForeground;
				description.BackColor = ColorIndicationBackground;
				description.ForeColor = ColorIndicationForeground;
			}
			else {
				labelID.BackColor = ColorIdleBackground;
				labelID.ForeColor = ColorIdleForeground;
				name.BackColor = ColorIdleBackground;
				name.ForeColor = ColorIdleForeground;
				description.BackColor = ColorIdleBackground;
				description.ForeColor = ColorIdleForeground;
			}
		}

		private void ContextMenuEnter(object sender , EventArgs e) {
			SetIndication(true);
			UpdatePopupMenu();
		}

		/// <summary>
		/// Restores idle colours and closes the menu as soon as the pointer leaves it.
		/// </summary>
		private void ContextMenuLeave(object sender , EventArgs e) {
			SetIndication(false);
			contextMenu.Hide();
		}

		private void MouseEnterEvent(object sender , EventArgs e) {
			SetIndication(true);
		}

		private void MouseLeaveEvent(object sender , EventArgs e) {
			SetIndication(false);
		}

		private void DeleteMenuItemClick(object sender , EventArgs e) {
			tableParent.DeleteDefinition(definitionIndex);
		}

		private void InsertMenuItemClick(object sender , EventArgs e) {
			tableParent.InsertDefinition(definitionIndex);
		}

		/// <summary>
		/// SwapDefinition exchanges the row at its argument with the one after it, so index minus
		/// one trades places with the row above, and the index itself (below) with the row below.
		/// </summary>
		private void MoveUpMenuItemClick(object sender , EventArgs e) {
			tableParent.SwapDefinition(definitionIndex - 1);
		}
		private void MoveDownMenuItemClick(object sender , EventArgs e) {
			tableParent.SwapDefinition(definitionIndex);
		}

		private void DescriptionChanged(object sender , EventArgs e) {
			tableParent.ContentChanged(definitionIndex);
		}

		private void NameChanged(object sender , EventArgs e) {
			// An emptied name becomes "?"; that assignment raises TextChanged again, so the table
			// hears of the change twice, once from the nested call and once as this call finishes.
			if(name.TextLength == 0)
				name.Text = "?";
			tableParent.ContentChanged(definitionIndex);
		}

		private void DescriptionEnter(object sender , EventArgs e) {
			description.BackColor = ColorIndicationBackground;
		}

		private void DescriptionLeave(object sender , EventArgs e) {
			description.BackColor = ColorIdleBackground;
		}

		/// <summary>
		/// Focus colours only the background of the box being edited; the foreground is left
		/// unchanged.
		/// </summary>
		private void NameEnter(object sender , EventArgs e) {
			name.BackColor = ColorIndicationBackground;
		}

		private void NameLeave(object sender , EventArgs e) {
			name.BackColor = ColorIdleBackground;
		}
	}
}
