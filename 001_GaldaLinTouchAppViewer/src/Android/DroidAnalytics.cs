/*
 * Sends Google Analytics hits (screen views, events, exceptions, timings) through one lazily built
 * tracker kept in static state. Every send method first checks NotTracking, which depends on
 * whether this is a preview app and on the current app's GA settings, and returns quietly when
 * tracking is off. TrackerId resolves once and is cached; GATracker builds the tracker from it on
 * first use and reuses it until the id changes. StartTimer and EndTimer share one start time, so
 * only one timing can be measured at a time and a second StartTimer overwrites the first.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Gms.Analytics;

namespace GaldaLin.TouchApp.Viewer.Android
{
    public static class DroidAnalytics
    {
        /// <summary>
        /// Tracker id used for preview apps in place of the app's own Android GA id.
        /// </summary>
        private const string PROPERTY_ID = "UA-00000000-0";
        /// <summary>
        /// Local dispatch period handed to the GA instance, in seconds as the GA API takes it.
        /// </summary>
        private const int DISPATCH_TIME = 300;
        /// <summary>
        /// Session timeout set on the tracker, in seconds.
        /// </summary>
        private const int SESSION_TIMEOUT = 500;
        private const string TAG = "DroidAnalytics";

        /// <summary>
        /// Start of the one pending timing; null when no timer is running.
        /// </summary>
        private static DateTime? startTime;
        private static string _trackerId;
        private static global::Android.Gms.Analytics.Tracker _gaTracker;

        public static String TrackerId
        {
            get
            {
                // The id is resolved only on the first read: preview apps get PROPERTY_ID, other
                // apps the Android id from CurrentAppInfo, and the result is cached even when it
                // is null or blank.
                if(!_setTrackerId)
                {
                    if (AppCore.IsPreviewApp)
                    {
                        _trackerId = PROPERTY_ID;
                    }
                    else
                    {
                        _trackerId = AppCore.CurrentAppInfo.GATrackingIDAndroid;
                    }
                    _setTrackerId = true;
                }
                return _trackerId;
            }
            set
            {
                // Marks the id as set so the getter will not overwrite it, and drops the cached
                // tracker on a change so the next GATracker read builds one for the new id.
                _setTrackerId = true;
                if (_trackerId != value)
                {
                    _gaTracker = null;
                }
                _trackerId = value;
            }
        }

        public static global::Android.Gms.Analytics.Tracker GATracker
        {
            get
            {

                // Clearing the cache here means that when tracking is turned back on, a fresh
                // tracker is built.
                if (NotTracking)
                {
                    _gaTracker = null;
                    return null;
                }

                if (_gaTracker != null)
                {
                    return _gaTracker;
                }

                var ga = GoogleAnalytics.GetInstance(Application.Context);
                ga.SetLocalDispatchPeriod(DISPATCH_TIME);

                _gaTracker = ga.NewTracker(TrackerId);
                // Automatic activity tracking is off, so screens are reported only through
                // SendScreenView, while uncaught exceptions are reported by the tracker.
                _gaTracker.EnableAutoActivityTracking(false);
                _gaTracker.EnableExceptionReporting(true);
                _gaTracker.SetSessionTimeout(SESSION_TIMEOUT);
                return _gaTracker;
            }
        }


        public static bool NotTracking
        {

            get
            {
                // Tracking is on for preview apps, or when GA is enabled for Android and the id is
                // not blank; for example, a non-preview app with the flag on but an empty id is
                // not tracked.
                return !(AppCore.IsPreviewApp || (AppCore.CurrentAppInfo.EnableGATrackingIDAndroid && !string.IsNullOrWhiteSpace(TrackerId)));
            }

        }


        public static void SetTenant(int id)
        {
            //These should be screen view of null, within screen view, with a custom dimension set to tennant id.
            if(NotTracking)
            {
                return; 
            }

            // Sends a screen view with custom dimension 1 set to the tenant id, so id 42 is sent
            // as "42".
            GATracker.Send(new HitBuilders.ScreenViewBuilder()
                .SetCustomDimension(1, id.ToString())
                .Build());
        }

        public static void SendScreenView(string name)
        {
            if (NotTracking)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(name))
            {
                TraceLog.Warn(TAG, "Not reporting screen view with no name set");
                return;
            }

            if (GATracker == null)
            {
                return;
            }

            // The screen name is set on the tracker itself, so it also applies to later hits until
            // it is changed.
            GATracker.SetScreenName(name);
            GATracker.Send(new HitBuilders.ScreenViewBuilder().Build());
        }

        public static void SendEvent(
            string cat,
            string action,
            string label = null,
            long? value = null)
        {
            if (NotTracking)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(cat))
            {
                TraceLog.Warn(TAG, "Not reporting event with no category set");
                return;
            }

            if (string.IsNullOrWhiteSpace(action))
            {
                TraceLog.Warn(TAG, "Not reporting screen view with no action set");
                return;
            }

            if (GATracker == null)
            {
                return;
            }

            var eventBuilder =
                new HitBuilders.EventBuilder()
                .SetCategory(cat)
                .SetAction(action);

            // Label and value are optional: an empty label or a null value is left off the hit
            // rather than sent.
            if (!string.IsNullOrEmpty(label))
            {
                eventBuilder.SetLabel(label);
            }

            if (value != null)
            {
                eventBuilder.SetValue(value.Value);
            }
            GATracker.Send(eventBuilder.Build());
        }

        public static void SendError(string description, bool fatal)
        {
            if (NotTracking)
            {
                return;
            }

            if (GATracker == null)
            {
                return;
            }

            GATracker.Send(new HitBuilders.ExceptionBuilder()
                .SetDescription(description)
                .SetFatal(fatal)
                .Build()
            );

        }

        public static void SendTiming(string category, string label, long timing)
        {
            if (NotTracking)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(category))
            {
                TraceLog.Warn(TAG, "Not sending timing, no category set");
                return;
            }

            if (string.IsNullOrWhiteSpace(label))
            {
                TraceLog.Warn(TAG, "Not sending timing, no label set");
                return;
            }

            // Zero or negative timings are dropped; zero is also what EndTimer returns when no
            // timing was taken.
            if (timing <= 0)
            {
                TraceLog.Warn(TAG, "Not sending non positive timing");
                return;
            }

            if (GATracker == null)
            {
                return;
            }

            GATracker.Send(new HitBuilders.TimingBuilder()
                .SetCategory(category)
                .SetLabel(label)
                .SetValue(timing)
                .Build()
            );

        }

        public static void StartTimer()
        {
            if (NotTracking)
            {
                return;
            }

            // Calling again before EndTimer restarts the measurement from now.
            startTime = DateTime.Now;
        }

        public static long EndTimer()
        {
            if (NotTracking)
            {
                // The start is cleared even when tracking is off, so a stale start cannot carry
                // into a later measurement.
                startTime = null;
                return 0;
            }

            if (startTime == null)
                return 0;

            // Elapsed wall-clock milliseconds, e.g. a start 1.5 s ago gives 1500.0; the cast below
            // truncates fractions, so 1500.7 becomes 1500.
            var timing = (DateTime.Now - startTime.Value).TotalMilliseconds;

            startTime = null;

            //It is not possible to process any valid timing information that is larger than Long.MAX_VALUE.
            if (timing > long.MaxValue)
            {
                return 0;
            }

            return (long)timing;
        }


        /// <summary>
        /// False until TrackerId is read or assigned; once true, the getter never resolves the id
        /// again.
        /// </summary>
        static bool _setTrackerId = false;
    }
}
