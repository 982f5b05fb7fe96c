// Stand-in for Android.OS (Mono.Android): see README.md. The main looper is one thread that runs posted
// work in order, with a SynchronizationContext so that awaits begun on it continue on it, as on Android.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android.OS
{
	public enum BuildVersionCodes
	{
		JellyBean = 16,
		JellyBeanMr1 = 17,
		Lollipop = 21,
	}

	public static class Build
	{
		public static class VERSION
		{
			/// <summary>The device's API level, a setting of the host.</summary>
			public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Lollipop;
		}
	}

	public sealed class Looper
	{
		static readonly Lazy<Looper> main = new Lazy<Looper> (() => new Looper ());
		readonly BlockingCollection<Action> queue = new BlockingCollection<Action> ();
		readonly Thread thread;

		Looper ()
		{
			thread = new Thread (Loop) { IsBackground = true, Name = "main" };
			thread.Start ();
		}

		public static Looper MainLooper {
			get { return main.Value; }
		}

		public static Looper MyLooper ()
		{
			return main.IsValueCreated && Thread.CurrentThread == main.Value.thread ? main.Value : null;
		}

		int pending;

		/// <summary>Work posted and not yet finished; what it posts is counted before it finishes.</summary>
		internal int Pending {
			get { return Volatile.Read (ref pending); }
		}

		internal void Post (Action action)
		{
			Interlocked.Increment (ref pending);
			queue.Add (action);
		}

		void Loop ()
		{
			SynchronizationContext.SetSynchronizationContext (new LooperContext (this));
			foreach (var action in queue.GetConsumingEnumerable ()) {
				try {
					action ();
				} catch (Exception e) {
					Android.Util.Log.Error ("AndroidRuntime", "FATAL EXCEPTION: main " + e);
				}
				Interlocked.Decrement (ref pending);
			}
		}

		sealed class LooperContext : SynchronizationContext
		{
			readonly Looper looper;

			public LooperContext (Looper looper)
			{
				this.looper = looper;
			}

			public override void Post (SendOrPostCallback d, object state)
			{
				looper.Post (() => d (state));
			}

			public override void Send (SendOrPostCallback d, object state)
			{
				if (MyLooper () == looper) {
					d (state);
					return;
				}
				using (var done = new ManualResetEventSlim ()) {
					looper.Post (() => { try { d (state); } finally { done.Set (); } });
					done.Wait ();
				}
			}
		}
	}

	public class Handler : Java.Lang.Object
	{
		readonly Looper looper;

		public Handler (Looper looper)
		{
			this.looper = looper;
		}

		public bool Post (Action action)
		{
			looper.Post (action);
			return true;
		}
	}
}
