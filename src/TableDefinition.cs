/*
 * A captioned group box that lists Definition rows under a fixed header, with the definitions
 * ArrayList as the single record of row order. Every change to that list (append, insert, delete,
 * swap, clear) ends with RedrawTable, which rebuilds the body panel from the list, and each row's
 * own index is shifted in step so its callbacks keep naming the right slot. Rows report text edits
 * through ContentChanged, which forwards the index to ContentChangedEvent subscribers.
 * Double-clicking the box, its header labels or its body appends a row.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace StateTransitionTestCreator {
	internal class TableDefinition : GroupBox, ITableDefinition {
		public event ContentChangedDelegate ContentChangedEvent;
		private const int widthScrollbar = 22;
		/// <summary>
		/// Holds Definition objects in display order; the row at position i must carry index i.
		/// </summary>
		public ArrayList definitions = new ArrayList();
		private Point positionBody = new Point(3, 34);
		private Point positionHeader = new Point(3, 16);
		private Label headerDescription;
		private Label headerId;
		private Label headerName;
		private Panel panelBody;
		private Panel panelHeader;
		public delegate void ContentChangedDelegate(int index);

		public TableDefinition(Point position , int rowMaximum , string name) {
			headerId = new Label();
			headerId.BackColor = SystemColors.ControlText;
			headerId.BorderStyle = BorderStyle.FixedSingle;
			headerId.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			headerId.ForeColor = SystemColors.ActiveCaptionText;
			headerId.Location = new Point(-1, -1);
			headerId.Size = new Size(27, 20);
			headerId.Text = "#";
			headerId.TextAlign = ContentAlignment.MiddleCenter;
			headerId.DoubleClick += new EventHandler(TableDoubleClick);

			headerName = new Label();
			headerName.BackColor = SystemColors.ControlText;
			headerName.BorderStyle = BorderStyle.FixedSingle;
			headerName.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			headerName.ForeColor = SystemColors.ActiveCaptionText;
			headerName.Location = new Point(23, -1);
			headerName.Size = new Size(92, 20);
			headerName.Text = "Name";
			headerName.TextAlign = ContentAlignment.MiddleLeft;
			headerName.DoubleClick += new EventHandler(TableDoubleClick);

			headerDescription = new Label();
			headerDescription.BackColor = SystemColors.ControlText;
			headerDescription.BorderStyle = BorderStyle.FixedSingle;
			headerDescription.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			headerDescription.ForeColor = SystemColors.ActiveCaptionText;
			headerDescription.Location = new Point(112, -1);
			headerDescription.Size = new Size(174, 20);
			headerDescription.Text = "Description";
			headerDescription.TextAlign = ContentAlignment.MiddleLeft;
			headerDescription.DoubleClick += new EventHandler(TableDoubleClick);

			panelHeader = new Panel();
			panelHeader.BorderStyle = BorderStyle.FixedSingle;
			panelHeader.Controls.Add(headerId);
			panelHeader.Controls.Add(headerName);
			panelHeader.Controls.Add(headerDescription);
			panelHeader.Location = positionHeader;
			panelHeader.Size = new Size(Definition.WidthID + Definition.WidthName + Definition.WidthDescription, 18);

			panelBody = new Panel();
			panelBody.AutoScroll = true;
			panelBody.BorderStyle = BorderStyle.FixedSingle;
			panelBody.Location = positionBody;
			// Body width is 287 - 4 + 22 = 305, leaving room for a vertical scrollbar; height fits
			// rowMaximum rows of 20 plus 2 for the border, e.g. 202 for 10 rows, beyond which the
			// body scrolls.
			panelBody.Size = new Size(Definition.WidthID + Definition.WidthName + Definition.WidthDescription - 4 + widthScrollbar, rowMaximum * 20 + 2);
			panelBody.DoubleClick += new EventHandler(TableDoubleClick);

			DoubleClick += new EventHandler(TableDoubleClick);
			Controls.Add(panelBody);
			Controls.Add(panelHeader);
			Font = new Font("Microsoft Sans Serif" , 8.25f , FontStyle.Bold , GraphicsUnit.Point , 0);
			// Group box height is the body's top (34) plus the rows plus 5, so 239 for 10 rows.
			Height = positionBody.Y + rowMaximum * 20 + 5;
			Location = position;
			Text = name;
			Width = Definition.WidthID + Definition.WidthName + Definition.WidthDescription + 2 + widthScrollbar;
		}

		/// <summary>
		/// The new row takes the current count as its index, so it lands at the end. Of the three
		/// ways rows are added here, only this one also tells the transitions table through
		/// DefinitionStateMachine.
		/// </summary>
		public void AddDefinition() {
			Definition definition = new Definition(this , definitions.Count);
			DefinitionStateMachine instance = DefinitionStateMachine.Instance;
			definitions.Add(definition);
			instance.tableTransitions.AddTransitionState(this);
			RedrawTable();
		}

		/// <summary>
		/// Adds a row with given name and description; unlike the parameterless overload it does
		/// not notify the transitions table.
		/// </summary>
		public void AddDefinition(string name , string description) {
			Definition definition = new Definition(this , definitions.Count);
			definition.NameField = name;
			definition.DescriptionField = description;
			definitions.Add(definition);
			RedrawTable();
		}

		public void InsertDefinition(int indexInsertion) {
			// Rows at and after the insertion point each move down one place, so their indices are
			// raised before the new row takes indexInsertion.
			for(int i = indexInsertion;i < definitions.Count;i++) {
				Definition definition = (Definition)definitions[i];
				definition.IncreaseID();
			}
			Definition newDefinition = new Definition(this , indexInsertion);
			definitions.Insert(indexInsertion , newDefinition);
			RedrawTable();
		}

		public void ClearTable() {
			definitions.Clear();
			RedrawTable();
		}

		public void DeleteDefinition(int indexDeletion) {
			// Removing first means the loop starts at the row that sat just below the deleted one,
			// now at indexDeletion.
			definitions.RemoveAt(indexDeletion);
			for(int i = indexDeletion;i < definitions.Count;i++) {
				Definition definition = (Definition)definitions[i];
				definition.DecreaseID();
			}
			RedrawTable();
		}

		/// <summary>
		/// Exchanges rows index and index + 1. For index 2, the row at 3 drops to index 2 and the
		/// row at 2 rises to 3, then Reverse(index, 2) swaps their list slots to match.
		/// </summary>
		public void SwapDefinition(int index) {
			Definition definition = (Definition)definitions[index + 1];
			definition.DecreaseID();
			definition = (Definition)definitions[index];
			definition.IncreaseID();
			definitions.Reverse(index , 2);
			RedrawTable();
		}

		public void ContentChanged(int index) {
			// The event is null while nobody has subscribed.
			if(ContentChangedEvent != null) {
				ContentChangedEvent(index);
			}
		}

		/// <summary>
		/// Returns the position of the first row whose name matches exactly and case-sensitively,
		/// or -1 when none does; a later row with the same name is never returned.
		/// </summary>
		public int GetIndex(string searchString) {
			int result = -1;
			for (int i = 0; i < definitions.Count; i++)
			{
                Definition definition = (Definition)definitions[i];
                if (definition.NameField == searchString)
				{
					result = i;
					break;
				}
			}
			return result;
		}

		private void TableDoubleClick(object sender , EventArgs e) {
			AddDefinition();
		}

		/// <summary>
		/// Controls.Clear detaches rows without disposing them, so the same objects are re-added in
		/// list order, each 20 pixels below the last (the third row at y = 40), with x fixed at -1.
		/// </summary>
		private void RedrawTable() {
			int left = -1;
			int top = 0;
			panelBody.Controls.Clear();
			for(int i = 0;i < definitions.Count;i++) {
				Definition definition = (Definition)definitions[i];
				panelBody.Controls.Add(definition);
				definition.Location = new Point(left , top);
				top += Definition.DefinitionHeight;
			}
		}
	}
}
