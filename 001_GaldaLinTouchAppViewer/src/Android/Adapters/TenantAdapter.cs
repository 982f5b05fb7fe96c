/*
 * Supplies a list view with the tenants that are not hidden, ordered by descending DisplayOrder,
 * one row per tenant with its name and icon. ResetTenantList copies the filtered, sorted tenants
 * from AppCore.TenantDB into _tenants when the adapter is built and after each refresh. Count, the
 * indexer, GetItemId and GetView all read that copy. RefreshData updates the store and redraws. It
 * then awaits downloads for tenants that have no icon and redraws again, so the new icons appear.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System;
using Android.Graphics;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GaldaLin.TouchApp.Viewer.Android.Adapters
{
    public class TenantAdapter : BaseAdapter<Tenant>
    {
        private Activity _ctx;
        /// <summary>
        /// Snapshot rebuilt only by ResetTenantList; the store can change without the list changing
        /// until that runs.
        /// </summary>
        private List<Tenant> _tenants;

        private const string TAG = "TenantAdapter";

        public TenantAdapter(Activity ctx)
            : base()
        {
          _ctx = ctx;
          ResetTenantList ();
        }

        public override int Count
        {
            get
            {
                return _tenants.Count;
            }//get
        }//Count
    
        
        public override Tenant this[int position]
        {
            get
            {
                return _tenants[position];
            }//get
        }//this
        
        /// <summary>
        /// Uses the tenant Id rather than the position, which is what lets HasStableIds report true
        /// so rows keep their identity across refreshes.
        /// </summary>
        public override long GetItemId(int position)
        {
            return _tenants[position].Id;
        }//GetItemId

        public override Boolean HasStableIds
        {
            get { return true; }
        }//HasStableIds

        public override View GetView (int position, View convertView, ViewGroup parent)
        {
          // Recycled rows are reused as they are; a new row is inflated without attaching it,
          // because the list view attaches it itself.
          if (convertView == null)
          {
            convertView = _ctx.LayoutInflater.Inflate(Resource.Layout.item_tenant, parent, false);

          }//if

          Tenant item = this[position];

          // Now set the details of the item
          convertView.FindViewById<TextView>(Resource.Id.lblName).Text = item.Name;

          // The selection checkbox in the shared row layout is always hidden in this list.
          convertView.FindViewById<CheckBox>(Resource.Id.chkSelect).Visibility = ViewStates.Gone;

          // Icon choice: a bitmap decoded from the tenant's icon file; if there is none and the Id
          // is 0, the bundled placeholder; otherwise the image is cleared, so a recycled row does
          // not keep another tenant's icon.
          var bitmap = OpenImage(item);
            if (bitmap != null)
            {
                convertView.FindViewById<ImageView>(Resource.Id.imgIcon).SetImageBitmap(bitmap);
            }
            else if (item.Id == 0)
            {
                convertView.FindViewById<ImageView>(Resource.Id.imgIcon).SetImageResource(Resource.Drawable.dummy_launcher);
            }
            else
            {
                convertView.FindViewById<ImageView>(Resource.Id.imgIcon).SetImageBitmap(null);
            }

          return convertView;

        }//GetView

        #region Public Members

        /// <summary>
        /// Example: visible tenants with DisplayOrder 1, 5 and 3 end up in the order 5, 3, 1.
        /// </summary>
        private void ResetTenantList()
        {
          // Set any filters or ordering before returning list
          _tenants = 
          AppCore.TenantDB.Tenants
              .Where( t=> !t.Hidden )
              .OrderByDescending( t=> t.DisplayOrder )
              .ToList();

        }//ResetTenantList

    
        /// <summary>
        /// Callers cannot await this method; it returns at the first await and finishes later on
        /// the calling context.
        /// </summary>
        public async void RefreshData()
        {
        
            await AppCore.TenantDB.UpdateTenantList();
            ResetTenantList();
            // The first redraw shows the new tenant list straight away, using whatever icons
            // already exist, before any downloads finish.
            NotifyDataSetChanged();

            // The query is deferred; the DownloadIcon calls start when Task.WhenAll enumerates it,
            // so all downloads run at the same time.
            IEnumerable<Task<int>> bgDownloads =
                from t in AppCore.TenantDB.FindMissingIcons()
                select AppCore.TenantDB.DownloadIcon(t);

            await Task.WhenAll(bgDownloads);

            NotifyDataSetChanged();
        }//RefreshData
          
          #endregion Public Members

          #region Private Members
          
          /// <summary>
          /// Returns null when the tenant has no settings or no icon path, which sends GetView to
          /// its fallback images.
          /// </summary>
          private Bitmap OpenImage(Tenant tenant)
        {

          var tenantSettings = AppCore.TenantDB.FindSettings(tenant.Id);

          if ((tenantSettings == null) || (tenantSettings.IconFileLoc == null))
          {
            return null;

          }//if

          return BitmapFactory.DecodeFile (tenantSettings.IconFileLoc);

        }//OpenImage

          #endregion Private Members
        
    }//TenantAdapter

}
