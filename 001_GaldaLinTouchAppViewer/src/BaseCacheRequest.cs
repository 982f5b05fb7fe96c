using System;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Threading;
using System.Threading.Tasks;

namespace GaldaLin.TouchApp.Viewer
{
	/// <summary>
	/// Base class for one HTTP fetch of a fixed absolute URI. Subclasses consume the result through
	/// HandleResponseSync, which may receive null when no usable response arrives.
	/// </summary>
	public abstract class BaseCacheRequest
	{
		const string TAG = "BaseCacheRequest";

		const int MAX_RETRIES = 3;
		public abstract void HandleResponseSync( CacheResponse response );
		private Uri _requestUri;

		static BaseCacheRequest()
		{
			// Revalidate makes the client check cached content with the server, so a 304 response
			// is expected and is passed on rather than treated as a failure.
			DefaultCachePolicy = new HttpRequestCachePolicy( HttpRequestCacheLevel.Revalidate );
		}

		protected BaseCacheRequest( Uri requestUri )
		{
			this.RequestUri = requestUri;
		}

		protected BaseCacheRequest( string requestUriString )
			: this( new Uri( requestUriString, UriKind.Absolute ) )
		{
		}

		/// <summary>
		/// Gets or sets the default UserAgent to be used for HttpRequests.
		/// Platform implementations must set this DefaultUserAgent to the correct value
		/// for the platform's HttpWebRequest implementation before making any requests.
		/// </summary>
		public virtual string UserAgent
		{
			get;
			set;
		}

		public static HttpRequestCachePolicy DefaultCachePolicy
		{
			get;
			set;
		}
		public virtual HttpRequestCachePolicy CachePolicy
		{
			get;
			set;
		}

		public virtual Uri RequestUri
		{
			get { return _requestUri; }
			protected set
			{
				if( value == null )
				{
					throw new ArgumentNullException( "RequestUri" );
				}
				if( !value.IsAbsoluteUri )
				{
					throw new ArgumentOutOfRangeException( "RequestUri", value, "Request Uri must be an absolute Uri" );
				}

				_requestUri = value;
			}
		}

		public virtual void DoRequestSync()
		{
			var response = GetResponseSync();
			HandleResponseSync( response );
		}

		public virtual Task DoRequestAsync()
		{
			return DoRequestAsync( CancellationToken.None );
		}

		public virtual async Task DoRequestAsync( CancellationToken cancellationToken )
		{
			cancellationToken.ThrowIfCancellationRequested();
			var response = await GetResponseAsync( cancellationToken ).ConfigureAwait( false );

			// The response is released after the handler, also when cancellation skips it.
			using( response != null ? response.Response : null )
			{
				await HandleResponseAsync( response, cancellationToken ).ConfigureAwait( false );
			}
		}

		/// <summary>
		/// Makes a blocking request and returns a <see cref="CacheResponse"/> containing the HttpWebRequest and HttpWebResponse objects.
		/// The returned HttpWebResponse's Stream point must be positioned at the beginning of the stream.
		/// Use the method overload with a RequestHandler parameter to automatically dispose the objects created by this method.
		/// </summary>
		/// <returns>CacheResponse value containing the HttpWebRequest and a HttpWebResponse objects</returns>
		protected virtual CacheResponse GetResponseSync()
		{
			var req = MakeRequest();
			try
			{
				var resp = req.GetResponse() as HttpWebResponse;
				return new CacheResponse( req.RequestUri, resp );
			}
			catch( WebException wex )
			{
				var resp = wex.Response as HttpWebResponse;
				if( resp != null )
				{
					var statusCode = (int)resp.StatusCode;
					// 304 and 4xx responses are passed to the handler. Other HTTP errors and
					// network errors yield null.
					if( resp.StatusCode == HttpStatusCode.NotModified || ( statusCode > 399 && statusCode < 500 ) )
					{
						return new CacheResponse( req.RequestUri, resp );
					}
				}
				return null;
			}
			catch( Exception )
			{
				throw;
			}
		}

