/*
 * A TextBox sized to frame one step of a test case, starting from an entry state. It lists the
 * events of the transitions leaving that state in a read-only DomainUpDown and shows in a Label
 * the state the chosen event leads to. The constructor creates both controls and hands them to the
 * parent TableTestCases via AddControlBody. Transitions, states and events are read from the
 * DefinitionStateMachine singleton on every call. Choosing another event runs firstEventClick,
 * which recomputes the end state and makes the parent call UpdateTable.
 */
namespace StateTransitionTestCreator
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for TestCaseTransition.
	/// </summary>
	internal class TestCaseTransition : System.Windows.Forms.TextBox, ITestCaseTransition
	{
		private const int TestCaseWidth = 60;
		private TableTestCases tableParent;
		/// <summary>
		/// Index into tableStates of the state this step starts from. It must be stored before
		/// UpdateFirstEvent runs, because SuggestEvent and firstEventClick read this field rather
		/// than a parameter.
		/// </summary>
		private int entryStateIndex;

		private bool coveredFlag;
		public bool covered
		{
			get
			{
				return coveredFlag;
			}
			set
			{
				coveredFlag = value;
			}
		}
		
		private int testCaseTransitionIndexValue;
		public int testCaseTransitionIndex
		{
			get
			{
				return testCaseTransitionIndexValue;
			}
			set
			{
				testCaseTransitionIndexValue = value;
			}
		}
		
		private int testCaseIndexValue;
		public int testCaseIndex
		{
			get
			{
				return testCaseIndexValue;
			}
			set
			{
				testCaseIndexValue = value;
			}
		}
		
		public System.Windows.Forms.DomainUpDown firstEvent = new System.Windows.Forms.DomainUpDown();
		public System.Windows.Forms.Label endState = new System.Windows.Forms.Label();
		public int endStateID;
		/// <summary>
		/// Parallel to firstEvent.Items: entry k is the event index of the transition listed as
		/// item k, so a selected position maps to an event index without a name lookup.
		/// </summary>
		public ArrayList firstEventID = new System.Collections.ArrayList();

		public TestCaseTransition(TableTestCases table, int transitionIndex, int stateIndex)
		{
			this.tableParent = table;
			// The parent's test-case count at construction time becomes this step's test-case
			// index.
			this.testCaseIndex = this.tableParent.TestCaseCount();
			this.testCaseTransitionIndex = transitionIndex;
			this.entryStateIndex = stateIndex;
			
			// event
			this.firstEvent.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.firstEvent.Location = new System.Drawing.Point(30, 19);
			this.firstEvent.ReadOnly = true;
			this.firstEvent.Size = new System.Drawing.Size(Setting.ElementWidth, Setting.ElementHeight);
			this.firstEvent.Wrap = true;
			
			UpdateFirstEvent(stateIndex);
			this.firstEvent.Enter += new EventHandler(this.FirstEventEnter);
			this.firstEvent.Leave += new EventHandler(this.FirstEventLeave);
			
			// state
			this.endState.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.endState.Location = new System.Drawing.Point(30, 38);
			this.endState.Size = new System.Drawing.Size(Setting.ElementWidth, Setting.ElementHeight);
			this.endState.BackColor = System.Drawing.SystemColors.Control;

			// Matches by names, using the text UpdateFirstEvent just chose. When the state has no
			// outgoing transitions that text is empty, so the end state stays blank with
			// endStateID -1.
			UpdateEndState(stateIndex, firstEvent.Text);
			
			this.Size = new System.Drawing.Size(Setting.ElementWidth, 57);
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			
			this.MouseEnter += new EventHandler(this.MouseEnterEvent);

			this.tableParent.AddControlBody(firstEvent);
			this.tableParent.AddControlBody(endState);
		}

		public string GetTextFirstEvent()
		{
			return firstEvent.Text;
		}
		public int GetIndexFirstEvent()
		{
			DefinitionStateMachine ds = DefinitionStateMachine.Instance;
			return ds.tableEvents.GetIndex(firstEvent.Text);
		}
		public int GetIndexEndState()
		{
			DefinitionStateMachine ds = DefinitionStateMachine.Instance;
			return ds.tableStates.GetIndex(endState.Text);
		}
		public void SetTextEndState(string text)
		{
			endState.Text = text;
		}
		public void SetTextFirstEvent(string text)
		{
			firstEvent.Text = text;
		}

		/// <summary>
		/// UpdateFirstEvent blanks the end state first. The int overload then fills it in only when
		/// a transition matches both indices.
		/// </summary>
		public void UpdateTransition(int stateIndex)
		{
			entryStateIndex = stateIndex;
			int eventIndex = UpdateFirstEvent(stateIndex);
			UpdateEndState(stateIndex, eventIndex);
		}

		private void FirstEventEnter(object sender, System.EventArgs e)
		{
			Setting se = Setting.Instance;
			firstEvent.BackColor = se.ColorIndicationBackground;
		}

		private void FirstEventLeave(object sender, System.EventArgs e)
		{
			Setting se = Setting.Instance;
			firstEvent.BackColor = se.ColorIdleBackground;
		}

		/// <summary>
		/// Maps the newly selected text back to an event index and recomputes the end state from
		/// entryStateIndex before the parent table refreshes.
		/// </summary>
		private void firstEventClick(object sender, System.EventArgs e)
		{
			DomainUpDown domain = (DomainUpDown) sender;
			DefinitionStateMachine ds = DefinitionStateMachine.Instance;
			int eventIndex = 0;
			eventIndex = ds.tableEvents.GetIndex(domain.SelectedItem.ToString());

			UpdateEndState(entryStateIndex, eventIndex);
			tableParent.UpdateTable();
		}

		public int UpdateFirstEvent(int stateIndex)
		{
			DefinitionStateMachine ds = DefinitionStateMachine.Instance;
			Transition tr;
			Definition def;
			int eventIndex = -1;
			
			def = (Definition) ds.tableStates.definitions[stateIndex];
			// The handler is detached while the list is rebuilt and reattached at the end.
			// Otherwise resetting SelectedIndex to -1, clearing Items and applying the suggestion
			// would fire firstEventClick with no SelectedItem and call UpdateTable mid-update.
			firstEvent.SelectedItemChanged -= new EventHandler(firstEventClick);
			firstEvent.SelectedIndex = -1;
			firstEvent.Items.Clear();
			firstEventID.Clear();
			
			for(int i = 0; i < ds.tableTransitions.transitions.Count; i++)
			{
				tr = (Transition) ds.tableTransitions.transitions[i];
				
				if(tr.startStateField == def.NameField)
				{
					firstEvent.Items.Add(tr.eventTransitionField);
					eventIndex = tr.GetEventIndex();
					firstEventID.Add(eventIndex);
				}
			}
			// a state without outgoing transitions offers no event and leads to no state
			firstEvent.Text = "";
			endState.Text = "";
			endStateID = -1;
			if(firstEvent.Items.Count > 0)
			{
				// Example: with transitions A-e1->B and A-e2->C, Items is [e1, e2] and
				// firstEventID holds their event indices. SuggestEvent returns 0, so e1 is shown.
				// Its index replaces the one the loop left behind, so the result belongs to the
				// selected item.
				firstEvent.Text = firstEvent.Items[SuggestEvent(firstEvent)].ToString();
				firstEvent.SelectedIndex = SuggestEvent(firstEvent);
				eventIndex = (int) firstEventID[firstEvent.SelectedIndex];
			}
			firstEvent.SelectedItemChanged += new EventHandler(firstEventClick);
			
			return eventIndex;
		}
	
		public void UpdateSelectionEvents(DomainUpDown domain, int stateIndex, int eventIndex)
		{
			DefinitionStateMachine ds = DefinitionStateMachine.Instance;
			Transition tr;
			Definition def = (Definition) ds.tableStates.definitions[stateIndex];
			domain.Items.Clear();
			
			for(int i = 0; i < ds.tableTransitions.transitions.Count; i++)
			{
				tr = (Transition) ds.tableTransitions.transitions[i];
				
				if(tr.startStateField == def.NameField)
				{
					domain.Items.Add(tr.eventTransitionField);
					eventIndex = i;
				}
			}
			if(domain.Items.Count > 0)
			{
				domain.SelectedIndex = 0;
				domain.Text = domain.Items[0].ToString();
			}
		}

		public void UpdateEndState(int stateIndex, string eventText)
		{
			DefinitionStateMachine ds = DefinitionStateMachine.Instance;
			Transition tr;
			Definition def = (Definition) ds.tableStates.definitions[stateIndex];

			for(int i = 0; i < ds.tableTransitions.transitions.Count; i++)
			{
				tr = (Transition) ds.tableTransitions.transitions[i];
				
				if(tr.startStateField == def.NameField && (tr.eventTransitionField == eventText))
				{
					endState.Text = tr.EndState;
					endStateID = tr.GetEndStateIndex();
					// Setting i to Count stops at the first transition matching both start state
					// and event text; with no match the label keeps its earlier text.
					i = ds.tableTransitions.transitions.Count;
				}
			}
		}

		public void UpdateEndState(int stateIndex, int eventIndex)
		{
			DefinitionStateMachine ds = DefinitionStateMachine.Instance;
			Transition tr;
			
			for(int i = 0; i < ds.tableTransitions.transitions.Count; i++)
			{
				tr = (Transition) ds.tableTransitions.transitions[i];
				
				if(tr.GetStartStateIndex() == stateIndex && (tr.GetEventIndex() == eventIndex))
				{
					endState.Text = tr.EndState;
					endStateID = tr.GetEndStateIndex();
					i = ds.tableTransitions.transitions.Count;
				}
			}
		}

		public void SetPosition(int x, int y)
		{
			firstEvent.Location = new System.Drawing.Point(x, y);
			// The 19-pixel gap repeats the constructor's layout, event at y 19 and end state at y
			// 38.
			endState.Location = new System.Drawing.Point(x, y + 19);
		}

		private void MouseEnterEvent(object sender, System.EventArgs e)
		{
			this.BackColor = Color.Yellow;
		}

		/// <summary>
		/// Takes the first transition whose start state index equals entryStateIndex and returns
		/// the position of its event text among the items. A text listed twice yields the later
		/// position. With no such transition or no text match it returns 0, which callers use only
		/// when the list is non-empty.
		/// </summary>
		private int SuggestEvent(DomainUpDown domain)
		{
			DefinitionStateMachine ds = DefinitionStateMachine.Instance;
			Transition tr;
			int suggestedIndex = 0;
			string domainText;

			for(int i = 0; i < ds.tableTransitions.transitions.Count; i++)
			{
				tr = (Transition) ds.tableTransitions.transitions[i];
				if(tr.GetStartStateIndex() == entryStateIndex)
				{
					for(int j = 0; j < domain.Items.Count; j++)
					{
						domainText = domain.Items[j].ToString();
						if(tr.GetEventText() == domainText)
						{
							suggestedIndex = j;
						}
					}
					i = ds.tableTransitions.transitions.Count;
				}
			}
			return suggestedIndex;
		}
	}
}
