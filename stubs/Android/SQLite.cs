// Stand-in for the SQLite.Net-PCL package (not served): its SQLiteConnection over sqlite-net-pcl's, which
// does the SQLite work.
namespace SQLite.Net.Interop
{
	public interface ISQLitePlatform
	{
	}
}

namespace SQLite.Net.Platform.XamarinAndroid
{
	public class SQLitePlatformAndroid : SQLite.Net.Interop.ISQLitePlatform
	{
	}
}

namespace SQLite.Net
{
	public class SQLiteConnection : global::SQLite.SQLiteConnection
	{
		public SQLiteConnection (Interop.ISQLitePlatform sqlitePlatform, string databasePath)
			: base (databasePath)
		{
		}
	}
}
