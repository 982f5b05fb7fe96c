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
	}
}
