using System;
using System.IO;
using System.Reflection;
using System.Linq;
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

		/// <summary>
		/// Starts the server when needed and gives the app a new, empty data folder and fresh state.
		/// </summary>
		public static void Reset()
		{
			// lets the last test's work (such as MainActivity's app-info refresh) end in its own folder
			int seen;
			do
			{
				seen = Server.Requests.Count + Android.Util.Log.Lines.Count;
				Thread.Sleep( 100 );
				Host.Idle();
			}
			while( Server.Requests.Count + Android.Util.Log.Lines.Count != seen );
			var save = (System.Threading.Tasks.Task)typeof( AppCore ).GetField( "_saveCurInfoTask", BindingFlags.Static | BindingFlags.NonPublic ).GetValue( null );
			if( save != null )
			{
				( (IAsyncResult)save ).AsyncWaitHandle.WaitOne( 5000 );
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
