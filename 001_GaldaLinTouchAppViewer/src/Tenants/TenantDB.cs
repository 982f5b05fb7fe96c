using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using SQLite;
using SQLiteConnection = SQLite.Net.SQLiteConnection;

namespace GaldaLin.TouchApp.Viewer
{
	public class Tenant
	{
		[PrimaryKey]
		public int Id { get; set; }
		public string Name { get; set; }
		public string ShareContent { get; set; }
		public bool Hidden { get; set; }
		public int DisplayOrder { get; set; }
		public string IconUrl { get; set; }
	}

	/// <summary>
	/// What the device keeps of a tenant: where its downloaded icon is.
	/// </summary>
	public class TenantSettings
	{
		[PrimaryKey]
		public int TenantId { get; set; }
		public string IconFileLoc { get; set; }
	}

	/// <summary>
	/// The current app's tenants, as the server last gave them, and their icons.
	/// </summary>
	public class TenantDB
	{
		const string TAG = "TenantDB";

		private readonly SQLiteConnection _db;

		public TenantDB( SQLiteConnection db )
		{
			_db = db;
			_db.CreateTable<Tenant>();
			_db.CreateTable<TenantSettings>();
		}

		public List<Tenant> Tenants
		{
			get { return _db.Table<Tenant>().ToList(); }
		}

		public Tenant CurrentTenant { get; set; }

		/// <summary>
		/// Replaces the stored tenants with the server's list for the current app; they stay when the
		/// server can't give it.
		/// </summary>
		public async Task UpdateTenantList()
		{
			List<Tenant> tenants;
			try
			{
				tenants = await AppCore.ServerApi.GetTenants( AppCore.CurrentAppInfo.AppId );
			}
			catch( Exception ex )
			{
				TraceLog.Error( TAG, "Updating the tenant list failed: {0}", ex.Message );
				return;
			}
			_db.RunInTransaction( () =>
			{
				_db.DeleteAll<Tenant>();
				_db.InsertAll( tenants );
			} );
		}

		/// <summary>
		/// The tenants that have an icon URL and no downloaded icon.
		/// </summary>
		public IEnumerable<Tenant> FindMissingIcons()
		{
			return Tenants.Where( t => !string.IsNullOrWhiteSpace( t.IconUrl ) )
				.Where( t =>
				{
					var settings = FindSettings( t.Id );
					return settings == null || settings.IconFileLoc == null || !File.Exists( settings.IconFileLoc );
				} )
				.ToList();
		}

		/// <summary>
		/// Downloads the tenant's icon into a new file in TENANT_DIR and records it in its settings;
		/// a failed download records nothing, so the icon stays missing.
		/// </summary>
		/// <returns>The tenant's Id.</returns>
		public async Task<int> DownloadIcon( Tenant tenant )
		{
			Directory.CreateDirectory( AppCore.TENANT_DIR );
			string path = AppCore.GetUniqueFilePath( AppCore.TENANT_DIR );
			try
			{
				using( var client = new HttpClient() )
				{
					var bytes = await client.GetByteArrayAsync( tenant.IconUrl );
					using( var stream = AppCore.FileSys.OpenWrite( path ) )
					{
						await stream.WriteAsync( bytes, 0, bytes.Length );
					}
				}
			}
			catch( Exception ex )
			{
				TraceLog.Error( TAG, "Downloading the icon of tenant {0} failed: {1}", tenant.Id, ex.Message );
				return tenant.Id;
			}
			_db.InsertOrReplace( new TenantSettings { TenantId = tenant.Id, IconFileLoc = path } );
			TraceLog.Debug( TAG, "Icon of tenant {0} saved to {1}", tenant.Id, path );
			return tenant.Id;
		}

		public TenantSettings FindSettings( int tenantId )
		{
			return _db.Find<TenantSettings>( tenantId );
		}
	}
}
