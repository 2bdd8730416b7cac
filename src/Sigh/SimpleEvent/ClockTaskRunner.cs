/*
 * Runs registered tasks one at a time on a timer. Update adds up frame time, and each time the
 * total reaches _clockTime, _RunTask invokes the task at _taskIndex and advances the index. With
 * _loopRun set, the index wraps to the first task after the last one. Without it, nothing runs
 * once the list is used up.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Sigh.SimpleEvent
{
	//==================================================================
	/// <summary>
	/// 일정 시간마다 작업을 실행하는 컴포넌트
	/// </summary>
	public class ClockTaskRunner : MonoBehaviour
	{
		[SerializeField]
		float _clockTime;

		[SerializeField]
		bool _loopRun = true;

		float _timeCount;
		int _taskIndex;
		ElementDisposableList<Action> _taskList = new ElementDisposableList<Action>();

		//--------------------------------------------------------------
		/// <summary>
		/// 작업 추가하고 등록된 리스트에서 제외하는 델리게이트를 출력
		/// </summary>
		public IDisposable AddTask(Action task)
			=> _taskList.Add(task);

		/// <summary>
		/// 작업을 제거하고 성공 여부 출력
		/// </summary>
		public bool RemoveTask(Action task)
			=> _taskList.Remove(task);

		//--------------------------------------------------------------
		private void Start()
		{
			_timeCount = 0;
			_taskIndex = 0;
		}

		private void Update()
		{
			_timeCount += Time.deltaTime;
			if (_timeCount < _clockTime)
				return;

			// Resetting to zero drops the overshoot: with _clockTime 1 and 1.03 s added up, the
			// next interval starts from 0.
			_timeCount = 0;

			//작업 실행
			_RunTask();
		}

		//--------------------------------------------------------------
		private void _RunTask()
		{
			var task = (_taskIndex < _taskList.Count) ? 
				_taskList[_taskIndex] :
				null;

			// An empty list, or an index past the end, runs no task and leaves the index
			// unchanged.
			if (task == null)
				return;

			task();
			++_taskIndex;

			if (!_loopRun)
				return;

			if (_taskIndex < _taskList.Count)
				return;

			_taskIndex = 0;
		}
	}
}
