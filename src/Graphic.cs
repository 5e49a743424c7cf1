/*
 * Renders the state machine held by the DefinitionStateMachine singleton into an off-screen bitmap
 * sized to a form, then copies the image to the clipboard. UpdateGraphic clears the bitmap and
 * calls DrawState for each state definition, then DrawTransition for each transition, both by
 * index. Each state is placed in a fixed layout slot from a precomputed list, so state index i
 * always maps to the i-th slot. SaveBitmap writes the current bitmap as a JPEG.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms;
using System.IO;

namespace StateTransitionTestCreator
{
	internal class Graphic:Panel
	{
		/// <summary>
		/// Bitmap of the current state and transition diagram
		/// </summary>
		public Bitmap myBitmap;
        /// <summary>
        /// Layout slots whose index matches the state definition index, so DrawState and
        /// DrawTransition can look them up directly.
        /// </summary>
        private ArrayList states = new ArrayList();

		
		public Graphic(Form form)
		{
			myBitmap = new Bitmap(form.Width,form.Height, PixelFormat.Format24bppRgb);
			Graphics g = Graphics.FromImage(myBitmap);
			g.Clear(Color.White);
			g.Dispose();
			
			State state;
			
			// Builds 100 slots stacked 80 pixels apart from y=100, so slot 2 sits at (50, 260); a
			// state index of 100 or more has no slot.
			for (int i = 0; i < 100; i++)
			{
				state = new State();
				state.location = new Point(50,100 + 80 * i);
		
				states.Add(state);
			}
		}
		
		/// <summary>
		/// Redraws all states and transitions and copies the bitmap to the clipboard
		/// </summary>
        public void UpdateGraphic()
		{
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;
			
			// This Graphics only clears the bitmap, because the helpers open their own. States are
			// drawn before transitions so the lines lie on top of the boxes.
			Graphics g = Graphics.FromImage(myBitmap);
			g.Clear(Color.White);
			
			
			for (int i = 0; i < stateMachine.tableStates.definitions.Count; i++) {
				DrawState(i);
			}
			
			for (int i = 0; i < stateMachine.tableTransitions.transitions.Count; i++) {
				DrawTransition(i);
			}
						
			// Copies the image only after every state and transition has been drawn.
			Copy2Clipboard();
			g.Dispose();	

		}
		
		
		public void DrawState(int index)
		{
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;
			Definition element = (Definition)stateMachine.tableStates.definitions[index];
						
			Font font= new Font("Microsoft Sans Serif", 15, FontStyle.Bold);
			Setting setting = Setting.Instance;
			
			// The slot is read with the same index as the definition, keeping box position and
			// name in step.
			State state = (State)states[index];
			
			Graphics g = Graphics.FromImage(myBitmap);
			Pen pen = new Pen(setting.ColorState, 1);
			SolidBrush background = new SolidBrush(setting.StateBackground);
			SolidBrush text = new SolidBrush(setting.ColorStateText);
	
			// Fill first, so that the outline stays on all four sides
			g.FillRectangle( background, 
			                state.location.X, state.location.Y,
			                Setting.StateWidth, Setting.StateHeight);
			
			// DRAW RECTANGE  
			g.DrawRectangle(	pen, 
			                	state.location.X, state.location.Y, 
			                	Setting.StateWidth, Setting.StateHeight);
			                
			//Draw Text
			g.DrawString(	element.NameField,
			             	font, 
			             	text,
			             	state.location.X + 20, state.location.Y + 10);
		                         
			text.Dispose();
			background.Dispose();
			pen.Dispose();
			font.Dispose();
			g.Dispose();
		}	
		
		public void DrawTransition(int index)
		{
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;
			Setting setting = Setting.Instance;
			Graphics g = Graphics.FromImage(myBitmap);
			Pen pen = new Pen(setting.ColorTransition, setting.WidthTransition);
			
			Point start= new Point();
			Point end = new Point();
			
			Transition transition = (Transition)stateMachine.tableTransitions.transitions[index];
			
			State state;
			state = (State)states[transition.GetStartStateIndex()];
			
			// Each transition gets its own horizontal offset of 20*index+20 from the box's left
			// edge, so transition 0 sits at x+20 and transition 2 at x+60, keeping parallel lines
			// apart. Both ends use the same offset, so the line is vertical.
			start.X = state.location.X + 20*index + 20;
			start.Y = state.location.Y; 
			
			State stateEnd = (State)states[transition.GetEndStateIndex()];
			
			end.X = stateEnd.location.X + 20*index + 20;
			end.Y = stateEnd.location.Y; 
			
			// Slots have distinct Y values, so an equal Y means a transition into the same state.
			// It is drawn as a loop below the box: 20 down, 20 right, 20 up, with an upward
			// arrowhead at the box's bottom edge.
			if(end.Y == start.Y) { 
				// From to equal
				start.Y = state.location.Y + Setting.StateHeight;
				end.Y =  state.location.Y + Setting.StateHeight + 20;
				g.DrawLine(pen, 
				           start, end); 
				        
				start = end;
				end.X += 20;
				g.DrawLine(pen, 
				           start, end); 
				
				start = end;
				end.Y -= 20;
				g.DrawLine(pen, 
				           start, end); 
				g.DrawLine(pen, 
				           end, new Point(end.X - 10, end.Y + 10)); 
				g.DrawLine(pen, 
				           end, new Point(end.X + 10, end.Y + 10)); 
			}else if(end.Y > start.Y) { 
				// To down
				start.Y = state.location.Y + Setting.StateHeight;
				
				// Downward transition: the line runs from the bottom edge of the start box to the
				// top edge of the end box, and the arrowhead points down.
				g.DrawLine(pen, 
				           start, end); 
				g.DrawLine(pen, 
				           end, new Point(end.X - 10, end.Y - 10)); 
				g.DrawLine(pen, 
				           end, new Point(end.X + 10, end.Y - 10)); 
			
			}else{
				// To up
				start.Y = state.location.Y;
				// Upward transition: the line runs from the top of the start box to the bottom of
				// the end box, and the arrowhead points up.
				end.Y = stateEnd.location.Y + Setting.StateHeight;
				
				g.DrawLine(pen, start, end); 
				g.DrawLine(pen, 
				           end, new Point(end.X - 10, end.Y + 10)); 
				g.DrawLine(pen, 
				           end, new Point(end.X + 10, end.Y + 10)); 
			}
			pen.Dispose();
			g.Dispose();
		}
		
        public void Copy2Clipboard()
        {
			Clipboard.SetImage(myBitmap);
        }
        
        public void SaveBitmap()
        {
        	// Always writes to tmp.jpg in the executable's directory, so each save replaces the
        	// previous file.
        	String fileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "tmp.jpg");
        	myBitmap.Save(fileName, ImageFormat.Jpeg);
        }
		

	}
}