		/// <summary>
		/// Makes an asynchronous request to the RequestUri and returns a <see cref="CacheResponse"/> containing the HttpWebRequest and HttpWebResponse objects.
		/// The returned HttpWebResponse's Stream point must be positioned at the beginning of the stream.
		/// Use one of the method overloads with a RequestHandler parameter to automatically dispose the objects created by this method.
		/// </summary>
		/// <param name="cancellationToken">A <see cref="CancellationToken"/> that can be used to cancel the request</param>
		/// <returns>CacheResponse value containing the HttpWebRequest and a HttpWebResponse objects</returns>
		protected virtual async Task<CacheResponse> GetResponseAsync( CancellationToken cancellationToken )
		{
			HttpWebResponse resp;

			try
			{
				// Each attempt builds a new request because an HttpWebRequest cannot be sent
				// twice. With MAX_RETRIES = 3, server errors such as 500 and failures with no
				// response are retried, while 304 and 4xx stop the retries at once.
				var responseTask = TaskUtil.RetryOnFault<WebResponse>( () =>
				{
					cancellationToken.ThrowIfCancellationRequested();
					return MakeRequest().GetResponseAsync();
				}, MAX_RETRIES, ( e ) =>
				{
					var wex = e as WebException;
					if( wex == null )
					{
						return Task.FromResult( true ); // if it's not a WebException, try again
					}

					var wresp = wex.Response as HttpWebResponse;
					if( wresp == null )
					{
						return Task.FromResult( true ); // no response, try again
					}

					var statusCode = (int)wresp.StatusCode;
					if( wresp.StatusCode == HttpStatusCode.NotModified || ( statusCode > 399 && statusCode < 500 ) )
					{
						return Task.FromResult( false );
					}

					return Task.FromResult( true ); // all other cases are retryable
				} );

				// The cast yields null for a response that is not HTTP, and a CacheResponse is
				// still built around it.
				resp = await responseTask as HttpWebResponse;

				return new CacheResponse( RequestUri, resp );
			}
			catch( WebException wex )
			{
				var errorResp = wex.Response as HttpWebResponse;
				if( errorResp != null )
				{
					var statusCode = (int)errorResp.StatusCode;
					if( errorResp.StatusCode == HttpStatusCode.NotModified || ( statusCode > 399 && statusCode < 500 ) )
					{
						return new CacheResponse( RequestUri, errorResp );
					}
				}

				return null;
			}
			catch( OperationCanceledException )
			{
				throw;
			}
			catch( Exception )
			{
				throw;
			}
		}

		/// <summary>
		/// Makes an HttpWebRequest given the RequestUri with the specified UserAgent.
		/// </summary>
		/// <returns></returns>
		protected virtual HttpWebRequest MakeRequest()
		{
			var request = HttpWebRequest.CreateHttp( RequestUri );

			// set the UserAgent
			if( !String.IsNullOrWhiteSpace( UserAgent ) )
			{
				request.UserAgent = UserAgent;
			}
			else if( !String.IsNullOrWhiteSpace( AppCore.DefaultUserAgent ) )
			{
				request.UserAgent = AppCore.DefaultUserAgent;
			}

			// set the RequestCachePolicy from the instance, fall back to default if not specified
			if( CachePolicy != null || DefaultCachePolicy != null )
			{
				request.CachePolicy = CachePolicy ?? DefaultCachePolicy;
			}

			request.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;

			return request;
		}

		public virtual Task HandleResponseAsync( CacheResponse response, CancellationToken cancellationToken )
		{
			if( cancellationToken.IsCancellationRequested )
			{
				return TaskUtil.FromCanceled( cancellationToken );
			}

			// The handler runs on the thread pool because subclasses only implement the blocking
			// HandleResponseSync.
			return Task.Run( () =>
			{
				cancellationToken.ThrowIfCancellationRequested();
				HandleResponseSync( response );
			}, cancellationToken );
		}
	}
}
