/*
 * Hosts a WebBrowser control in a window and opens a file or URL named on the command line or
 * dropped onto the window. At construction the window is fitted to the working area of its screen;
 * on Load the first argument, if any, goes to setBrowser, which rebuilds the browser and passes
 * the path to loadFile. loadFile navigates URLs directly, resolves .lnk and .url shortcuts through
 * Shell32, may change the process current directory, and loads .hta files as a byte stream. Page
 * script reaches the form through ObjForScripting, which shares the static cmdLineArgs and
 * workingArea with it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using Shell32;

namespace unsafeIE
{
    public class FormX : Form
    {
        /// <summary>
        /// DefaultSize returns these two values; adjustWndSize then shrinks the window if the
        /// working area is smaller.
        /// </summary>
        static int width_form = 720;
        static int height_form = 900;

        string sThisName = "UnsafeIE";
        /// <summary>
        /// When true, loadFile sets the process current directory to the folder of each local file
        /// it opens.
        /// </summary>
        private bool flgSetCurrntDir = true;

        /// <summary>
        /// Set in Main and replaced wholesale by a drop; index 0 is the path that gets opened,
        /// which getArguments skips.
        /// </summary>
        static string[] cmdLineArgs;
        private WebBrowser browser1;
        private string sFilePath = "";

        /// <summary>
        /// Filled only by detectWorkingArea and read by adjustWndSize and the screenAvail
        /// properties.
        /// </summary>
        public static System.Drawing.Rectangle workingArea;
        public string sFormIconPath = "";

        public FormX()
        {
            // Must run before adjustWndSize, because workingArea is empty until filled here.
            detectWorkingArea(false);
            adjustWndSize();

            this.Text = sThisName;
            this.AllowDrop = true;
            this.DragDrop += new DragEventHandler(fn_DragDrop);
            this.DragEnter += new DragEventHandler(fn_DragEnter);
            Load += new EventHandler(FormX_Load);
        }

        [STAThread]
        static void Main(string[] args)
        {
            cmdLineArgs = args;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormX());
        }

        protected override Size DefaultSize
        {
            get { return new Size(width_form, height_form); }
        }



        /// <summary>
        /// Clamps size before position so the later move can fit the window. Example: working area
        /// 0 to 1040 high and a 900-high form at Top 300 gives Bottom 1200, so Top becomes 300 -
        /// 160 = 140.
        /// </summary>
        private void adjustWndSize()
        {
            if (this.Height > workingArea.Height) this.Height = workingArea.Height;
            if (this.Width > workingArea.Width) this.Width = workingArea.Width;
            if (this.Top < workingArea.Top)
                this.Top = workingArea.Top;
            else if (this.Bottom > workingArea.Bottom) this.Top -= this.Bottom - workingArea.Bottom;
            if (this.Left < workingArea.Left)
                this.Left = workingArea.Left;
            else if (this.Right > workingArea.Right) this.Left -= this.Right - workingArea.Right;
        }

        public void detectWorkingArea(bool flgPrimary)
        {
            System.Windows.Forms.Screen screen;
            // Otherwise the screen is chosen from the form's top-left Location.
            if (flgPrimary) 
                screen = System.Windows.Forms.Screen.PrimaryScreen;
            else
                screen = System.Windows.Forms.Screen.FromPoint(this.Location);
            workingArea = screen.WorkingArea;
        }




// The ObjForScripting class is attributed with ComVisible(true)
// to expose it thru IDispatch to the script.
//
// The PermissionSet Demand causes the class to Demand this permission set for
// the caller.  This includes the script and the methods of this class. 
// So every caller in the stack must have FullTrust permissions.
//
        [System.Runtime.InteropServices.ComVisible(true)]
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public class ObjForScripting
        {
            FormX thisForm;
            public ObjForScripting(FormX argFormX)
            {
                this.thisForm = argFormX;
            }
            /// <summary>
            /// Joins the stored arguments from index 1 onward with newlines, leaving out the opened
            /// file; a single argument yields an empty string.
            /// </summary>
            public string getArguments()
            {
                string ret = "";
                for (int i = 1, len = FormX.cmdLineArgs.Length; i < len; i++)
                {
                    if (ret != "") ret += "\n";
                    ret += cmdLineArgs[i];
                }
                return ret;
            }
            /// <summary>
            /// Reads the live process arguments, including the executable at index 0, so a drop
            /// does not change the result.
            /// </summary>
            public string getCommandLine()
            {
                string ret = "";
                string[] args = System.Environment.GetCommandLineArgs();
                for (int i = 0, len = args.Length; i < len; i++)
                {
                    if (ret != "") ret += "\n";
                    ret += args[i];
                }
                return ret;
            }
            public string commandLine
            {
                get { return System.Environment.CommandLine; }
            }
            public string getLinkPath(string lnkPath)
            {
                return thisForm.getLinkPath(lnkPath);
            }
            public string currentDirectory
            {
                get { return System.Environment.CurrentDirectory; }
                // An empty string is ignored.
                set { if (value != "") System.Environment.CurrentDirectory = value; }
            }
            public string iconPath
            {
                get { return thisForm.sFormIconPath; }
                // Setting "" removes the icon. The old icon is disposed only when a path was
                // stored before, so the form's first icon is not disposed here.
                set
                {
                    Icon oldIcon = thisForm.Icon;
                    thisForm.Icon = (value != "") ? new Icon(value) : null;
                    if (thisForm.sFormIconPath != "") oldIcon.Dispose();
                    thisForm.sFormIconPath = value;
                }
            }
            public int width
            {
                get { return thisForm.Width; }
                // Zero is ignored, so script can pass 0 to keep a dimension unchanged.
                set { if (value != 0) thisForm.Width = value; }
            }
            public int height
            {
                get { return thisForm.Height; }
                set { if (value != 0) thisForm.Height = value; }
            }
            public int left
            {
                get { return thisForm.Left; }
                set { thisForm.Left = value; }
            }
            public int top
            {
                get { return thisForm.Top; }
                set { thisForm.Top = value; }
            }
            public int right
            {
                get { return thisForm.Right; }
            }
            public int bottom
            {
                get { return thisForm.Bottom; }
            }
            /// <summary>
            /// These values come from the last detectWorkingArea call and do not follow the window
            /// when it moves.
            /// </summary>
            public int screenAvailTop
            {
                get { return workingArea.Top; }
            }
            public int screenAvailLeft
            {
                get { return workingArea.Left; }
            }
            public int screenAvailRight
            {
                get { return workingArea.Right; }
            }
            public int screenAvailBottom
            {
                get { return workingArea.Bottom; }
            }
            public int screenAvailWidth
            {
                get { return workingArea.Width; }
            }
            public int screenAvailHeight
            {
                get { return workingArea.Height; }
            }
            public void detectWorkingArea(bool flgPrimary)
            {
                thisForm.detectWorkingArea(flgPrimary);
            }
            public string windowText
            {
                get { return thisForm.Text; }
                set { thisForm.Text = value; }
            }
        }

//<WebBrowser 関係>

private void setBrowser(String path){
	// Each load builds a fresh control; the old one is removed and disposed first so only one
	// browser fills the form.
	if (browser1 != null){
		this.Controls.Remove(browser1);
		browser1.Dispose();
	}
	browser1 = new WebBrowser();
	browser1.AllowWebBrowserDrop = false;
	browser1.ObjectForScripting = new FormX.ObjForScripting(this);
	
	browser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(browser1_DocumentCompleted);
	browser1.DocumentTitleChanged += new  System.EventHandler(browser1_DocumentTitleChanged);
	browser1.Dock = DockStyle.Fill;
	this.Controls.Add(browser1);
	
	// An empty path leaves a blank browser.
	if (path != "") loadFile(path);
}

private void browser1_DocumentTitleChanged(object sender, EventArgs e){
	this.Text = browser1.DocumentTitle;
}

private void browser1_DocumentCompleted(object sender,WebBrowserDocumentCompletedEventArgs e){
	WebBrowser w = (WebBrowser)sender;
	// Without a page title, the last URL segment without its query is shown. Example:
	// ".../docs/page.html?x=1" gives "page.html"; a URL ending in "/" keeps the whole query-less
	// URL.
	if (w.DocumentTitle == ""){
		String sUrl = e.Url.ToString();
		int nQ = sUrl.LastIndexOf('?');
		if (nQ > -1) sUrl = sUrl.Substring(0,nQ);
		int nS = sUrl.LastIndexOf('/');
		if (nS > -1) {
			nS = nS + 1;
			if (nS < sUrl.Length) sUrl = sUrl.Substring(nS);
		}
		this.Text = sUrl;
	}
	return;
}




//<ドロップ関係>
private void fn_DragEnter(object sender, DragEventArgs evt){
	// Only file drops are accepted; other data gets no drop effect.
	if (evt.Data.GetDataPresent(DataFormats.FileDrop)){
		evt.Effect = DragDropEffects.All;
	}else{
		evt.Effect = DragDropEffects.None;
	}
}

private void fn_DragDrop(object sender, DragEventArgs evt){
	// The dropped paths replace cmdLineArgs, so getArguments then reports the other dropped files
	// while the first one is opened.
	string[] array = (string[])evt.Data.GetData(DataFormats.FileDrop, false);
	if (array.Length != 0) {
		cmdLineArgs = new string[array.Length];
		for(int i=0 ; i<array.Length ; i++){
			cmdLineArgs[i] = array[i];
		}
		setBrowser(array[0]);
	}
}

private void FormX_Load(object sender,EventArgs e){
	if (cmdLineArgs.Length != 0) setBrowser(cmdLineArgs[0]);
}

private void loadFile(string path){
	if (path == "") return;

	Regex reg;
	Match match;

	// Matches "file:" or "http" plus at most one character and a colon, such as "https:"; these
	// are navigated as given.
	reg = new Regex(@"^(file|http.?):");
	match = reg.Match(path);

	if (match.Success){
		sFilePath = path;
		browser1.Navigate(path);
	}else{
		// Relative paths resolve against the current directory, which an earlier load may have
		// changed.
		path = Path.GetFullPath(path);
		string sExt = Path.GetExtension(path).ToLower();

		if ((sExt == ".lnk") || (sExt == ".url")){
			string sErr = "";
			try{
				// A thrown lookup error or an empty target both end in a message box, with the
				// exception text if any, and nothing is loaded.
				path = getLinkPath(path);
			}catch(Exception exError){
				sErr = exError.Message;
				path = "";
			}

			if (path ==""){
				string sMsg = "リンク先の取得に失敗。";
				if (sErr != "") sMsg = sMsg + "\r\n" + sErr;
				MessageBox.Show(sMsg);
					return;
			}
			// Re-read so that a shortcut pointing to an .hta file is handled as one.
			sExt = Path.GetExtension(path).ToLower();
		}

		sFilePath = path;

		if (flgSetCurrntDir) 
			Environment.CurrentDirectory = Path.GetDirectoryName(path);

		if (sExt == ".hta"){
			// The file is read fully into memory and given to the browser as a stream instead of
			// being navigated by path.
			browser1.DocumentStream = new MemoryStream(File.ReadAllBytes(path));
		}else
			browser1.Navigate(path);
	}
}

/// <summary>
/// Opens the shortcut's folder as a Shell32 namespace and asks the item for its link; returns ""
/// when the folder or link object is null or the item is not a link.
/// </summary>
private string getLinkPath(string sFile)
{
	Shell32.Shell clsShell32; 
	clsShell32 = new Shell32.ShellClass(); 
	string sFolder = Path.GetDirectoryName(Path.GetFullPath(sFile));

	Shell32.Folder wtShellFolder =  clsShell32.NameSpace(sFolder);

	if (wtShellFolder == null) return ""; 
	string lnkname = Path.GetFileName(sFile);
	Shell32.FolderItem wtShellFolderItem
		= wtShellFolder.ParseName(lnkname);

	if (!wtShellFolderItem.IsLink) return "";
 
	Shell32.ShellLinkObject wtShellLinkObject =
				(Shell32.ShellLinkObject)wtShellFolderItem.GetLink; 
	if (wtShellLinkObject == null) return ""; 
	return wtShellLinkObject.Path; 
}
    }
}
