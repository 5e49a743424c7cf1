/*
 * One shared panel that holds the test-case table and keeps that table's header scrolled sideways
 * in step with its body.
 */
using System.Drawing;
using System.Windows.Forms;

namespace StateTransitionTestCreator {
	internal class PanelTestCases : Panel {
		public TableTestCases tableTestCases;
		public static PanelTestCases Instance {
			get {
				return instance;
			}
		}

		public void ClearTable() {
			tableTestCases.ClearTable();
		}

		/// <summary>
		/// Created on first use of the class; the private constructor keeps this the only instance.
		/// </summary>
		private static PanelTestCases instance = new PanelTestCases();
		private Point previousPanelBodyPosition = new Point();

		private PanelTestCases() {
			tableTestCases = new TableTestCases(new Point(675 , 10) , 32);
			AutoScroll = true;
			tableTestCases.panelBody.Scroll += new ScrollEventHandler(panelBody_Scroll);
		}

		/// <summary>
		/// AutoScrollPosition reads back negative offsets but is set with positive ones, hence the
		/// minus sign; only horizontal moves are copied, so vertical scrolling leaves the header
		/// alone.
		/// </summary>
		private void panelBody_Scroll(object sender , ScrollEventArgs e) {
			if(tableTestCases.panelBody.AutoScrollPosition.X != previousPanelBodyPosition.X) {
				tableTestCases.panelHeader.AutoScrollPosition = new Point(-tableTestCases.panelBody.AutoScrollPosition.X , 0);
				previousPanelBodyPosition.X = tableTestCases.panelBody.AutoScrollPosition.X;
			}
		}
	}
}
