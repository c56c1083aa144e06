/*
 * A WinForms user control takes dropped files, text or links, mouse clicks and a few keys, and
 * raises a matching event with an integer mask of buttons and modifier keys. It declares ITestEvt
 * as its COM event source interface. DragEnter classifies the data and records the held mouse
 * buttons. DragDrop adds the modifier keys, flashes the signal colours through a one-shot timer,
 * and fires the event for that data type. Focus changes share the same saved-colour pair with the
 * drop flash, and public members wrap the label text, font, colours and image.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;

namespace IconPit{

/// <summary>
/// Each method here has the same name as an event on CtrlX, and the DispIds fix their dispatch
/// order.
/// </summary>
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
public interface ITestEvt
{
	[DispId(1)]	void onDropFile(string paths,int iKeySts);
	[DispId(2)]	void onDropText(string text,int iKeySts);
	[DispId(3)]	void onDropLink(string text,int iKeySts);
	[DispId(4)]	void onClick(int iKeySts);
	[DispId(5)]	void onDoubleClick(int iKeySts);
}

[ComSourceInterfaces(typeof(ITestEvt))]
[Guid("CFCAF3FD-32C4-43C0-8B4C-3317B966D063")]
public class CtrlX : UserControl
{
 /// <summary>
 /// A file drop passes its paths joined by "\n", and a text or link drop passes the dropped text.
 /// </summary>
 public delegate void TDelegateOnDrop(string paths, int iModKey);
 private TDelegateOnDrop onDropFileEvent;
 public event TDelegateOnDrop onDropFile {
  // lock(this) serialises changes to the delegate chain, and the same pattern is used for every
  // event here.
  add { lock(this) { onDropFileEvent += value; } }
  remove { lock(this) { onDropFileEvent -= value; } }
 }
 private TDelegateOnDrop onDropTextEvent;
 public event TDelegateOnDrop onDropText {
  add { lock(this) { onDropTextEvent += value; } }
  remove { lock(this) { onDropTextEvent -= value; } }
 }
 private TDelegateOnDrop onDropLinkEvent;
 public event TDelegateOnDrop onDropLink {
  add { lock(this) { onDropLinkEvent += value; } }
  remove { lock(this) { onDropLinkEvent -= value; } }
 }
//---------------------
 private int iMouseBtn = 0;
 /// <summary>
 /// Holds 0 for none, 1 for file, 2 for text and 3 for link; DragEnter sets it and DragDrop reads
 /// it.
 /// </summary>
 private int iFlgDataType = 0;
 private void fn_DragEnter(object sender,DragEventArgs evt) {
  // The URL format is tested before Unicode text, so data that offers both is classed as a link.
  if( evt.Data.GetDataPresent( DataFormats.FileDrop ) ){
   iFlgDataType = 1;
   evt.Effect = DragDropEffects.Copy;
   }
  else if( evt.Data.GetDataPresent( "UniformResourceLocator" ) ){
   //UniformResourceLocator，DataFormats.UnicodeText
   iFlgDataType = 3;
   evt.Effect = DragDropEffects.Copy;
  }
  else if( evt.Data.GetDataPresent( DataFormats.UnicodeText, true ) ){
   iFlgDataType = 2;
   evt.Effect = DragDropEffects.Copy;
   } else {
    // With the effect set to None no drop follows, so the button mask below is left as it was.
    evt.Effect = DragDropEffects.None;
    iFlgDataType = 0;
    return;
   }
  // KeyState bits 1 and 2 are the left and right buttons, and the middle button (0x10) is moved to
  // 4; for example, left plus middle, 0x11, gives 5.
  iMouseBtn  = evt.KeyState & 0x3;
  if( ( evt.KeyState & 0x10 ) != 0 )  iMouseBtn |= 4;
 }
 private void fn_DragDrop(object sender,DragEventArgs evt) {
  // The colour flash starts before the data is read.
  informDrop();
  int iModBtn = 0;
  // Modifiers use the same bits as the click handler; for example, Ctrl with a right-button drag
  // gives 0x20 | 2 = 0x22.
  if( ( evt.KeyState & 0x4 ) != 0 ) iModBtn |= 0x10;//Shift
  if( ( evt.KeyState & 0x8 ) != 0 ) iModBtn |= 0x20;//Control
  if( ( evt.KeyState & 0x20 ) != 0 ) iModBtn |= 0x40;//Alt
  iModBtn  |= iMouseBtn;
  String s = "";
  if( iFlgDataType == 1 ){
	 // Extract data from the DataObject-Container into a string list
	string[] FileList = (string[])evt.Data.GetData(DataFormats.FileDrop, false);
	//Join the files given in FileList, one per line
	for (int i = 0, l = FileList.Length; i < l; ++i)
		if( i== l-1 ) s += FileList[i];
		else s += FileList[i] + "\n";

  	// For two files the string is "a\nb", with no newline after the last path.
  	onDropFileEvent?.Invoke( s , iModBtn);
  } else
  if(	iFlgDataType == 2 || evt.Data.GetDataPresent( DataFormats.UnicodeText, true ) ) {
	// Link drops also read their text from the UnicodeText format rather than the URL format.
	s = (string)evt.Data.GetData(DataFormats.UnicodeText);
	if( iFlgDataType == 2 )	onDropTextEvent?.Invoke( s , iModBtn);
	else if( iFlgDataType == 3 )	onDropLinkEvent?.Invoke( s , iModBtn);
  }
 }
 /// <summary>
 /// Milliseconds; any value below 1 turns off the drop flash.
 /// </summary>
 private int infoInterval = 1000;	//default:1sec
 private Timer timerInfoDrop = new Timer();
 private void initTimerInfoDrop() {
  timerInfoDrop.Tick += new EventHandler( endInformDrop );
}
 public int pInfoInterval {
  get{	return infoInterval; }
  set{	infoInterval = value; }
 }
 private void informDrop() {
  if( infoInterval < 1 ) return;
   setSignalColor();
   // The interval is set again on each drop, so a change to pInfoInterval applies from the next
   // drop.
   timerInfoDrop.Interval = infoInterval;
   timerInfoDrop.Start();
 }
 private void endInformDrop( Object obj, EventArgs ev ) {
  // Stopping the timer on its first tick makes the flash one-shot.
  timerInfoDrop.Stop();
  // While the control has focus, the signal colours stay until it loses it.
  if( !Focused ) resetSignalColor();
 }

//----MouseClick-----
 public delegate void TDelegateMouseEvt1(int iKeySts);

 private TDelegateMouseEvt1 onClickEvent;
 public event TDelegateMouseEvt1 onClick{
  add { lock(this) { onClickEvent += value; } }
  remove { lock(this) { onClickEvent -= value; } }
 }
 private TDelegateMouseEvt1 onDoubleClickEvent;
 public event TDelegateMouseEvt1 onDoubleClick{
  add { lock(this) { onDoubleClickEvent += value; } }
  remove { lock(this) { onDoubleClickEvent -= value; } }
 }
 /// <summary>
 /// Wired to both MouseClick and MouseDoubleClick, and ev.Clicks chooses the event. The mask holds
 /// one button value (1 left, 2 right, 4 middle, 8 other) plus modifier bits read from
 /// Control.ModifierKeys.
 /// </summary>
 private void fn_label1_MouseClick(object sender, MouseEventArgs ev) {
  int iModBtn =0;
  if( ( ev.Button & MouseButtons.Left ) != 0 )	iModBtn = 1;
  else if ( ( ev.Button & MouseButtons.Right ) != 0 ) iModBtn = 2;
  else if ( ( ev.Button & MouseButtons.Middle ) != 0 ) iModBtn = 4;
  else iModBtn = 8;
  if( ( ModifierKeys & Keys.Shift ) != 0 ) iModBtn |= 0x10;
  if( ( ModifierKeys & Keys.Control ) != 0 ) iModBtn |= 0x20;
  if( ( ModifierKeys & Keys.Alt ) != 0 ) iModBtn |= 0x40;

  if( ev.Clicks == 2) onDoubleClickEvent?.Invoke(iModBtn);
  else onClickEvent?.Invoke(iModBtn);
  // Taking focus after a click lets KeyDown reach the control and shows the focus colours.
  if( !Focused) Focus();
 }
 

 private void fn_KeyDown(object sender,KeyEventArgs ev) {
  //KeyEvent of Carriage Return ,space and Application Key
   if( ev.KeyCode != Keys.Return && ev.KeyCode != Keys.Space
			 && ev.KeyCode != Keys.Apps  ) return;

	// The key code goes above bit 8, and Keys.Shift, Control and Alt shift down to 0x100, 0x200
	// and 0x400, so the low byte is always zero. For example, Return with no modifier gives
	// 0x0D00.
	int iModBtn = (int)ev.KeyCode << 8 | ((int)ev.Modifiers >>8);
    onClickEvent?.Invoke(iModBtn);
 }

 public CtrlX()
 {
   // AllowDrop must be true for the DragEnter and DragDrop handlers to be called.
   AllowDrop = true;
   this.DragDrop+= new DragEventHandler(fn_DragDrop);
   this.DragEnter += new DragEventHandler(fn_DragEnter);
   initTimerInfoDrop();

  Width=320;
  Height=240;
  label1 = new Label();
  label1.Text="アイコン\n投入口";
  label1.TextAlign=ContentAlignment.MiddleCenter;
  // The label fills the client area and its anchors keep it the same size as the control, so mouse
  // clicks arrive through the label.
  label1.Width=ClientSize.Width;
  label1.Height=ClientSize.Height;
  label1.Anchor=AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
 
  label1.Location=new Point(0,0);
  BackColor=SystemColors.Window;
  ForeColor=SystemColors.WindowText;
  label1.MouseClick += new MouseEventHandler( fn_label1_MouseClick );
  label1.MouseDoubleClick += new MouseEventHandler( fn_label1_MouseClick );
 //receive keys
  KeyDown += new KeyEventHandler(fn_KeyDown);
  // Selectable and TabStop let the control take focus, which the key and focus handlers depend on.
  SetStyle(ControlStyles.Selectable,true);
  TabStop = true;
  TabIndex = 0;
  GotFocus += new EventHandler(fn_GotFocus);
  LostFocus += new EventHandler(fn_LostFocus);
  Controls.Add(label1);

 }
//---- < Text > ------
 public string pText{
	get{	return label1.Text; }
	set{	label1.Text = value; }
  }
//---- < TextAlign > ------
 public int pTextAlign{
	get{	return (int)label1.TextAlign; }
	// The int is cast straight to ContentAlignment, whose values are single bit flags from 1 to
	// 0x400.
	set{	label1.TextAlign = (ContentAlignment)value; }
 }
 public string getTextAlignStr() {
  return label1.TextAlign.ToString();
 }
//---- < about Font > ------
 public void setFont(string fontName , float emSize, int style, int unit ) {
   // An empty name or a size of zero or less keeps the current value.
   if( fontName == "" ) fontName = Font.Name;
   if( emSize <= 0 )    emSize = Font.Size;
   // Values outside these ranges keep the current style or unit; 15 is all the FontStyle flags
   // together and 6 is the largest GraphicsUnit value.
   if( style < 0 || style > 15 )   style = (int)Font.Style;
   if( unit < 0 || unit > 6 )    unit = (int)Font.Unit;
   // The label sets no font of its own, so it takes the control's font as an ambient property.
   Font = new Font( fontName, emSize ,
   (FontStyle)style , (GraphicsUnit)unit   );
 }
 public string getFontInfo() {
  return Font.ToString();
 }
 public string getFontName() {
  return Font.Name;
 }
 public int getFontStyle() {
  return (int)Font.Style;
 }
 public int getFontUnit() {
  return (int)Font.Unit;
 }
 public float getFontSize() {
  return Font.Size;
 }
public string getFontSizeStr() {
  return Font.Size.ToString() + " " + Font.Unit  ;
 }

//----- < BackColor & ForeColor > ----
 public int pBackColor{
	// ToArgb includes the alpha byte.
	get{	return BackColor.ToArgb(); }
	set{	BackColor = Color.FromArgb(value); }
  }
 public int pForeColor{
	get{	return ForeColor.ToArgb(); }
	set{	ForeColor = Color.FromArgb(value); }
  }
 public void setBkRGB(int iRGB) {	//適当にAlpha値つけておく
		// Forcing alpha to 0xff makes a plain 0xRRGGBB value opaque; for example, 0xFF0000 becomes
		// solid red.
		BackColor = Color.FromArgb(iRGB | unchecked( (int)0xff000000));
 }
 public void setFrRGB(int iRGB) {	//適当にAlpha値つけておく
		ForeColor = Color.FromArgb( iRGB | unchecked( (int)0xff000000));
 }
 public void setBackColorFromName(string name) {
	BackColor = Color.FromName(name);
 }
 public void setForeColorFromName(string name) {
	ForeColor = Color.FromName(name);
 }
//---- color while there is input ------
 private int signalBackColor = (224 << 16)+(224 << 8);		//yellowish
 private int signalForeColor = ( 128 << 16)+( 128 << 8) + 128;		//grey
 public int pSignalBackColor{
  get{ return signalBackColor;}
  set{ signalBackColor = value; }
 }
 public int pSignalForeColor{
  get{ return signalForeColor;}
  set{ signalForeColor = value; }
 }
 private Color ForeColor_keep;
 private Color BackColor_keep;
 private bool flgSignal = false;
 /// <summary>
 /// The current colours are saved before the signal colours are applied, unless they already
 /// show, and resetSignalColor restores that save; the focus handlers and the drop timer both use
 /// the same pair.
 /// </summary>
 private void setSignalColor() {
 if( !flgSignal ) {
 ForeColor_keep = ForeColor;
 BackColor_keep = BackColor;
 }
 flgSignal = true;
  ForeColor = Color.FromArgb( signalForeColor | unchecked( (int)0xff000000));
  BackColor = Color.FromArgb( signalBackColor | unchecked( (int)0xff000000));
 }
 private void resetSignalColor() {
  flgSignal = false;
  ForeColor = ForeColor_keep;
  BackColor = BackColor_keep;
 }
 public void setImageFile(string path ) {	
  // An empty path clears the image, and the old image is disposed only after the label has been
  // given the new one.
  Image img = path== "" ? null : Image.FromFile( path );
  Image imgOld = label1.Image;
  label1.Image = img;
  if( imgOld != null ) imgOld.Dispose();
 }

//--- other focus events
 private void fn_GotFocus(object sender,EventArgs ev) {
  setSignalColor();
 }
 private void fn_LostFocus(object sender,EventArgs ev) {
  resetSignalColor();
 }


 private  Label label1;
}

}
