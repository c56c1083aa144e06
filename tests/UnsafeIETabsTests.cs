/*
 * Runs the unsafeIE_tabs FormX from its entry point with a page and arguments, then checks its
 * tabs from inside its message loop. The tabs are the children of the first panel, and each tab
 * holds a show button and then a close button. The web browsers live in the last panel. Each page
 * is made in a fresh folder, so the current folder shows which page opened.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using unsafeIE_tabs;

public class UnsafeIETabsTests
{
	static Control[] Tabs(Form f)
	{
		// Ordering by Left gives the tabs in the order they appear on screen, whatever their order
		// in Controls.
		return f.Controls.OfType<Panel>().First().Controls.Cast<Control>().OrderBy(t => t.Left).ToArray();
	}

	static FormX.ObjForScripting Script(Form f)
	{
		return (FormX.ObjForScripting)UI.Find<WebBrowser>(f).ObjectForScripting;
	}

	// job 13: the page on the command line opens in the first tab, its folder current...
	[Fact]
	public void PageOpensInTheFirstTab()
	{
		string page = Pages.Make("page.html");
		UI.Run(() => UI.Main(typeof(FormX), page, "a"), f =>
		{
			Assert.Single(Tabs(f));
			Assert.Equal(Path.GetDirectoryName(page), Environment.CurrentDirectory);
			Assert.Equal("a", Script(f).getArguments());
		});
		// a shortcut's bare name, from the current folder
		string link = Pages.Link(page);
		Environment.CurrentDirectory = Path.GetDirectoryName(link);
		UI.Run(() => UI.Main(typeof(FormX), Path.GetFileName(link)),
			f => Assert.Equal(Path.GetDirectoryName(page), Environment.CurrentDirectory));
	}

	// jobs 14 and 15: each drop opens a tab with its own arguments; a tab's button shows its page,
	// x closes it and moves the later tabs left...
	[Fact]
	public void DropsOpenTabsThatSwitchAndClose()
	{
		string page = Pages.Make("page.html");
		UI.Run(() => UI.Main(typeof(FormX), page, "a"), f =>
		{
			UI.DropFiles(f, Pages.Make("one.html"), "b");
			UI.DropFiles(f, Pages.Make("two.html"), "c");
			Assert.Equal(Path.GetDirectoryName(page), Environment.CurrentDirectory);
			Control[] tabs = Tabs(f);
			// Tabs sit 120 pixels apart from the left edge, so the first three are at 0, 120 and
			// 240.
			Assert.Equal(new[] { 0, 120, 240 }, tabs.Select(t => t.Left));
			Assert.Equal("c", Script(f).getArguments());
			WebBrowser[] browsers = f.Controls.OfType<Panel>().Last().Controls.Cast<WebBrowser>().ToArray();
			// The first page finishing while the third tab is shown is expected to leave the title
			// empty until its own tab is shown.
			Pages.Completed(browsers[0], "file://" + page);
			Assert.Equal("", f.Text);
			((Button)tabs[0].Controls[0]).PerformClick();
			Assert.Equal("page.html", f.Text);
			Assert.Equal("a", Script(f).getArguments());
			((Button)tabs[1].Controls[1]).PerformClick();
			// Closing the second tab removes it and moves the third tab into its place at 120.
			Assert.Equal(new[] { tabs[0], tabs[2] }, Tabs(f));
			Assert.Equal(120, tabs[2].Left);
			((Button)tabs[2].Controls[0]).PerformClick();
			Assert.Equal("c", Script(f).getArguments());
			((Button)tabs[0].Controls[1]).PerformClick();
			((Button)tabs[2].Controls[1]).PerformClick();
			Assert.Empty(Tabs(f));
			Assert.Equal("UnsafeIE_tabs", f.Text);
		});
	}

	[Fact]
	public void EleventhPageIsRefused()
	{
		string page = Pages.Make("page.html");
		string message = null;
		UI.Run(() => UI.Main(typeof(FormX), page), f =>
		{
			// A width of 1200 is exactly ten 120-pixel tabs.
			f.Width = 1200;
			for (int i = 1; i < 10; i++) UI.DropFiles(f, page);
			Assert.Equal(10, Tabs(f).Length);
			// The eleventh drop opens a message box; the next step reads and closes it, and the
			// last step checks that the count stayed at ten.
			UI.DropFiles(f, page);
		}, box =>
		{
			message = (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box);
			box.Close();
		}, f => Assert.Equal(10, Tabs(f).Length));
		Assert.Equal("これ以上は、ページを追加出来ない。", message);
	}
}
