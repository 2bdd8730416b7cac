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
			
			while (previousString != current)
			{
				previousString = current;
				current = current.Replace(oldValue, newValue);
			}

			return current;
		}
	}
}
