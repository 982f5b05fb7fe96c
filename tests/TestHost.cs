using System;
using System.IO;
using System.Reflection;
using Android.App;
using Android.Content;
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
			foreach( var field in typeof( AppCore ).GetFields( BindingFlags.Static | BindingFlags.NonPublic ) )
			{
				if( !field.IsInitOnly && !field.IsLiteral )
				{
					field.SetValue( null, field.FieldType.IsValueType ? Activator.CreateInstance( field.FieldType ) : null );
				}
			}
		}
	}
}
