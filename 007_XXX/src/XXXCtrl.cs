/*
 * Accepts files dragged onto the control, lists their paths one per line in a read-only text box
 * filling it, and raises onDropFile with the same paths. ComSourceInterfaces maps that event to
 * the ITestEvt dispatch interface so COM hosts can receive it, and color changes are copied to the
 * text box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace XXX
{
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ITestEvt {
		[DispId(1)]
		void onDropFile(string paths);
	}
	[Guid("7ADE5D90-8082-4015-84CF-4F916E546C70")]
	[ComSourceInterfaces(typeof(ITestEvt))]
	public class CtrlX : UserControl
	{
		public delegate void TDelegate1(string paths);
		public event TDelegate1 onDropFile;
		private TextBox textBox1;
		private void CtrlX_DragEnter(object sender, DragEventArgs evt)
		{
			// Only file-drop data is accepted; anything else gets the no-drop cursor.
			if (evt.Data.GetDataPresent(DataFormats.FileDrop))
			{
				evt.Effect = DragDropEffects.All;
			}
			else
			{
				evt.Effect = DragDropEffects.None;
			}
		}
		private void CtrlX_DragDrop(object sender, DragEventArgs evt)
		{
			string[] files = (string[])evt.Data.GetData(DataFormats.FileDrop, false);
			string paths = "";
			string pathsCrLf = "";
			// Each path gets a trailing separator: "\n" for the event and "\r\n" for the TextBox.
			// For example, two files give "a\nb\n".
			for (int i=0;i<files.Length;i++)
			{
				paths = paths + files[i] + "\n";
				pathsCrLf = pathsCrLf + files[i] + "\r\n";
			}
			textBox1.Text = pathsCrLf;
			// Copying the event to a local keeps the null check and the call on the same delegate.
			TDelegate1 handler = onDropFile;
			if (handler != null)
			{
				handler(paths);
			}
		}

		public CtrlX() {
			AllowDrop = true;
			DragDrop += new DragEventHandler(CtrlX_DragDrop);
			DragEnter += new DragEventHandler(CtrlX_DragEnter);
			Width=400;Height=300;

			// TextBox
			textBox1 = new TextBox();
			textBox1.Text = "この中に、ファイル アイコンを、投げ入れると、パスを通知する。";
			textBox1.ReadOnly = true;
			textBox1.Multiline = true;
			textBox1.ScrollBars = ScrollBars.Vertical;
			textBox1.Width = ClientSize.Width;
			textBox1.Height = ClientSize.Height;
			textBox1.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
			this.Font = new Font(this.Font.Name,12,this.Font.Style,this.Font.Unit);
			this.BackColor = SystemColors.Window;
			this.ForeColor = SystemColors.WindowText;

			this.Controls.Add(textBox1);
		}
		protected override void OnBackColorChanged(EventArgs e) {
			textBox1.BackColor=this.BackColor;
			base.OnBackColorChanged(e);
		}
		protected override void OnForeColorChanged(EventArgs e) {
			textBox1.ForeColor=this.ForeColor;
			base.OnForeColorChanged(e);
		}
		public void setBkColor(int iRGB)
		{
			// Sets alpha to 0xFF so the color is opaque, with iRGB giving the low 24 bits as
			// 0xRRGGBB. For example, 0x00FF00 gives opaque green.
			this.BackColor=Color.FromArgb(unchecked((int)0xFF000000)|iRGB);
		}
	}
}
