/*
 * A click-toggled element that shows one sprite while selected and another while not, and fades
 * its image to 0.3 alpha while disabled. Setup runs from Awake, before Unity's first OnEnable, so
 * the enable callback also runs at start.
 */
using UnityEngine;
using UnityEngine.UI;
using Sigh;

namespace Sigh.UI
{
	public class SwitchSelectableUI : ClickSelectableUI
	{
		[SerializeField]
		private Sprite _selectingSprite   = default;
		[SerializeField]
		private Sprite _unselectingSprite = default;
		
		private void Awake()
		{
			_BaseStart();
		}

		protected override void _BaseStart()
		{
			base._BaseStart();
			_selectingSprite.NullError();
			_unselectingSprite.NullError();
			
			AddOnSelectAction((_) =>
			{
				sprite = _selectingSprite;
			});

			AddOnUnSelectAction((_) =>
			{
				sprite = _unselectingSprite;
			});
			
			AddOnEnableAction((_) =>
			{
				image.color = new Color(1,1,1,1);
			});
			
			AddOnDisableAction((_) =>
			{
				image.color = new Color(1,1,1,0.3f);
			});

			// Shows the sprite for the current state at once, because the select callbacks only
			// fire on later changes.
			if (selecting)
			{
				sprite = _selectingSprite;
				return;
			}
			
			sprite = _unselectingSprite;
		}
	}
}
