using System.Collections.Generic;

namespace Sigh
{
	public static class LongExtensions
	{
		public static string ToPaddingString(this long number, int digit)
		{
			// A negative number's minus sign counts toward the length.
			var array = number.ToString();

			if (digit <= 0)
			{
				return array;
			}

			if (array.Length - digit > 0)
			{
				array = array.Remove(0, array.Length - digit);
			}

			// Adds zeros on the left. For example, 7L with digit 3 gives "007".
			while (array.Length < digit)
			{
				array = "0" + array;
			}

			return array;
		}
	}
}
