using System.Windows.Forms;
using Xunit;

public class GuidGenTests
{
	// job 5: the window opens with a new upper-case GUID; 再生成 puts a new one in its place...
	[Fact]
	public void OpensWithGuidAndButtonMakesANewOne()
	{
		string title = null, first = null, second = null;
		UI.Run(() => UI.Main(typeof(GuidGen.Form1)), f =>
		{
			title = f.Text;
			TextBox box = UI.Find<TextBox>(f);
			first = box.Text;
			UI.Find<Button>(f).PerformClick();
			second = box.Text;
		});
		Assert.Equal("GUIDの生成", title);
		Assert.Matches("^[0-9A-F]{8}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{12}$", first);
		Assert.Matches("^[0-9A-F]{8}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{12}$", second);
		Assert.NotEqual(first, second);
	}
}
