// Stand-in for the Windows shell's COM library (Shell32, "Microsoft Shell Controls And
// Automation"), which Mono does not have. It holds only what 004_unsafeIE and 005_unsafeIEtabs
// call to resolve a .lnk shortcut, and reads the target from the Shell Link file itself.
using System;
using System.IO;
using System.Text;

namespace Shell32
{
	public interface Shell
	{
		Folder NameSpace(object vDir);
	}

	public class ShellClass : Shell
	{
		// null where there is no such folder...
		public Folder NameSpace(object vDir)
		{
			string sDir = Convert.ToString(vDir);
			return Directory.Exists(sDir) ? new Folder(sDir) : null;
		}
	}

	public class Folder
	{
		private string sDir;
		public Folder(string sDir)
		{
			this.sDir = sDir;
		}

		// null where there is no such file...
		public FolderItem ParseName(string bName)
		{
			string sPath = Path.Combine(sDir, bName);
			return File.Exists(sPath) ? new FolderItem(sPath) : null;
		}
	}

	public class FolderItem
	{
		private byte[] data;
		public FolderItem(string sPath)
		{
			data = File.ReadAllBytes(sPath);
		}

		// a Shell Link file starts with its header size, 0x4C, in a 76-byte header...
		public bool IsLink
		{
			get { return data.Length >= 76 && BitConverter.ToUInt32(data, 0) == 0x4C; }
		}

		public object GetLink
		{
			get { return new ShellLinkObject(data); }
		}
	}

	public class ShellLinkObject
	{
		private string sPath = "";
		public ShellLinkObject(byte[] data)
		{
			uint linkFlags = BitConverter.ToUInt32(data, 20);
			int pos = 76;
			// HasLinkTargetIDList: an ID list of a uint16 size comes first...
			if ((linkFlags & 0x1) != 0) pos += 2 + BitConverter.ToUInt16(data, pos);
			// HasLinkInfo: the local base path followed by the common path suffix...
			if ((linkFlags & 0x2) == 0) return;
			uint linkInfoFlags = BitConverter.ToUInt32(data, pos + 8);
			if ((linkInfoFlags & 0x1) == 0) return;
			sPath = ansiString(data, pos + BitConverter.ToInt32(data, pos + 16))
				+ ansiString(data, pos + BitConverter.ToInt32(data, pos + 24));
		}

		private static string ansiString(byte[] data, int start)
		{
			int end = Array.IndexOf(data, (byte)0, start);
			return Encoding.Default.GetString(data, start, end - start);
		}

		public string Path
		{
			get { return sPath; }
		}
	}
}
