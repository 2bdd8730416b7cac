/*
 * Mirrors a RectTransform by negating its local scale on x or y. Start applies the serialized
 * flags once. After that, each real change to a property negates the matching axis again, so a
 * flip toggles the current sign rather than setting a fixed one.
 */
using UnityEngine;
using Sigh;

namespace Sigh.UI
{
	public class UIScaleFlip : MonoBehaviour
	{
		[SerializeField]
		private bool _horizontalFlip = default;
		
		[SerializeField]
		private bool _veriticalFlip = default;
		private RectTransform _rect = default;

		public bool horizontalFlip
		{
			get
			{
				return _horizontalFlip;
			}
			set
			{
				if (_horizontalFlip == value)
				{
					return;
				}

				_horizontalFlip = value;
				
				// Before Start has found the transform, only the flag changes; Start applies it
				// later, so an early set is applied exactly once.
				if (_rect == null)
				{
					return;
				}
				
				_rect.localScale = new Vector3(_rect.localScale.x * -1, _rect.localScale.y, _rect.localScale.z);
			}
		}
		
		public bool veriticalFlip
		{
			get
			{
				return _veriticalFlip;
			}
			set
			{
				if (_veriticalFlip == value)
				{
					return;
				}

				_veriticalFlip = value;
				
				if (_rect == null)
				{
					return;
				}
				
				_rect.localScale = new Vector3(_rect.localScale.x , _rect.localScale.y * -1, _rect.localScale.z);
			}
		}
		
		private void Start()
		{
			_rect = gameObject.SearchComponent<RectTransform>();
			
			if (_horizontalFlip)
			{
				_rect.localScale = new Vector3(_rect.localScale.x * -1, _rect.localScale.y, _rect.localScale.z);
			}
			
			if (_veriticalFlip)
			{
				_rect.localScale = new Vector3(_rect.localScale.x, _rect.localScale.y * -1, _rect.localScale.z);
			}
		}
	}
}
