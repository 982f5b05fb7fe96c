using System;
using System.Threading;
using System.Threading.Tasks;

namespace GaldaLin.TouchApp.Viewer
{
	public static class TaskUtil
	{
		public static Task FromCanceled( CancellationToken cancellationToken )
		{
			return Task.FromCanceled( cancellationToken );
		}

		public static Task<T> FromCanceled<T>( CancellationToken cancellationToken )
		{
			return Task.FromCanceled<T>( cancellationToken );
		}

		/// <summary>
		/// Runs <paramref name="function"/> up to <paramref name="maxTries"/> times while it faults and
		/// <paramref name="retryWhen"/> answers true for the fault; the last fault is rethrown.
		/// </summary>
		public static async Task<T> RetryOnFault<T>( Func<Task<T>> function, int maxTries, Func<Exception, Task<bool>> retryWhen )
		{
			for( int tries = 1; ; tries++ )
			{
				try
				{
					return await function().ConfigureAwait( false );
				}
				catch( Exception ex ) when( tries < maxTries )
				{
					if( !await retryWhen( ex ).ConfigureAwait( false ) )
					{
						throw;
					}
				}
			}
		}
	}
}
