/*
 * 2D vector helpers: the z part of the cross product, a search for the nearest of a set of
 * positions, and component-wise copies.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Sigh
{
	public static class VectorExtensions
	{
		public static float Cross(this Vector2 from, Vector2 to)
		{
			// Positive when to turns counter-clockwise from from, as in (1,0)×(0,1) = 1.
			return from.x * to.y - from.y * to.x;
		}
		
		public static Vector2 mostNear(this IEnumerable<Vector2> positionList, Vector2 comparison)
		{
			var nearValue = float.MaxValue;
			var nearPosition = new Vector2();

			foreach (var position in positionList)
			{
				var calcValue = (position - comparison).magnitude;
				// Strict < keeps the first of equally near points, and an empty sequence returns
				// (0,0).
				if (calcValue < nearValue)
				{
					nearValue = calcValue;
					nearPosition = position;
				}
			}

			return nearPosition;
		}
		
		public static int mostNearIndex(this List<Vector2> positionList, Vector2 comparison)
		{			
			var nearValue = float.MaxValue;
			var nearPosition = new Vector2();

			foreach (var position in positionList)
			{
				var calcValue = (position - comparison).magnitude;
				if (calcValue < nearValue)
				{
					nearValue = calcValue;
					nearPosition = position;
				}
			}
			
			// Looks up the first index of the nearest value, so duplicates give the earliest one,
			// and an empty list gives -1.
			return positionList.FindIndex(_m => _m == nearPosition);
		}

		public static Vector2 Copy(this Vector2 original)
		{
			return new Vector2(original.x, original.y);
		}
		
		public static Vector3 Copy(this Vector3 original)
		{
			return new Vector3(original.x, original.y, original.z);
		}
		
		public static Vector4 Copy(this Vector4 original)
		{
			return new Vector4(original.x, original.y, original.z, original.w);
		}
	}
}
