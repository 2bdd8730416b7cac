/*
 * Draws a polyline as a UI Graphic mesh. Each pair of consecutive nodes becomes a quad lineWidth
 * wide. Each interior node gets a fan of cornerDivisionCount quads that turn the line's normal
 * from one segment's direction to the next. Adding nodes marks the vertices dirty, so Unity
 * rebuilds the mesh through OnPopulateMesh. Node positions are measured from the rect's lower-left
 * corner, because the pivot offset is added to each of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sigh.UI
{
	using UnityEngine;
	using UnityEngine.UI;
		
	[ExecuteInEditMode]
	public class LineStrip : Graphic
	{
		/// <summary>
		/// Quads per corner; it is raised to at least 1 whenever the mesh is built.
		/// </summary>
		public int cornerDivisionCount = 1;
		public float lineWidth = 1;
		private List<Vector2> _nodePositionList = new List<Vector2>();

		public void AddNodePosition(Vector2 position)
		{
			_nodePositionList.Add(position);
			SetVerticesDirty();
		}
		
		public void AddNodePositions(List<Vector2> positions)
		{
			_nodePositionList.AddRange(positions);
			SetVerticesDirty();
		}
		
		protected override void OnPopulateMesh(VertexHelper vh)
		{
			// With zero divisions, tangentCount-1 below would be 0 and the Lerp fraction would
			// divide by zero.
			cornerDivisionCount = Mathf.Max(cornerDivisionCount, 1);
			
			var pivot = rectTransform.pivot;
			var size  = rectTransform.rect.size;
			var offset = Vector2.Scale(-pivot, size);

			vh.Clear();

			// Fewer than two nodes make no segment, so the mesh stays empty after Clear.
			var count = _nodePositionList == null ? 0 : _nodePositionList.Count;
			if (count < 2)
			{
				return;
			}

			var segmentCount = count - 1;

			for (var index = 0; index < segmentCount; ++index)
			{
				var position01 = offset + _nodePositionList[index];
				var position02 = offset + _nodePositionList[index + 1];

				AddSegment(vh, position01, color, lineWidth, position02,color, lineWidth);

				// Only segments that have a following node get a corner joint, so the last segment
				// ends flat.
				if (index < segmentCount - 1)
				{
					var position03 = offset + _nodePositionList[index + 2];
					
					var tangentFrom = (position02 - position01).normalized;
					var tangentTo   = (position03 - position02).normalized;

					// One more direction than divisions, so n quads span n+1 directions. For
					// example, 2 divisions on a 90° turn give directions at 0°, 45° and 90°.
					var tangentCount = (cornerDivisionCount + 1);
					// The formula below turns clockwise for a positive rad, the same sense in which
					// SignedAngle is positive.
					var tangentAngle = SighMath.SignedAngle(tangentFrom, tangentTo) * Mathf.Deg2Rad;
					var tangents = Enumerable.Range(0, tangentCount).Select(
						step =>
						{
							// step/(tangentCount-1) runs evenly from 0 to 1, spreading the turn
							// angle in equal steps.
							var rad = Mathf.Lerp(0, tangentAngle, step / (tangentCount-1f));
							
							var cos = Mathf.Cos(rad);
							var sin = Mathf.Sin(rad);
							
							return new Vector2(
								cos * tangentFrom.x + sin * tangentFrom.y,
								cos * tangentFrom.y - sin * tangentFrom.x);
						}).ToArray();
					
					for (var number = 0 ; number < cornerDivisionCount ; ++number)
					{
						// Each joint pivots the half-width normal around the shared node, between
						// two neighbouring directions.
						AddJoint(vh, position02, tangents[number], tangents[number+1], color, lineWidth);
					}
				}
			}
		}

		private static void AddJoint(VertexHelper vh, Vector2 p, Vector2 tangentFrom, Vector2 tangentTo, Color color, float width)
		{
			// The normals are the tangents rotated 90° counter-clockwise and scaled to half the
			// width.
			var v1 = width * 0.5f * new Vector2(-tangentFrom.y, tangentFrom.x);
			var v2 = width * 0.5f * new Vector2(-tangentTo.y  , tangentTo.x  );
			
			var vertIndex = vh.currentVertCount;
			
			UIVertex	vertex	= UIVertex.simpleVert;
			
			vertex.position	= p - v1;
			vertex.color	= color;
			vh.AddVert(vertex);
			
			vertex.position	= p + v1;
			vh.AddVert(vertex);
			
			vertex.position	= p + v2;
			vh.AddVert(vertex);
			
			vertex.position	= p - v2;
			vh.AddVert(vertex);
			
			// Two triangles over p-v1, p+v1, p+v2 and p-v2 close one quad.
			vh.AddTriangle(vertIndex + 0, vertIndex + 1, vertIndex + 2);
			vh.AddTriangle(vertIndex + 2, vertIndex + 3, vertIndex + 0);
		}

		private static void AddSegment(VertexHelper vh, Vector2 a, Color colorA, float widthA, Vector2 b , Color colorB, float widthB)
		{
			var d = (b - a).normalized;
			// v is the unit normal of the segment. The widths and colours at a and b can differ,
			// giving a tapered, blended quad.
			var v = new Vector2(-d.y, d.x);

			var v1 = widthA * 0.5f * v;
			var v2 = widthB * 0.5f * v;

			var vertIndex = vh.currentVertCount;

			var vertex	= UIVertex.simpleVert;

			vertex.position	= a - v1;
			vertex.color	= colorA;
			vh.AddVert(vertex);

			vertex.position	= a + v1;
			vh.AddVert(vertex);

			vertex.position	= b + v2;
			vertex.color	= colorB;
			vh.AddVert(vertex);

			vertex.position	= b - v2;
			vh.AddVert(vertex);

			vh.AddTriangle(vertIndex + 0, vertIndex + 1, vertIndex + 2);
			vh.AddTriangle(vertIndex + 2, vertIndex + 3, vertIndex + 0);
		}
	}
}
