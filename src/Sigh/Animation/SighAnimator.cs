/*
 * Wraps a Unity Animator and keeps a list of typed parameter wrappers in step with its runtime
 * controller. The constructor subscribes to changes of runtimeAnimatorController and also builds
 * the list once itself. Each rebuild clears and refills the same list instance and then pushes it
 * through onUpdateParameters. Lookups filter that list by name, and the typed getters also filter
 * by parameter type.
 */
using System ;

using UnityEngine ;

using System.Collections.Generic ;
using System.Linq ;


using UniRx ;


namespace Sigh.Animation {
	public class SighAnimator {

		#region<Variable>
		private Animator _animator ;

		private Subject<List<AnimatorParameter>> _onUpdateParameterSubject = new Subject<List<AnimatorParameter>>() ;
		/// <summary>
		/// Subscribers receive the shared list itself, not a copy, and it is cleared and refilled
		/// in place on the next rebuild.
		/// </summary>
		public IObservable<List<AnimatorParameter>> onUpdateParameters => _onUpdateParameterSubject ;

		private List<AnimatorParameter> _parameterList = new List<AnimatorParameter>() ;


		#region<Parameter Search>
		/// <summary>
		/// If several parameters share a name the first in list order is returned; null when none
		/// matches.
		/// </summary>
		public AnimatorParameter GetParameter ( string name ) => _parameterList.Where( _m => _m.name == name ).FirstOrDefault() ;

		public IEnumerable<AnimatorParameter> GetTyperParameters ( AnimatorControllerParameterType type ) => _parameterList.Where( _m => _m.type == type ) ;
		/// <summary>
		/// Returns null when no Float parameter has that name; the cast relies on the converter
		/// creating a FloatAnimationParameter for each Float parameter.
		/// </summary>
		public FloatAnimationParameter GetFloatParameter ( string name ) => (FloatAnimationParameter)GetTyperParameters( AnimatorControllerParameterType.Float ).Where( _m => _m.name == name ).FirstOrDefault() ;
		public BoolAnimationParameter GetBoolParameter ( string name ) => (BoolAnimationParameter)GetTyperParameters( AnimatorControllerParameterType.Bool ).Where( _m => _m.name == name ).FirstOrDefault() ;
		public IntAnimationParameter GetIntParameter ( string name ) => (IntAnimationParameter)GetTyperParameters( AnimatorControllerParameterType.Int ).Where( _m => _m.name == name ).FirstOrDefault() ;
		public TriggerAnimationParameter GetTriggerParameter ( string name ) => (TriggerAnimationParameter)GetTyperParameters( AnimatorControllerParameterType.Trigger ).Where( _m => _m.name == name ).FirstOrDefault() ;
		#endregion



		#endregion

		#region<Constructors>

		public SighAnimator ( Animator setAnimator ) {

			/// Set animator.
			this._animator  = setAnimator ;
			
			
			/// Is update runtime animator controller.
			this._animator.ObserveEveryValueChanged( _m => _m.runtimeAnimatorController )
				.Subscribe( _ => _UpdateParameterList() ) ;

			
			/// Update parameter list.
			this._UpdateParameterList();

		}


		#endregion



		#region<Function>

		/// <summary>
		/// Null results for unsupported parameter types are added to the list unchanged.
		/// </summary>
		private void _UpdateParameterList () {

			/// Clear all parameter.
			this._parameterList.Clear() ;
			
			
			/// Fetch all animator parameter.
			foreach ( AnimatorControllerParameter _animatorParameter in _animator.parameters ) {
				
				/// Add SighAnimatorParameter.
				this._parameterList.Add( AnimationExtends.ToAnimatorParameter( _animatorParameter , _animator ) ) ;

			}


			/// Do add list event.
			this._onUpdateParameterSubject.OnNext( this._parameterList ) ;

		}

		#endregion

	}
}
