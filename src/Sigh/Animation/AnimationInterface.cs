/*
 * Wraps single parameters of a Unity Animator so callers can read, write and observe them. The
 * abstract base keeps the Animator and parameter pair. On construction it logs an error if the
 * Animator does not list the parameter or its type differs from the subclass's type, and the
 * object is built either way. The float, int and bool wrappers read straight from the Animator and
 * write both the Animator and a UniRx ReactiveProperty. The trigger wrapper stores no value and
 * publishes true on set and false on reset.
 */
using System;
using UnityEngine;
using UniRx;
using System.Linq;

namespace Sigh.Animation
{
    public abstract class AnimatorParameter
    {
        protected Animator _animator;
        protected AnimatorControllerParameter _patameter;

        /// <summary>
        /// Each subclass returns a constant here, so the base constructor can call it before the
        /// subclass's own constructor body has run.
        /// </summary>
        public abstract AnimatorControllerParameterType type {get;}

        public string name => _patameter.name;

        public AnimatorParameter(Animator setAnimator,AnimatorControllerParameter setPatameter)
        {
            _animator = setAnimator;
            _patameter = setPatameter;

            // Both checks only log, so a wrapper for a missing or mistyped parameter is still
            // usable and its Animator calls go to that name.
            if(!(_animator.parameters.Contains(setPatameter)))
            {
                Debug.LogError($"Parameter<{setPatameter.name}> is not contains in<{setAnimator.name}>");
            }

            if(setPatameter.type != this.type)
            {
                Debug.LogError($"Parameter<{setPatameter.name}> type<{setPatameter.type}> is not {this.type}");
            }
        }
    }

    public class FloatAnimationParameter : AnimatorParameter,IAnimatorValueParameter<float> {
        ReactiveProperty<float> _rpValue {get;}

        public float value
        {
            // The getter reads the Animator, so it sees changes made elsewhere that
            // onValueChangeObservable never reports. The setter writes the Animator, and the
            // subscription writes it again when the value differs.
            set { _animator.SetFloat(_patameter.name, value); _rpValue.Value = value; }
            get => _animator.GetFloat(_patameter.name);
        }

        public IObservable<float> onValueChangeObservable => _rpValue;

        public override AnimatorControllerParameterType type => AnimatorControllerParameterType.Float;

        /// <summary>
        /// Unboxing needs the exact type, so a boxed int passed to this float wrapper throws
        /// InvalidCastException rather than converting.
        /// </summary>
        object IAnimatorValueParameter.value
        {
            set => this.value = (float)value;
            get => value;
        }

        /// <summary>
        /// Boxes each value so that listeners on the non-generic interface can handle float, int
        /// and bool parameters the same way.
        /// </summary>
        IObservable<object> IAnimatorValueParameter.onValueChangeObservable => onValueChangeObservable.Select(x => (object)x);

        public FloatAnimationParameter(Animator setAnimator, AnimatorControllerParameter setPatameter) : base(setAnimator,setPatameter)
        {
            // Seeded from the Animator, so assigning the current value again writes it but does
            // not notify.
            _rpValue = new ReactiveProperty<float>(_animator.GetFloat(_patameter.name));
            // A ReactiveProperty sends its current value on subscribe, so this line writes the
            // seeded value back to the Animator once during construction.
            _rpValue.Subscribe(_m => _animator.SetFloat(_patameter.name,_m));
        }
    }

    /// <summary>
    /// Same pattern as the float wrapper, using the Animator's integer calls.
    /// </summary>
    public class IntAnimationParameter : AnimatorParameter, IAnimatorValueParameter<int> {
        ReactiveProperty<int> _rpValue {get;}
        public int value
        {
            set { _animator.SetInteger(_patameter.name, value); _rpValue.Value = value; }
            get => _animator.GetInteger(_patameter.name);
        }
        public IObservable<int> onValueChangeObservable => _rpValue;

        public override AnimatorControllerParameterType type => AnimatorControllerParameterType.Int;

        object IAnimatorValueParameter.value
        {
            set => this.value = (int)value;
            get => value;
        }

        IObservable<object> IAnimatorValueParameter.onValueChangeObservable => onValueChangeObservable.Select(x => (object)x);

        public IntAnimationParameter(Animator setAnimator, AnimatorControllerParameter setPatameter) : base(setAnimator,setPatameter)
        {
            _rpValue = new ReactiveProperty<int>(_animator.GetInteger(_patameter.name));
            _rpValue.Subscribe(_m => _animator.SetInteger(_patameter.name,_m));
        }
    }

    /// <summary>
    /// Same pattern as the float wrapper, using the Animator's bool calls.
    /// </summary>
    public class BoolAnimationParameter : AnimatorParameter, IAnimatorValueParameter<bool> {
        ReactiveProperty<bool> _rpValue {get;}
        public bool value
        {
            set { _animator.SetBool(_patameter.name, value); _rpValue.Value = value; }
            get => _animator.GetBool(_patameter.name);
        }
        public IObservable<bool> onValueChangeObservable => _rpValue;

        public override AnimatorControllerParameterType type => AnimatorControllerParameterType.Bool;

        object IAnimatorValueParameter.value
        {
            set => this.value = (bool)value;
            get => value;
        }

        IObservable<object> IAnimatorValueParameter.onValueChangeObservable => onValueChangeObservable.Select(x => (object)x);

        public BoolAnimationParameter(Animator setAnimator, AnimatorControllerParameter setPatameter) : base(setAnimator,setPatameter)
        {
            _rpValue = new ReactiveProperty<bool>(_animator.GetBool(_patameter.name));
            _rpValue.Subscribe(_m => _animator.SetBool(_patameter.name,_m));
        }
    }

    public class TriggerAnimationParameter : AnimatorParameter, IAnimatorTriggerParameter {
        
        public void SetTrigger()
        {                        
            _animator.SetTrigger(_patameter.name);
            // A Subject does not filter repeats, so every call notifies, including back-to-back
            // sets.
            _onSetSubject.OnNext(true);
        }
        public void ResetTrigger()
        {
            _animator.ResetTrigger(_patameter.name);
            _onSetSubject.OnNext(false);
        }

        public override AnimatorControllerParameterType type => AnimatorControllerParameterType.Trigger;

        Subject<bool> _onSetSubject {get;} = new Subject<bool>();

        public IObservable<bool> onValueSetObservable => _onSetSubject;

        public TriggerAnimationParameter(Animator setAnimator, AnimatorControllerParameter setPatameter) : base(setAnimator,setPatameter)
        {
        }
    }
}
