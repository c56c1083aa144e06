/*
 * Uses XXX.Test as a script would: it raises the event before and after a handler is hooked,
 * echoes a string, sets a property, and reads new GUIDs and the class identity.
 */
using System;
using Xunit;

public class XXXTestTests
{
	// job 16: the COM class used as a script would use it...
	[Fact]
	public void EventEchoPropertyGuidsAndClassInfo()
	{
		XXX.Test t = new XXX.Test();
		// Raising the event with no handler hooked is expected not to throw.
		t.evtTest(1);
		int got = 0;
		t.farFuncX += n => got = n;
		t.evtTest(42);
		Assert.Equal(42, got);
		Assert.Equal("こんにちは", t.methodX("こんにちは"));
		t.propX = 7;
		Assert.Equal(7, t.propX);
		Assert.Matches("^[0-9a-f]{32}$", t.getNewGuid("N"));
		Assert.Matches("^{[0-9a-f-]{36}}$", t.getNewGuid("B"));
		Assert.NotEqual(t.getNewGuid(""), t.getNewGuid(""));
		// An unknown format letter such as Q is expected to throw FormatException.
		Assert.Throws<FormatException>(() => t.getNewGuid("Q"));
		Assert.Equal("ZZZ.yyy", t.getPlogId());
		Assert.Equal("4805B120-CC73-4709-B862-38E397C21B4C", t.getClsid());
		Assert.Equal("ProgId: ZZZ.yyy\nclass: XXX.Test\nGuid: 4805B120-CC73-4709-B862-38E397C21B4C", t.getInfo1());
		Assert.StartsWith("006_XXX, Version=", t.getInfo2());
	}
}
