/*
 * Shows a list of PushLog.Logs in rows with title, message and short sent date, using a different
 * background for read and unread messages. The adapter keeps the list passed in by reference,
 * without copying it. AddLogs appends to that list and RefreshLogs replaces it; both then redraw.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace GaldaLin.TouchApp.Viewer.Android
{
  public class PushLogAdapter : BaseAdapter<PushLog.Logs>
  {
    private Activity _ctx;
    private List<PushLog.Logs> _logs;

    public PushLogAdapter(Activity ctx, List<PushLog.Logs> logs)
    {
      _ctx = ctx;
      _logs = logs;
    }

    public override PushLog.Logs this[int index]
    {
      get { return _logs[index]; }
    }

    public override int Count
    {
      get
      {
        return _logs.Count;
      }
    }

    /// <summary>
    /// Ids are plain positions, so they do not follow an item when RefreshLogs replaces the list.
    /// </summary>
    public override long GetItemId (int position)
    {
      return position;
    }

    public void AddLogs (List<PushLog.Logs> logs)
    {
      // Changes the list the caller handed to the constructor or to RefreshLogs, since the adapter
      // shares it.
      _logs.AddRange (logs);
      NotifyDataSetChanged ();
    }


    public void RefreshLogs(List<PushLog.Logs> logs)
    {
      _logs = logs;
      NotifyDataSetChanged ();
    }

    public override View GetView(int position, View convertView, ViewGroup parent)
    {
      View view = convertView;
      if (view == null)
      {
        view = _ctx.LayoutInflater.Inflate(Resource.Layout.PushLogsItem, parent, false);
        
      }//if

      var item = this[position];

      view.FindViewById<TextView>(Resource.Id.lblMessageTitle).Text = item.Title;

      view.FindViewById<TextView>(Resource.Id.lblMessage).Text = item.Message;

      view.FindViewById<TextView>(Resource.Id.lblMessageDate).Text = item.DateSent.ToShortDateString();

      view.FindViewById<RelativeLayout>(Resource.Id.relLogItem).SetBackgroundColor(global::Android.Graphics.Color.White);

      // Read messages get the selected background and all others the normal one, so a recycled row
      // never keeps the previous row's look.
      if (item.IsRead == true)
      {
        view.FindViewById<RelativeLayout>(Resource.Id.relLogItem).SetBackgroundResource(Resource.Drawable.item_pushlog_selected);

      }//if

      else
      {
        view.FindViewById<RelativeLayout>(Resource.Id.relLogItem).SetBackgroundResource(Resource.Drawable.item_pushlog);

      }//else

      return view;
    }//GetView
      
  }//PushLogAdapter
}
