/*
 * Tests the page cache and the request base class against the local test server. Fetch downloads a
 * page into a local file with its content type and revalidates it on later fetches. It serves the
 * stored file while the server is stopped and returns null for a missing page or after Clear.
 * Dispose restarts the server so a test that stopped it does not leave later tests offline. Probe
 * subclasses BaseCacheRequest only to capture what reaches HandleResponseSync.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using GaldaLin.TouchApp.Viewer;
using Xunit;

namespace GaldaLin.TouchApp.Tests
{
	public class CacheTests : IDisposable
	{
		const string Page = "http://127.0.0.1:8790/files/apps/7/index.html";

		public CacheTests()
		{
			TestHost.Reset();
		}

		public void Dispose()
		{
			TestHost.Server.Stop();
			TestHost.Server.Start();
		}

		[Fact]
		public async Task StoredPageIsRevalidatedAndServedOffline()
		{
			var first = await Cache.Instance.Fetch( Page );
			Assert.Contains( "<h1>Demo App</h1>", File.ReadAllText( first.File ) );
			Assert.Equal( "text/html", first.ContentType );

			var second = await Cache.Instance.Fetch( Page );
			// Revalidating an unchanged page keeps the same local file.
			Assert.Equal( first.File, second.File );

			TestHost.Server.Stop();
			var offline = await Cache.Instance.Fetch( Page );
			Assert.Equal( first.File, offline.File );
			Assert.True( File.Exists( offline.File ) );

			Cache.Instance.Clear();
			Assert.Null( await Cache.Instance.Fetch( Page ) );
			Assert.False( File.Exists( first.File ) );
		}

		[Fact]
		public async Task MissingPageStoresAndAnswersNothing()
		{
			Assert.Null( await Cache.Instance.Fetch( "http://127.0.0.1:8790/files/apps/7/missing.html" ) );
			TestHost.Server.Stop();
			Assert.Null( await Cache.Instance.Fetch( "http://127.0.0.1:8790/files/apps/7/missing.html" ) );
		}

		[Fact]
		public async Task ServerErrorsAreRetriedAndRequestsCarryTheUserAgent()
		{
			// With two server errors queued the request still ends with OK, so it retries at least
			// twice before giving up.
			TestHost.Server.FailNext = 2;
			var request = new Probe { UserAgent = "Probe/1.0" };
			await request.DoRequestAsync();
			Assert.Equal( HttpStatusCode.OK, request.Status );
			Assert.Equal( "Probe/1.0", TestHost.Server.LastUserAgent );

			// With more failures queued than the request retries, the handler still runs, but with
			// a null response.
			TestHost.Server.FailNext = 100;
			request = new Probe();
			await request.DoRequestAsync();
			Assert.True( request.Handled );
			Assert.Null( request.Response );
			// A request with no UserAgent set sends AppCore.DefaultUserAgent.
			Assert.Equal( AppCore.DefaultUserAgent, TestHost.Server.LastUserAgent );
		}

		class Probe : BaseCacheRequest
		{
			public Probe()
				: base( Page )
			{
			}

			public bool Handled;
			public CacheResponse Response;
			public HttpStatusCode? Status;

			public override void HandleResponseSync( CacheResponse response )
			{
				Handled = true;
				Response = response;
				// A null response leaves Status null instead of throwing.
				Status = response != null ? response.Response.StatusCode : (HttpStatusCode?)null;
			}
		}
	}
}
