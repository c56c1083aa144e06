// A small window that hosts IconPit.CtrlX and writes each of its events to the console.
using System;
using System.Windows.Forms;

class Program
{
	[STAThread]
	static void Main()
	{
		IconPit.CtrlX pit = new IconPit.CtrlX();
		pit.Dock = DockStyle.Fill;
		// Each handler writes the code it gets in hexadecimal, so a code of 26 prints as 0x1A.
		pit.onDropFile += (paths, code) => Console.WriteLine("onDropFile(" + paths + ", 0x" + code.ToString("X") + ")");
		pit.onDropText += (text, code) => Console.WriteLine("onDropText(" + text + ", 0x" + code.ToString("X") + ")");
		pit.onDropLink += (text, code) => Console.WriteLine("onDropLink(" + text + ", 0x" + code.ToString("X") + ")");
		pit.onClick += code => Console.WriteLine("onClick(0x" + code.ToString("X") + ")");
		pit.onDoubleClick += code => Console.WriteLine("onDoubleClick(0x" + code.ToString("X") + ")");
		Form form = new Form();
		form.Text = "IconPit";
		// The client area is set to the control's starting size before the control is added, so
		// the filled control opens at that size.
		form.ClientSize = pit.Size;
		form.Controls.Add(pit);
		Application.Run(form);
	}
}
