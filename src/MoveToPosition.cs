/*
 * Moves this object's world position toward a goal, with speed taken from a SpeedCalculationer, in
 * the same way as the local-position mover. A target setter or TargetPos sets the goal and start,
 * switches acceleration on and enables the component. Update moves it step by step, brakes within
 * the stopping distance, snaps to the goal and then fires the optional callback.
 */
using System;
using UnityEngine;
using Sigh;

/// <summary>
/// 移動速度を求めて座標を移動させるクラス
/// </summary>

public class MoveToPosition : MonoBehaviour {
    
    [SerializeField]
    public SpeedCalculationer speedCalc { get; } = new SpeedCalculationer();

    //移動しようとする場所
    private Vector2 _startPos;
    private Vector2 _goalPos;
    private Action _collBack;

    //移動しようとしている場所
    public Vector2 targetPos
    {
        set
        {
            // Assigning through this property drops any callback from an earlier TargetPos call.
            _collBack = null;
            _goalPos = value;
            //現在の位置
            _startPos = new Vector2(transform.position.x, transform.position.y);

            speedCalc.isMove = true;
            this.enabled = true;
        }
    }

    public void TargetPos(Vector2 targetPos, Action collBack = null)
    {
        _collBack = collBack;
        _goalPos = targetPos;
        //現在の位置
        _startPos = new Vector2(transform.position.x, transform.position.y);

        speedCalc.isMove = true;
        this.enabled = true;
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        //現在位置
        var startPos = (Vector2)transform.position;

        //ゴールまで距離ベクトル
        Vector2  distance = _goalPos - startPos;

        //ゴールまでの距離
        float distanceValue = distance.magnitude;

        distance.Normalize();

        // Braking starts when the remaining distance is no more than the distance needed to slow
        // to stop speed at the current frame time.
        if (speedCalc.isMove && distanceValue <= speedCalc.stopDistance)
        {
            speedCalc.isMove = false;
        }

        speedCalc.Update();

        if (distanceValue <= speedCalc.speed || (speedCalc.isMove == false && speedCalc.speed <= 0))
        {
            transform.position = _goalPos;

            speedCalc.isMove = false;
            // Disabling comes before the callback, so a callback that sets a new target keeps the
            // object moving.
            this.enabled = false;

            if(_collBack != null)
                _collBack();
        }
        else
        {
            distance *= speedCalc.speed;

            transform.position += (Vector3)distance;
        }
    }

}
