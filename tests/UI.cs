using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Xunit;

// The windows are shown one at a time on the test's own thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class UI
{
	// Runs a part's own message loop (its Main, a dialog's show(), ...) and, from inside it, each
	// step in turn on the newest open window; then closes every window left open, so the loop ends.
	public static void Run(Action loop, params Action<Form>[] steps)
	{
		ExceptionDispatchInfo failed = null;
		int next = 0;
		Timer timer = null;
		Action schedule = null;
		// Each step has a timer of its own, set before the step runs, so that the next step (or the
		// closing) can answer a window that the step opens; Mono fires no timer while its Tick runs.
		schedule = () =>
		{
			Timer own = timer = new Timer();
			own.Interval = 200;
			own.Tick += (s, e) =>
			{
				own.Dispose();
				if (next >= steps.Length)
				{
					// the newest window a tick, until the loop ends: a window closed while it is still
					// loading, under a message box, stays open
					if (Application.OpenForms.Count > 0) Application.OpenForms.Cast<Form>().Last().Close();
					schedule();
					return;
				}
				int step = next++;
				schedule();
				try { steps[step](Application.OpenForms.Cast<Form>().Last()); }
				catch (Exception ex) { failed = failed ?? ExceptionDispatchInfo.Capture(ex); next = steps.Length; }
			};
			own.Start();
		};
		schedule();
		loop();
		timer.Dispose();
		if (failed != null) failed.Throw();
	}

	// A program's start, as `mono PROGRAM.exe args` runs it.
	public static void Main(Type program, params string[] args)
	{
		MethodInfo main = program.Assembly.EntryPoint;
		main.Invoke(null, main.GetParameters().Length == 0 ? null : new object[] { args });
	}

	// A drop as Windows Forms hands it to a control: DragEnter, then DragDrop where it was taken.
	public static DragDropEffects Drop(Control c, IDataObject data, int keyState)
	{
		DragEventArgs e = new DragEventArgs(data, keyState, 0, 0, DragDropEffects.All, DragDropEffects.None);
		Raise(c, "OnDragEnter", e);
		if (e.Effect != DragDropEffects.None) Raise(c, "OnDragDrop", e);
		return e.Effect;
	}

	public static DragDropEffects DropFiles(Control c, params string[] paths)
	{
		return Drop(c, new DataObject(DataFormats.FileDrop, paths), 1);
	}

	// Raises a control's own event through its protected On... method, as Windows Forms does.
	public static void Raise(Control c, string onEvent, EventArgs e)
	{
		c.GetType().GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null)
			.Invoke(c, new object[] { e });
	}

	public static T Find<T>(Control c) where T : Control
	{
		return c.Controls.OfType<T>().FirstOrDefault() ?? c.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(x => x != null);
	}
}
