/*
 * Loads and saves state transition test definitions as XML .stt files through the process-wide
 * FileIO singleton. LoadFile and SaveAsFile run Windows file dialogs and keep the chosen path in
 * Setting.lastFileName, which SaveFile reuses so it can write without asking again. ReadFromFile
 * parses the document in four passes (states, events, transitions, then test cases) and adds each
 * entry to the shared DefinitionStateMachine and PanelTestCases singletons. WriteToFile builds the
 * same element layout from those singletons and saves it in one step. Errors are shown in the
 * application's MessageBox dialog, then either returned as false or rethrown.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;

namespace StateTransitionTestCreator
{
    sealed public class FileIO : IFileIO
    {
        /// <summary>
        /// Created when the class is first used; with the private constructor below, this is the
        /// only instance that can exist.
        /// </summary>
        private static FileIO instance = new FileIO();

        private FileIO() {}

        public static FileIO Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Only picks a file and reads nothing. The dialog opens on the last used file name. On OK
        /// the chosen path is stored in Setting.lastFileName and true is returned; Cancel leaves
        /// the stored name untouched and returns false.
        /// </summary>
        public bool LoadFile()
        {
            bool rtnValue = false;
            Setting setting = Setting.Instance;
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "Load a state transition test definition file";
            dialog.Filter = "State Transition Test definition file (*.stt)|*.stt";
            dialog.RestoreDirectory = true;
            dialog.FileName = setting.lastFileName;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                rtnValue = true;
                setting.lastFileName = dialog.FileName;
            }
            dialog.Dispose();

            return rtnValue;
        }

        /// <summary>
        /// When lastFileName is null or empty, this falls back to SaveAsFile and its dialog;
        /// otherwise it overwrites the remembered file without asking.
        /// </summary>
        public void SaveFile()
        {
            Setting setting = Setting.Instance;

            if (!String.IsNullOrEmpty(setting.lastFileName))
            {
                WriteToFile(setting.lastFileName);
            }
            else
            {
                SaveAsFile();
            }
        }

        /// <summary>
        /// Unlike LoadFile, the dialog starts with no preset name. The remembered path is updated
        /// only after WriteToFile returns, so if writing throws, the exception leaves this method
        /// and lastFileName keeps its previous value.
        /// </summary>
        public void SaveAsFile() 
        {
            SaveFileDialog dialog = new SaveFileDialog();
            Setting setting = Setting.Instance;
            dialog.Title = "Save a state transition test definition file";
            dialog.Filter = "State Transition Test definition file (*.stt)|*.stt";
            dialog.RestoreDirectory = true;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (!String.IsNullOrEmpty(dialog.FileName))
                {
                    WriteToFile(dialog.FileName);
                    setting.lastFileName = dialog.FileName;
                }
            }
            dialog.Dispose();
        }

        /// <summary>
        /// Adds the contents of an .stt file to the current tables; nothing here clears states,
        /// events, transitions or test cases first. Returns true on success and false for a missing
        /// file or an ArgumentOutOfRangeException. Any other exception is shown and then rethrown.
        /// </summary>
        public bool ReadFromFile(string fileName)
        {
            bool returnValue;
            DefinitionStateMachine myStateMachine = DefinitionStateMachine.Instance;
            PanelTestCases testPanel = PanelTestCases.Instance;
            TestCase testCase;
            // The n-th TestCase element is fetched as table index n. That index matches the case
            // just added only when the test case table held no entries before loading.
            int testCaseNumber = 0;
            TestCaseTransition testCaseTransition;
            // Counts the Event elements seen inside the current test case and is reset for each
            // TestCase.
            int testCaseTransitionNumber = 0;

            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched while loading.
                doc.XmlResolver = null;
                doc.Load(fileName);
                XmlElement root = doc.DocumentElement;

                // The leading // makes the search run over the whole document, so STTC elements
                // match at any depth, not only at the root.
                XmlNodeList nodes = root.SelectNodes("//STTC/States/State");
                foreach (XmlNode node in nodes)
                {
                    // Empty State elements are skipped. A State lacking a Name or Description
                    // child is still added, with "?" in that field. Other child elements are
                    // ignored.
                    if (node.HasChildNodes)
                    {
                        String description = "?";
                        String name = "?";
                        
                        foreach(XmlNode childNode in node.ChildNodes)
                        {
                            if (childNode.Name.Equals("Name"))
                            {
                                name = childNode.InnerText;
                            }
                            else if (childNode.Name.Equals("Description"))
                            {
                                description = childNode.InnerText;
                            }
                        }

                        myStateMachine.tableStates.AddDefinition(name, description);
                    }
                }

                // Events follow the same rules as states: an empty element is skipped and a
                // missing field becomes "?".
                nodes = root.SelectNodes("//STTC/Events/Event");
                foreach (XmlNode node in nodes)
                {
                    if (node.HasChildNodes)
                    {
                        String description = "?";
                        String name = "?";

                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            if (childNode.Name.Equals("Name"))
                            {
                                name = childNode.InnerText;
                            }
                            else if (childNode.Name.Equals("Description"))
                            {
                                description = childNode.InnerText;
                            }
                        }

                        myStateMachine.tableEvents.AddDefinition(name, description);
                    }
                }

                // A missing Source, Event or Destination child leaves that value at 0. Text that
                // is not an integer makes Convert.ToInt32 throw, and that exception reaches the
                // general handler below.
                nodes = root.SelectNodes("//STTC/Transitions/Transition");
                foreach (XmlNode node in nodes)
                {
                    if (node.HasChildNodes)
                    {
                        int stateSource = 0;
                        int eventNumber = 0;
                        int stateDestination = 0;

                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            if (childNode.Name.Equals("Source"))
                            {
                                stateSource = Convert.ToInt32(childNode.InnerText, CultureInfo.InvariantCulture);
                            }
                            else if (childNode.Name.Equals("Event"))
                            {
                                eventNumber = Convert.ToInt32(childNode.InnerText, CultureInfo.InvariantCulture);
                            }
                            else if (childNode.Name.Equals("Destination"))
                            {
                                stateDestination = Convert.ToInt32(childNode.InnerText, CultureInfo.InvariantCulture);
                            }
                        }

                        myStateMachine.tableTransitions.AddTransition(stateSource, eventNumber, stateDestination);
                    }
                }

                nodes = root.SelectNodes("//STTC/TestCases/TestCase");
                foreach (XmlNode node in nodes)
                {
                    if (node.HasChildNodes)
                    {
                        int sourceState = 0;
                        int eventNumber = 0;

                        // The test case is added before its children are read, so a TestCase whose
                        // children are all unknown elements still produces an entry.
                        testPanel.tableTestCases.AddTestCase();
                        testCase = testPanel.tableTestCases.GetTestCase(testCaseNumber);
                        testCaseNumber++;
                        testCaseTransitionNumber = 0;

                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            // Children are handled in document order. FirstState must come before
                            // the first Event, because that Event's transition is initialised from
                            // sourceState; WriteToFile writes them in that order. Split accepts
                            // True or False in any letter case.
                            if (childNode.Name.Equals("Split"))
                            {
                                testCase.split = Convert.ToBoolean(childNode.InnerText, CultureInfo.InvariantCulture);
                            }
                            else if (childNode.Name.Equals("FirstState"))
                            {
                                sourceState = Convert.ToInt32(childNode.InnerText, CultureInfo.InvariantCulture);
                                testCase.SetFirstState(sourceState);
                            }
                            else if (childNode.Name.Equals("Event"))
                            {
                                // The first Event reuses transition 0, which the test case is
                                // expected to hold already; each later Event adds a transition
                                // first. Example: FirstState 2 followed by Events 0 and 3 gives
                                // transition 0 started from state 2 with event 0 selected, then an
                                // added transition 1 with event 3 selected.
                                if (testCaseTransitionNumber != 0)
                                {
                                    testCase.AddTestCaseTransition();
                                }

                                eventNumber = Convert.ToInt32(childNode.InnerText, CultureInfo.InvariantCulture);
                                testCaseTransition = testCase.GetTransition(testCaseTransitionNumber);
                                if (testCaseTransitionNumber == 0)
                                {
                                    // Only the first transition is given the test case's first
                                    // state here.
                                    testCaseTransition.UpdateTransition(sourceState);
                                }
                                // The number read is looked up in firstEventID, and its position
                                // in that list becomes the selection, so the selection depends on
                                // where the number sits in the list rather than on the number
                                // itself.
                                testCaseTransition.firstEvent.SelectedIndex = testCaseTransition.firstEventID.IndexOf(eventNumber);
                                testCaseTransitionNumber++;
                            }
                        }
                    }
                }
                returnValue = true;
            }
            catch (FileNotFoundException)
            {
                // doc.Load throws before any table is touched, so a missing file leaves everything
                // unchanged and yields false.
                MessageBox messageBox = new MessageBox("File not found: " + fileName);
                messageBox.ShowDialog();
                returnValue = false;
            }
            catch (ArgumentOutOfRangeException)
            {
                // This is reported and turned into false without rethrowing, unlike the general
                // handler. Entries added before the failure stay in the tables.
                MessageBox messageBox = new MessageBox("Error occurred while reading file: " + fileName);
                messageBox.ShowDialog();
                returnValue = false;
            }
            catch (Exception ex)
            {
                // Any other failure, such as malformed XML or a bad number, is shown with the full
                // exception text and then rethrown, so the caller receives the exception rather
                // than a return value.
                MessageBox messageBox = new MessageBox("Error occurred while reading file" + ex.ToString());
                messageBox.ShowDialog();
                returnValue = false;
                throw;
            }

            return returnValue;
        }

        /// <summary>
        /// Builds the whole document in memory from the shared state machine and test case panel
        /// and saves it only at the end, so a failure while building leaves any existing file
        /// untouched. The layout matches what ReadFromFile reads, plus an Identifier element that
        /// ReadFromFile does not check. Neither SaveFile nor SaveAsFile uses the returned value.
        /// </summary>
        private static bool WriteToFile(string fileName)
        {
            bool returnValue = false;
            Definition definition;
            DefinitionStateMachine myStateMachine = DefinitionStateMachine.Instance;
            XmlDocument doc = new XmlDocument();
            PanelTestCases testPanel = PanelTestCases.Instance;
            TestCase testCase;
            TestCaseTransition testCaseTransition;

            try
            {
                //(1) add the XML declaration section
                XmlNode xmldecl;
                xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
                doc.AppendChild(xmldecl);

                //(2) add the root
                XmlNode root;
                root = doc.CreateElement("STTC");
                doc.AppendChild(root);

                XmlNode node;

                XmlNode child;

                node = doc.CreateElement("Identifier");
                node.AppendChild(doc.CreateTextNode("State Transition Test definition"));
                root.AppendChild(node);

                XmlNode states;
                states = doc.CreateElement("States");
                root.AppendChild(states);

                for (int index = 0; index < myStateMachine.tableStates.definitions.Count; index++)
                {
                    definition = (Definition)myStateMachine.tableStates.definitions[index];
                    node = doc.CreateElement("State");
                    states.AppendChild(node);

                    child = doc.CreateElement("Name");
                    string fieldEntry = definition.NameField;
                    // An empty name is written as a single space so the element still gets a text
                    // node. Reading it back yields " ", not an empty string; descriptions and
                    // event fields below follow the same rule.
                    if (fieldEntry.Length == 0)
                    {
                        child.AppendChild(doc.CreateTextNode(" "));
                    }
                    else
                    {
                        child.AppendChild(doc.CreateTextNode(fieldEntry));
                    }
                    node.AppendChild(child);

                    child = doc.CreateElement("Description");
                    fieldEntry = definition.DescriptionField;
                    if (fieldEntry.Length == 0)
                    {
                        child.AppendChild(doc.CreateTextNode(" "));
                    }
                    else
                    {
                        child.AppendChild(doc.CreateTextNode(fieldEntry));
                    }
                    node.AppendChild(child);
                }

                XmlNode events;
                events = doc.CreateElement("Events");
                root.AppendChild(events);

                for (int index = 0; index < myStateMachine.tableEvents.definitions.Count; index++)
                {
                    definition = (Definition)myStateMachine.tableEvents.definitions[index];
                    node = doc.CreateElement("Event");
                    events.AppendChild(node);

                    child = doc.CreateElement("Name");
                    string fieldEntry = definition.NameField;
                    if (fieldEntry.Length == 0)
                    {
                        child.AppendChild(doc.CreateTextNode(" "));
                    }
                    else
                    {
                        child.AppendChild(doc.CreateTextNode(fieldEntry));
                    }
                    node.AppendChild(child);

                    child = doc.CreateElement("Description");
                    fieldEntry = definition.DescriptionField;
                    if (fieldEntry.Length == 0)
                    {
                        child.AppendChild(doc.CreateTextNode(" "));
                    }
                    else
                    {
                        child.AppendChild(doc.CreateTextNode(fieldEntry));
                    }
                    node.AppendChild(child);
                }

                XmlNode transitions;
                transitions = doc.CreateElement("Transitions");
                root.AppendChild(transitions);

                // Each row is saved as its three selected numbers, which ReadFromFile later passes
                // back to AddTransition as Source, Event and Destination.
                for (int index = 0; index < myStateMachine.tableTransitions.transitions.Count; index++)
                {
                    Transition currentTransition = (Transition)myStateMachine.tableTransitions.transitions[index];
                    node = doc.CreateElement("Transition");
                    transitions.AppendChild(node);

                    child = doc.CreateElement("Source");
                    string fieldEntry = currentTransition.GetSelectedStartState().ToString(CultureInfo.InvariantCulture);
                    child.AppendChild(doc.CreateTextNode(fieldEntry));
                    node.AppendChild(child);

                    child = doc.CreateElement("Event");
                    fieldEntry = currentTransition.GetSelectedEvent().ToString(CultureInfo.InvariantCulture);
                    child.AppendChild(doc.CreateTextNode(fieldEntry));
                    node.AppendChild(child);

                    child = doc.CreateElement("Destination");
                    fieldEntry = currentTransition.GetSelectedEndState().ToString(CultureInfo.InvariantCulture);
                    child.AppendChild(doc.CreateTextNode(fieldEntry));
                    node.AppendChild(child);
                }

                XmlNode testCases;
                testCases = doc.CreateElement("TestCases");
                root.AppendChild(testCases);

                // Each test case is written as Split, FirstState, then one Event per transition in
                // order. ReadFromFile relies on this order when it rebuilds the transitions.
                for (int index = 0; index < testPanel.tableTestCases.TestCaseCount(); index++)
                {
                    testCase = testPanel.tableTestCases.GetTestCase(index);
                    XmlNode testCaseNode;
                    testCaseNode = doc.CreateElement("TestCase");
                    XmlNode testCaseNodeDetails;

                    testCaseNodeDetails = doc.CreateElement("Split");
                    // A bool formats as True or False, which Convert.ToBoolean reads back.
                    testCaseNodeDetails.AppendChild(doc.CreateTextNode(testCase.Split().ToString(CultureInfo.InvariantCulture)));
                    testCaseNode.AppendChild(testCaseNodeDetails);

                    testCaseNodeDetails = doc.CreateElement("FirstState");
                    testCaseNodeDetails.AppendChild(doc.CreateTextNode(testCase.GetIndexFirstState().ToString(CultureInfo.InvariantCulture)));
                    testCaseNode.AppendChild(testCaseNodeDetails);

                    for (int idx = 0; idx < testCase.TransitionCount(); idx++)
                    {
                        testCaseTransition = testCase.GetTransition(idx);
                        testCaseNodeDetails = doc.CreateElement("Event");
                        testCaseNodeDetails.AppendChild(doc.CreateTextNode(testCaseTransition.GetIndexFirstEvent().ToString(CultureInfo.InvariantCulture)));
                        testCaseNode.AppendChild(testCaseNodeDetails);
                    }
                    
                    testCases.AppendChild(testCaseNode);
                }
                
                // Save creates the file or overwrites it, including the UTF-8 declaration added
                // above.
                doc.Save(fileName);
                returnValue = true;
            }
            catch
            {
                // Any failure, including one from Save, is shown without the file name and
                // rethrown, so callers never get false from here.
                MessageBox messageBox = new MessageBox("Error occurred while saving file");
                messageBox.ShowDialog();
                returnValue = false;
                throw;
            }
            return returnValue;
        }
    }
}
