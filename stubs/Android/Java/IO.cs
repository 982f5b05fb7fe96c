// Stand-in for Java.IO.File (Mono.Android): a path on this machine's disk.
using System.IO;

namespace Java.IO
{
	public class FileNotFoundException : IOException
	{
		public FileNotFoundException (string message) : base (message) {}
	}

	public class File : Java.Lang.Object
	{
		public File (string path)
		{
			// GetFullPath also folds '..' segments, which Java's getAbsolutePath keeps.
			AbsolutePath = Path.GetFullPath (path);
		}

		public File (File dir, string name)
			: this (Path.Combine (dir.AbsolutePath, name))
		{
		}

		public string AbsolutePath { get; private set; }

		public bool Exists ()
		{
			return System.IO.File.Exists (AbsolutePath) || Directory.Exists (AbsolutePath);
		}

		public bool Mkdirs ()
		{
			if (Directory.Exists (AbsolutePath))
				return false;
			Directory.CreateDirectory (AbsolutePath);
			return true;
		}
	}
}
