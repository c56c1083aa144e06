using System.Drawing;
using System.Windows.Forms;
using Xunit;

public class XXXCtrlTests
{
	// job 17: two files dropped fill the box, one a line, and reach onDropFile each ended by '\n';
	// setBkColor's opaque colour and the fore colour reach the box...
	[Fact]
	public void DroppedFilesAreListedAndColoursReachTheBox()
	{
		XXX.CtrlX c = new XXX.CtrlX();
		string got = null;
		c.onDropFile += paths => got = paths;
		Assert.Equal(DragDropEffects.All, UI.DropFiles(c, "a.txt", "b.txt"));
		TextBox box = UI.Find<TextBox>(c);
		Assert.Equal(new[] { "a.txt", "b.txt", "" }, box.Lines);
		Assert.Equal("a.txt\nb.txt\n", got);
		Assert.Equal(DragDropEffects.None, UI.Drop(c, new DataObject(DataFormats.UnicodeText, "text"), 1));

		c.setBkColor(0x00FF00);
		c.ForeColor = Color.Red;
		Assert.Equal(new[] { unchecked((int)0xFF00FF00), Color.Red.ToArgb() }, new[] { box.BackColor.ToArgb(), box.ForeColor.ToArgb() });
	}
}
