/*
 * Makes pages and Shell Link shortcuts on disk, then runs the unsafeIE FormX from its entry point
 * through UI.Run. From inside its message loop the tests check the current folder, the title,
 * drops and the script object. Pages gives each file a folder of its own, so the current folder
 * tells which file the form opened. Link writes just enough of the Shell Link format for the
 * Shell32 reader to find the target.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;
using unsafeIE;

// Pages and shortcuts that the tests make in folders of their own.
static class Pages
{
	public static string Make(string name)
	{
		// Each call gets a new folder, named by a GUID's 32 hex digits, so files with the same
		// name never meet.
		string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		string path = Path.Combine(dir, name);
		File.WriteAllText(path, "<html><body>page</body></html>");
		return path;
	}

	// A Shell Link file whose LinkInfo holds the target's folder and name as its local base path
	// and common path suffix, after an empty ID list.
	public static string Link(string target)
	{
		string lnk = Path.ChangeExtension(Make("x"), ".lnk");
		// The base path ends in a slash so that base path and suffix join into the full target
		// path. Each string ends in a zero byte, where the reader stops.
		byte[] basePath = Encoding.Default.GetBytes(Path.GetDirectoryName(target) + "/\0");
		byte[] suffix = Encoding.Default.GetBytes(Path.GetFileName(target) + "\0");
		MemoryStream ms = new MemoryStream();
		BinaryWriter w = new BinaryWriter(ms);
		// The header holds size 0x4C, then 16 bytes, then LinkFlags 0x3 at offset 20 (ID list and
		// LinkInfo present), then 52 bytes, 76 bytes in all.
		w.Write(0x4C); w.Write(new byte[16]); w.Write(0x3); w.Write(new byte[52]);
		// The ID list has size 2 and holds only its zero terminator, so LinkInfo starts at 76 + 2
		// + 2 = 80.
		w.Write((ushort)2); w.Write((ushort)0);
		// LinkInfo holds its size, a 0x1C-byte header size, flags 1 at +8 (local base path
		// present), and no volume ID.
		w.Write(0x1C + basePath.Length + suffix.Length); w.Write(0x1C); w.Write(1); w.Write(0);
		// The base path sits at +0x1C with no network part, and the suffix follows right after it.
		// For /tmp/d/page.html the base path "/tmp/d/" with its zero is 8 bytes, so the suffix
		// offset is 0x1C + 8 = 36.
		w.Write(0x1C); w.Write(0); w.Write(0x1C + basePath.Length);
		w.Write(basePath); w.Write(suffix);
		File.WriteAllBytes(lnk, ms.ToArray());
		return lnk;
	}

	public static void Completed(WebBrowser browser, string url)
	{
		// Fires DocumentCompleted for the given address through the protected method, so the form
		// reacts as if that page had loaded.
		UI.Raise(browser, "OnDocumentCompleted", new WebBrowserDocumentCompletedEventArgs(new Uri(url)));
	}
}

public class UnsafeIETests
{
	// job 10: the page opens, its folder becomes current, the title comes from its address...
	[Fact]
	public void PageOpensInItsFolderWithTitleFromAddress()
	{
		string page = Pages.Make("page.html");
		UI.Run(() => UI.Main(typeof(FormX), page, "a"), f =>
		{
			Assert.Equal(Path.GetDirectoryName(page), Environment.CurrentDirectory);
			Pages.Completed(UI.Find<WebBrowser>(f), "file://" + page);
			Assert.Equal("page.html", f.Text);
		});
	}

	[Fact]
	public void LinkOpensItsTargetAndABrokenOneOnlyTellsSo()
	{
		string target = Pages.Make("page.hta");
		UI.Run(() => UI.Main(typeof(FormX), Pages.Link(target)),
			f => Assert.Equal(Path.GetDirectoryName(target), Environment.CurrentDirectory));
		// a bare name, from the current folder
		string link = Pages.Link(target);
		Environment.CurrentDirectory = Path.GetDirectoryName(link);
		UI.Run(() => UI.Main(typeof(FormX), Path.GetFileName(link)),
			f => Assert.Equal(Path.GetDirectoryName(target), Environment.CurrentDirectory));

		string before = Environment.CurrentDirectory;
		// broken.lnk holds HTML text rather than a Shell Link header, so no target can be read
		// from it.
		string broken = Pages.Make("broken.lnk");
		string message = null;
		// The message box comes first as the newest window; once it closes, the next step sees the
		// form and finds the folder unchanged.
		UI.Run(() => UI.Main(typeof(FormX), broken), box =>
		{
			message = (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box);
			box.Close();
		}, f => Assert.Equal(before, Environment.CurrentDirectory));
		Assert.Equal("リンク先の取得に失敗。", message);
	}

	// job 11: the first dropped file opens, and the dropped list becomes the arguments...
	[Fact]
	public void DroppedFilesOpenTheFirstAndBecomeTheArguments()
	{
		string page = Pages.Make("page.html"), dropped = Pages.Make("dropped.html");
		UI.Run(() => UI.Main(typeof(FormX), page, "a"), f =>
		{
			Assert.Equal(DragDropEffects.All, UI.DropFiles(f, dropped, "x", "y"));
			Assert.Equal(Path.GetDirectoryName(dropped), Environment.CurrentDirectory);
			FormX.ObjForScripting obj = (FormX.ObjForScripting)UI.Find<WebBrowser>(f).ObjectForScripting;
			Assert.Equal("x\ny", obj.getArguments());
			// A text drop is refused with None, so DragDrop is never raised.
			Assert.Equal(DragDropEffects.None, UI.Drop(f, new DataObject(DataFormats.UnicodeText, "text"), 1));
		});
	}

	// job 12: the script object...
	[Fact]
	public void ScriptObjectAnswersForTheWindow()
	{
		string page = Pages.Make("page.html");
		string link = Pages.Link(page);
		UI.Run(() => UI.Main(typeof(FormX), page, "a", "b"), f =>
		{
			FormX.ObjForScripting obj = (FormX.ObjForScripting)UI.Find<WebBrowser>(f).ObjectForScripting;
			Assert.Equal("a\nb", obj.getArguments());
			Assert.Equal(page, obj.getLinkPath(link));
			Assert.Equal(Environment.CommandLine, obj.commandLine);
			Assert.Equal(string.Join("\n", Environment.GetCommandLineArgs()), obj.getCommandLine());
			obj.windowText = "題名";
			Assert.Equal("題名", f.Text);
			obj.width = 500; obj.height = 0; obj.left = 30; obj.top = 40;
			// right and bottom are expected to be left plus width and top plus height, for example
			// 30 + 500 = 530.
			Assert.Equal(new[] { 500, f.Height, 30, 40, 530, 40 + f.Height }, new[] { obj.width, obj.height, obj.left, obj.top, obj.right, obj.bottom });
			obj.detectWorkingArea(true);
			Rectangle area = Screen.PrimaryScreen.WorkingArea;
			Assert.Equal(new[] { area.Left, area.Top, area.Right, area.Bottom, area.Width, area.Height },
				new[] { obj.screenAvailLeft, obj.screenAvailTop, obj.screenAvailRight, obj.screenAvailBottom, obj.screenAvailWidth, obj.screenAvailHeight });
			obj.currentDirectory = "";
			Assert.Equal(Path.GetDirectoryName(page), obj.currentDirectory);
		});
	}
}
