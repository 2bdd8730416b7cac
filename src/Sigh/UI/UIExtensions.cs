using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Sigh;

namespace Sigh.UI
{
	//==============================================================
	/// <summary>
	/// UI 관련 확장 메소드 모음 클래스
	/// </summary>
	public static class UIExtensions
	{
		//==============================================================
		#region UnityEngine.UI 확장
		//--------------------------------------------------------------
		/// <summary>
		/// 텍스트의 알파값 변경 설정
		/// </summary>
		public static void SetAlpha(this Text text, float alpha)
		{
			// Color is a struct, so the whole value is rebuilt and assigned back; changing
			// text.color.a in place would not compile. RGB is kept.
			var color = text.color;
			text.color = new Color(color.r, color.g, color.b, alpha);
		}

		#endregion //UnityEngine.UI 확장
		//==============================================================
		#region UnityEngine.RectTransform 확장
		//--------------------------------------------------------------
		/// <summary>
		/// x 벡터를 -1랑 곱해 반전시킨 값 출력
		/// </summary>
		public static Vector2 InverseX(this Vector2 vec)
			=> new Vector2(-vec.x, vec.y);
		/// <summary>
		/// y 벡터를 -1랑 곱해 반전시킨 값 출력
		/// </summary>
		public static Vector2 InverseY(this Vector2 vec)
			=> new Vector2(vec.x, -vec.y);
		/// <summary>
		/// <see cref="Vector2"/> 벡터를 -1랑 곱해 반전시킨 값 출력
		/// </summary>
		public static Vector2 Inverse(this Vector2 vec)
			=> new Vector2(-vec.x, -vec.y);
		//--------------------------------------------------------------
		/// <summary>
		/// <see cref="RectTransform"/> 왼쪽 위 값 출력
		/// </summary>
		public static Vector2 ToLeftUp(this RectTransform rectTransform)
		=> (rectTransform.sizeDelta * 0.5f).InverseX();
		//--------------------------------------------------------------
		/// <summary>
		/// 부모쪽으로 캔버스를 찾아서 출력
		/// </summary>
		public static Canvas QueryBelongCanvas(this GameObject current)
		{
			// The search starts at the parent, so a Canvas on this object itself is never
			// returned. The nearest ancestor Canvas wins.
			Canvas canvas = null;
			Transform momTransform = current.transform.parent;

			while (canvas == null && momTransform != null)
			{
				canvas = momTransform.GetComponent<Canvas>();

				if (momTransform.parent == null)
					break;

				momTransform = momTransform.parent;

			}

			if (canvas != null)
				return canvas;

			// If no ancestor has a Canvas, this logs an error and returns null, so callers must
			// handle null.
			Debug.LogError("[QueryParentCanvas] belong canvas is not found");
			return null;
		}
		//--------------------------------------------------------------
		/// <summary>
		/// 이차원 벡터 과 렉트 트랜스폼 그리고 캔버스를 통해 다른 캔버스용 절대 위치 구하는 메소드
		/// </summary>
		public static Vector2 ToCanvasPosition(
			this Vector2 position, RectTransform rect, Canvas canvas)
		{
			// canvas.worldCamera is used for both conversions. With no camera assigned, Unity
			// treats the canvas as screen space overlay.
			var screenPosition = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, position);
			var canvasPosition = Vector3.zero;

