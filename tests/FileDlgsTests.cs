/*
 * Drives the FileDlgs open, save and folder dialogs through UI.Run, inside the message loop of
 * each show(). The tests type names and press buttons as a user would, then check what show()
 * returns for a pick and for a cancel. Each test points its dialog at a fresh folder from
 * Pages.Make. The last test checks CtrlX's environment, folder and path queries against values
 * read straight from Environment and Path.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using FileDlgs;

public class FileDlgsTests
{
	// Types a name in the open dialog's file-name box, as a user would, then presses a button.
	static Action<Form> Pick(string name, string button)
	{
		return f =>
		{
			// The file-name box is taken to be the first editable (DropDown) combo box among the
			// dialog's direct controls.
			f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = name;
			Press(f, button);
		};
	}

	static void Press(Form f, string button)
	{
		f.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
	}

	// job 1: one pick, two picks with Multiselect, and "" on cancel...
	[Fact]
	public void OpenDialogGivesThePickedFiles()
	{
		string a = Pages.Make("a.txt"), dir = Path.GetDirectoryName(a), b = Path.Combine(dir, "b.txt");
		File.WriteAllText(b, "");
		OpenDlg dlg = new CtrlX().newOpenDlg();
		dlg.Title = "開く";
		dlg.Filter = "テキスト|*.txt|すべて|*.*";
		dlg.InitDir = dir;
		string got = null, title = null;
		// There are two steps on the dialog: the first reads its title, and the next types a.txt
		// and presses Open, which ends show().
		UI.Run(() => got = dlg.show(), f => title = f.Text, Pick("a.txt", "Open"));
		Assert.Equal("開く", title);
		Assert.Equal(a, got);
		dlg.Multiselect = true;
		// Several names go in quoted and separated by spaces, and the result is their full paths
		// joined by a newline.
		UI.Run(() => got = dlg.show(), Pick("\"a.txt\" \"b.txt\"", "Open"));
		Assert.Equal(a + "\n" + b, got);
		UI.Run(() => got = dlg.show(), f => Press(f, "Cancel"));
		Assert.Equal("", got);
	}

	// job 2
	[Fact]
	public void SaveDialogGivesTheName()
	{
		string dir = Path.GetDirectoryName(Pages.Make("a.txt"));
		SaveDlg dlg = new CtrlX().newSaveDlg();
		dlg.InitDir = dir;
		string got = null;
		UI.Run(() => got = dlg.show(), Pick("new.txt", "Save"));
		Assert.Equal(Path.Combine(dir, "new.txt"), got);
		UI.Run(() => got = dlg.show(), f => Press(f, "Cancel"));
		Assert.Equal("", got);
	}

	// job 3
	[Fact]
	public void FolderDialogGivesTheFolder()
	{
		string dir = Path.GetDirectoryName(Pages.Make("a.txt"));
		FolderDlg dlg = new CtrlX().newFolderDlg();
		dlg.SelectedPath = dir;
		string got = null;
		UI.Run(() => got = dlg.show(), f => Press(f, "OK"));
		Assert.Equal(dir, got);
		UI.Run(() => got = dlg.show(), f => Press(f, "Cancel"));
		Assert.Equal("", got);
	}

	// job 4: the queries, against values the test sets itself...
	[Fact]
	public void QueriesAnswerFromTheEnvironment()
	{
		CtrlX x = new CtrlX();
		Environment.SetEnvironmentVariable("FILEDLGS_TEST", "値");
		Assert.Equal("値", x.getEnvVar("FILEDLGS_TEST"));
		Assert.Equal("[値]", x.ExpandEnvStr("[%FILEDLGS_TEST%]"));
		// Setting the variable to null removes it, after which getEnvVar is expected to give null.
		Environment.SetEnvironmentVariable("FILEDLGS_TEST", null);
		Assert.Null(x.getEnvVar("FILEDLGS_TEST"));

		string before = x.CurrentDir, dir = Path.GetDirectoryName(Pages.Make("a.txt"));
		x.CurrentDir = dir;
		Assert.Equal(dir, Environment.CurrentDirectory);
		// The process-wide current folder is put back, so later tests start from where this one
		// began.
		x.CurrentDir = before;

		// A number that names no special folder is expected to give an empty string.
		Assert.Equal("", x.getSpFolderPath(12345));
		Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal), x.getSpFolderPath(5));
		Assert.Equal(string.Join("\n", Environment.GetCommandLineArgs()), x.getCmdLineArgs());
		Assert.Equal(Environment.CommandLine, x.getCmdLine());
		Assert.Equal(new string(Path.GetInvalidFileNameChars()), x.getInvalidFileChars());
		Assert.Equal(new string(Path.GetInvalidPathChars()), x.getInvalidPathChars());
		Assert.True(x.isPathRooted("/tmp"));
		Assert.False(x.isPathRooted("a/b"));
	}
}
