// Stand-in for Android.Content (Mono.Android): see README.md.
using System;

namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
	}
}
