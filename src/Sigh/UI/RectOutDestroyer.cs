/*
 * Destroys its GameObject in the first LateUpdate in which the RectTransform's anchored position
 * lies outside the serialized range. Positions exactly on an edge count as inside.
 */
using UnityEngine;
using Sigh;

namespace Sigh.UI
{
	public class RectOutDestroyer : MonoBehaviour
	{
		[SerializeField]
		private Rect _aliveRange = default;
		[SerializeField]
		private RectTransform _rect = default;
		
		private void Start()
		{
			_rect = _rect.NullFind(gameObject);
			_rect.NullError();
		}

		private void LateUpdate()
		{
			if (_rect.anchoredPosition.x >= _aliveRange.xMin && _rect.anchoredPosition.x <= _aliveRange.xMax && _rect.anchoredPosition.y >= _aliveRange.yMin  && _rect.anchoredPosition.y <= _aliveRange.yMax)
			{
				return;
			}
			
			Destroy(gameObject);
		}
	}
}
