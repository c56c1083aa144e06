// Does the script host's part for XXX.Test (ProgId ZZZ.yyy): creates it, hooks farFuncX and
// prints what its members give back.
using System;

class Program
{
	static void Main()
	{
		XXX.Test t = new XXX.Test();
		t.farFuncX += n => Console.WriteLine("farFuncX(" + n + ")");
		t.evtTest(5);
		Console.WriteLine("methodX: " + t.methodX("abc"));
		t.propX = 12;
		Console.WriteLine("propX: " + t.propX);
		Console.WriteLine("getNewGuid(\"B\"): " + t.getNewGuid("B"));
		Console.WriteLine("getClsid: " + t.getClsid());
		Console.WriteLine("getPlogId: " + t.getPlogId());
		Console.WriteLine(t.getInfo1());
		Console.WriteLine(t.getInfo2());
	}
}