			// The result lies on the plane of rect, so it can be used as a position under another
			// canvas.
			RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, screenPosition, canvas.worldCamera, out canvasPosition);
			return canvasPosition;
		}
		/// <summary>
		/// 삼차원 벡터 과 렉트 트랜스폼 그리고 캔버스를 통해 다른 캔버스용 절대 위치 구하는 메소드
		/// </summary>
		public static Vector2 ToCanvasPosition(
			this Vector3 position, RectTransform rect, Canvas canvas)
		=> ToCanvasPosition((Vector2)position, rect, canvas);
		//--------------------------------------------------------------
		/// <summary>
		/// <see cref="RectTransform"/>이 있는 곳을 캔버스 대비 월드 포지션 값을 출력
		/// </summary>
		public static Vector2 ToWorldPosition(this RectTransform rect, Canvas canvas)
		{
			var screenPosition = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, rect.position);
			var canvasPosition = Vector3.zero;

			RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, screenPosition, canvas.worldCamera, out canvasPosition);
			return canvasPosition;
		}
		//--------------------------------------------------------------
		/// <summary>
		/// RectTransform들을 정렬하는 값을 받는다<br></br>
		/// 영향을 받는 RectTranform들의 위치는 변경됨
		/// </summary>
		public static void Align(this IEnumerable<RectTransform> transformList,
			uint columnAmount,
			Vector2 position,
			Vector2 anchor,
			Vector2 elementMargin,
			Vector2 alignAnchor)
		{
			// Positions are computed from the same enumeration order that is used below to assign
			// them. The two passes must see the elements in the same order.
			var alignPositions = AlignedPositions(transformList,
						columnAmount, position, anchor, elementMargin, alignAnchor);

			var index = 0;
			foreach (var transform in transformList)
			{
				transform.anchoredPosition = alignPositions[index];
				++index;
			}
		}
		/// <summary>
		/// RectTransform들을 정렬하는 값을 받는다<br></br>
		/// 영향을 받는 RectTranform들의 위치는 변경됨
		/// </summary>
		public static void Align(this IEnumerable<GameObject> gameObjectList,
			uint columnAmount,
			Vector2 position,
			Vector2 anchor,
			Vector2 elementMargin,
			Vector2 alignAnchor)
		{
			var transformList = new List<RectTransform>();
			foreach (var go in gameObjectList)
			{
				// If any object lacks a RectTransform, this returns before anything is moved, so
				// no list is ever partly aligned.
				var rect = go.SearchComponent<RectTransform>();
				if (rect == null)
					return;

				transformList.Add(rect);
			}

			Align(transformList, columnAmount, position, anchor, elementMargin, alignAnchor);
		}
		/// <summary>
		/// RectTransform들을 정렬하는 값을 받는다<br></br>
		/// 영향을 받는 RectTranform들의 위치는 변경됨
		/// </summary>
		public static void Align<_T>(this IEnumerable<_T> componentList,
			uint columnAmount,
			Vector2 position,
			Vector2 anchor,
			Vector2 elementMargin,
			Vector2 alignAnchor)
			where _T : Component
		{
			var transformList = new List<RectTransform>();
			foreach (var component in componentList)
			{
				// As with the GameObject overload, one missing RectTransform cancels the whole
				// alignment.
				var rect = component.gameObject.SearchComponent<RectTransform>();
				if (rect == null)
					return;

				transformList.Add(rect);
			}

			Align(transformList, columnAmount, position, anchor, elementMargin, alignAnchor);
		}
		//--------------------------------------------------------------
		/// <summary>
		/// RectTransform들을 정렬하는 값을 받는다<br></br>
		/// 영향을 받는 RectTranform들로 정렬할 위치 출력
		/// </summary>
		public static List<Vector2> AlignedPositions(this IEnumerable<RectTransform> transformList,
			uint columnAmount,
			Vector2 position,
			Vector2 anchor,
			Vector2 elementMargin,
			Vector2 alignAnchor)
		{
			Vector2 totalSize = Vector2.zero;
			List<List<RectTransform>> alignedTransformList = new List<List<RectTransform>>();
			List<Vector2> alignedLineSizeList = new List<Vector2>();

			#region 열 기준 사이즈 구하기
			{
				var lineTransformList = new List<RectTransform>();
				{
					Vector2 lineSize = Vector2.zero;

					float totalContentWidth = 0f;
					float totalContentHeight = 0f;

					float finalSizeY = 0f;

					int elementCount = 0;
					// Elements fill rows of columnAmount in enumeration order. An empty input
					// produces no rows and an empty result.
					foreach (var transform in transformList)
					{
						var sizeDelta = transform.sizeDelta;

						if (finalSizeY < sizeDelta.y)
							finalSizeY = sizeDelta.y;

						lineSize = new Vector2(
							lineSize.x + sizeDelta.x,
							finalSizeY);


						lineTransformList.Add(transform);
						++elementCount;

						//이전까지 만든 한 줄을 컨텐츠와 합침
						if ((elementCount != 0 && elementCount % columnAmount == 0) ||
							elementCount >= transformList.Count())
						{
							// Margins go only between elements. For example, three widths of 100
							// with a margin of 10 give 300 + 30 - 10 = 320.
							lineSize = new Vector2(
								lineSize.x + elementMargin.x * lineTransformList.Count - elementMargin.x,
								lineSize.y);

							if (totalContentWidth < lineSize.x)
								totalContentWidth = lineSize.x;
							totalContentHeight += lineSize.y;

							alignedLineSizeList.Add(lineSize);
							lineSize = Vector2.zero;
							finalSizeY = 0f;

							alignedTransformList.Add(lineTransformList);
							lineTransformList = new List<RectTransform>();
						}
					}

					// Height is the sum of row heights plus margins between rows. For example, two
					// rows of 100 with a margin of 20 give 220.
					totalSize = new Vector2(totalContentWidth,
						totalContentHeight + elementMargin.y * alignedLineSizeList.Count - elementMargin.y);
				}
			}
			#endregion
			// anchor picks which point of the whole block sits at position. The block grows
			// toward negative y, so with totalSize (320,220) and anchor (0.5,0.5) the left top is
			// position + (-160,110).
			var leftTop = position - Vector2.Scale(totalSize, anchor).InverseY();

			#region 최종 위치 출력
			var posX = 0f;
			var posY = 0f;

			var lineIndex = 0;

			var alignedPosition = new List<Vector2>();

			foreach (var lineTransformList in alignedTransformList)
			{
				var lineSize = alignedLineSizeList[lineIndex];

				// This offsets shorter rows inside the block: 0 aligns them to one side, 0.5
				// centres them and 1 to the other side. For example, (320 - 210) * 0.5 = 55.
				posX = (totalSize.x - lineSize.x) * alignAnchor.x;
				var totalSizeX = 0f;
				foreach (var transform in lineTransformList)
				{
					var sizeDelta = transform.sizeDelta;

					// alignAnchor.y places an element within its row's height in the same way,
					// measured down from the row's top.
					float sizeY = (lineSize.y - sizeDelta.y) * alignAnchor.y;

					// The pivot y is flipped so the offset is measured from the element's top
					// edge. InverseY then turns it into a downward step.
					var pivot = new Vector2(
						transform.pivot.x,
						1 - transform.pivot.y);

					var elementPosition = leftTop + Vector2.Scale(sizeDelta, pivot).InverseY()
						+ new Vector2(posX + totalSizeX, posY - sizeY);

					alignedPosition.Add(elementPosition);

					totalSizeX += sizeDelta.x + elementMargin.x;
				}

				// Rows stack toward negative y, each step being one row height plus one vertical
				// margin.
				posY -= lineSize.y + elementMargin.y;
				++lineIndex;
			}

			return alignedPosition;
			#endregion
		}
		/// <summary>
		/// RectTransform들을 정렬하는 값을 받는다<br></br>
		/// 영향을 받는 RectTranform들로 정렬할 위치 출력
		/// </summary>
		public static List<Vector2> AlignedPositions(this IEnumerable<GameObject> gameObjectList,
			uint columnAmount,
			Vector2 position,
			Vector2 anchor,
			Vector2 elementMargin,
			Vector2 alignAnchor)
		{
			var transformList = new List<RectTransform>();
			foreach (var go in gameObjectList)
			{
				var rect = go.SearchComponent<RectTransform>();
				// One missing RectTransform yields an empty list rather than a partial one.
				if (rect == null)
					return new List<Vector2>();
				transformList.Add(rect);
			}
			return AlignedPositions(transformList, columnAmount, position, anchor, elementMargin, alignAnchor);
		}
		/// <summary>
		/// RectTransform들을 정렬하는 값을 받는다<br></br>
		/// 영향을 받는 RectTranform들로 정렬할 위치 출력
		/// </summary>
		public static List<Vector2> AlignedPositions<_T>(this IEnumerable<_T> componentList,
			uint columnAmount,
			Vector2 position,
			Vector2 anchor,
			Vector2 elementMargin,
			Vector2 alignAnchor)
			where _T : Component
		{
			var transformList = new List<RectTransform>();
			foreach (var component in componentList)
			{
				var rect = component.gameObject.SearchComponent<RectTransform>();
				// One missing RectTransform yields an empty list rather than a partial one.
				if (rect == null)
					return new List<Vector2>();
				transformList.Add(rect);
			}
			return AlignedPositions(transformList, columnAmount, position, anchor, elementMargin, alignAnchor);
		}
		#endregion //UnityEngine.RectTransform 확장
	}
}
