/*
 * Declares the caption enum and the interfaces that the table, file, export, settings and
 * test-case classes implement. TestCaseTransition below implements ITestCaseTransition. The other
 * interfaces carry no code here, so these declarations fix only method signatures and which
 * properties are read-only. Two of them declare the same ClearTable member.
 */
namespace StateTransitionTestCreator
{
	using System.Drawing;
	using System.Resources;
	using System.Windows.Forms;


	public enum CaptionEnumerator
	{
		TC,
		Numeric,
		Alphabetic
	}
	
	/// <summary>
	/// IDefinitionStateMachine and ITableDefinition both declare ClearTable with the same
	/// signature, so one public method on a class implementing both interfaces satisfies both.
	/// </summary>
	internal interface IDefinitionStateMachine
	{
		/// <summary>
		/// clearTable
		/// </summary>
		void ClearTable();
	}

	internal interface IExport
	{
		/// <summary>
		/// exportToHTML
		/// </summary>
		bool ExportToHTML();
	
		/// <summary>
		/// ExportToClipboard
		/// </summary>
		bool ExportToClipboard();
	}

	/// <summary>
	/// LoadFile and ReadFromFile return a bool while the two save methods return nothing; only
	/// ReadFromFile is given the file name as an argument.
	/// </summary>
	internal interface IFileIO
	{
		/// <summary>
		/// saveFile()
		/// </summary>
		void SaveFile();
		
		/// <summary>
		/// saveAs()
		/// </summary>
		void SaveAsFile();
		
		/// <summary>
		/// loadFile()
		/// </summary>
		bool LoadFile();
		
		/// <summary>
		/// readFromFile()
		/// </summary>
		bool ReadFromFile(string fileName);
	}

	/// <summary>
	/// The indication flags and lastFileName have setters, but every Color member and
	/// WidthTransition has only a getter, so code holding this interface can switch indications on
	/// or off but cannot assign colors.
	/// </summary>
	internal interface ISetting
	{
		string lastFileName
		{
			get;
			set;
		}
		bool indicateDuplicateString
		{
			get;
			set;
		}
		bool indicateEmptyString
		{
			get;
			set;
		}
		
		bool indicateCoverage
		{
			get;
			set;
		}
		
		bool showCoverage
		{
			get;
			set;
		}

		bool indicateEqualTestCases
		{
			get;
			set;
		}

		Color ColorValidTestCaseBackground
		{
			get;
		}
		Color ColorDuplicatesBackground
		{
			get;
		}
		Color ColorEmptyTransitionForeground
		{
			get;
		}
		Color ColorEmptyTransitionBackground
		{
			get;
		}
		Color ColorCoveredElement
		{
			get;
		}
		Color ColorInvalidBackground
		{
			get;
		}
		Color ColorDuplicateClassNameForeground
		{
			get;
		}
		Color ColorDuplicateElementNameBackground
		{
			get;
		}
		Color ColorDuplicateElementNameForeground
		{
			get;
		}
		Color ColorShade1
		{
			get;
		}
		Color ColorShade2
		{
			get;
		}
		Color ColorEqualTestCase
		{
			get;
		}		
		Color ColorTableForeground
		{
			get;
		}
		Color ColorTableBackground
		{
			get;
		}
		Color ColorIndicationForeground
		{
			get;
		}
		Color ColorIndicationBackground
		{
			get;
		}
		Color ColorIdleForeground
		{
			get;
		}
		Color ColorIdleBackground
		{
			get;
		}
		Color ColorStateText
		{
			get;
		}
		Color ColorState
		{
			get;
		}
		Color ColorTransition
		{
			get;
		}
		int WidthTransition
		{
			get;
		}
		
		void ReadSettingsFile();
		void WriteSettingsFile();
	}

	internal interface ITableDefinition
	{
		/// <summary>
		/// adds an empty state or event
		/// </summary>
		void AddDefinition();
		
		/// <summary>
		/// adds a state or event specified
		/// </summary>
		/// <param name="name">name of the state or event</param>
		/// <param name="description">description of the state or event</param>
		void AddDefinition(string name, string description);
		
		/// <summary>
		/// clearTable
		/// </summary>
		void ClearTable();
	}

	internal interface ITableTestCases
	{
		void InsertTestCase(int indexTestCase);
	}

	internal interface ITableTransitions
	{
		void AddTransitionState();
		void UpdateTransitionEvents();
		void UpdateTransitionStates();
	}

	/// <summary>
	/// ITestCase positions by one horizontal coordinate, whereas ITestCaseTransition.SetPosition
	/// takes both x and y.
	/// </summary>
	public interface ITestCase
	{
		void SetPosition(int horizontalPosition);
	}

	internal interface ITestCaseTransition
	{
		bool covered
		{
			get;
			set;
		}
		
		int testCaseTransitionIndex
		{
			get;
			set;
		}
		
		int testCaseIndex
		{
			get;
			set;
		}
		
		void UpdateSelectionEvents(DomainUpDown domain, int stateIndex, int eventIndex);
		void SetPosition(int x, int y);
	}
}
