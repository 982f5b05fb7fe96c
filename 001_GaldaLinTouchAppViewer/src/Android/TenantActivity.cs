/*
 * Shows the tenants from TenantAdapter. On a tap it stores the chosen tenant as AppCore's current
 * tenant, passes its Id to analytics, and finishes back to the screen that opened it.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using GaldaLin.TouchApp.Viewer.Android.Adapters;

namespace GaldaLin.TouchApp.Viewer.Android
{
	/// <summary>
	/// The app's tenants; choosing one makes it the current tenant.
	/// </summary>
	[Activity (Label = "Tenants")]
	public class TenantActivity : Activity
	{
		TenantAdapter adapter;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.Tenants);
			Title = AppCore.CurrentAppInfo.MultiTenantTitle;

			var list = FindViewById<ListView> (Resource.Id.tenantList);
			adapter = new TenantAdapter (this);
			list.Adapter = adapter;
			list.ItemClick += TenantClicked;
			// Data is loaded only after the adapter is attached to the list.
			adapter.RefreshData ();
		}

		protected override void OnStart ()
		{
			base.OnStart ();
			DroidAnalytics.SendScreenView ("Tenants");
		}

		void TenantClicked (object sender, AdapterView.ItemClickEventArgs e)
		{
			var tenant = adapter [e.Position];
			AppCore.TenantDB.CurrentTenant = tenant;
			DroidAnalytics.SetTenant (tenant.Id);
			Finish ();
		}
	}
}
