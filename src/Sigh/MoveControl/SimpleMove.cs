/*
 * Moves the object at a fixed local velocity. Start draws a direction from _vectorRange,
 * normalizes it, and draws a speed from _speedRange. Each Update then adds direction times speed
 * times frame time to localPosition.
 */
using UnityEngine;

namespace Sigh.MoveControl
{
	//==============================================================
	/// <summary>
	/// 단순 이동 컴포넌트
	/// </summary>
	public class SimpleMove : MonoBehaviour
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
			// A zero vector stays zero after normalizing, so the object then never moves.
			_vector = _vectorRange.randomValue.normalized;
			_speed = _speedRange.randomValue;
		}

		//--------------------------------------------------------------
		void Update()
		{
			transform.localPosition += _vector * _speed * Time.deltaTime;
		}
	}
}
