// Stand-in for the Play Services analytics package (Android.Gms.Analytics, not served): the tracker keeps
// and logs each hit it is sent, as the parameters the real one sends; nothing leaves the machine.
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.Gms.Analytics
{
	public class GoogleAnalytics : Java.Lang.Object
	{
		static readonly GoogleAnalytics instance = new GoogleAnalytics ();

		public static GoogleAnalytics GetInstance (Context context)
		{
			return instance;
		}

		public int LocalDispatchPeriod { get; private set; }

		/// <summary>
		/// The period is only kept and no hits are ever dispatched, where the library sends its
		/// queued hits on this schedule.
		/// </summary>
		public void SetLocalDispatchPeriod (int dispatchPeriodInSeconds)
		{
			LocalDispatchPeriod = dispatchPeriodInSeconds;
		}

		public Tracker NewTracker (string trackingId)
		{
			return new Tracker (trackingId);
		}
	}

	public class Tracker : Java.Lang.Object
	{
		readonly Dictionary<string, string> fields = new Dictionary<string, string> ();

		/// <summary>Every hit sent, oldest first.</summary>
		public readonly List<IDictionary<string, string>> Hits = new List<IDictionary<string, string>> ();

		internal Tracker (string trackingId)
		{
			fields ["&tid"] = trackingId;
		}

		/// <summary>
		/// These only record a field; the library's auto activity tracking sends screen views
		/// itself and its exception reporting installs a handler for uncaught exceptions.
		/// </summary>
		public void EnableAutoActivityTracking (bool enabled) { fields ["&aat"] = enabled.ToString (); }
		public void EnableExceptionReporting (bool enabled) { fields ["&aer"] = enabled.ToString (); }
		public void SetSessionTimeout (long sessionTimeout) { fields ["&st"] = sessionTimeout.ToString (); }
		public void SetScreenName (string screenName) { fields ["&cd"] = screenName; }

		public string Get (string key)
		{
			string value;
			return fields.TryGetValue (key, out value) ? value : null;
		}

		/// <summary>
		/// Hits are kept in Hits and logged rather than sent to Google Analytics.
		/// </summary>
		public void Send (IDictionary<string, string> hit)
		{
			var sent = new Dictionary<string, string> (fields.Where (f => f.Key == "&tid" || f.Key == "&cd"));
			foreach (var param in hit)
				sent [param.Key] = param.Value;
			lock (Hits)
				Hits.Add (sent);
			Android.Util.Log.Info ("GAv4", "Hit " + string.Join (", ", sent.Select (p => p.Key + "=" + p.Value)));
		}
	}

	public static class HitBuilders
	{
		public class HitBuilder<T> : Java.Lang.Object where T : HitBuilder<T>
		{
			readonly Dictionary<string, string> hit = new Dictionary<string, string> ();

			protected HitBuilder (string type)
			{
				hit ["&t"] = type;
			}

			protected T Set (string key, string value)
			{
				hit [key] = value;
				return (T) this;
			}

			public T SetCustomDimension (int index, string dimension) { return Set ("&cd" + index, dimension); }

			public IDictionary<string, string> Build ()
			{
				return new Dictionary<string, string> (hit);
			}
		}

		public class ScreenViewBuilder : HitBuilder<ScreenViewBuilder>
		{
			public ScreenViewBuilder () : base ("screenview") {}
		}

		public class EventBuilder : HitBuilder<EventBuilder>
		{
			public EventBuilder () : base ("event") {}
			public EventBuilder SetCategory (string category) { return Set ("&ec", category); }
			public EventBuilder SetAction (string action) { return Set ("&ea", action); }
			public EventBuilder SetLabel (string label) { return Set ("&el", label); }
			public EventBuilder SetValue (long value) { return Set ("&ev", value.ToString ()); }
		}

		public class ExceptionBuilder : HitBuilder<ExceptionBuilder>
		{
			public ExceptionBuilder () : base ("exception") {}
			public ExceptionBuilder SetDescription (string description) { return Set ("&exd", description); }
			public ExceptionBuilder SetFatal (bool fatal) { return Set ("&exf", fatal ? "1" : "0"); }
		}

		public class TimingBuilder : HitBuilder<TimingBuilder>
		{
			public TimingBuilder () : base ("timing") {}
			public TimingBuilder SetCategory (string category) { return Set ("&utc", category); }
			public TimingBuilder SetLabel (string label) { return Set ("&utl", label); }
			public TimingBuilder SetValue (long value) { return Set ("&utt", value.ToString ()); }
		}
	}
}
