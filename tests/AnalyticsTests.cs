/*
 * Checks the analytics wrapper against its tracker, which records every hit it sends in its Hits
 * list. Each send call should add one hit carrying the expected parameter keys, and a call with a
 * blank required value should add nothing. The timer should return elapsed milliseconds once per
 * start, and setting TrackerId should replace the tracker. xUnit builds a new instance for every
 * test, so the constructor's TestHost.Reset runs before each one.
 */
using System.Threading;
using GaldaLin.TouchApp.Viewer.Android;
using Xunit;

namespace GaldaLin.TouchApp.Tests
{
	public class AnalyticsTests
	{
		public AnalyticsTests()
		{
			TestHost.Reset();
		}

		[Fact]
		public void HitsCarryTheirValuesAndBlankOnesAreNotSent()
		{
			var tracker = DroidAnalytics.GATracker;
			Assert.Equal( "UA-00000000-0", tracker.Get( "&tid" ) );

			DroidAnalytics.SendScreenView( "Home" );
			// Each check reads only the last hit, so it tests the hit just sent whatever came
			// before it.
			Assert.Equal( "screenview", tracker.Hits[ tracker.Hits.Count - 1 ][ "&t" ] );
			DroidAnalytics.SendEvent( "Menu", "Open" );
			var hit = tracker.Hits[ tracker.Hits.Count - 1 ];
			Assert.Equal( new[] { "Home", "Menu", "Open" }, new[] { hit[ "&cd" ], hit[ "&ec" ], hit[ "&ea" ] } );
			// Without a label or value, the event hit leaves out those keys entirely instead of
			// sending them empty.
			Assert.False( hit.ContainsKey( "&el" ) || hit.ContainsKey( "&ev" ) );
			DroidAnalytics.SendEvent( "Menu", "Open", "Footer", 3 );
			hit = tracker.Hits[ tracker.Hits.Count - 1 ];
			Assert.Equal( new[] { "Footer", "3" }, new[] { hit[ "&el" ], hit[ "&ev" ] } );
			DroidAnalytics.SendTiming( "Load", "Page", 120 );
			Assert.Equal( "120", tracker.Hits[ tracker.Hits.Count - 1 ][ "&utt" ] );
			DroidAnalytics.SendError( "Boom", true );
			Assert.Equal( "1", tracker.Hits[ tracker.Hits.Count - 1 ][ "&exf" ] );
			DroidAnalytics.SetTenant( 42 );
			Assert.Equal( "42", tracker.Hits[ tracker.Hits.Count - 1 ][ "&cd1" ] );

			// The hit count is taken before the blank calls: a blank screen name, an empty
			// category, a null action, an empty timing name and zero milliseconds. An unchanged
			// count afterwards shows none of them sent anything.
			int sent = tracker.Hits.Count;
			DroidAnalytics.SendScreenView( " " );
			DroidAnalytics.SendEvent( "", "Open" );
			DroidAnalytics.SendEvent( "Menu", null );
			DroidAnalytics.SendTiming( "Load", "", 5 );
			DroidAnalytics.SendTiming( "Load", "Page", 0 );
			Assert.Equal( sent, tracker.Hits.Count );
		}

		[Fact]
		public void TimerAndTrackerIdChanges()
		{
			// EndTimer returns 0 when no timer is running, and again once a running timer has been
			// ended.
			Assert.Equal( 0, DroidAnalytics.EndTimer() );
			DroidAnalytics.StartTimer();
			Thread.Sleep( 30 );
			Assert.InRange( DroidAnalytics.EndTimer(), 30, 5000 );
			Assert.Equal( 0, DroidAnalytics.EndTimer() );

			var before = DroidAnalytics.GATracker;
			DroidAnalytics.TrackerId = "UA-12345-1";
			try
			{
				Assert.NotSame( before, DroidAnalytics.GATracker );
				DroidAnalytics.SendScreenView( "Other" );
				// The new tracker starts with no earlier hits, so index 0 is the screen view just
				// sent.
				Assert.Equal( "UA-12345-1", DroidAnalytics.GATracker.Hits[ 0 ][ "&tid" ] );
			}
			finally
			{
				// TrackerId is static state, so the id checked by the other test is put back even
				// when an assertion fails.
				DroidAnalytics.TrackerId = "UA-00000000-0";
			}
		}
	}
}
