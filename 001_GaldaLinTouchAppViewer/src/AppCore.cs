/*
 * Holds app-wide state that is loaded on first use: the private data folder, two SQLite databases,
 * build and app info read from the bundled assets, and the default browser user agent.
 * CurrentAppInfo reads the saved appinfo.xml in the data folder, or the bundled copy when none is
 * saved. SaveAppInfo writes a new copy on a chain of background tasks and then replaces the cached
 * value. ReloadAppInfo clears the cache so the next read loads again. Only the cached app info and
 * the save chain are guarded by _lock; the other lazy fields are set without locking.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;
using GaldaLin.TouchApp.Viewer.Utils;
using SQLite.Net.Interop;
using SQLite.Net.Platform.XamarinAndroid;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GaldaLin.TouchApp.Viewer
{
	static class AppCore
	{
		const string DATA_FOLDER = "data";
		const string TAG = "AppCore";

		public const int GEN_FILE_NUM_CHARS = 32;

		public const string GEN_FILE_SUFFIX = ".dat";

		public const string GEN_FILE_CHARS = "abcdefghijklmnopqrstuvwxyz0123456789_~-";

		public const string PREF_FILE_NAME = "PreferencesFile";
		public const string PREF_KEY_WEBVIEW_REFRESH = "KEY_WEBVIEW_REFRESH";

		public const string APPINFO_FILE = "appinfo.xml";

		public static readonly API.ServerApi ServerApi = new API.ServerApi();

		private static string _dataPath = null;

		private static string _defaultUserAgent = null;
		private static PushLogDB _pushLogDB = null;
		private static TenantDB _tenantDB = null;

		private static AppInfo _BundleAppInfo = null;
		private static bool _BundleAppInfoInitialized = false;


		private static AppInfo _CurAppInfo = null;

		private static bool _BuildInfoInitialized = false; //true once loading buildinfo.xml has been attempted
		private static BuildInfo _BuildInfo = null;

		private static readonly object _lock = new object();

		private static Task _saveCurInfoTask = null;

		/// <summary>
		/// Filled from BundleAppInfo on first read and kept for the life of the process, so later
		/// changes to the current app info do not affect them.
		/// </summary>
		private static bool? _isPreviewApp;
		private static bool? _isMulti;

		private static readonly SQLitePlatformAndroid _sqlPlatform = new SQLitePlatformAndroid();

		public static bool IsPreviewApp
		{
			get
			{
				if( !_isPreviewApp.HasValue )
				{
					_isPreviewApp = BundleAppInfo.Build == AppInfo.BuildType.Preview;
				}

				return _isPreviewApp.Value;
			}
		}

		/// <summary>
		/// Indicates if the current app is in multi-tenant mode
		/// </summary>
		public static bool IsMulti
		{
			get
			{
				if( !_isMulti.HasValue )
				{
					_isMulti = BundleAppInfo.IsMultiTenant;
				}

				return _isMulti.Value;
			}
		}

		public static bool IsDisabled
		{
			get
			{
				// Preview apps never report disabled; other apps follow the IsActive flag of the
				// saved or bundled current info.
				return !AppCore.IsPreviewApp && !AppCore.CurrentAppInfo.IsActive;
			}
		}

		public static Task SaveAppInfo( AppInfo info )
		{
			if( info == null )
			{
				TraceLog.Warn( TAG, "Ignoring call to SaveCurrentAppInfo with null argument" );
				// A null argument returns the pending save chain so callers can still await
				// earlier saves, or an already completed task when nothing is pending.
				return( _saveCurInfoTask ?? Task.FromResult( true ) );
			}

			lock( _lock )
			{
				// Each save is chained onto the previous one so writes reach the file in call
				// order. ContinueWith runs even when the earlier save faulted, so one failed write
				// does not block later ones.
				if( _saveCurInfoTask != null )
				{
					_saveCurInfoTask = _saveCurInfoTask.ContinueWith( t => { SaveAppInfoInternal( info ); } );
				}
				else
				{
					_saveCurInfoTask = Task.Run( () => { SaveAppInfoInternal( info ); } );
				}

				return _saveCurInfoTask;
			}
		}

		static void SaveAppInfoInternal( AppInfo info )
		{
			string curInfoPath = Path.Combine( AppCore.DataPath, "appinfo.xml" );
			try
			{
				using( var stream = AppCore.FileSys.OpenWrite( curInfoPath ) )
				{
					info.WriteToStream( stream );
				}
				// The cache is replaced only after the write succeeded, keeping CurrentAppInfo in
				// line with the file; on failure the exception is rethrown and the returned task
				// faults.
				lock( _lock )
				{
					_CurAppInfo = info;
				}
			}
			catch( Exception ex )
			{
				TraceLog.Error( TAG, "Failed saving appinfo xml - {0}", ex.GetType().Name );
				throw;
			}
		}

		public static void ReloadAppInfo()
		{
			lock( _lock )
			{
				// The next CurrentAppInfo read loads the file again, or the bundled asset if no
				// file is saved.
				_CurAppInfo = null;
			}
		}

		/// <summary>
		/// If app is in multi-tenant mode and the current tenant specifies a custom ShareContent value, that will be returned
		/// instead of the value from the CurrentAppInfo
		/// </summary>
		public static string ShareContent
		{
			get
			{
				string value = AppCore.CurrentAppInfo.ShareContent;
				if( AppCore.IsMulti )
				{
					var tenant = AppCore.TenantDB.CurrentTenant;
					// A tenant with Id 0 counts as no tenant. A real tenant's value replaces the
					// app's even when blank; for example Id 5 with ShareContent "  " makes the
					// property return null.
					if( tenant != null && tenant.Id != 0 )
					{
						value = tenant.ShareContent;
					}
				}

				return string.IsNullOrWhiteSpace( value ) ? null : value;
			}
		}

		public static string GetUniqueFilePath( string dir )
		{
			return Path.Combine( dir, GetUniqueFileName( dir ) );
		}

		/// <summary>
		/// Generates a unique file name in the <paramref name="dir"/> directory
		/// </summary>
		/// <param name="dir"></param>
		/// <returns></returns>
		public static string GetUniqueFileName( string dir )
		{
			string fileName = GenerateRandomFileName( GEN_FILE_SUFFIX );

			var filePath = Path.Combine( dir, fileName );

			int tries = 0;
			// Draws new names while the candidate exists, giving up after 2000 redraws with
			// InvalidOperationException.
			while( FileSys.FileExists( filePath ) )
			{
				fileName = GenerateRandomFileName( GEN_FILE_SUFFIX );
				filePath = Path.Combine( dir, fileName );
				if( ( ++tries ) >= 2000 )
				{
					throw new InvalidOperationException( string.Format( @"Unable to generate a unique file name in {0} after {1} attempts. This most likely means there are too many files in the directory.", dir, tries ) );
				}
			}
			return fileName;
		}

		public static string GenerateRandomFileName( string suffix = AppCore.GEN_FILE_SUFFIX )
		{
			// Yields the 36-character hyphenated GUID text followed by the suffix, such as a GUID
			// plus ".dat".
			return System.Guid.NewGuid() + suffix;
		}

		public static string DataPath
		{
			get
			{
				if( _dataPath == null )
				{
					// Context.GetDir creates the folder when it does not exist, so later file
					// paths built from it have a parent directory.
					_dataPath = Application.Context.GetDir( DATA_FOLDER, FileCreationMode.Private ).AbsolutePath;
				}
				return _dataPath;
			}
		}

		/// <summary>
		/// The path of <paramref name="name"/> in the data folder.
		/// </summary>
		public static string FilePath( string name )
		{
			return Path.Combine( AppCore.DataPath, name );
		}

		/// <summary>
		/// The folder of the tenants' icons, in the data folder.
		/// </summary>
		public static string TENANT_DIR
		{
			get { return FilePath( "tenants" ); }
		}

		public static IFileSystemAdapter FileSys
		{
			get { return DefaultFileSystemAdapter.Instance; }
		}

		public static PushLogDB PushLogDB
		{
			get
			{
				if( _pushLogDB == null )
				{
					string pushLogPath = System.IO.Path.Combine( AppCore.DataPath, "PushLog.db" );

					// One connection per database file is opened on first access and kept for the
					// process lifetime.
					_pushLogDB = new PushLogDB( new SQLite.Net.SQLiteConnection( AppCore._sqlPlatform, pushLogPath ) );
				}
				return _pushLogDB;
			}
		}

		public static TenantDB TenantDB
		{
			get
			{
				if( _tenantDB == null )
				{
					string tenantDbPath = System.IO.Path.Combine( AppCore.DataPath, "tenants.db" );
					_tenantDB = new TenantDB( new SQLite.Net.SQLiteConnection( AppCore._sqlPlatform, tenantDbPath ) );
				}
				return _tenantDB;
			}
		}

		public static BuildInfo BuildInfoData
		{
			get
			{
				// A failed read caused by an IOException is logged and still marks the data as
				// loaded, so it stays null without retrying. Any other exception is rethrown
				// before the flag is set, so the next access tries again.
				if( !_BuildInfoInitialized )
				{
					try
					{
						var context = Application.Context;
						using( var input = context.Assets.Open( "buildinfo.xml" ) )
						{
							_BuildInfo = BuildInfo.FromStream( input );
						}
					}
					catch( IOException ex )
					{
						TraceLog.Error( TAG, "Error reading bundle BuildInfo.xml: {0} - {1}", ex.GetType().Name, ex.Message );
					}
					catch( Exception ex )
					{
						TraceLog.Error( TAG, "Error loading bundle BuildInfo.xml: {0} - {1}", ex.GetType().Name, ex.Message );
						throw;
					}
					_BuildInfoInitialized = true;
				}
				return _BuildInfo;
			}
		}

		public static AppInfo BundleAppInfo
		{
			get
			{
				// Missing or unreadable assets leave the value null for good, while other
				// exceptions propagate and leave the flag unset.
				if( !_BundleAppInfoInitialized )
				{
					try
					{
						_BundleAppInfo = AppCore.LoadBundleAppInfo();
					}
					catch( IOException )
					{
						TraceLog.Error( TAG, "Could not read AppInfo from assets" );
					}
					catch( Java.IO.IOException )
					{
						TraceLog.Error( TAG, "Could not find or read AppInfo from assets" );
					}
					_BundleAppInfoInitialized = true;
				}
				return _BundleAppInfo;
			}
		}

		public static AppInfo CurrentAppInfo
		{
			get
			{
				lock( _lock )
				{
					// The whole load runs under the lock, so concurrent readers wait for one load.
					// An IOException leaves the cache null, and the next access tries again.
					if( _CurAppInfo == null )
					{
						string curInfoPath = Path.Combine( AppCore.DataPath, "appinfo.xml" );
						try
						{
							if( AppCore.FileSys.FileExists( curInfoPath ) )
							{
								using( var stream = AppCore.FileSys.OpenRead( curInfoPath ) )
								{
									_CurAppInfo = FastLoader.LoadAppInfo( stream );
								}
							}
							else
							{
								_CurAppInfo = LoadBundleAppInfo();
							}
						}
						catch( IOException )
						{
							TraceLog.Error( TAG, "Error reading Current AppInfo" );
						}
					}
					return _CurAppInfo;
				}
			}
		}

		public static string DefaultUserAgent
		{
			get
			{
				if( _defaultUserAgent == null )
				{
					// Jelly Bean MR1 or later we can make a call without affecting the UI.
					if( Build.VERSION.SdkInt >= BuildVersionCodes.JellyBeanMr1 )
					{
						_defaultUserAgent = WebSettings.GetDefaultUserAgent( Application.Context );
					}
					else
					{
						// Before API 17 the agent can only be read from a live WebView. The second
						// null check inside the lock stops a thread that waited on the lock from
						// creating another WebView.
						lock( _uaLock )
						{
							if( _defaultUserAgent != null )
							{
								return _defaultUserAgent;
							}

							SetDefaultUserAgent();
						}
					}
				}

				return _defaultUserAgent;
			}
		}

		static void SetDefaultUserAgent()
		{
			// A WebView must be built on the main thread. When already on it the work runs
			// directly, because posting and then waiting there would block forever. Other threads
			// post the work and block until the event is set.
			if( Looper.MyLooper() == Looper.MainLooper )
			{
				MakeWebviewAndGetDefaultUA( null );
			}
			else
			{
				var handler = new Handler( Looper.MainLooper );
				using( var mre = new ManualResetEventSlim() )
				{
					handler.Post( () => MakeWebviewAndGetDefaultUA( mre ) );
					mre.Wait();
				}
			}
		}

		static void MakeWebviewAndGetDefaultUA( ManualResetEventSlim mre )
		{
			var wv = new WebView( Application.Context );
			_defaultUserAgent = wv.Settings.UserAgentString;
			// Destroy releases the native WebView before the managed wrapper is disposed.
			wv.Destroy();
			wv.Dispose();
			wv = null;

			if( mre != null )
			{
				mre.Set();
			}
		}

		static readonly object _uaLock = new object();
		#region Helpers

		/// <summary>
		/// Throws when the asset is missing or unreadable; BundleAppInfo and CurrentAppInfo decide
		/// how that is handled.
		/// </summary>
		private static AppInfo LoadBundleAppInfo()
		{
			var context = Application.Context;
			using( var input = context.Assets.Open( "appinfo.xml" ) )
			{
				return FastLoader.LoadAppInfo( input );
			}
		}
		#endregion
	}
}
