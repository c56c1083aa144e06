using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class XXXFormTests
{
	// job 18: the window from its start; dropped files fill its box and raise onDropFile...
	[Fact]
	public void DroppedFilesFillTheBoxAndRaiseOnDropFile()
	{
		string title = null, box = null, got = null, info = null;
		UI.Run(() => UI.Main(typeof(XXX.FormX)), f =>
		{
			XXX.FormX form = (XXX.FormX)f;
			form.onDropFile += paths => got = paths;
			Assert.Equal(DragDropEffects.All, UI.DropFiles(form, "a.txt", "b.txt"));
			title = form.Text;
			box = UI.Find<TextBox>(form).Text;
			info = form.getInfo1();
		});
		Assert.Equal("ファイル ドロップ テスト", title);
		Assert.Equal("a.txt\r\nb.txt\r\n", box);
		Assert.Equal("a.txt\nb.txt\n", got);
		Assert.Equal(Application.ExecutablePath, info);
	}

	// ...and runApp shows the form on a thread of its own, without holding up its caller.
	[Fact]
	public void RunAppShowsTheFormAndReturnsAtOnce()
	{
		XXX.FormX form = new XXX.FormX();
		ManualResetEvent shown = new ManualResetEvent(false);
		ApartmentState apartment = ApartmentState.Unknown;
		form.Shown += (s, e) => { apartment = Thread.CurrentThread.GetApartmentState(); shown.Set(); };
		form.runApp();
		Assert.True(shown.WaitOne(10000));
		Assert.Equal(ApartmentState.STA, apartment);
		form.Invoke(new Action(form.Close));
	}
}
