/*
 * wraps a single SaveFileDialog in the same way as OpenDlg, passing each property through to it,
 * but show() returns only the one chosen filename, or an empty string when the dialog is not
 * confirmed with OK...
 */
using System.Windows.Forms;

namespace FileDlgs
{
	/// <summary>
	/// encapsulate a System.Windows.Forms.SaveFileDialog, expose only
	/// simple string, integer and bool properties and functions.
	/// </summary>
	public class SaveDlg
	{
		/// <summary>
		/// created once in the constructor, so property settings stay in place across calls to
		/// show()...
		/// </summary>
		private SaveFileDialog Dlg;


		// the constructor...
		public SaveDlg()
		{
			Dlg = new SaveFileDialog();
		}

		// show the dialog and return the filename chosen...
		public string show()
		{
			if ( Dlg.ShowDialog() == DialogResult.OK )
			{
				return Dlg.FileName;
			}
			else
			{
				return "";
			}
		}


		// simple properties and methods encapsulation...

		public string Title
		{
			get { return Dlg.Title; }
			set { Dlg.Title = value; }
		}

		public string InitDir
		{
			get { return Dlg.InitialDirectory; }
			set { Dlg.InitialDirectory = value; }
		}

		public bool RestoreDir
		{
			get { return Dlg.RestoreDirectory; }
			set { Dlg.RestoreDirectory = value; }
		}

		public string Filter
		{
			get { return Dlg.Filter; }
			set { Dlg.Filter = value; }
		}

		/// <summary>
		/// passed on unchanged; SaveFileDialog counts filters from 1, so the first filter pair is
		/// index 1...
		/// </summary>
		public int FilterIdx
		{
			get { return Dlg.FilterIndex; }
			set { Dlg.FilterIndex = value; }
		}

		public bool DerefLinks
		{
			get { return Dlg.DereferenceLinks; }
			set { Dlg.DereferenceLinks = value; }
		}

		public bool AddExtension
		{
			get { return Dlg.AddExtension; }
			set { Dlg.AddExtension = value; }
		}

		public bool MultiDotExt
		{
			get { return Dlg.SupportMultiDottedExtensions; }
			set { Dlg.SupportMultiDottedExtensions = value; }
		}

		/// <summary>
		/// the extension added when AddExtension is on and the typed name has none...
		/// </summary>
		public string DefaultExt
		{
			get { return Dlg.DefaultExt; }
			set { Dlg.DefaultExt = value; }
		}

		public bool CheckFileExists
		{
			get { return Dlg.CheckFileExists; }
			set { Dlg.CheckFileExists = value; }
		}

		public bool CheckPathExists
		{
			get { return Dlg.CheckPathExists; }
			set { Dlg.CheckPathExists = value; }
		}
	}
}
