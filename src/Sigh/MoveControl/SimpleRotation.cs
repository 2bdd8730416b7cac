/*
 * Spins the object at a fixed rate. Start draws an axis from _vectorRange, normalizes it, and
 * draws a speed from _speedRange. Each Update then adds axis times speed times frame time to
 * localEulerAngles.
 */
using UnityEngine;

namespace Sigh.MoveControl
{
	//==============================================================
	/// <summary>
	/// 단순 회전 컴포넌트
	/// </summary>
	public class SimpleRotation : MonoBehaviour
	{
		[SerializeField]
		MinMaxFloat _speedRange = new MinMaxFloat();
		public MinMaxFloat speedRange => _speedRange;

		[SerializeField]
		MinMaxVector3 _vectorRange = new MinMaxVector3();
		public MinMaxVector3 vectorRange => _vectorRange;

		private Vector3 _vector;
		public Vector3 vector => _vector;

		private float _speed;
		public float speed => _speed;

		//--------------------------------------------------------------
		void Start()
		{
			_vector = _vectorRange.randomValue.normalized;
			_speed = _speedRange.randomValue;
		}

		//--------------------------------------------------------------
		void Update()
		{
			// The angles grow by speed degrees per second, so speed 90 turns the object by 90
			// degrees over one second.
			transform.localEulerAngles += _vector * _speed * Time.deltaTime;
		}
	}
}
