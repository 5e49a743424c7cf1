/*
 * Builds a fixed-size dialog that shows text in a label above an OK button. The button's OK result
 * and AcceptButton let either a click or Enter close the dialog with DialogResult.OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace StateTransitionTestCreator {
	/// <summary>
	/// MessageBox is a small modal window showing a text with an OK button
	/// </summary>
	internal class MessageBox : Form {
		public MessageBox(string text) {
			Label label = new Label();
			label.Location = new Point(10 , 10);
			label.Size = new Size(380 , 60);
			label.Text = text;

			Button buttonOK = new Button();
			buttonOK.DialogResult = DialogResult.OK;
			buttonOK.Location = new Point(160 , 80);
			buttonOK.Text = "OK";

			AcceptButton = buttonOK;
			ClientSize = new Size(400 , 115);
			Controls.Add(label);
			Controls.Add(buttonOK);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "State Transition Test Creator";
		}
	}
}
