// A small window that hosts XXX.CtrlX and writes its onDropFile event to the console.
using System;
using System.Windows.Forms;

class Program
{
	[STAThread]
	static void Main()
	{
		XXX.CtrlX box = new XXX.CtrlX();
		box.Dock = DockStyle.Fill;
		box.onDropFile += paths => Console.Write("onDropFile:\n" + paths);
		Form form = new Form();
		form.Text = "XXX.CtrlX";
		form.ClientSize = box.Size;
		form.Controls.Add(box);
		Application.Run(form);
	}
}
