/*
 * Tests IconPit.CtrlX as a host would use it: drops go through UI.Drop, mouse, key and focus
 * events through UI.Raise, and Events records each event raised as a line of text. The drop test
 * spreads its steps over UI.Run's message loop, whose steps come 200 ms apart, so colours seen in
 * one step can be checked as gone in the next.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;
using IconPit;

public class IconPitTests
{
	/// <summary>
	/// Hooks all five events of c into one list in the order raised, each key state in hex without
	/// prefix, so 0x11 appears as "11".
	/// </summary>
	static List<string> Events(CtrlX c)
	{
		List<string> got = new List<string>();
		c.onDropFile += (s, k) => got.Add("file " + s + " " + k.ToString("X"));
		c.onDropText += (s, k) => got.Add("text " + s + " " + k.ToString("X"));
		c.onDropLink += (s, k) => got.Add("link " + s + " " + k.ToString("X"));
		c.onClick += k => got.Add("click " + k.ToString("X"));
		c.onDoubleClick += k => got.Add("double " + k.ToString("X"));
		return got;
	}

	// job 6: files dropped with the right and middle buttons and Control held; the signal colours
	// for pInfoInterval ms, then the control's own again; none with an interval below 1...
	[Fact]
	public void DroppedFilesAreReportedWhileTheSignalColoursShow()
	{
		CtrlX c = new CtrlX();
		List<string> got = Events(c);
		c.setBkRGB(0x102030);
		c.pSignalBackColor = 0x00FF00;
		// 50 ms is shorter than the 200 ms between UI.Run's steps, so by the second step the
		// signal colours have reverted.
		c.pInfoInterval = 50;
		Color[] during = null, after = null;
		UI.Run(() => Application.Run(new Form()), f =>
		{
			// The raw DragEventArgs bits here (right 0x2, Control 0x8, middle 0x10) make 0x1A, yet
			// the assertion below expects 26: the control reports a key state of its own.
			Assert.Equal(DragDropEffects.Copy, UI.Drop(c, new DataObject(DataFormats.FileDrop, new[] { "a.txt", "b.txt" }), 0x2 | 0x8 | 0x10));
			during = new[] { c.BackColor, c.ForeColor };
		}, f =>
		{
			after = new[] { c.BackColor, c.ForeColor };
			c.pInfoInterval = 0;
			UI.Drop(c, new DataObject(DataFormats.FileDrop, new[] { "c.txt" }), 0x1 | 0x4);
			// a drop while the control has focus
			c.pInfoInterval = 50;
			// The last step takes focus away so the final BackColor can be checked as the one from
			// setBkRGB.
			UI.Raise(c, "OnGotFocus", EventArgs.Empty);
			UI.Drop(c, new DataObject(DataFormats.FileDrop, new[] { "d.txt" }), 0x1);
		}, f => UI.Raise(c, "OnLostFocus", EventArgs.Empty));
		Assert.Equal(new[] { "file a.txt\nb.txt 26", "file c.txt 11", "file d.txt 1" }, got);
		// pSignalBackColor's 0x00FF00 comes back with alpha 0xFF, and the fore colour is grey
		// 0x808080 while the signal shows.
		Assert.Equal(new[] { Color.FromArgb(unchecked((int)0xFF00FF00)), Color.FromArgb(unchecked((int)0xFF808080)) }, during);
		Assert.Equal(new[] { Color.FromArgb(unchecked((int)0xFF102030)), SystemColors.WindowText }, after);
		Assert.Equal(Color.FromArgb(unchecked((int)0xFF102030)), c.BackColor);
	}

	// job 7: text, a link, and data of any other kind refused...
	[Fact]
	public void TextAndLinksAreReportedAndOtherDataRefused()
	{
		CtrlX c = new CtrlX();
		List<string> got = Events(c);
		c.pInfoInterval = 0;
		UI.Drop(c, new DataObject(DataFormats.UnicodeText, "文字"), 0x1 | 0x20);
		DataObject link = new DataObject();
		link.SetData("UniformResourceLocator", "http://localhost/");
		// The link also carries UnicodeText, yet only onDropLink is recorded for it.
		link.SetData(DataFormats.UnicodeText, "http://localhost/");
		UI.Drop(c, link, 0x1);
		// An unknown format gets DragDropEffects.None, so UI.Drop skips OnDragDrop and nothing is
		// recorded.
		Assert.Equal(DragDropEffects.None, UI.Drop(c, new DataObject("Custom", 1), 0x1));
		Assert.Equal(new[] { "text 文字 41", "link http://localhost/ 1" }, got);
	}

	// job 8: clicks and a double click on the label, the Return, Space and Apps keys, and focus...
	[Fact]
	public void ClicksKeysAndFocusAreReported()
	{
		CtrlX c = new CtrlX();
		List<string> got = Events(c);
		Label label = UI.Find<Label>(c);
		UI.Raise(label, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
		UI.Raise(label, "OnMouseClick", new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
		UI.Raise(label, "OnMouseClick", new MouseEventArgs(MouseButtons.Middle, 1, 0, 0, 0));
		UI.Raise(label, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
		UI.Raise(c, "OnKeyDown", new KeyEventArgs(Keys.Return | Keys.Shift));
		UI.Raise(c, "OnKeyDown", new KeyEventArgs(Keys.Space));
		UI.Raise(c, "OnKeyDown", new KeyEventArgs(Keys.Apps | Keys.Control));
		UI.Raise(c, "OnKeyDown", new KeyEventArgs(Keys.A));
		// and none is raised where the host hooked none
		CtrlX bare = new CtrlX();
		// bare has no handlers, so these calls must neither throw nor add to the list.
		bare.pInfoInterval = 0;
		UI.Raise(UI.Find<Label>(bare), "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
		UI.Raise(bare, "OnKeyDown", new KeyEventArgs(Keys.Return));
		UI.DropFiles(bare, "a.txt");
		// The A key is the only input here that adds no entry.
		Assert.Equal(new[] { "click 1", "click 2", "click 4", "double 1", "click D00", "click 2000", "click 5F00" }, got);

		c.setFrRGB(0x112233);
		UI.Raise(c, "OnGotFocus", EventArgs.Empty);
		Assert.Equal(Color.FromArgb(unchecked((int)0xFF808080)), c.ForeColor);
		UI.Raise(c, "OnLostFocus", EventArgs.Empty);
		Assert.Equal(Color.FromArgb(unchecked((int)0xFF112233)), c.ForeColor);
	}

	// job 9: its look; setFont keeps the current value for an empty name, a size of 0 or less, and
	// a style or unit out of range...
	[Fact]
	public void LookCallsChangeTheControl()
	{
		CtrlX c = new CtrlX();
		Label label = UI.Find<Label>(c);
		c.pText = "投入";
		Assert.Equal("投入", label.Text);
		c.pTextAlign = (int)ContentAlignment.TopLeft;
		Assert.Equal("TopLeft", c.getTextAlignStr());

		string name = c.getFontName();
		c.setFont("", 20, 1, 3);
		// Size 0, style 16 (beyond FontStyle's combined 15) and unit 7 (beyond GraphicsUnit's
		// largest, 6) are each out of range, so this call changes nothing.
		c.setFont("", 0, 16, 7);
		// Style 1 is Bold and unit 3 is GraphicsUnit.Point, hence "20 Point".
		Assert.Equal(new object[] { name, 20f, 1, 3, "20 Point" },
			new object[] { c.getFontName(), c.getFontSize(), c.getFontStyle(), c.getFontUnit(), c.getFontSizeStr() });

		c.setBackColorFromName("Red");
		c.setForeColorFromName("Blue");
		Assert.Equal(new[] { Color.Red.ToArgb(), Color.Blue.ToArgb() }, new[] { c.pBackColor, c.pForeColor });
		c.setBkRGB(0x123456);
		Assert.Equal(unchecked((int)0xFF123456), c.pBackColor);

		// A real 2 by 2 PNG is written so that setImageFile has an image file to load.
		string image = Path.ChangeExtension(Pages.Make("x"), ".png");
		using (Bitmap b = new Bitmap(2, 2)) b.Save(image, ImageFormat.Png);
		c.setImageFile(image);
		Assert.NotNull(label.Image);
		c.setImageFile("");
		Assert.Null(label.Image);
	}
}
