/*
 * Extension helpers over sequences: clamped indexing, a random pick, a shuffled copy, and every
 * non-empty combination of a list's elements in list order. The pickers return the type's default
 * value for an empty sequence, and random choices come from Unity's global random generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sigh
{
	public static class IEnumerableExtensions
	{
		public static _T GetFromClampIndex<_T>(this IEnumerable<_T> array, int index)
		{
			var list = array.ToList();

			if (list.Count <= 0)
			{
				return default;
			}
			// Out-of-range indexes snap to an end, so with 3 items -5 gives the first and 9 gives
			// the last.
			index = UnityEngine.Mathf.Clamp(index, 0, list.Count - 1);
			return list[index];
		}
		public static _T RandomElement<_T>(this IEnumerable<_T> array)
		{
			var count = array.Count();
			if (count <= 0)
			{
				return default;
			}
            // The int overload of Range excludes its upper bound, so the index falls in
            // 0..count-1.
            var index = UnityEngine.Random.Range(0, count);
			return array.ElementAt(index);
		}
		public static List<_T> Shuffle<_T>(this IEnumerable<_T> array)
		{
			var shuffled = array.ToList();
			
			// Fisher–Yates: each slot i swaps with a random slot from i onward. The input was
			// copied first, so the source is left as it was.
			for (var i = 0; i < shuffled.Count; i++)
			{
				var randomIndex = UnityEngine.Random.Range(i, shuffled.Count);
				var tempValue = shuffled[i];
				shuffled[i] = shuffled[randomIndex];
				shuffled[randomIndex] = tempValue;
			}
			return shuffled;
		}
		public static List<List<_T>> Combination<_T>(this List<_T> list)
		{
			var result = new List<List<_T>>();
			
			// Sizes run from 1 to Count, so {a,b,c} gives a, b, c, ab, ac, bc, abc, and an empty
			// list gives an empty result.
			for (int i = 1; i <= list.Count; i++)
			{
				result.AddRange(_Combination(list, i));
			}
			
			return result;
		}

		static List<List<_T>> _Combination<_T>(this List<_T> list, int combinationAmount)
		{
			var result = new List<List<_T>>();
			
			if (combinationAmount <= 1)
			{
				foreach (var data in list)
				{
					result.Add(new List<_T> {data});
				}
				return result;
			}
			
			// Stops once too few elements remain after i to fill the rest; with 3 elements and
			// size 2, i runs 0..1.
			for (var i = 0; i < list.Count - (combinationAmount - 1); i++)
			{
				// Takes list[i] as the first element and recurses on the tail after i for the
				// other size-1, so no element repeats and each combination keeps list order.
				var subCombinations = _Combination(list.GetRange(i + 1, list.Count - (i + 1)), combinationAmount - 1);
				foreach (var dataList in subCombinations)
				{
					dataList.Insert(0,list[i]);
					result.Add(dataList);
				}
			}
			
			return result;
		}
	}
}
