/*
 * Checks that the selectors of each transition row follow the state and event tables. Adding a
 * state or an event adds just that name, and an inserted row offers every state and event.
 */
using System.Windows.Forms;
using Xunit;

namespace StateTransitionTestCreator.Tests {
	public class TableTransitionTests {
		private DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;

		[Fact]
		public void AddingAStateAddsJustThatStateToTheTransitions() {
			// A go B is the only row. The new state's name must reach both state selectors, while
			// the event selector keeps only go.
			User.Define("A B" , "go" , 0 , 0 , 1);
			stateMachine.tableStates.AddDefinition();
			((Definition)stateMachine.tableStates.definitions[2]).NameField = "C";
			Assert.Equal(new object[] {"A" , "B" , "C"} , Items(0 , 1));
			Assert.Equal(new object[] {"go"} , Items(0 , 2));
			Assert.Equal(new object[] {"A" , "B" , "C"} , Items(0 , 3));

			User.Menu("New");
			// With no states yet, a transition added first and a state added afterwards must show
			// just that state.
			stateMachine.tableTransitions.AddTransition();
			stateMachine.tableStates.AddDefinition();
			Assert.Single(Items(0 , 1));
		}

		[Fact]
		public void AddingAnEventAddsJustThatEventToTheTransitions() {
			User.Define("A B" , "go" , 0 , 0 , 1);
			stateMachine.tableEvents.AddDefinition();
			((Definition)stateMachine.tableEvents.definitions[1]).NameField = "back";
			Assert.Equal(new object[] {"A" , "B"} , Items(0 , 1));
			Assert.Equal(new object[] {"go" , "back"} , Items(0 , 2));
			Assert.Equal(new object[] {"A" , "B"} , Items(0 , 3));
		}

		[Fact]
		public void AnInsertedTransitionOffersEveryStateAndEvent() {
			User.Define("A B" , "go" , 0 , 0 , 1 , 1 , 0 , 0);
			// The row inserted at 1 starts at the first state and event, A go A, and the former
			// row 1, which starts at B, moves to 2.
			stateMachine.tableTransitions.InsertTransition(1);
			Assert.Equal(new object[] {"A" , "B"} , Items(1 , 1));
			Assert.Equal(new object[] {"go"} , Items(1 , 2));
			Assert.Equal(new object[] {"A" , "B"} , Items(1 , 3));
			Transition inserted = (Transition)stateMachine.tableTransitions.transitions[1];
			Assert.Equal("A go A" , inserted.startStateField + " " + inserted.eventTransitionField + " " + inserted.EndState);
			Assert.Equal("B" , ((Transition)stateMachine.tableTransitions.transitions[2]).startStateField);
		}

		// The items of a transition's start state (1), event (2) or end state (3) selector
		private object[] Items(int transition , int selector) {
			// Control 1 is the start state, 2 the event and 3 the end state, each a DomainUpDown.
			Control control = ((Transition)stateMachine.tableTransitions.transitions[transition]).Controls[selector];
			DomainUpDown.DomainUpDownItemCollection items = ((DomainUpDown)control).Items;
			object[] result = new object[items.Count];
			items.CopyTo(result , 0);
			return result;
		}
	}
}
