using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace StateTransitionTestCreator
{
	/// <summary>
	/// Manages the transitions table.
	/// </summary>
	internal class TableTransition : GroupBox
	{
		/// <summary>
		///   Panel itself.
		/// </summary>
		private Panel panelBody;
		/// <summary>
		/// The body starts where the header ends: header y 16 plus header height 18 gives 34.
		/// </summary>
		private Point positionBody = new Point(3, 34);

		/// <summary>
		///   Labels for the panel header.
		/// </summary>
		private Label labelEndState;
		/// <summary>
		///   Labels for the panel header.
		/// </summary>
		private Label labelEvent;
		/// <summary>
		///   Labels for the panel header.
		/// </summary>
		private Label labelHeaderId;
		/// <summary>
		///   Labels for the panel header.
		/// </summary>
		private Label labelStartState;
		/// <summary>
		///   Header panel and its position
		/// </summary>
		private Panel panelHeader;
		private Point positionHeader = new Point(3, 16);

		// objeto delegado
		public delegate void ContentChangedDelegate(int index);
		/// <summary>
		/// Backing delegate for ContentChangedEvent. It is null while nothing is subscribed.
		/// </summary>
		private ContentChangedDelegate contentChangedDelegate;

		/// <summary>
		///   Scroll bar width.
		/// </summary>
		private const int widthScrollbar = 22;

		/// <summary>
		/// Transition rows in display order. Each row's ID is kept equal to its position by the
		/// insert, delete and swap methods.
		/// </summary>
		public ArrayList transitions;

		// evento
		public event ContentChangedDelegate ContentChangedEvent
		{
			add
			{
				contentChangedDelegate += value;
			}
			remove
			{
				contentChangedDelegate -= value;
			}
		} // fin ContentChangedEvent

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.Windows.Forms.Control.set_Text(System.String)")]
		public TableTransition(Point position, int rowMaximum, string name) :
			base()
		{
			// The header columns start at -1, 23, 122 and 223 and end at 325, inside the 327-pixel
			// header. Double-clicking any header label adds a row.
			labelHeaderId = new Label();
			labelHeaderId.BackColor = System.Drawing.SystemColors.ControlText;
			labelHeaderId.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			labelHeaderId.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold,
				GraphicsUnit.Point, 0);
			labelHeaderId.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			labelHeaderId.Location = new Point(-1, -1);
			labelHeaderId.Size = new Size(27, 20);
			labelHeaderId.Text = "#";
			labelHeaderId.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			labelHeaderId.DoubleClick += new EventHandler(definitionStateMachineDoubleClick);

			labelStartState = new Label();
			labelStartState.BackColor = System.Drawing.SystemColors.ControlText;
			labelStartState.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			labelStartState.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold,
				GraphicsUnit.Point, 0);
			labelStartState.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			labelStartState.Location = new Point(23, -1);
			labelStartState.Size = new Size(102, 20);
			labelStartState.Text = "Start state";
			labelStartState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			labelStartState.DoubleClick += new EventHandler(definitionStateMachineDoubleClick);

			labelEvent = new Label();
			labelEvent.BackColor = System.Drawing.SystemColors.ControlText;
			labelEvent.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			labelEvent.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold,
				GraphicsUnit.Point, 0);
			labelEvent.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			labelEvent.Location = new Point(122, -1);
			labelEvent.Size = new Size(104, 20);
			labelEvent.Text = "Event";
			labelEvent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			labelEvent.DoubleClick += new EventHandler(definitionStateMachineDoubleClick);

			labelEndState = new Label();
			labelEndState.BackColor = System.Drawing.SystemColors.ControlText;
			labelEndState.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			labelEndState.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold,
				GraphicsUnit.Point, 0);
			labelEndState.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			labelEndState.Location = new Point(223, -1);
			labelEndState.Size = new Size(102, 20);
			labelEndState.Text = "End state";
			labelEndState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			labelEndState.DoubleClick += new EventHandler(definitionStateMachineDoubleClick);

			this.panelHeader = new Panel();
			this.panelHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelHeader.Controls.Add(this.labelHeaderId);
			this.panelHeader.Controls.Add(this.labelStartState);
			this.panelHeader.Controls.Add(this.labelEvent);
			this.panelHeader.Controls.Add(this.labelEndState);
			this.panelHeader.Location = positionHeader;
			this.panelHeader.Size = new Size(327, 18);

			this.panelBody = new Panel();
			this.panelBody.AutoScroll = true;
			this.panelBody.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelBody.Location = positionBody;
			// 20 pixels per row plus 2 for the border. For example, 10 rows give a height of 202.
			this.panelBody.Size = new Size(345, rowMaximum * 20 + 2);
			this.panelBody.DoubleClick += new EventHandler(definitionStateMachineDoubleClick);
			// Double-clicking empty group box space also appends a row.
			DoubleClick += new EventHandler(definitionStateMachineDoubleClick);

			Controls.Add(this.panelBody);
			Controls.Add(this.panelHeader);
			
			this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold,
				GraphicsUnit.Point, 0);
			// For example, rowMaximum 10 gives 34 + 200 + 5 = 239.
			Height = positionBody.Y + rowMaximum * 20 + 5;
			Location = position;
			Text = name;
			// 327 + 22 + 2 = 351 leaves room for the vertical scrollbar of the 345-wide body.
			Width = 327 + widthScrollbar + 2;
			
			transitions = new ArrayList();
		} // fin constructor de clase

		/// <summary>
		/// Add a row to Definition-State Machine table
		/// </summary>
		public void AddTransition()
		{
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;
			// The new row's ID equals the current count, matching its appended position.
			Transition transitionToAdd = new Transition(this, transitions.Count);

			transitions.Add(transitionToAdd);

			// add the new end-states
			for (int count = 0; count < stateMachine.tableStates.definitions.Count; count++)
			{
				Definition definitionState = (Definition) stateMachine.tableStates.definitions[count];
				// add the ends states
				transitionToAdd.AddEndState(definitionState.NameField);
				// default the first value
				transitionToAdd.SetSelectedEndState(0);

				// ad the new start-state
				transitionToAdd.AddStartState(definitionState.NameField);
				// Selections are reset to the first item while the lists fill. With no states or
				// events, the matching selection is never set.
				transitionToAdd.SetSelectedStartState(0);
			}
			// add the new event
			for (int count = 0; count < stateMachine.tableEvents.definitions.Count; count++)
			{
				Definition definitionEvent = (Definition) stateMachine.tableEvents.definitions[count];
				transitionToAdd.AddEvent(definitionEvent.NameField);
				transitionToAdd.SetSelectedEvent(0);
			}

			RedrawDefinitionStateMachine();
		} // fin AddTransition

		/// <summary>
		/// Add a transition with the given start state, event and end state
		/// </summary>
		/// <param name="sourceID"></param>
		/// <param name="eventID"></param>
		/// <param name="destinationID"></param>
		public void AddTransition(int sourceID, int eventID, int destinationID)
		{
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;
			Transition transitionToAdd = new Transition(this, transitions.Count);

			transitions.Add(transitionToAdd);

			// add the new end-states
			for (int count = 0; count < stateMachine.tableStates.definitions.Count; count++)
			{
				Definition definitionState = (Definition) stateMachine.tableStates.definitions[count];
				// add the ends states
				transitionToAdd.AddEndState(definitionState.NameField);

				// ad the new start-state
				transitionToAdd.AddStartState(definitionState.NameField);
			}
			// add the new event
			for (int count = 0; count < stateMachine.tableEvents.definitions.Count; count++)
			{
				Definition definitionEvent = (Definition) stateMachine.tableEvents.definitions[count];
				transitionToAdd.AddEvent(definitionEvent.NameField);
			}

			// Selections are set only after all items exist, so each ID must be below the matching
			// table's count.
			transitionToAdd.SetSelectedEndState(destinationID);
			transitionToAdd.SetSelectedEvent(eventID);
			transitionToAdd.SetSelectedStartState(sourceID);

			RedrawDefinitionStateMachine();
		} // fin AddTransition

		/// <summary>
		/// Update events
		/// </summary>
		public void UpdateTransitionEvents()
		{
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;
			// The loop counts over the singleton's transition table but reads this list, so this
			// instance must be that same table.
			for (int count = 0; count < stateMachine.tableTransitions.transitions.Count; count++)
			{
				Transition tableTransition = (Transition) transitions[count];

				for (int count2 = 0; count2 < stateMachine.tableEvents.definitions.Count; count2++)
				{
					Definition definitionEvent = (Definition) stateMachine.tableEvents.definitions[count2];
					// Renames in place by position. Each row must already hold at least as many
					// events as the event table.
					tableTransition.UpdateEvent(count2, definitionEvent.NameField);
				}
			}
		}

		/// <summary>
		/// Update states
		/// </summary>
		public void AddTransitionState(TableDefinition table)
		{
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;
			Transition tableTransition;

			for (int countTra = 0; countTra < stateMachine.tableTransitions.transitions.Count; countTra++)
			{
				tableTransition = (Transition) transitions[countTra];
				// Appends only the last definition of the given table, so call this right after
				// exactly one state or event was added.
				if (table == stateMachine.tableStates)
				{
					Definition definitionState = (Definition) stateMachine.tableStates.definitions[stateMachine.tableStates.definitions.Count - 1];
					tableTransition.AddStartState(definitionState.NameField);
					tableTransition.AddEndState(definitionState.NameField);
				}
				else
				{
					Definition definitionEvent = (Definition) stateMachine.tableEvents.definitions[stateMachine.tableEvents.definitions.Count - 1];
					tableTransition.AddEvent(definitionEvent.NameField);
				}
			}
		}

		/// <summary>
		/// Update states
		/// </summary>
		public void UpdateTransitionStates()
		{
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;
			for (int count = 0; count < stateMachine.tableTransitions.transitions.Count; count++)
			{
				Transition tableTransition = (Transition) transitions[count];

				for (int count2 = 0; count2 < stateMachine.tableStates.definitions.Count; count2++)
				{
					Definition definitionState = (Definition) stateMachine.tableStates.definitions[count2];
					tableTransition.UpdateStartState(count2, definitionState.NameField);
					tableTransition.UpdateEndState(count2, definitionState.NameField);
				}
			}
		}

		/// <summary>
		/// Update a Transition-State Machine row 
		/// </summary>
		/// <param name="index">Row's number</param>
		public void UpdateTransition(int index)
		{
			// Fills a freshly created row with all states and events and selects the first of
			// each. It is used after an insert.
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;

			// the transition in this row
			Transition transition = (Transition) transitions[index];

			for (int count = 0; count < stateMachine.tableStates.definitions.Count; count++)
			{
				// update the end-states
				Definition definitionState = (Definition) stateMachine.tableStates.definitions[count];
				transition.AddEndState(definitionState.NameField);
				transition.SetSelectedEndState(0);

				// update the start-states
				transition.AddStartState(definitionState.NameField);
				transition.SetSelectedStartState(0);
			}
			for (int count = 0; count < stateMachine.tableEvents.definitions.Count; count++)
			{
				// update the event
				Definition definitionEvent = (Definition) stateMachine.tableEvents.definitions[count];
				transition.AddEvent(definitionEvent.NameField);
				transition.SetSelectedEvent(0);
			}
		} // fin UpdateTransition

		/// <summary>
		/// Update all the panel
		/// </summary>
		public void UpdateTable()
		{
			int y = 0; // starting position ordinate
			// An x of -1 shifts rows one pixel left, like the header labels.
			int x = -1; // starting position abscissa

			// clear panel
			panelBody.Controls.Clear();

			// create complete Definition-State Machine
			for (int count = 0; count < transitions.Count; count++)
			{
				Transition transitionToAdd = (Transition) transitions[count];

				// add TransitionRow to panel
				panelBody.Controls.Add(transitionToAdd);
				transitionToAdd.Location = new Point(x, y);

				// set next ordinate
				y += Transition.TransitionHeight;
			}
		} // fin UpdateTable

		/// <summary>
		/// Insert a new transition before indexInsertion position
		/// </summary>
		/// <param name="indexInsertion">Index of transition</param>
		public void InsertTransition(int indexInsertion)
		{
			// relabel the indices of the elements in the arraylist after insertion
			for (int count = indexInsertion; count < transitions.Count; count++)
			{
				Transition transitionToInsert = (Transition) transitions[count];
				transitionToInsert.IncreaseID();
			}

			// update transitions
			Transition transition = new Transition(this, indexInsertion);
			transitions.Insert(indexInsertion, transition);
			UpdateTransition(indexInsertion);

			// draw the complete graphic
			RedrawDefinitionStateMachine();
		}

		/// <summary>
		/// Clear the complete table
		/// </summary>
		public void ClearTable()
		{
			transitions.Clear();
			RedrawDefinitionStateMachine();
		}

		/// <summary>
		/// Delete transition
		/// </summary>
		/// <param name="indexDeletion"></param>
		public void DeleteTransition(int indexDeletion)
		{
			// The row is removed before later IDs are lowered, so the loop starts at the row that
			// moved into the gap. indexDeletion must be below Count.
			transitions.RemoveAt(indexDeletion);

			// relabel the indices of the elements in the arraylist after deletion
			for (int count = indexDeletion; count < transitions.Count; count++)
			{
				Transition transitionToDelete = (Transition) transitions[count];
				transitionToDelete.DecreaseID();
			}
			// draw the complete graphic
			RedrawDefinitionStateMachine();
		}

		/// <summary>
		/// Swap transition
		/// </summary>
		/// <param name="index"></param>
		public void SwapTransition(int index)
		{
			// index must be at most Count - 2. IDs are fixed before Reverse swaps the two entries.
			// For example, with index 2, row 3 gets ID 2 and row 2 gets ID 3.
			Transition transition = (Transition) transitions[index + 1];
			transition.DecreaseID();
			transition = (Transition) transitions[index];
			transition.IncreaseID();
			transitions.Reverse(index, 2);

			RedrawDefinitionStateMachine();
		}

		/// <summary>
		/// Notify container (UserControlDSM) of row modifications
		/// </summary>
		/// <param name="index">Index of row</param>
		public void ContentChanged(int index)
		{
			// Checked because the delegate is null when nothing has subscribed.
			if (contentChangedDelegate != null)
			{
				contentChangedDelegate(index);
			}
		} // fin del método ContentChanged

		/// <summary>
		/// Double click for panel
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void definitionStateMachineDoubleClick(object sender, EventArgs e)
		{
			AddTransition();
		}

		/// <summary>
		/// Update all the panel
		/// </summary>
		private void RedrawDefinitionStateMachine()
		{
			int y = 0; // starting position ordinate
			int x = -1; // starting position abscissa

			// clear panel
			panelBody.Controls.Clear();

			// create complete Definition-State Machine
			for (int count = 0; count < transitions.Count; count++)
			{
				Transition transitionToAdd = (Transition) transitions[count];

				// add TransitionRow to panel
				panelBody.Controls.Add(transitionToAdd);
				transitionToAdd.Location = new Point(x, y);

				// set next ordinate
				y += Transition.TransitionHeight;
			}
		} // fin RedrawDefinitionStateMachine
	} // fin de la clase TableTransition
} // fin namespace StateTransitionTestCreator
