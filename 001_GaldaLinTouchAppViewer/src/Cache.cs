using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using SQLiteConnection = SQLite.Net.SQLiteConnection;

namespace GaldaLin.TouchApp.Viewer
{
	/// <summary>
	/// The request's URI and the server's answer; Response is null when none came.
	/// </summary>
	public class CacheResponse
	{
		public CacheResponse( Uri requestUri, HttpWebResponse response )
		{
			RequestUri = requestUri;
			Response = response;
		}

		public Uri RequestUri { get; private set; }

		public HttpWebResponse Response { get; private set; }
	}

	/// <summary>
	/// One stored copy in the cache index.
	/// </summary>
	public class CacheEntry
	{
		[PrimaryKey]
		public string Url { get; set; }
		public string File { get; set; }
		public string ETag { get; set; }
		public string LastModified { get; set; }
		public string ContentType { get; set; }
	}

	/// <summary>
	/// Offline copies of fetched pages. Each fetch revalidates the stored copy with the server; a 200
	/// answer is stored in a new file, and the stored copy is answered on 304 or when no answer comes.
	/// A 4xx answer gives nothing.
	/// </summary>
	public class Cache
	{
		const string TAG = "Cache";

		public static readonly Cache Instance = new Cache();

		private SQLiteConnection _index;
		private readonly object _lock = new object();

		string CacheDir
		{
			get { return AppCore.FilePath( "cache" ); }
		}

		SQLiteConnection Index
		{
			get
			{
				lock( _lock )
				{
					if( _index == null )
					{
						_index = new SQLiteConnection( new SQLite.Net.Platform.XamarinAndroid.SQLitePlatformAndroid(), AppCore.FilePath( "cache.db" ) );
						_index.CreateTable<CacheEntry>();
					}
					return _index;
				}
			}
		}

		/// <summary>
		/// Fetches <paramref name="url"/> through the cache; the stored copy, or null when there is none
		/// to answer.
		/// </summary>
		public async Task<CacheEntry> Fetch( string url, CancellationToken cancellationToken = default( CancellationToken ) )
		{
			var request = new CacheRequest( this, url );
			await request.DoRequestAsync( cancellationToken ).ConfigureAwait( false );
			return request.Result;
		}

		public void Clear()
		{
			lock( _lock )
			{
				Index.DeleteAll<CacheEntry>();
				AppCore.FileSys.DeleteDirectory( CacheDir );
			}
		}

		class CacheRequest : BaseCacheRequest
		{
			readonly Cache _cache;
			readonly CacheEntry _stored;

			public CacheRequest( Cache cache, string url )
				: base( url )
			{
				_cache = cache;
				_stored = cache.Index.Find<CacheEntry>( RequestUri.AbsoluteUri );
				if( _stored != null && !File.Exists( _stored.File ) )
				{
					_stored = null;
				}
			}

			public CacheEntry Result { get; private set; }

			protected override HttpWebRequest MakeRequest()
			{
				var request = base.MakeRequest();
				if( _stored != null )
				{
					if( _stored.ETag != null )
					{
						request.Headers[ HttpRequestHeader.IfNoneMatch ] = _stored.ETag;
					}
					if( _stored.LastModified != null )
					{
						request.IfModifiedSince = DateTime.Parse( _stored.LastModified );
					}
				}
				return request;
			}

			public override void HandleResponseSync( CacheResponse response )
			{
				if( response == null || response.Response == null )
				{
					TraceLog.Info( TAG, "No response for {0}, answering the stored copy", RequestUri );
					Result = _stored;
					return;
				}

				using( var resp = response.Response )
				{
					if( resp.StatusCode == HttpStatusCode.NotModified )
					{
						Result = _stored;
					}
					else if( resp.StatusCode == HttpStatusCode.OK )
					{
						Result = Store( resp );
					}
				}
			}

			CacheEntry Store( HttpWebResponse resp )
			{
				Directory.CreateDirectory( _cache.CacheDir );
				var entry = new CacheEntry
				{
					Url = RequestUri.AbsoluteUri,
					File = AppCore.GetUniqueFilePath( _cache.CacheDir ),
					ETag = resp.Headers[ HttpResponseHeader.ETag ],
					LastModified = resp.Headers[ HttpResponseHeader.LastModified ],
					ContentType = resp.ContentType,
				};
				using( var body = resp.GetResponseStream() )
				using( var file = AppCore.FileSys.OpenWrite( entry.File ) )
				{
					body.CopyTo( file );
				}
				lock( _cache._lock )
				{
					_cache.Index.InsertOrReplace( entry );
				}
				if( _stored != null )
				{
					AppCore.FileSys.DeleteFile( _stored.File );
				}
				return entry;
			}
		}
	}
}
