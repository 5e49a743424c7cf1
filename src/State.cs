using System.Drawing;

namespace StateTransitionTestCreator {
	/// <summary>
	/// State is one state box of the diagram drawn by Graphic
	/// </summary>
	internal class State {
		/// <summary>
		/// Top-left corner of the box in bitmap pixels, assigned by Graphic.
		/// </summary>
		public Point location;
	}
}
