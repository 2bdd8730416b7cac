/*
 * Formats an int to exactly digit characters: the rightmost ones are kept when it is longer, and
 * zeros pad the left when it is shorter. For example, 12345 with 3 gives "345" and 7 gives "007".
 */
using System.Collections.Generic;

namespace Sigh
{
	public static class IntExtensions
	{
		public static string ToPaddingString(this int number, int digit)
		{
			var numberString = number.ToString();

			if (digit <= 0)
			{
				return numberString;
			}
			
			if (numberString.Length - digit > 0)
			{
				numberString = numberString.Remove(0, numberString.Length - digit);
			}
			
			while (numberString.Length < digit)
			{
				numberString = "0" + numberString;
			}

			return numberString;
		}
	}
}
