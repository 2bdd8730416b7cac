/*
 * Moves this object's local position toward a goal, with the speed supplied each frame by a
 * SpeedCalculationer. A caller sets the goal through targetPos or TargetPos, which records the
 * start point, starts acceleration and enables the component. Update then steps along the straight
 * line to the goal, begins braking once the remaining distance is within the braking distance, and
 * snaps to the goal at the end.
 */
using System;
using UnityEngine;
using Sigh;

/// <summary>
/// 移動速度を求めてローカル座標を移動させるクラス
/// </summary>

public class MoveToLocalPosition : MonoBehaviour
{
    [SerializeField]
    private SpeedCalculationer _speedCalc = new SpeedCalculationer();

    public SpeedCalculationer speedCalc
    {
        get { return _speedCalc; }
    }

    //移動しようとする場所
    private Vector2 _startPos;
    private Vector2 _goalPos;
    private Action _collBack;

    public float progress
    {
        get
        {
            // For example, with a start of (0,0), a goal of (10,0) and a current position of
            // (4,0), the remaining distance is 6 and progress is 0.4.
            float totalDistance = (_goalPos - _startPos).magnitude;
            float remainingDistance = (_goalPos - (Vector2)transform.localPosition).magnitude;
            // This early return also covers a zero-length move, where start equals goal, so the
            // division below is skipped.
            if (remainingDistance == 0)
                return 1;

            return 1 - remainingDistance / totalDistance;
        }
    }

    //移動しようとしている場所    
    public Vector2 targetPos
    {
        set
        {
            _collBack = null;
            _goalPos = new Vector2(value.x, value.y);
            //現在の位置
            _startPos = new Vector2(transform.localPosition.x, transform.localPosition.y);

            speedCalc.isMove = true;
            // Update runs only while the component is enabled, so re-enabling it is what resumes
            // movement.
            this.enabled = true;
        }
    }

    public void TargetPos(Vector2 targetPos, Action collBack = null)
    {
        _collBack = collBack;
        _goalPos = targetPos;
        //現在の位置
        _startPos = new Vector2(transform.localPosition.x, transform.localPosition.y);

        speedCalc.isMove = true;
        this.enabled = true;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        //現在位置
        var startPos = (Vector2)transform.localPosition;

        //ゴールまで距離ベクトル
        Vector2 distance = _goalPos - startPos;

        //ゴールまでの距離
        float distanceValue = distance.magnitude;

        distance.Normalize();

        if (speedCalc.isMove && distanceValue <= speedCalc.stopDistance)
        {
            speedCalc.isMove = false;
        }

        speedCalc.Update();

        // speed is already a per-frame distance, so the move snaps to the goal when this frame's
        // step would reach or pass it. It also snaps when braking has brought the speed to zero
        // short of the goal.
        if (distanceValue <= speedCalc.speed || speedCalc.isMove == false && speedCalc.speed <= 0)
        {
            transform.localPosition = _goalPos;

            speedCalc.isMove = false;
            // The component is disabled before the callback runs, so a callback that calls
            // TargetPos enables it again and chains a new move.
            this.enabled = false;

            if (_collBack != null)
                _collBack();
        }
        else
        {
            distance *= speedCalc.speed;

            transform.localPosition += (Vector3)distance;
        }
    }
}
