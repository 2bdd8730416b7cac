/*
 * Base for selectable UI that a Button toggles. _BaseStart adds a Button if none is assigned, and
 * ties the button's enabled state to the component's own.
 */
using UnityEngine;
using UnityEngine.UI;
using Sigh;

namespace Sigh.UI
{
	public abstract class ClickSelectableUI : SelectableUI
	{
		[SerializeField]
		private Button _button = default;
		
		public Button button
		{
			get { return _button;}
		}

		protected override void _BaseStart()
		{
			base._BaseStart();

			if (_button == null)
			{
				_button = gameObject.AddComponent<Button>();
			}

			_button.onClick.AddListener(() =>
			{
				// When repeated selection is allowed, every click sets selecting to true, so the
				// select callbacks run again on each click.
				if (continuitySelectionable)
				{
					selecting = true;
					return;
				}
				selecting = !selecting;
			});

			AddOnEnableAction((_) =>
			{
				_button.enabled = true;
			});
			
			AddOnDisableAction((_) =>
			{
				_button.enabled = false;
			});
		}
	}
}
