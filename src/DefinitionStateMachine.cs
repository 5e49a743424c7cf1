using System.Drawing;
using System.Windows.Forms;

namespace StateTransitionTestCreator
{	/// <summary>
	/// DefinitionStateMachine is a class which consists a set of events, a set of states and a
	/// set of transitions
	/// </summary>
	internal class DefinitionStateMachine:Panel, IDefinitionStateMachine
	{
		/// <summary>
		/// The table holding the definitios representing the events
		/// </summary>
		public TableDefinition tableEvents;
		/// <summary>
		/// The table holding the definitios representing the states
		/// </summary>
		public TableDefinition tableStates;
		/// <summary>
		/// The table holding the transitions
		/// </summary>
		public TableTransition tableTransitions;

		/// <summary>
		/// Here we will hold our singleton instance
		/// </summary>
		private static DefinitionStateMachine instance = new DefinitionStateMachine();
		
		public static DefinitionStateMachine Instance {
			get{
				return instance;
			}
		}

		// Konstruktor
		private DefinitionStateMachine()
		{
			// The states table sits at the top left, the events table below it at y=350, and the
			// transitions table to the right starting at x=320.
			tableEvents = new TableDefinition(new System.Drawing.Point(5, 350), 15, "Events");
			// Transitions and test cases show event names, so a change to an event definition must
			// refresh both.
			tableEvents.ContentChangedEvent += new TableDefinition.ContentChangedDelegate(UpdateEventNames);
            
			tableStates = new TableDefinition(new System.Drawing.Point(5, 10), 15, "States");
			// Transitions and test cases show state names, so a change to a state definition must
			// refresh both.
			tableStates.ContentChangedEvent += new TableDefinition.ContentChangedDelegate(UpdateStateNames);
            
			tableTransitions = new TableTransition(new System.Drawing.Point(320, 10), 32, "Transitions");
		}

        /// <summary>
        /// Only the three definition tables are cleared here; the test-case table is left as it is.
        /// </summary>
        public void ClearTable()
        {
        	tableEvents.ClearTable();
        	tableStates.ClearTable();
        	tableTransitions.ClearTable();
        }

    	public void UpdateTables() 
    	{
    		tableTransitions.UpdateTable();
    	}
    	
    	// Updates all event names based on the event definitions
    	private void UpdateEventNames(int index) {
            // Transitions are refreshed first, then the test-case table gets the same index that
            // ContentChangedEvent reported.
            tableTransitions.UpdateTransitionEvents();
            
            PanelTestCases panelTestCases = PanelTestCases.Instance;
            
            panelTestCases.tableTestCases.UpdateEventName( index );
    	}
    	
    	// Updates all state names based on the state definitions
    	private void UpdateStateNames(int index) {
            tableTransitions.UpdateTransitionStates();
            
            PanelTestCases panelTestCases = PanelTestCases.Instance;

            panelTestCases.tableTestCases.UpdateStateName( index );
    	}
	}
}
