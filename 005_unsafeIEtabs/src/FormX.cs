/*
 * Hosts up to ten WebBrowser pages in one window, each under its own tab in a button strip, opened
 * from the command-line arguments at load or from files dropped on the form. Parallel arrays
 * indexed by tab position hold each tab's panel, browser, loaded path and argument list, and
 * idxCurrent marks the visible tab. Each tab's index is also stored as text in the Name of its
 * buttons and browser, so event handlers can find their slot. Closing a tab shifts the later
 * entries down and renames them so these indexes stay matched. Pages call back into the form
 * through the nested ObjForScripting, which reads arguments and shortcut targets and reads or sets
 * window geometry, icon and title.
 */
using System;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Shell32;


namespace unsafeIE_tabs{
  public class FormX : Form{
    private string sThisName="UnsafeIE_tabs";
    /// <summary>
    /// Tab panels sit at index*WIDTH_Tab, so tab 3 starts at x=360; the 102 px label plus the 14 px
    /// close button leave a 4 px gap.
    /// </summary>
    private const int WIDTH_Tab=120;
    private const int WIDTH_TabLabel=102;
    private const int WIDTH_TabXBtn=14;
    private const int HEIGHT_TabsContainer=24;
    private const int HEIGHT_HighlightLabel=6;
    /// <summary>
    /// Caps the number of tabs; every per-tab array is sized to it.
    /// </summary>
    private const int maxPageCount=10;
    private Panel TabsContainer,PagesContainer;
    private ToolTip ToolTipCompo;
    private Label HighlightLabel;
    /// <summary>
    /// doneSetCurrntDir makes the working-directory change in loadFile happen only once, for the
    /// first local file loaded.
    /// </summary>
    private bool flgSetCurrntDir=true,doneSetCurrntDir=false;
    /// <summary>
    /// Slots 0 to aryWebBrowser_Length-1 are filled; closing a tab compacts the arrays so no gaps
    /// remain.
    /// </summary>
    private int aryWebBrowser_Length=0, idxCurrent=0;
    private WebBrowser[] aryWebBrowser=new WebBrowser[maxPageCount];
    private Panel[] aryTabPanel=new Panel[maxPageCount];
    private string[] aryFilePath=new string[maxPageCount];

