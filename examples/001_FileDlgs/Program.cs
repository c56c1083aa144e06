// Does the script host's part for FileDlgs.CtrlX: opens its open, save and folder dialogs in turn,
// printing what each show() gives, then a few of its queries.
using System;

class Program
{
	[STAThread]
	static void Main()
	{
		FileDlgs.CtrlX x = new FileDlgs.CtrlX();
		FileDlgs.OpenDlg open = x.newOpenDlg();
		open.Title = "ファイルを開く";
		open.Filter = "テキスト|*.txt|すべて|*.*";
		open.Multiselect = true;
		Console.WriteLine("open: " + open.show());
		Console.WriteLine("save: " + x.newSaveDlg().show());
		Console.WriteLine("folder: " + x.newFolderDlg().show());
		Console.WriteLine("CurrentDir: " + x.CurrentDir);
		Console.WriteLine("getSpFolderPath(5): " + x.getSpFolderPath(5));
		Console.WriteLine("ExpandEnvStr(\"%HOME%\"): " + x.ExpandEnvStr("%HOME%"));
		Console.WriteLine("isPathRooted(\"a/b\"): " + x.isPathRooted("a/b"));
	}
}
