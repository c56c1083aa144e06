/*
 * wraps a single OpenFileDialog and passes each property straight through to it, so options set on
 * the properties take effect on the next call to show()... show() returns an empty string when the
 * dialog is not confirmed, one path for a single choice, or all chosen paths joined by '\n' when
 * Multiselect is on...
 */
using System.Windows.Forms;

namespace FileDlgs
{
	/// <summary>
	/// encapsulate a System.Windows.Forms.OpenFileDialog, expose only
	/// simple string, integer and bool properties and functions.
	/// </summary>
	public class OpenDlg
	{
		/// <summary>
		/// created once in the constructor and kept, so settings stay in place across repeated
		/// show() calls...
		/// </summary>
		private OpenFileDialog Dlg;

		// the constructor...
		public OpenDlg()
		{
			Dlg = new OpenFileDialog();
		}

		// show the dialog and return the filenames chosen...
		public string show()
		{
			if ( Dlg.ShowDialog() == DialogResult.OK )
			{
				// read after the dialog closes, so the Multiselect value set before show() decides
				// the format of the result...
				if ( Dlg.Multiselect )
				{
					// single string containing the names separated by '\n'...
					string ret = "";
					foreach ( string str in Dlg.FileNames )
					{
						// the first name goes in without a separator, so there is no leading '\n';
						// chosen files a and b give "a\nb"...
						if ( ret == "" ) ret = ret + str;
						else ret = ret + '\n' + str;
					}
					return ret;
				}
				else
				{
					return Dlg.FileName;
				}
			}
			else
			{
				// any result other than OK, such as cancel, gives an empty string...
				return "";
			}
		}


		// simple properties and methods encapsulation...

		public string Title
		{
			get { return Dlg.Title; }
			set { Dlg.Title = value; }
		}

		public bool Multiselect
		{
			get { return Dlg.Multiselect; }
			set { Dlg.Multiselect = value; }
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
		/// passed on unchanged; OpenFileDialog counts filters from 1, not 0...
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


		public bool ReadOnly
		{
			get { return Dlg.ShowReadOnly; }
			set { Dlg.ShowReadOnly = value; }
		}

		public bool ReadOnlyChecked
		{
			get { return Dlg.ReadOnlyChecked; }
			set { Dlg.ReadOnlyChecked = value; }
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