    public string sFormIconPath="";
    private ObjForScripting objForScr1;
    private static string[] cmdLineArgs;
    /// <summary>
    /// Per-tab argument lists: element 0 is the opened file, and the rest are returned to the page
    /// by getArguments.
    /// </summary>
    private string[][] jagaryArgs=new string[maxPageCount][];
    private static int width_form=720, height_form=900;
    public static Rectangle workingArea;
    public FormX(){
      SuspendLayout();
      // Takes the screen under the form's current Location, then adjustWndSize clamps the default
      // 720x900 size into that screen's working area.
      detectWorkingArea(false);
      adjustWndSize();
      TabsContainer=new Panel();
      PagesContainer=new Panel();
      int wClt=this.ClientSize.Width,hClt=this.ClientSize.Height;
      TabsContainer.Location=new Point(0,0);
      TabsContainer.Size=new Size(wClt,HEIGHT_TabsContainer);
      TabsContainer.Anchor=(AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right);
      PagesContainer.Location=new Point(0,HEIGHT_TabsContainer);
      // The pages area fills the client area below the 24 px strip; the anchors make both panels
      // follow resizes.
      PagesContainer.Size=new Size(wClt,hClt-HEIGHT_TabsContainer);
      PagesContainer.Anchor=(AnchorStyles.Top|AnchorStyles.Bottom|AnchorStyles.Left|AnchorStyles.Right);
      this.Controls.Add(TabsContainer);
      this.Controls.Add(PagesContainer);
      ToolTipCompo=new ToolTip();
      HighlightLabel=new Label();
      HighlightLabel.Size=new Size(WIDTH_TabLabel,HEIGHT_HighlightLabel);
      // The bar covers the bottom 6 px of the strip (y=18) under the active tab; BringToFront
      // keeps the tab panels from hiding it.
      HighlightLabel.Location=new Point(0,HEIGHT_TabsContainer-HEIGHT_HighlightLabel);
      HighlightLabel.BackColor=SystemColors.Highlight;
      this.Controls.Add(HighlightLabel);
      ResumeLayout(false);
      HighlightLabel.BringToFront();
      this.Load+=new EventHandler(FormX_Load);
      this.AllowDrop=true;
      this.DragDrop+=new DragEventHandler(fn_DragDrop);
      this.DragEnter+=new DragEventHandler(fn_DragEnter);
      // One scripting object is shared by every browser, and it always acts on the current tab.
      objForScr1=new ObjForScripting(this);
    }
    [STAThread]
    static void Main(string[] args){
      cmdLineArgs=args;
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new FormX());
    }
    protected override Size DefaultSize{ get { return new Size(width_form,height_form); } }
    /// <summary>
    /// Shrinks the form first, then shifts it; e.g. a Bottom of 1000 with a working-area bottom of
    /// 880 moves Top up by 120.
    /// </summary>
    private void adjustWndSize(){
      if(this.Height>workingArea.Height) this.Height=workingArea.Height;
      if(this.Width>workingArea.Width) this.Width=workingArea.Width;
      if(this.Top<workingArea.Top) this.Top=workingArea.Top;
      else if(this.Bottom>workingArea.Bottom) this.Top-=this.Bottom-workingArea.Bottom;
      if(this.Left<workingArea.Left) this.Left=workingArea.Left;
      else if(this.Right>workingArea.Right) this.Left-=this.Right-workingArea.Right;
    }
    /// <summary>
    /// false selects the screen containing the form's top-left corner; the result goes into the
    /// static workingArea that the scripting getters also read.
    /// </summary>
    public void detectWorkingArea(bool flgPrimary){
      Screen scnCrnt;
      if(flgPrimary) scnCrnt=Screen.PrimaryScreen;
      else scnCrnt=Screen.FromPoint(this.Location);
      workingArea=scnCrnt.WorkingArea;
    }
    /// <summary>
    /// Creates the tab and browser in the next free slot, makes that tab current, then loads path
    /// into it.
    /// </summary>
    private void addTabAndPage(string path){
      if(aryWebBrowser_Length>=maxPageCount){
        MessageBox.Show("これ以上は、ページを追加出来ない。");
      }else{
        Panel pnlTab;WebBrowser webBrowser;
        int idxCreating=aryWebBrowser_Length,xTab=idxCreating*WIDTH_Tab;
        // Needs at least 40 px of client width past the new tab's left edge; e.g. index 5 needs a
        // width of at least 640.
        if(ClientSize.Width<xTab+40){
          MessageBox.Show("切り替えボタンを置く部分の幅に余裕が無いので、ページを追加出来ない。");
        }else{
          aryWebBrowser_Length++;
          this.Text="";
          pnlTab=new Panel();
          aryTabPanel[idxCreating]=pnlTab;
          pnlTab.Location=new Point(xTab,0);
          pnlTab.Size=new Size(WIDTH_Tab,HEIGHT_TabsContainer);
          Button btnTab,btnTabClose;
          btnTab=new Button();
          btnTab.Location=new Point(0,0);
          btnTab.Size=new Size(WIDTH_TabLabel,HEIGHT_TabsContainer);
          // The index stored as text is how the click handlers and browser events locate this
          // slot.
          btnTab.Name=Convert.ToString(idxCreating);
          btnTab.Click+=new EventHandler(tabBtn_Click);
          btnTabClose=new Button();
          btnTabClose.Location=new Point(WIDTH_TabLabel,4);
          btnTabClose.Size=new Size(WIDTH_TabXBtn,20);
          btnTabClose.Text="x";
          btnTabClose.Name=Convert.ToString(idxCreating);
          btnTabClose.Click+=new EventHandler(tabCloseBtn_Click);
          pnlTab.Controls.Add(btnTab);
          pnlTab.Controls.Add(btnTabClose);
          TabsContainer.Controls.Add(pnlTab);
          webBrowser=new WebBrowser();
          aryWebBrowser[idxCreating]=webBrowser;
          webBrowser.Name=Convert.ToString(idxCreating);
          webBrowser.AllowWebBrowserDrop=false;
          webBrowser.ObjectForScripting=objForScr1;
          webBrowser.DocumentCompleted+=new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted);
          webBrowser.DocumentTitleChanged+=new EventHandler(browser_DocumentTitleChanged);
          webBrowser.Location=new Point(0,0);
          webBrowser.Dock=DockStyle.Fill;
          PagesContainer.Controls.Add(webBrowser);
          // Hides the previously visible browser only when another tab already existed.
          if(aryWebBrowser_Length>1) aryWebBrowser[idxCurrent].Visible=false;
          idxCurrent=idxCreating;
          btnTab.Focus();
          HighlightLabel.Left=xTab;
          // loadFile writes to aryFilePath[idxCurrent], so idxCurrent must already point at the
          // new slot.
          loadFile(path,webBrowser);
        }
      }
    }
    private void tabBtn_Click(object sender,EventArgs e){
      Button btnCurrent=(Button)sender;
      int idxNew=Convert.ToInt32(btnCurrent.Name);
      if(idxCurrent==idxNew) return;
      aryWebBrowser[idxCurrent].Visible=false;
      idxCurrent=idxNew;
      aryWebBrowser[idxNew].Visible=true;
      tabChanged();
    }
    /// <summary>
    /// Removes and disposes the tab's controls, then compacts every per-tab array and picks which
    /// tab to show.
    /// </summary>
    private void tabCloseBtn_Click(object sender,EventArgs e){
      Button btnCurrent=(Button)sender;
      int idxToRemove=Convert.ToInt32(btnCurrent.Name);
      Panel tabPanel=aryTabPanel[idxToRemove];
      WebBrowser webBrowser=aryWebBrowser[idxToRemove];
      TabsContainer.Controls.Remove(tabPanel);
      PagesContainer.Controls.Remove(webBrowser);
      tabPanel.Dispose();
      webBrowser.Dispose();
      aryTabPanel[idxToRemove]=null;
      aryWebBrowser[idxToRemove]=null;
      TabsContainer.SuspendLayout();
      int idx1;
      // e.g. with 4 tabs, closing index 1 moves entries 2 and 3 to 1 and 2, renames their controls
      // "1" and "2", and clears slot 3.
      for(int idx2=idxToRemove+1;idx2<aryWebBrowser_Length;idx2++){
        idx1=idx2-1;
        aryTabPanel[idx1]=aryTabPanel[idx2];
        aryTabPanel[idx1].Location=new Point(WIDTH_Tab*idx1,0);
        aryWebBrowser[idx1]=aryWebBrowser[idx2];
        aryFilePath[idx1]=aryFilePath[idx2];
        jagaryArgs[idx1]=jagaryArgs[idx2];
        aryWebBrowser[idx2].Name=Convert.ToString(idx1);
        foreach(Control cntrl in aryTabPanel[idx1].Controls){
          cntrl.Name=Convert.ToString(idx1);
        }
        aryTabPanel[idx2]=null;
        aryWebBrowser[idx2]=null;
        aryFilePath[idx2]="";
        jagaryArgs[idx2]=null;
      }
      aryWebBrowser_Length--;
      TabsContainer.ResumeLayout(false);
      // If the closed tab was visible, the previous tab is shown; closing index 0 keeps index 0,
      // which now holds the former second tab. With no tabs left, the title reverts to the program
      // name.
      if(idxCurrent==idxToRemove){
        if(idxToRemove>0) idxCurrent=idxToRemove-1;
        if(aryWebBrowser_Length==0){
          this.Text=sThisName;
        }else{
          aryWebBrowser[idxCurrent].Visible=true;
          tabChanged();
        }
      }else{
        // A current tab after the closed one moved down a slot, so idxCurrent and the highlight
        // follow it.
        if(idxCurrent>idxToRemove){
          idxCurrent--;
          HighlightLabel.Left=idxCurrent*WIDTH_Tab;
          aryTabPanel[idxCurrent].Controls[0].Focus();
          aryWebBrowser[idxCurrent].Focus();
        }else aryWebBrowser[idxCurrent].Focus();
      }
    }
    /// <summary>
    /// Syncs the window title, highlight bar and focus with idxCurrent after a switch.
    /// </summary>
    private void tabChanged(){
      Control btnTab=aryTabPanel[idxCurrent].Controls[0];
      this.Text=btnTab.Text;
      btnTab.Focus();
      HighlightLabel.Left=idxCurrent*WIDTH_Tab;
      aryWebBrowser[idxCurrent].Focus();
    }
    /// <summary>
    /// Always updates the tab button and its tooltip, but changes the window title only for the
    /// visible tab.
    /// </summary>
    private void browser_DocumentTitleChanged(Object sender, EventArgs e){
      WebBrowser browser=(WebBrowser)sender;
      int idxBrowser=Convert.ToInt32(browser.Name);
      string sTitle=browser.DocumentTitle;
      if(idxBrowser==idxCurrent) this.Text=sTitle;
      Control btnTab=aryTabPanel[idxBrowser].Controls[0];
      btnTab.Text=sTitle;
      ToolTipCompo.SetToolTip(btnTab,sTitle);
    }
    private void webBrowser_DocumentCompleted(Object sender, WebBrowserDocumentCompletedEventArgs e){
      WebBrowser browser=(WebBrowser)sender;
      if(browser.DocumentTitle==""){
        int idx1;
        string tmpStr;
        Control btnTab;
        tmpStr=e.Url.ToString();
        idx1=tmpStr.LastIndexOf('?');
        if(idx1>-1) tmpStr=tmpStr.Substring(0,idx1);
        idx1=tmpStr.LastIndexOf('/');
        if(idx1>-1) if((idx1=idx1+1)<tmpStr.Length) tmpStr=tmpStr.Substring(idx1);
        idx1=Convert.ToInt32(browser.Name);
        if(idx1==idxCurrent) this.Text=tmpStr;
        btnTab=aryTabPanel[idx1].Controls[0];
        btnTab.Text=tmpStr;
        ToolTipCompo.SetToolTip(btnTab,tmpStr);
      }
    }

    /// <summary>
    /// Only file drops are accepted.
    /// </summary>
    private void fn_DragEnter(Object sender,DragEventArgs evt){
      if(evt.Data.GetDataPresent(DataFormats.FileDrop)){
        evt.Effect=DragDropEffects.All;
      }else{
        evt.Effect=DragDropEffects.None;
      }
    }
    /// <summary>
    /// All dropped names become the new tab's argument list, and the first is opened; when ten tabs
    /// exist, addTabAndPage shows a message instead.
    /// </summary>
    private void fn_DragDrop(Object sender,DragEventArgs evt){
      string[] aryFile=(string[])(evt.Data.GetData(DataFormats.FileDrop, false));
      if(aryFile.Length!=0){
        int idxCreating=aryWebBrowser_Length;
        if(idxCreating<maxPageCount){
          jagaryArgs[idxCreating]=new string[aryFile.Length];
          for(int ii=0;ii<aryFile.Length;ii++){
            jagaryArgs[idxCreating][ii]=aryFile[ii];
          }
        }
        addTabAndPage(aryFile[0]);
      }
    }
    private void FormX_Load(object sender,EventArgs e){
      // Opens the first argument, keeping a copy of the whole array as tab 0's arguments.
      if(cmdLineArgs.Length!=0){
        jagaryArgs[0]=(string[])(cmdLineArgs.Clone());
        addTabAndPage(cmdLineArgs[0]);}
    }
    private void loadFile(string path,WebBrowser browser){
      if(path=="") return;
      // Strings starting with "file:" or "http" plus any one character and a colon are navigated
      // as given; anything else is resolved to a full local path.
      Regex r=new Regex("^(file|http.?):");
      Match m=r.Match(path);
      if(m.Success){
        aryFilePath[idxCurrent]=path;
        browser.Navigate(path);
        return;
      }
      path=Path.GetFullPath(path);
      string sExt=Path.GetExtension(path).ToLower();
      // Shortcut files are replaced by their target. On failure a message is shown, and the
      // current tab is closed by passing its close button (Controls[1]) to the close handler.
      if((sExt==".lnk")||(sExt==".url")){
        string sMsgErr="";
        try{
          path=getLinkPath(path);
        }catch(Exception e){
          sMsgErr=e.Message;
          path="";
        }
        if(path==""){
          string sMsg="リンク先の取得に失敗。";
          if(sMsgErr!="") sMsg+=("\r\n"+sMsgErr);
          MessageBox.Show(sMsg);
          tabCloseBtn_Click(aryTabPanel[idxCurrent].Controls[1] , new EventArgs());
          return;
        }
        sExt=Path.GetExtension(path).ToLower();
      }
      aryFilePath[idxCurrent]=path;
      if(flgSetCurrntDir&&!doneSetCurrntDir){　　//吹き流しを張る間の一時的な措置。
        doneSetCurrntDir=true;
        Environment.CurrentDirectory=Path.GetDirectoryName(path);
      }
      // .hta files are read into memory and handed over as DocumentStream instead of being
      // navigated to.
      if(sExt==".hta"){
        browser.DocumentStream=new MemoryStream(File.ReadAllBytes(path));
      }else browser.Navigate(path);
    }
    /// <summary>
    /// Resolves a shortcut through the Shell32 folder namespace; returns "" when the folder can't
    /// be opened, the item is not a link, or no link object is returned.
    /// </summary>
    private string getLinkPath(string sFile){
      Shell32.Shell objShell=new Shell32.ShellClass();
      string sDir=System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(sFile));
      Shell32.Folder objFolder=objShell.NameSpace(sDir);
      if(objFolder==null) return "";
      string sApp_fileNm_Only=System.IO.Path.GetFileName(sFile);
      Shell32.FolderItem objFolderItem=objFolder.ParseName(sApp_fileNm_Only);
      if(!objFolderItem.IsLink) return "";
      Shell32.ShellLinkObject slo=(Shell32.ShellLinkObject)(objFolderItem.GetLink);//shortcut link objectのイニシェール
      if(slo==null) return "";
      return slo.Path;
    }

    /// <summary>
    /// ComVisible lets page script reach these members through window.external once this object is
    /// set as ObjectForScripting.
    /// </summary>
    [ComVisibleAttribute(true)]
    [PermissionSet(SecurityAction.Demand,Name="FullTrust")]
    public class ObjForScripting{
      private FormX thisForm;
      public ObjForScripting(FormX argFormX){
        thisForm=argFormX;
      }
      /// <summary>
      /// Joins the current tab's arguments after the first with newlines; e.g. {"a.hta","x","y"}
      /// gives "x\ny".
      /// </summary>
      public string getArguments(){
        int idxForm=thisForm.idxCurrent;
        string sRslt="";
        for(int ii=1;ii<thisForm.jagaryArgs[idxForm].Length;ii++){
          if(sRslt!="") sRslt+='\n';
          sRslt+=thisForm.jagaryArgs[idxForm][ii];
        }
        return sRslt;
      }
      /// <summary>
      /// Includes the program path as the first line, since GetCommandLineArgs returns it first.
      /// </summary>
      public string getCommandLine(){
        string sRslt="";
        string[] aryStr=Environment.GetCommandLineArgs();
        for(int ii=0;ii<aryStr.Length;ii++){
          if(sRslt!="") sRslt+='\n';
          sRslt+=aryStr[ii];
        }
        return sRslt;
      }
      public string commandLine{ get { return Environment.CommandLine; } }
      public string getLinkPath(string lnkPath){
        return thisForm.getLinkPath(lnkPath);
      }
      /// <summary>
      /// An empty value clears the icon; the old icon is disposed only if it was loaded from an
      /// earlier path, so the form's default icon is left alone.
      /// </summary>
      public string iconPath{ get { return thisForm.sFormIconPath; } set{
        Icon oldIcon=thisForm.Icon;
        thisForm.Icon=(value!="")?new Icon(value):null;
        if(thisForm.sFormIconPath!="") oldIcon.Dispose();
        thisForm.sFormIconPath=value;
      } }
      /// <summary>
      /// Empty strings are ignored here, as are zero widths and heights below.
      /// </summary>
      public string currentDirectory{ get { return Environment.CurrentDirectory; } set{ if(value!="") Environment.CurrentDirectory=value; } }
      public int width {get{ return thisForm.Width; } set{ if(value!=0) thisForm.Width=value; }}
      public int height{get{ return thisForm.Height; } set{ if(value!=0) thisForm.Height=value; }}
      public int left  {get{ return thisForm.Left;  } set{ thisForm.Left=value; }}
      public int top   {get{ return thisForm.Top;   } set{ thisForm.Top=value; }}
      public int right {get{ return thisForm.Right;  }}
      public int bottom{get{ return thisForm.Bottom; }}
      /// <summary>
      /// These reflect the last detectWorkingArea call and are not refreshed when the window moves.
      /// </summary>
      public int screenAvailTop   {get{ return FormX.workingArea.Top;    }}
      public int screenAvailLeft  {get{ return FormX.workingArea.Left;   }}
      public int screenAvailRight {get{ return FormX.workingArea.Right;  }}
      public int screenAvailBottom{get{ return FormX.workingArea.Bottom; }}
      public int screenAvailWidth {get{ return FormX.workingArea.Width;  }}
      public int screenAvailHeight{get{ return FormX.workingArea.Height; }}
      public void detectWorkingArea(bool flgPrimary){
        thisForm.detectWorkingArea(flgPrimary);
      }
      public string windowText{ get { return thisForm.Text; } set{
        thisForm.Text=value;
      } }
    }
  }
}
