/*
 * Holds the application's layout constants, fixed colors and user options in one eagerly created
 * Setting singleton, shared through Instance. The constructor sets defaults; ReadSettingsFile can
 * then override some of them from a plain text file, and WriteSettingsFile stores them back one
 * value per line. Both methods depend on the same line order, so adding or moving a persisted
 * option means changing both together. Only the last file name, six flags and the caption type are
 * persisted; the state background and the HTML row colors always start from their defaults.
 */
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace StateTransitionTestCreator
{
    sealed public class Setting : ISetting
    {
        //General public constants
        public const int ElementHeight = 19;
        public const int ElementWidth = 100;
        public const int TextLengthToolTipTestCase = 7;
        public const int TextLengthToolTipClass = 21;
        public const int WidthEvent = 100;
        public const int WidthState = 100;
        public const int WidthScrollBar = 22;

        /// <summary>
        /// Integer arithmetic: 100/2 gives 50.
        /// </summary>
        public const int StateHeight = 100/2;
        public const int StateWidth = 200;

        //General file stuff
        private const string filenameSettings = "StateTransitionTestCreator.ini";

        private static Setting instance = new Setting();

        /// <summary>
        /// The constructor does not set this, so it keeps the enum's default value until
        /// ReadSettingsFile assigns one.
        /// </summary>
        private CaptionEnumerator captionType;
        private Color stateBackground;
        private string htmlTableCoverageRowColor;
        private string htmlTableFirstRowColor;
        private bool indicateCoverageFlag;
        private bool indicateDuplicateStringFlag;
        private bool indicateEqualTestCasesFlag;
        private bool indicateEmptyStringFlag;
        private bool indicateIdenticalTransitionsFlag;
        /// <summary>
        /// Path of the last .stt file chosen in a dialog. FileIO uses it to preset the load dialog
        /// and to decide whether a save needs a dialog.
        /// </summary>
        private string lastFileNameValue;
        private bool showCoverageFlag;

        //Non changeable colors
        public Color ColorState { get { return Color.Black; } }
        public Color ColorStateText { get { return Color.Gray; } }
        public Color ColorTransition { get { return Color.Blue; } }
        public Color ColorIdleBackground { get { return SystemColors.Control; } }
        public Color ColorIdleForeground { get { return Color.Black; } }
        public Color ColorCoveredElement { get { return Color.LightGreen; } }
        public Color ColorInvalidBackground { get { return Color.Orange; } }
        public Color ColorDuplicatesBackground { get { return Color.Red; } }
        public Color ColorDuplicateClassNameForeground { get { return Color.White; } }
        public Color ColorDuplicateElementNameBackground { get { return Color.Red; } }
        public Color ColorDuplicateElementNameForeground { get { return Color.White; } }
        public Color ColorEmptyTransitionBackground { get { return Color.Red; } }
        public Color ColorEmptyTransitionForeground { get { return Color.White; } }
        public Color ColorEqualTestCase { get { return Color.Blue; } }
        public Color ColorIndicationBackground { get { return Color.Yellow; } }
        public Color ColorIndicationForeground { get { return Color.Black; } }
        public Color ColorShade1 { get { return Color.Lavender; } }
        public Color ColorShade2 { get { return Color.LightBlue; } }
        public Color ColorValidTestCaseBackground { get { return Color.LightGreen; } }
        public Color ColorTableBackground { get { return SystemColors.Control; } }
        public Color ColorTableForeground { get { return Color.Black; } }

        //Behaviour
        public CaptionEnumerator CaptionType { get { return captionType; } set { captionType = value; } }
        public Color StateBackground { get { return stateBackground; } set { stateBackground = value; } }
        public int WidthTransition { get { return 3; } }
        public string HtmlTableCoverageRowColor { get { return htmlTableCoverageRowColor; } set { htmlTableCoverageRowColor = value; } }
        public string HtmlTableFirstRowColor { get { return htmlTableFirstRowColor; } set { htmlTableFirstRowColor = value; } }
        public bool indicateCoverage { get { return indicateCoverageFlag; } set { indicateCoverageFlag = value; } }
        public bool indicateDuplicateString { get { return indicateDuplicateStringFlag; } set { indicateDuplicateStringFlag = value; } }
        public bool indicateEqualTestCases { get { return indicateEqualTestCasesFlag; } set { indicateEqualTestCasesFlag = value; } }
        public bool indicateEmptyString { get { return indicateEmptyStringFlag; } set { indicateEmptyStringFlag = value; } }
        public bool IndicateIdenticalTransitions { get { return indicateIdenticalTransitionsFlag; } set { indicateIdenticalTransitionsFlag = value; } }
        public string lastFileName { get { return lastFileNameValue;} set { lastFileNameValue = value; } }
        public bool showCoverage { get { return showCoverageFlag; }  set { showCoverageFlag = value; } }
        
        /// <summary>
        /// These defaults stay in effect when no settings file exists. The state background and
        /// HTML colors keep them even after a file is read.
        /// </summary>
        private Setting() 
        {
            //Set default values
            lastFileName = "";
            indicateCoverage = true;
            indicateDuplicateString = true;
            indicateEqualTestCases = true;
            indicateEmptyString = true;
            IndicateIdenticalTransitions = true;
            HtmlTableCoverageRowColor = "LightGrey";
            HtmlTableFirstRowColor = "DarkGray";
            showCoverage = true;
            StateBackground = Color.LightBlue;
        }

        public static Setting Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// The file name has no folder, so the file is created or overwritten relative to the
        /// current working directory. Lines are: a header; the last file name; showCoverage,
        /// IndicateIdenticalTransitions, indicateCoverage, indicateDuplicateString,
        /// indicateEmptyString and indicateEqualTestCases, each written as True or False; and
        /// finally the caption type's enum name.
        /// </summary>
        public void WriteSettingsFile()
        {
            //Create a setting file
            StreamWriter myStream = File.CreateText(filenameSettings);

            //First line is a header
            myStream.WriteLine("State Transition Test Creator settings");

            //Write usersettings
            myStream.WriteLine(lastFileName);
            myStream.WriteLine(showCoverage);
            myStream.WriteLine(IndicateIdenticalTransitions);
            myStream.WriteLine(indicateCoverage);
            myStream.WriteLine(indicateDuplicateString);
            myStream.WriteLine(indicateEmptyString);
            myStream.WriteLine(indicateEqualTestCases);
            myStream.WriteLine(CaptionType.ToString());

            //Close
            myStream.Close();
        }

        /// <summary>
        /// Reads lines in exactly the order WriteSettingsFile writes them. When no file exists, the
        /// current values are kept.
        /// </summary>
        public void ReadSettingsFile()
        {
            //Read the settings file and set the setting variables
            if (File.Exists(filenameSettings))
            {
                string lineRead;
                StreamReader reader = File.OpenText(filenameSettings);

                // The header line is read and discarded without checking its text.
                lineRead = reader.ReadLine();
                // The second line is taken as is; if the file ends here, ReadLine returns null and
                // lastFileName becomes null.
                lastFileName = reader.ReadLine();

                lineRead = reader.ReadLine();
                // Only the exact text False turns a flag off. True, any other text, and a missing
                // line (null at end of file) all turn it on, so a file cut off after the name
                // enables every flag.
                if (lineRead == "False")
                {
                    showCoverage = false;
                }
                else
                {
                    showCoverage = true;
                }

                lineRead = reader.ReadLine();
                if (lineRead == "False")
                {
                    IndicateIdenticalTransitions = false;
                }
                else
                {
                    IndicateIdenticalTransitions = true;
                }

                lineRead = reader.ReadLine();
                if (lineRead == "False")
                {
                    indicateCoverage = false;
                }
                else
                {
                    indicateCoverage = true;
                }

                lineRead = reader.ReadLine();
                if (lineRead == "False")
                {
                    indicateDuplicateString = false;
                }
                else
                {
                    indicateDuplicateString = true;
                }

                lineRead = reader.ReadLine();
                if (lineRead == "False")
                {
                    indicateEmptyString = false;
                }
                else
                {
                    indicateEmptyString = true;
                }

                lineRead = reader.ReadLine();
                if (lineRead == "False")
                {
                    indicateEqualTestCases = false;
                }
                else
                {
                    indicateEqualTestCases = true;
                }

                lineRead = reader.ReadLine();

                // A name that matches none of the cases, or a missing line, selects TC, so TC is
                // also what a truncated file ends with.
                switch (lineRead)
                {
                    case "Alphabetic":
                        CaptionType = CaptionEnumerator.Alphabetic;
                        break;
                    case "Numeric":
                        CaptionType = CaptionEnumerator.Numeric;
                        break;
                    case "TC":
                        CaptionType = CaptionEnumerator.TC;
                        break;
                    default:
                        CaptionType = CaptionEnumerator.TC;
                        break;
                }

                reader.Close();
            }
        }
    }
}
