/*
 * When the object wakes, it gives the Image a random sprite from its list, then removes this
 * component, so the choice is made once. An empty list gives a null sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sigh;

namespace Sigh.UI
{
	public class RandomImageSpriteSetter : MonoBehaviour
	{
		[SerializeField]
		private Image _image = default;
		[SerializeField]
		private List<Sprite> _spriteValueList = new List<Sprite>();

		private void Awake()
		{
			_image = _image.NullFind(gameObject);
			_image = _image.NullAttach(gameObject);
			_image.sprite = _spriteValueList.RandomElement();
			Destroy(this);
		}
	}
}
