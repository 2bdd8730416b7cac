using System;

namespace Sigh
{
	public static class StringExtensions
	{
		/// <summary>
		/// Replaces again until nothing changes, so matches formed by a replacement are also
		/// removed. For example, "aaab" with "ab" to "b" gives "b".
		/// </summary>
		public static string ReplaceAll(this string origin, string oldValue, string newValue)
		{
			var current = origin;
			var previousString = current;
			current = current.Replace(oldValue, newValue);
			
			// A new value that holds the old one would match again on every pass, so it is replaced once.
			while (previousString != current && !newValue.Contains(oldValue))
			{
				previousString = current;
				current = current.Replace(oldValue, newValue);
			}

			return current;
		}
	}
}
