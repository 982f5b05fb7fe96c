using GaldaLin.TouchApp.Viewer.Android.Webservice;
using GaldaLin.TouchApp.Viewer.Utils;
using System;
using System.Threading;
using System.Threading.Tasks;
using WSAppInfo = GaldaLin.TouchApp.Viewer.Android.Webservice.AppInfoRoot;

namespace GaldaLin.TouchApp.Viewer
{
	/// <summary>
	/// Helper class to create Tasks for getting and updating AppInfo.
	/// Uses the App's email & AppId to make the webservice call.
	/// </summary>
	public static class AppInfoCache
	{
		const string TAG = "AppInfoCache";

		private static Task<AppInfo> _getTask = null;
		private static readonly object _lock = new object();

		/// <summary>
		/// Gets a Task that will retrieve an AppInfo object from the webservice.
		/// The Task will complete when the webservice call returns.
		/// The Task's result will be the retrieved AppInfo, or null if nothing was returned.
		/// </summary>
		/// <exception cref="ArgumentNullException">Thrown if either <paramref name="email"/> or <paramref name="appId"/> parameters
		/// are null or empty.</exception>
		/// <param name="email">The email address for the App</param>
		/// <param name="appId">The Id of the App</param>
		/// <returns>A Task that will complete with a <see cref="AppInfo"/> result.</returns>
		public static Task<AppInfo> GetAppInfoAsync( string email, string appId )
		{
			if( string.IsNullOrWhiteSpace( email ) )
			{
				throw new ArgumentNullException( "email" );
			}
			if( string.IsNullOrWhiteSpace( appId ) )
			{
				throw new ArgumentNullException( "appId" );
			}

			return Task.Run<AppInfo>( () => GetAppInfoInternal( email, appId ) );
		}

		/// <summary>
		/// Gets a Task that will retrieve an AppInfo object from the webservice.
		/// The Task will complete when the webservice call returns.
		/// The Task's result will be the retrieved AppInfo, or null if nothing was returned.
		/// </summary>
		/// <returns>A Task that will complete with a <see cref="AppInfo"/> result.</returns>
		public static Task<AppInfo> GetAppInfoAsync()
		{
			lock( _lock )
			{
				// Concurrent callers share one in-flight request. Once it has completed, the next
				// call starts a fresh request.
				if( _getTask == null || _getTask.IsCompleted )
				{
					var bundleInfo = AppCore.BundleAppInfo;
					// bundleInfo is read outside the lambda so a missing bundle AppInfo throws
					// here, to the caller, rather than faulting the task.
					_getTask = Task.Run<AppInfo>( () => GetAppInfoInternal( bundleInfo.MemberId, bundleInfo.AppId ) );
				}
				return _getTask;
			}
		}

		static AppInfo GetAppInfoInternal( string email, string appId )
		{
			// The webservice proxy is disposed after each call. The endpoint comes from
			// buildinfo.xml, so a missing BuildInfo throws here and faults the task.
			using( var service = new Data() )
			{
				service.Url = AppCore.BuildInfoData.WebServiceAddress;
				var wsApp = service.GetAppInfo( email, appId );
				if( wsApp == null )
				{
					return null;
				}

				return wsApp.ToPortable();
			}
		}

		static AppInfo GetAppInfoInternal( int memberId, int appId )
		{
			using( var service = new Data() )
			{
				service.Url = AppCore.BuildInfoData.WebServiceAddress;
				var wsApp = service.GetAppInfo2( memberId, appId );
				if( wsApp == null )
				{
					return null;
				}

				return wsApp.ToPortable();
			}
		}

