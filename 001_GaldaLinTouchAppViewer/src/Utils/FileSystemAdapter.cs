using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace GaldaLin.TouchApp.Viewer.Utils
{
	public interface IFileSystemAdapter
	{
		bool FileExists( string path );
		Stream OpenRead( string path );
		Stream OpenWrite( string path );
		void DeleteFile( string path );
		void DeleteDirectory( string path );
		Task DownloadFile( string url, CancellationToken cancelToken, IProgress<Tuple<int, int>> progress );
	}

	public class DefaultFileSystemAdapter : IFileSystemAdapter
	{
		public static readonly DefaultFileSystemAdapter Instance = new DefaultFileSystemAdapter();

		public bool FileExists( string path )
		{
			return File.Exists( path );
		}

		public Stream OpenRead( string path )
		{
			return File.OpenRead( path );
		}

		/// <summary>
		/// Creates the file, or truncates it when it exists.
		/// </summary>
		public Stream OpenWrite( string path )
		{
			return File.Create( path );
		}

		public void DeleteFile( string path )
		{
			if( File.Exists( path ) )
			{
				File.Delete( path );
			}
		}

		public void DeleteDirectory( string path )
		{
			if( Directory.Exists( path ) )
			{
				Directory.Delete( path, true );
			}
		}

		/// <summary>
		/// Writes the file at <paramref name="url"/> into the data folder under the last segment of its
		/// path, reporting (bytes so far, total bytes) as it goes; the total is -1 when the server gives none.
		/// </summary>
		public async Task DownloadFile( string url, CancellationToken cancelToken, IProgress<Tuple<int, int>> progress )
		{
			var uri = new Uri( url, UriKind.Absolute );
			string path = AppCore.FilePath( Path.GetFileName( uri.LocalPath ) );
			using( var client = new HttpClient() )
			using( var response = await client.GetAsync( uri, HttpCompletionOption.ResponseHeadersRead, cancelToken ) )
			{
				response.EnsureSuccessStatusCode();
				int total = (int)( response.Content.Headers.ContentLength ?? -1 );
				using( var input = await response.Content.ReadAsStreamAsync() )
				using( var output = OpenWrite( path ) )
				{
					var buffer = new byte[ 8192 ];
					int read, sofar = 0;
					while( ( read = await input.ReadAsync( buffer, 0, buffer.Length, cancelToken ) ) > 0 )
					{
						await output.WriteAsync( buffer, 0, read, cancelToken );
						sofar += read;
						if( progress != null )
						{
							progress.Report( Tuple.Create( sofar, total ) );
						}
					}
				}
			}
		}
	}
}
