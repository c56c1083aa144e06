using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace FileDlgs
{
	// this class is the main interface to the file dialogs...
	[Guid("707BD872-2B64-42EA-AC08-3EF98B5FBADD")]
	public class CtrlX
	{
		// create 3 new dialog classes...
		public OpenDlg newOpenDlg()
		{
			return new OpenDlg();
		}
		public SaveDlg newSaveDlg()
		{
			return new SaveDlg();
		}
		public FolderDlg newFolderDlg()
		{
			return new FolderDlg();
		}


		// get the path for one of the special folders of the os...
		public string getSpFolderPath( int spcl ) // spcl is of type Environment.SpecialFolder
		{
			// Environment.GetFolderPath throws ArgumentException when the int is not a defined
			// SpecialFolder value, so any unknown number comes back as an empty string instead.
			try
			{
				return Environment.GetFolderPath( (Environment.SpecialFolder) spcl );
			}
			catch ( System.ArgumentException )
			{
				// An empty string is also what the library gives for a folder that has no path on
				// this machine, so callers can't tell the two cases apart.
				return "";
			}
		}
		
		// expand a string containing environment variables (evaluate them)...
		public string ExpandEnvStr( string str )
		{
			return Environment.ExpandEnvironmentVariables( str );
		}

		// get the value of an environment variable...
		public string getEnvVar( string sVar )
		{
			// Returns null, not an empty string, when the variable is not set.
			return Environment.GetEnvironmentVariable( sVar );
		}

		// the property to set and query the current dir...
		public string CurrentDir
		{ 
			get
			{
				return Environment.CurrentDirectory;
			}
			set
			{
				Environment.CurrentDirectory = value;
			}
		}
		
		// get the command line args separated by newlines...
		public string getCmdLineArgs()
		{
			// The first element is the program name, so even a run with no arguments gives one
			// line.
			string[] cla = Environment.GetCommandLineArgs();
			// join the strings in the array to one string using '\n' as separator...
			return String.Join( "\n", cla );
		}

		public string getCmdLine()
		{
			return Environment.CommandLine;
		}


		// methods to analyse a pathname...
		public string getInvalidFileChars()
		{
			string sChars = "";
			char [] ca = Path.GetInvalidFileNameChars();
			foreach ( char c in ca )
			{
				// Characters are appended one by one with no separator, so the result can be
				// tested with a per-character search.
				sChars = sChars + c;
			}
			return sChars;
		}

		public string getInvalidPathChars()
		{
			string sChars = "";
			char[] ca = Path.GetInvalidPathChars();
			foreach ( char c in ca )
			{
				sChars = sChars + c;
			}
			return sChars;
		}

		public bool isPathRooted( string path )
		{
			return Path.IsPathRooted( path );
		}
	}
}
