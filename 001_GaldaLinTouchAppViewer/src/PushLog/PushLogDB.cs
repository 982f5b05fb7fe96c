using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GaldaLin.TouchApp.PushLog;
using SQLite.Net;

namespace GaldaLin.TouchApp.Viewer
{
	/// <summary>
	/// The push log: the pushes received and those the server has sent the current app. The server
	/// is asked again only once the refresh timeout has passed.
	/// </summary>
	public class PushLogDB
	{
		const string TAG = "PushLogDB";

		static readonly TimeSpan REFRESH_INTERVAL = TimeSpan.FromMinutes( 15 );

		private readonly SQLiteConnection _db;
		private DateTime _nextRefresh = DateTime.MinValue;

		public PushLogDB( SQLiteConnection db )
		{
			_db = db;
			_db.CreateTable<Logs>();
		}

		/// <summary>
		/// The logs, newest first.
		/// </summary>
		public List<Logs> GetLogs()
		{
			return _db.Table<Logs>().OrderByDescending( l => l.DateSent ).ToList();
		}

		public void AddLog( Logs log )
		{
			_db.Insert( log );
		}

		public void MarkRead( Logs log )
		{
			log.IsRead = true;
			_db.Update( log );
		}

		public void DeleteAll()
		{
			_db.DeleteAll<Logs>();
		}

		/// <summary>
		/// Makes the next RefreshLogs ask the server.
		/// </summary>
		public void ResetRefreshTimeout()
		{
			_nextRefresh = DateTime.MinValue;
		}

		/// <summary>
		/// When the refresh is due, stores the server's pushes for the current app, keeping what was
		/// read, and sets the next refresh later.
		/// </summary>
		public async Task RefreshLogs()
		{
			if( DateTime.UtcNow < _nextRefresh )
			{
				return;
			}

			var pushes = await AppCore.ServerApi.GetPushes( AppCore.CurrentAppInfo.AppId ).ConfigureAwait( false );
			_db.RunInTransaction( () =>
			{
				foreach( var log in pushes.Select( p => p.ToLogs() ) )
				{
					var stored = _db.Find<Logs>( log.Id );
					log.IsRead = stored != null && stored.IsRead;
					_db.InsertOrReplace( log );
				}
			} );
			_nextRefresh = DateTime.UtcNow + REFRESH_INTERVAL;
			TraceLog.Debug( TAG, "Stored {0} pushes from the server", pushes.Count );
		}
	}
}
