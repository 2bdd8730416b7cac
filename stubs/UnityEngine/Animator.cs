// Stand-in for the Unity engine's Animator and its controller parameters (not Unity's code): the
// parameters come from the controller, and Get/Set read and write their current values by name.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }

        /// <summary>Two parameters with the same name and type are equal.</summary>
        public override bool Equals(object other) => other is AnimatorControllerParameter p && p.name == name && p.type == type;
        public override int GetHashCode() => (name, type).GetHashCode();
    }

    /// <summary>The controller asset; in the stand-in it only holds the parameter list.</summary>
    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorControllerParameter> parameters { get; } = new List<AnimatorControllerParameter>();
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController _controller;
        // Every parameter's current value by name; bools and triggers are 0 or 1.
        readonly Dictionary<string, (AnimatorControllerParameterType type, float value)> _values = new Dictionary<string, (AnimatorControllerParameterType, float)>();

        /// <summary>Setting a controller resets every parameter to its default.</summary>
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return _controller; }
            set
            {
                _controller = value;
                _values.Clear();
                foreach (var p in parameters)
                    _values[p.name] = (p.type, p.type == AnimatorControllerParameterType.Float ? p.defaultFloat
                        : p.type == AnimatorControllerParameterType.Int ? p.defaultInt : p.defaultBool ? 1 : 0);
            }
        }

        public AnimatorControllerParameter[] parameters => _controller == null ? new AnimatorControllerParameter[0] : _controller.parameters.ToArray();

        public float GetFloat(string name) => Get(name, AnimatorControllerParameterType.Float);
        public void SetFloat(string name, float value) => Set(name, AnimatorControllerParameterType.Float, value);
        public int GetInteger(string name) => (int)Get(name, AnimatorControllerParameterType.Int);
        public void SetInteger(string name, int value) => Set(name, AnimatorControllerParameterType.Int, value);

        /// <summary>Reads a bool, or whether a trigger is set.</summary>
        public bool GetBool(string name) => _values.TryGetValue(name, out var v) && v.type == AnimatorControllerParameterType.Trigger
            ? v.value != 0 : Get(name, AnimatorControllerParameterType.Bool) != 0;
        public void SetBool(string name, bool value) => Set(name, AnimatorControllerParameterType.Bool, value ? 1 : 0);
        public void SetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, 1);
        public void ResetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, 0);

        float Get(string name, AnimatorControllerParameterType type)
        {
            if (_values.TryGetValue(name, out var v) && v.type == type) return v.value;
            Debug.LogWarning("Parameter '" + name + "' does not exist.");
            return 0;
        }

        void Set(string name, AnimatorControllerParameterType type, float value)
        {
            if (_values.TryGetValue(name, out var v) && v.type == type) _values[name] = (type, value);
            else Debug.LogWarning("Parameter '" + name + "' does not exist.");
        }
    }
}
