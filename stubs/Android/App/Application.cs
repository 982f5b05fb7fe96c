// Stand-in for Android.App (Mono.Android): see README.md.
namespace Android.App
{
	public class Application : Android.Content.Context
	{
		/// <summary>The application's Context, set by the host when it starts the app.</summary>
		public static Android.Content.Context Context { get; set; }
	}
}
