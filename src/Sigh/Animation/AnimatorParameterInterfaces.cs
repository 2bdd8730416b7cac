using System;

namespace Sigh.Animation
{
    /// <summary>
    /// A value parameter of an Animator, read and written as an object.
    /// </summary>
    public interface IAnimatorValueParameter
    {
        object value { get; set; }
        IObservable<object> onValueChangeObservable { get; }
    }

    /// <summary>
    /// A value parameter of an Animator with its value type.
    /// </summary>
    public interface IAnimatorValueParameter<T> : IAnimatorValueParameter
    {
        new T value { get; set; }
        new IObservable<T> onValueChangeObservable { get; }
    }

    /// <summary>
    /// A trigger parameter of an Animator; each set and reset is reported.
    /// </summary>
    public interface IAnimatorTriggerParameter
    {
        void SetTrigger();
        void ResetTrigger();
        IObservable<bool> onValueSetObservable { get; }
    }
}