		/// <summary>
		/// Gets a Task that will update the AppInfo stored locally with the current AppInfo from the webservice.
		/// </summary>
		/// <param name="cancelToken"></param>
		/// <returns></returns>
		public static Task UpdateAppInfo( CancellationToken cancelToken = default( CancellationToken ) )
		{
			if( cancelToken.IsCancellationRequested )
			{
				return TaskUtil.FromCanceled( cancelToken );
			}

			// if the app is a Preview App, get the info from the webservice using the email and guid
			// else get the info using the bundled Member Id and App Id
			Task<AppInfo> wsTask;
			// Preview apps look up the app by the email and id held in the current AppInfo. Other
			// apps use the member id and app id bundled with the app.
			if( AppCore.IsPreviewApp )
			{
				wsTask = AppInfoCache.GetAppInfoAsync( AppCore.CurrentAppInfo.MemberEmail, AppCore.CurrentAppInfo.AppId.ToString() );
			}
			else
			{
				wsTask = AppInfoCache.GetAppInfoAsync();
			}

			return wsTask.ContinueWith( ( t ) =>
			{
				// This checks the token again because the webservice call may have finished after
				// cancellation was requested.
				cancelToken.ThrowIfCancellationRequested();
				try{
				AppInfo wsApp = t.Result;
				// The changes go onto a copy, so the cached CurrentAppInfo is replaced only once
				// SaveAppInfo has written the file.
				AppInfo curApp = AppCore.CurrentAppInfo.StreamCopy();
				if( wsApp == null )
				{
					TraceLog.Warn( TAG, "Webservice returned null for AppInfo, assuming App is no longer active" );
					// must mean this App is no longer active or has been deleted - revoke preview mode
					curApp.IsActive = false;
					curApp.CanPreview = false;
				}
				else
				{
					curApp.IsActive = wsApp.IsActive;
					curApp.CanPreview = wsApp.CanPreview;
					curApp.DisabledUri = wsApp.DisabledUri;
					curApp.EnableZoom = wsApp.EnableZoom;
					curApp.EnableZoomUI = wsApp.EnableZoomUI;
					curApp.Orientation = wsApp.Orientation;
					curApp.UserAgent = wsApp.UserAgent;
					curApp.FooterBaseUri = wsApp.FooterBaseUri;
					curApp.MultiTenantTitle = wsApp.MultiTenantTitle;
					curApp.EnableGATrackingIDAndroid = wsApp.EnableGATrackingIDAndroid;
					curApp.EnableGATrackingIDiOS = wsApp.EnableGATrackingIDiOS;
					curApp.GATrackingIDAndroid = wsApp.GATrackingIDAndroid;
					curApp.GATrackingIDiOS = wsApp.GATrackingIDiOS;
					curApp.CacheEnabledAndroid = wsApp.CacheEnabledAndroid;
					curApp.CacheEnablediOS = wsApp.CacheEnablediOS;
					curApp.ShareContent = wsApp.ShareContent;

					// A blank or non-absolute WebUrl from the service is ignored and the existing
					// start URL is kept.
					if( string.IsNullOrWhiteSpace( wsApp.WebUrl ) || !Uri.IsWellFormedUriString( wsApp.WebUrl, UriKind.Absolute ) )
					{
						TraceLog.Error( TAG, string.Format( "WebUrl '{0}' is invalid, not updating starting url", wsApp.WebUrl ) );
					}
					else if( curApp.WebUrl != wsApp.WebUrl )
					{
						TraceLog.Info( TAG, string.Format( "Setting start url to {0}", wsApp.WebUrl ) );
						curApp.WebUrl = wsApp.WebUrl;
					}
				}

				// The save task is returned and then unwrapped, so the returned Task completes
				// only after the file has been written.
				return AppCore.SaveAppInfo( curApp );
				} catch( Exception ex ) { 
				TraceLog.Unexpected( TAG, ex, "UpdateAppInfo" ); 
				throw; }
			}, cancelToken ).Unwrap();
		}

		public static Task<ApplicationView> GetAppViewAsync( string email, string appId )
		{
			return GetAppViewAsync( email, appId, CancellationToken.None );
		}

		public static Task<ApplicationView> GetAppViewAsync( string email, string appId, CancellationToken cancellationToken )
		{
			if( cancellationToken.IsCancellationRequested )
			{
				return TaskUtil.FromCanceled<ApplicationView>( cancellationToken );
			}

			// Cancellation is checked once, before the call. The SOAP request itself cannot be
			// interrupted by the token.
			return Task<ApplicationView>.Run( () =>
			{
				using( var service = new Data() )
				{
					service.Url = AppCore.BuildInfoData.WebServiceAddress;
					cancellationToken.ThrowIfCancellationRequested();
					return service.InfoObj( email, appId );
				}
			}, cancellationToken );
		}
	}
}
