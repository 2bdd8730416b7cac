/*
 * Extension methods that wrap a Unity Animator in a SighAnimator and turn an
 * AnimatorControllerParameter into the typed AnimatorParameter wrapper that matches its parameter
 * type; SighAnimator calls the converter for every parameter of its animator.
 */
using System ;

using UnityEngine ;

using System.Linq ;


using UniRx ;


namespace Sigh.Animation {
	public static class AnimationExtends  {

		#region<Function>
		public static SighAnimator ToSighAnimator ( this Animator animator ) => new SighAnimator( animator  ) ;

		public static AnimatorParameter ToAnimatorParameter ( this AnimatorControllerParameter parameter , Animator belongAnimator ) {

			// A parameter not found in the animator only logs an error, and the wrapper is still
			// built and returned.
			if ( belongAnimator.parameters.Contains( parameter ) == false ) {
				
				Debug.LogError( "Parameter<" + parameter.name + "> is not contains in<" + belongAnimator.name + ">" ) ;

			}
			
			
			switch (parameter.type) {
				
				/// Bool
				case AnimatorControllerParameterType.Bool:
					return new BoolAnimationParameter( belongAnimator , parameter ) ;

				/// Float
				case AnimatorControllerParameterType.Float:
					return new FloatAnimationParameter( belongAnimator , parameter ) ;

				/// Int
				case AnimatorControllerParameterType.Int:
					return new IntAnimationParameter( belongAnimator , parameter ) ;

				/// Trigger
				case AnimatorControllerParameterType.Trigger:
					return new TriggerAnimationParameter( belongAnimator , parameter ) ;
					
				/// Error
				default:
					Debug.LogError( "Parameter<" + parameter.name + "> typr<" + parameter.type +">is not valid" ) ;
					return null ;

			}

		}
		#endregion
	}

}
