using System.Collections.Generic;

namespace GaldaLin.TouchApp.Helpers
{
	public static class DictionaryExtensions
	{
		/// <summary>
		/// The value of <paramref name="key"/>, or <paramref name="defaultValue"/> when it is absent.
		/// </summary>
		public static TValue GetValue<TKey, TValue>( this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue )
		{
			TValue value;
			return dictionary.TryGetValue( key, out value ) ? value : defaultValue;
		}
	}
}
