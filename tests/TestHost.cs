using System;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Diagnostics.Metrics;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using GaldaLin.TouchApp.Viewer;
using Stubs.Server;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace GaldaLin.TouchApp.Tests
{
	/// <summary>
	/// The host the tests share: the server stand-in and an application Context with a fresh data folder.
	/// </summary>
	static class TestHost
	{
		static AppServer _server;

		public static AppServer Server
		{
			get
			{
				if( _server == null )
				{
					_server = new AppServer( Path.Combine( AppContext.BaseDirectory, "ServerData" ) );
					_server.Start();
				}
				return _server;
			}
		}

		static readonly object AppWork = new object();
		static readonly AsyncLocal<object> _appFlow = new AsyncLocal<object>( OnAppFlowChanged );
		static int _appWorkRunning;
		static long _httpRequests;
		static MeterListener _http;

		static void OnAppFlowChanged( AsyncLocalValueChangedArgs<object> args )
		{
			if( args.ThreadContextChanged )
			{
				Interlocked.Add( ref _appWorkRunning, args.CurrentValue == AppWork ? 1 : args.PreviousValue == AppWork ? -1 : 0 );
			}
		}

		/// <summary>
		/// Marks the main looper's flow, so that every task, continuation and request that the app's
		/// code begins there carries the mark, and counts the HTTP client's requests under way.
		/// </summary>
		static void TrackAppWork()
		{
			Host.Run( () => _appFlow.Value = AppWork );
			_http = new MeterListener();
			_http.InstrumentPublished = ( instrument, listener ) =>
			{
				if( instrument.Meter.Name == "System.Net.Http" && instrument.Name == "http.client.active_requests" )
				{
					listener.EnableMeasurementEvents( instrument );
				}
			};
			_http.SetMeasurementEventCallback<long>( ( instrument, value, tags, state ) => Interlocked.Add( ref _httpRequests, value ) );
			_http.Start();
		}

		/// <summary>
		/// Whether the app's work has ended: nothing posted to the main looper, no work begun there running
		/// or queued on the thread pool, no HTTP request sent or answer being written and AppCore's save done.
		/// </summary>
		static bool AppIsIdle()
		{
			Host.Idle();
			var save = (System.Threading.Tasks.Task)typeof( AppCore ).GetField( "_saveCurInfoTask", BindingFlags.Static | BindingFlags.NonPublic ).GetValue( null );
			return Volatile.Read( ref _appWorkRunning ) == 0 && ThreadPool.PendingWorkItemCount == 0
				&& Interlocked.Read( ref _httpRequests ) == 0 && Server.Answering == 0 && ( save == null || save.IsCompleted );
		}

		/// <summary>
		/// Starts the server when needed and gives the app a new, empty data folder and fresh state.
		/// </summary>
		public static void Reset()
		{
			if( _http == null )
			{
				TrackAppWork();
			}
			// the last test's work (such as MainActivity's app-info refresh) ends before the state it writes is replaced;
			// idle twice in a row, so that a response read just now has started its continuation
			var waited = System.Diagnostics.Stopwatch.StartNew();
			for( int idle = 0; idle < 2; idle = AppIsIdle() ? idle + 1 : 0 )
			{
				Assert.True( waited.Elapsed.TotalSeconds < 30, string.Format( "The app's work has not ended: {0} running, {1} queued, {2} requests, {3} answering", _appWorkRunning, ThreadPool.PendingWorkItemCount, _httpRequests, Server.Answering ) );
				Thread.Sleep( 10 );
			}
			Server.FailNext = 0;
			lock( Server.Requests )
			{
				Server.Requests.Clear();
			}
			foreach( var id in new[] { 7, 9, 11 } )
			{
				Server.SetSubscription( id, false );
			}
			var data = Path.Combine( Path.GetTempPath(), "galdalin-tests", Guid.NewGuid().ToString( "N" ) );
			Application.Context = new Context( data, Path.Combine( AppContext.BaseDirectory, "Assets" ) );
			Host.Run( () => Host.Stack.Clear() );
			Host.Started.Clear();
			Host.Dialogs.Clear();
			Host.Notifications.CancelAll();
			Android.Widget.Toast.Shown.Clear();
			Android.Locations.LocationManager.DeviceLocation = null;
			com.microsoft.windowsazure.messaging.NotificationHub.Registrations.Clear();
			Cache.Instance.Clear();
			foreach( var field in typeof( AppCore ).GetFields( BindingFlags.Static | BindingFlags.NonPublic ) )
			{
				if( !field.IsInitOnly && !field.IsLiteral )
				{
					field.SetValue( null, field.FieldType.IsValueType ? Activator.CreateInstance( field.FieldType ) : null );
				}
			}
		}
	
		/// <summary>
		/// Waits, as the device does, until the condition holds (or five seconds pass) and asserts it.
		/// </summary>
		public static void WaitFor( Func<bool> condition )
		{
			for( int i = 0; i < 100 && !condition(); i++ )
			{
				Thread.Sleep( 50 );
				Host.Idle();
			}
			Assert.True( condition() );
		}

		/// <summary>
		/// Sets what AppCore caches from the bundled app, to stand for another kind of build.
		/// </summary>
		public static void SetAppCore( string field, bool value )
		{
			typeof( AppCore ).GetField( field, BindingFlags.Static | BindingFlags.NonPublic ).SetValue( null, (bool?)value );
		}

		public static View View( string name )
		{
			return Host.Top.FindViewById( Resources.IdOf( "@id/" + name ) );
		}

		public static void Click( string name )
		{
			Host.Run( () => View( name ).PerformClick() );
		}

		public static void Type( string name, string text )
		{
			Host.Run( () => ( (Android.Widget.EditText)View( name ) ).Text = text );
		}

		public static string Text( string name )
		{
			return ( (Android.Widget.TextView)View( name ) ).Text;
		}

		public static Intent LastStarted()
		{
			lock( Host.Started )
			{
				return Host.Started.LastOrDefault();
			}
		}
	}
}
