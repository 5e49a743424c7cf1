using System;
using System.IO;
using System.Net;
using System.Drawing.Imaging;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace StateTransitionTestCreator
{
	/// <summary>
	///   Class designed to export imformation to HTML format.
	/// </summary>
	public sealed class Export : IExport
	{
		private static Export instance = new Export();
		
		/// <summary>
		/// Returns unique instance of Export class
		/// </summary>
		public static Export Instance 
		{
			get 
			{
				return instance;
			}
		}

		private Export()
		{
		}

		/// <summary>
		/// Save information to File
		/// </summary>
		/// <returns>true: if the file was written, false: otherwise</returns>
		private static bool SaveAsFile()
		{
			bool exported = false;
			// create a save file dialog window
			SaveFileDialog saveFile = new SaveFileDialog();
			// set the title
			saveFile.Title = "Save information as HTML file";
			// set the filter
			saveFile.Filter = "HTM(L) file (*.html)|*.html";
			// restore directory
			saveFile.RestoreDirectory = true;

			// show save file window to user
			if (saveFile.ShowDialog() == DialogResult.OK)
			{
				// verify is file name is not empty string
				if (!String.IsNullOrEmpty(saveFile.FileName))
				{
					MainForm mainForm = MainForm.Instance;
					// save graphic
					mainForm.SaveGraphic();
					// export to file
					exported = WriteToFile(saveFile.FileName);
				}
			}
			return exported;
		}

		/// <summary>
		/// Write a cell to the HTML file
		/// </summary>
		/// <param name="html"></param>
		/// <param name="text"></param>
		private static void WriteCellAccentuated(StringBuilder html, String text)
		{
            html.Append("<TD><strong><i>");
			html.Append(text);
            html.Append("</i></strong></TD>");
		}

		/// <summary>
		/// Table of States
		/// </summary>
		/// <param name="html">HTML</param>
		/// <returns></returns>
		private static void TableStates(StringBuilder html)
		{
			// settings
			Setting setting = Setting.Instance;
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;

			html.Append("<Strong>States:</Strong>");
            html.Append("<TABLE border=\"1\" cellpadding=\"2\" cellspacing=\"0\">");
            html.Append("<TR bgcolor=\"" + setting.HtmlTableFirstRowColor + "\">");
			WriteCellAccentuated(html, "State name");
			WriteCellAccentuated(html, "Description");
			html.Append("</TR>");
			for (int count = 0; count < stateMachine.tableStates.definitions.Count; count++)
			{
				Definition definition = (Definition) stateMachine.tableStates.definitions[count];

                html.Append("<TR>");
                // Names and descriptions are user text and are HTML-encoded before they go into
                // the cells.
                html.Append("<TD valign=top>" + WebUtility.HtmlEncode(definition.NameField) + "</TD>");
                html.Append("<TD valign=top>" + WebUtility.HtmlEncode(definition.DescriptionField) + "</TD>");
                html.Append("</TR>");
			}
            html.Append("</TABLE>");
		} // fin TableStates

		/// <summary>
		/// Table of Events
		/// </summary>
		/// <param name="html">HTML</param>
		private static void TableEvents(StringBuilder html)
		{
			// settings
			Setting setting = Setting.Instance;
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;

			html.Append("<Strong>Events:</Strong>");
            html.Append("<TABLE border=\"1\" cellpadding=\"2\" cellspacing=\"0\">");
            html.Append("<TR bgcolor=\"" + setting.HtmlTableFirstRowColor + "\">");
			WriteCellAccentuated(html, "Event name");
			WriteCellAccentuated(html, "Description");
			html.Append("</TR>");
			for (int count = 0; count < stateMachine.tableEvents.definitions.Count; count++)
			{
				Definition definition = (Definition) stateMachine.tableEvents.definitions[count];

                html.Append("<TR>");
                html.Append("<TD valign=top>" + WebUtility.HtmlEncode(definition.NameField) + "</TD>");
                html.Append("<TD valign=top>" + WebUtility.HtmlEncode(definition.DescriptionField) + "</TD>");
                html.Append("</TR>");
			}
            html.Append("</TABLE>");
		} // fin TableEvents

		/// <summary>
		/// Table of Definition-State Machine
		/// </summary>
		/// <param name="html">HTML</param>
		private static void TableTransitions(StringBuilder html)
		{
			// settings
			Setting setting = Setting.Instance;
			DefinitionStateMachine stateMachine = DefinitionStateMachine.Instance;

			html.Append("<Strong>Transitions:</Strong>");
            html.Append("<TABLE border=\"1\" cellpadding=\"2\" cellspacing=\"0\">");
            html.Append("<TR bgcolor=\"" + setting.HtmlTableFirstRowColor + "\">");
			WriteCellAccentuated(html, "Origin state");
			WriteCellAccentuated(html, "Event");
			WriteCellAccentuated(html, "Next state");
            html.Append("</TR>");
			for (int count = 0; count < stateMachine.tableTransitions.transitions.Count; count++)
			{
                html.Append("<TR>");

                Transition transitionRow = (Transition) stateMachine.tableTransitions.transitions[count];
                // A transition stores indices into the states and events tables. Each index must
                // be valid for the current tables before it is used to look up a name.
                Definition definition = (Definition) stateMachine.tableStates.definitions[transitionRow.GetSelectedStartState()];
                html.Append("<TD valign=top>" + WebUtility.HtmlEncode(definition.NameField) + "</TD>");

                definition = (Definition) stateMachine.tableEvents.definitions[transitionRow.GetSelectedEvent()];
                html.Append("<TD valign=top>" + WebUtility.HtmlEncode(definition.NameField) + "</TD>");

                definition = (Definition) stateMachine.tableStates.definitions[transitionRow.GetSelectedEndState()];
                html.Append("<TD valign=top>" + WebUtility.HtmlEncode(definition.NameField) + "</TD>");

                html.Append("</TR>");
			}
            html.Append("</TABLE>");
		} // fin TableTransitions

		/// <summary>
		/// Table of Test-Cases
		/// </summary>
		/// <param name="html"></param>
		private static void TableTestCases(StringBuilder html)
		{
			// settings
			Setting setting = Setting.Instance;
			PanelTestCases panel = PanelTestCases.Instance;
			html.Append("<TABLE border=\"1\" cellpadding=\"2\" cellspacing=\"0\">");
			///// First Row ////

			// create first empty cell
			html.Append("<TR bgcolor=\"" + setting.HtmlTableFirstRowColor + "\">");
			// write empty cell
			html.Append("<TD></TD>");
			// write x axis
			for (int count = 0; count < panel.tableTestCases.TestCaseCount(); count++)
			{
				// Column headers count from zero (TC0, TC1, ...). Invariant culture keeps the
				// digits independent of locale.
				WriteCellAccentuated(html, "TC" + count.ToString(CultureInfo.InvariantCulture));
			}
			html.Append("</TR>");

			///// Second Row /////

			html.Append("<TR>");
			// write state label cell
			html.Append("<TD>S</TD>");
			// write start state
			for (int count = 0; count < panel.tableTestCases.TestCaseCount(); count++)
			{
				TestCase testCase = panel.tableTestCases.GetTestCase(count);
            	html.Append("<TD valign=top>" + WebUtility.HtmlEncode(testCase.GetTextFirstState()) + "</TD>");
			}
			html.Append("</TR>");

			///// Third + rows /////
			bool moreTransitions;
			int transitionCount = 0;
			// A do-while always writes at least one event row, even with no test cases or no
			// transitions. With test cases of 2 and 4 transitions, rows E1 to E4 are written, and
			// the first case has empty cells in E3 and E4.
			do
			{
				html.Append("<TR>");
                // Event rows count from one, so transition index 0 is labelled E1.
                html.Append("<TD> E" + (1 + transitionCount).ToString(CultureInfo.InvariantCulture) + "</TD>");
				for (int count2 = 0; count2 < panel.tableTestCases.TestCaseCount(); count2++)
				{
					TestCase testCase = panel.tableTestCases.GetTestCase(count2);
					if (testCase.TransitionCount() > transitionCount)
					{
						TestCaseTransition transition = testCase.GetTransition(transitionCount);
                        html.Append("<TD valign=top>" + WebUtility.HtmlEncode(transition.GetTextFirstEvent()) + "</TD>");
					}
					else
					{
						html.Append("<TD></TD>");
					}// fin else
				}// fin for
				html.Append("</TR>");
				transitionCount++;
				// look if there are more transitions
				moreTransitions = false;
				// This compares against the already incremented count, so the loop stops after the
				// row for the longest test case.
				for (int count2 = 0; count2 < panel.tableTestCases.TestCaseCount(); count2++)
				{
					TestCase testCase = panel.tableTestCases.GetTestCase(count2);
					if (testCase.TransitionCount() > transitionCount)
					{
						moreTransitions = true;
					}
				}// fin for
			}
			while (moreTransitions);
			html.Append("</TABLE>");
		} // fin TableTestCases

		/// <summary>
		/// Create the body of the HTML file
		/// </summary>
		/// <param name="html"></param>
		private static void CreateBody(StringBuilder html)
		{
			// file path
			string pathImage = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "tmp.jpg");

			html.Append("<BODY>");

			// title
			html.Append("<H1>State Transition Tests</H1>");

			// Definition-State Machine section
			html.Append("<H2>Statemachine definition</H2>");

			// states table
			TableStates(html);
            // events table
            TableEvents(html);

			// Definition-State Machine table
			TableTransitions(html);

			// test cases section
			html.Append("<H2>Test Cases</H2>");

			// test cases
			TableTestCases(html);

			// image section
			html.Append("<H2>Diagram</H2>");

			// insert picture
			html.Append("<IMG SRC=\"" + pathImage + "\" ALT=\"Statechart\">");
			html.Append("</BODY>");
		} // fin CreateBody

		/// <summary>
		/// Write to HTML file
		/// </summary>
		/// <param name="fileName">HTML file</param>
		/// <returns>true: if operation succesfull, false: otherwrise</returns>
		private static bool WriteToFile(string fileName)
		{
			bool exported = false;
			StreamWriter sw;
			StringBuilder html =  new StringBuilder();
			// The file is created before the try, so an error opening it propagates without the
			// message box.
			sw = File.CreateText(fileName);
			try
			{
				// The file version includes a HEAD with a title; the clipboard version does not.
				html.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\" \"http://www.w3.org/TR/html4/loose.dtd\">");
				html.Append("<HTML>");
				html.Append("<HEAD>");
				html.Append("<TITLE>State Transition Test</TITLE>");
				html.Append("</HEAD>");

				// create the HTML body
				CreateBody(html);

				html.Append("</HTML>");
				
				// write to file
				sw.Write(html.ToString());
				// close the file
				sw.Close();
				exported = true;
			}
			catch (Exception exception) 
			{
				// On failure the partly built HTML is still written and the file closed, then the
				// exception is rethrown. Callers see either true or the exception.
				MessageBox MBox = new MessageBox("Error occurred while saving file:\n" + exception);
				MBox.ShowDialog();
				exported = false;
				// write to file
				sw.Write(html.ToString());
				// close the file
				sw.Close();
				throw;
			}
			return exported;
		}

		/// <summary>
		/// Exports information to a HTML file
		/// </summary>
		/// <returns></returns>
		public bool ExportToHTML()
		{
			return SaveAsFile();
		} // fin del método ExportToHTML()

		/// <summary>
		/// Copy html to the clip board
		/// </summary>
		/// <param name="html">string that contaln the HTML code</param>
		private static void CopyHtmlToClipBoard(string html)
		{
			// CF_HTML offsets count bytes of the encoded text, so every length below is measured
			// in UTF-8 bytes, not characters.
			Encoding encoding = Encoding.UTF8;

			// define the clipboard
			String clipBoardFormat =
				"Version:0.9\r\n" +	// version of the clipboard
				"StartHTML:{0:000000}\r\n" + // beginning of html
				"EndHTML:{1:000000}\r\n" + // end of html
				"StartFragment:{2:000000}\r\n" + // beginning of fragment
				"EndFragment:{3:000000}\r\n"; // end of fragment

			// define the header
			String headerPart =
				"<html>\r\n" +
				"<head>\r\n" +
				"<meta http-equiv=\"Content-Type\" content=\"text/html; charset=" + encoding.WebName + "\">\r\n" +
				"<title>HTML clipboard</title>\r\n" +
				"</head>\r\n" +
				"<body>\r\n" +
				"<!--StartFragment-->";

			// define tail
			String tailPart =
				"<!--EndFragment-->\r\n" +
				"</body>\r\n" +
				"</html>\r\n";

			// calculate clipboard offsets
			string dummyHeader = String.Format(CultureInfo.InvariantCulture, clipBoardFormat, 0, 0, 0, 0);
			// The header is measured with zero values. Six-digit padding keeps its length the same
			// once real offsets are filled in, provided each offset stays below 1,000,000. With
			// this format the header is 89 bytes.
			int dummyHeaderLength = encoding.GetByteCount(dummyHeader);
			int headerLength = encoding.GetByteCount(headerPart);
			int htmlLength = encoding.GetByteCount(html);
			int tailLength = encoding.GetByteCount(tailPart);
			// With an 89-byte header, a 300-byte headerPart and 1000 bytes of html: StartHTML=89,
			// StartFragment=389, EndFragment=1389, and EndHTML=1389 plus the tail length.
			string result = String.Format(CultureInfo.InvariantCulture, clipBoardFormat, dummyHeaderLength, dummyHeaderLength + headerLength + htmlLength + tailLength, dummyHeaderLength + headerLength, dummyHeaderLength + headerLength + htmlLength);
			// complete clipboard
			result = result + headerPart + html + tailPart;
			DataObject data = new DataObject();

			// specify HTML encoding
			data.SetData(DataFormats.Html, new MemoryStream(encoding.GetBytes(result)));
			// set clipboard
			Clipboard.SetDataObject(data, true);
		} // fin CopyHtmlToClipBoard

		/// <summary>
		/// Write to clipboard
		/// </summary>
		/// <returns></returns>
		private static bool WriteToClipboard()
		{
			bool exported = false;
			StringBuilder html =  new StringBuilder();

			try
			{
				html.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\" \"http://www.w3.org/TR/html4/loose.dtd\">");
				html.Append("<HTML>");
				// create the HTML body
				CreateBody(html);
				html.Append("</HTML>");
				CopyHtmlToClipBoard(html.ToString());
				exported = true;
			}
			catch  
			{
				// The bare catch rethrows after the message, so this method returns true or
				// throws.
				MessageBox MBox = new MessageBox("Error occurred while copying to Clipboard");
				MBox.ShowDialog();
				exported = false;
				throw;
			}
			return exported;
		}

		/// <summary>
		/// Export to clipboard
		/// </summary>
		/// <returns></returns>
		public bool ExportToClipboard()
		{
			// The graphic is saved first because the body links the diagram image by path.
			MainForm mainForm = MainForm.Instance;
			// save graphic
			mainForm.SaveGraphic();
			return WriteToClipboard();
		} // fin del método ExportToClipboard()
	} // fin de la clase Export
} // fin namespace StateTransitionTestCreator
