using System;
using System.Windows.Forms;

namespace FileDlgs
{
	/// <summary>
	/// encapsulate a System.Windows.Forms.FolderBrowserDialog, expose only
	/// simple string, integer and bool properties and functions.
	/// </summary>
	public class FolderDlg
	{
		private FolderBrowserDialog Dlg;


		// the constructor...
		public FolderDlg()
		{
			Dlg = new FolderBrowserDialog();
		}


		// show the dialog and return the folder name chosen...
		public string show()
		{
			// The selected path is returned only on OK; cancelling gives an empty string even if
			// SelectedPath was preset.
			if ( Dlg.ShowDialog() == DialogResult.OK )
			{
				return Dlg.SelectedPath;
			}
			else
			{
				return "";
			}
		}


		// simple properties and methods encapsulation...

		public string SelectedPath
		{
			get { return Dlg.SelectedPath; }
			set { Dlg.SelectedPath = value; }
		}
		
		/// <summary>
		/// The int is cast to Environment.SpecialFolder with no check; the dialog's own setter
		/// rejects values that aren't defined.
		/// </summary>
		public int RootFolder // value of type Environment.SpecialFolder
		{
			get { return (int) Dlg.RootFolder; }
			set { Dlg.RootFolder = (Environment.SpecialFolder) value; }
		}

		public bool NewFolderBtn
		{
			get { return Dlg.ShowNewFolderButton; }
			set { Dlg.ShowNewFolderButton = value; }
		}

		public string Description
		{
			get { return Dlg.Description; }
			set { Dlg.Description = value; }
		}
	}
}
