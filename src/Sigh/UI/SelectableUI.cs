/*
 * Selectable UI elements holding a selection flag and four callback lists: select, unselect,
 * enable and disable. Setting selecting runs the select or unselect list, and Unity's OnEnable and
 * OnDisable run the other two. Each Add passes the callback to NullError before storing it, and
 * returns the handle that the list gives back. Subclasses extend _BaseStart, which adds an Image
 * when none is assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Sigh;
using Sigh.UI;

namespace Sigh.UI
{
	/// <summary>
	/// Callbacks receive the concrete SelectableUI that raised them.
	/// </summary>
	public interface ISelectableUI
	{
		bool	selecting	{ get; set; }
		bool	continuitySelectionable	{ get; set; }
		
		IDisposable		AddOnSelectAction(Action<SelectableUI> add);
		bool			RemoveOnSelectAction(Action<SelectableUI> remove);
		
		IDisposable		AddOnUnSelectAction(Action<SelectableUI> add);
		bool			RemoveOnUnSelectAction(Action<SelectableUI> remove);		
		
		IDisposable		AddOnEnableAction(Action<SelectableUI> add);
		bool			RemoveOnEnableAction(Action<SelectableUI> remove);
		
		IDisposable		AddOnDisableAction(Action<SelectableUI> add);
		bool			RemoveOnDisableAction(Action<SelectableUI> remove);
	}
	
	public abstract class SelectableUI : MonoBehaviour,ISelectableUI
	{
		[SerializeField]
		private Image	_image = default;
		[SerializeField]
		private bool	_continuitySelectionable = default;
		/// <summary>
		/// This field is not serialized, so every instance starts unselected.
		/// </summary>
		private bool	_selecting				 = default;
		
		private ElementDisposableList<Action<SelectableUI>>		_onSelectActionList		  = new ElementDisposableList<Action<SelectableUI>>();
		private ElementDisposableList<Action<SelectableUI>>		_onUnSelectActionList	  = new ElementDisposableList<Action<SelectableUI>>();
		private ElementDisposableList<Action<SelectableUI>>		_onEnableActionList		  = new ElementDisposableList<Action<SelectableUI>>();
		private ElementDisposableList<Action<SelectableUI>>		_onDisableActionList	  = new ElementDisposableList<Action<SelectableUI>>();

		public Image 	image
		{
			get
			{
				return this._image;
			}
			set
			{
				this._image = value;
			}
		}
		/// <summary>
		/// Reads and writes the assigned Image's sprite, so an Image must exist first; _BaseStart
		/// ensures one.
		/// </summary>
		public Sprite	sprite
		{
			get
			{
				return this._image.sprite;
			}
			set
			{
				this._image.sprite = value;
			}
		}
		
		public bool		selecting
		{
			get
			{
				return this._selecting;
			}
			set
			{
				// An unchanged value normally does nothing. With continuitySelectionable, setting
				// true again still reruns the select callbacks, while setting false again stays
				// silent.
				if (_selecting == value)
				{
					if (_continuitySelectionable == false)
					{
						return;
					}
					
					if (value == false)
					{
						return;
					}
				}
				// The value is stored before the callbacks run, so callbacks that read selecting
				// see the new state.
				_selecting = value;

				if (_selecting)
				{
					_onSelectActionList.ForEach(_m => _m.Invoke(this));
				}
				else
				{
					_onUnSelectActionList.ForEach(_m => _m.Invoke(this));
				}
			}
		}

		public bool continuitySelectionable
		{
			get { return _continuitySelectionable; }
			set { _continuitySelectionable = value; }
		}

		public IDisposable AddOnSelectAction(Action<SelectableUI> add)
		{
			add.NullError();
			return _onSelectActionList.Add(add);
		}

		public bool RemoveOnSelectAction(Action<SelectableUI> remove)
		{
			return _onSelectActionList.Remove(remove);
		}

		public IDisposable AddOnUnSelectAction(Action<SelectableUI> add)
		{
			add.NullError();
			return _onUnSelectActionList.Add(add);
		}

		public bool RemoveOnUnSelectAction(Action<SelectableUI> remove)
		{
			return _onUnSelectActionList.Remove(remove);
		}

		public IDisposable AddOnEnableAction(Action<SelectableUI> add)
		{
			add.NullError();
			return _onEnableActionList.Add(add);
		}

		public bool RemoveOnEnableAction(Action<SelectableUI> remove)
		{
			return _onEnableActionList.Remove(remove);
		}

		public IDisposable AddOnDisableAction(Action<SelectableUI> add)
		{
			add.NullError();
			return _onDisableActionList.Add(add);
		}

		public bool RemoveOnDisableAction(Action<SelectableUI> remove)
		{
			return _onDisableActionList.Remove(remove);
		}

		protected virtual void _BaseStart()
		{
			// Subclasses call the base first, so that an Image exists before they set sprites or
			// colours on it.
			if (_image == null)
			{
				_image = gameObject.AddComponent<Image>();
				_image.color = new Color(255, 0, 255, 255);
			}
		}

		/// <summary>
		/// Enable callbacks registered after the component is already enabled wait until the next
		/// enable.
		/// </summary>
		private void OnEnable()
		{
			_onEnableActionList.ForEach(_m => _m.Invoke(this));
		}
		private void OnDisable()
		{
			_onDisableActionList.ForEach(_m => _m.Invoke(this));
		}
	}
}
