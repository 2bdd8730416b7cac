/*
 * Speed control for movers. SpeedData stores the tuning values (acceleration, deceleration, stop,
 * max and start speed), and its setters log errors for out-of-range input. SpeedCalculationer
 * keeps a current speed in units per second. Each Update accelerates it while isMove is true, or
 * decelerates it otherwise, caps it at the max and zeroes it once it falls below stop speed while
 * stopped. Callers set isMove, call Update once per frame and read speed as this frame's travel
 * distance. They compare stopDistance with the remaining distance to decide when to set isMove
 * false.
 */
using System;
using Sigh;
using UnityEngine;

/// <summary>
/// 初速、最高速度、加速度、減速度、停止速度を扱うデータクラス
/// </summary>

[Serializable]
public class SpeedData {

    //加速する速度
    [SerializeField] private float _acceleration = 500.0f;

    //引く速度
    [SerializeField] private float _deceleration = 200.0f;

    //停止する速度
    [SerializeField] private float _stopSpeed = 0.001f;

    //最高速度
    [SerializeField] private float _maxSpeed = 700.0f;

    //初速
    [SerializeField] private float _startSpeed = 2.0f;

    //初速
    public float startSpeed
    {
        get { return _startSpeed; }
        set { if(value <= 0)
                Debug.LogError("初速<" + _startSpeed + ">は値が小さすぎます。 初速は0より大きくなければいけません。");
        _startSpeed = value;
        }
    }

    //最高速度
    public float maxSpeed
    {
        get
        {
            return _maxSpeed;
        }
        set
        {
            if (value <= 0)
                Debug.LogError("MaxSpeed<" + _maxSpeed + ">は値が小さすぎます。 最高速度は0より大きくなければいけません。");
            _maxSpeed = value;
        }

    }

    //加速値
    public float acceleration
    {
        get { return _acceleration; }
        set
        {
            // Unlike the other setters here, a value of zero or below is logged and not stored, so
            // the previous acceleration stays.
            if (value <= 0)
                Debug.LogError("Accelerationに入力しようとした<" + value + ">は0以下です");
                else
                _acceleration = value;
        }
    }

    //減速値
    public float deceleration
    {
        get { return _deceleration; }
        set
        {
            // Zero passes this check, but stopDistance treats a deceleration of zero as invalid.
            if (value < 0)
                Debug.LogError("Deceleration<" + _deceleration + ">は不正です。減速度は0より大きくなければいけません。");
            _deceleration = value;
        }
    }

    //停止速度
    public float stopSpeed
    {
        get { return _stopSpeed; }
        set
        {
            if (value <= 0)
                Debug.LogError("StopSpeed<" + _stopSpeed +">は値が小さすぎます。 停止速度は0より大きくなければいけません。");
            _stopSpeed = value;
        }
    }
}

/// <summary>
/// 速さ計算を行うクラス
/// </summary>

[Serializable]
public class SpeedCalculationer
{
    [SerializeField]
    private SpeedData _speedData = new SpeedData();

    /// <summary>
    /// Serialized, so the calculator can start already accelerating from inspector data.
    /// </summary>
    [SerializeField] private bool _isMove = false;

    /// <summary>
    /// Stored in units per second; the speed property converts it to a per-frame distance.
    /// </summary>
    private float _speed = 0.0f;

    private bool _isMaxSpeed = false;

    private bool _isStop = false;

    public float speed
    {
        // For example, _speed 700 with a deltaTime of 0.016 gives 11.2 units for this frame.
        get { return _speed * Time.deltaTime; }
    }

    public bool isMaxSpeed
    {
        get { return _isMaxSpeed; }
    }

    public bool isStop
    {
        get { return _isStop; }
    }

    public float startSpeed
    {
        get { return _speedData.startSpeed; }
        set
        {
            if (value <= 0)
            {
                Debug.LogError("初速<" + _speedData.startSpeed + ">は値が小さすぎます。 初速は0より大きくなければいけません。");
            }
            _speedData.startSpeed = value;
        }
    }

    public float maxSpeed
    {
        get
        {
            return _speedData.maxSpeed;
        }
        set
        {
            if (value <= 0)
            {
                Debug.LogError("MaxSpeed<" + _speedData.maxSpeed + ">は値が小さすぎます。 最高速度は0より大きくなければいけません。");
            }
            _speedData.maxSpeed = value;
        }
    }

    public float acceleration
    {
        get { return _speedData.acceleration; }
        set
        {
            if (value <= 0)
            {
                Debug.LogError("Accelerationに入力しようとした<" + value + ">は0以下です");
                // Returning here skips the assignment, so the stored acceleration stays unchanged.
                return;
            }
            _speedData.acceleration = value;
        }
    }

    public float deceleration
    {
        get { return _speedData.deceleration; }
        set
        {
            if (value < 0)
            {
                Debug.LogError("Deceleration<" + _speedData.deceleration + ">は不正です。減速度は0より大きくなければいけません。");
            }
            _speedData.deceleration = value;
        }
    }

    //停止速度
    public float stopSpeed
    {
        get { return _speedData.stopSpeed; }
        set
        {
            if (value <= 0)
            {
                Debug.LogError("StopSpeed<" + _speedData.stopSpeed + ">は値が小さすぎます。 停止速度は0より大きくなければいけません。");
            }
            _speedData.stopSpeed = value;
        }
    }

    public bool isMove
    {
        get { return _isMove; }
        set
        {
            // Starting to move lifts the speed to at least the start speed, so the first step is
            // never zero. A speed that is already higher is kept. Setting false leaves the speed
            // to decay in Update.
            if (value)
            {
                if (_speed < _speedData.startSpeed)
                {
                    _speed = _speedData.startSpeed;
                }
            }

            _isMove = value;
        }
    }

    //現在のスピードで停止するまでにかかる距離
    public float stopDistance
    {
        get
        {
            if (deceleration <= 0)
            {
                Debug.LogError("Deceleration<" + deceleration + ">は不正です。減速度は0より大きくなければいけません。");
                // NaN makes a caller's distance <= stopDistance comparison false, so braking is
                // never started early.
                return float.NaN;
            }

            //移動距離
            float moveDistance = 0;

            //停止にかかる距離の計算用
            float speed = _speed;

            // This simulates braking frame by frame at the current deltaTime, matching Update's
            // order of reducing the speed before it is used to move.
            float speedDec = deceleration * Time.deltaTime;

            //時間が止まっている場合は減速しないので計算しない
            if (speedDec <= 0)
            {
                // With deltaTime at zero the speed would never drop, and the loop below would
                // never end.
                return 0;
            }

            // For example, _speed 700, deceleration 200 and dt 0.1 give a decrement of 20. The
            // speeds 680 down to 20 are summed and multiplied by 0.1, giving a distance of 1190.
            while (true)
            {
                speed -= speedDec;

                if (speed <= stopSpeed)
                {
                    break;
                }

                moveDistance += speed * Time.deltaTime;
            }

            return moveDistance;
        }
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    public void Update()
    {
        if (isMove)
        {
            // For example, acceleration 500 at dt 0.02 adds 10 per frame, so from 2 the speed
            // reaches the 700 cap in about 70 frames.
            _speed += acceleration * Time.deltaTime;
        }
        else
        {
            _speed -= deceleration * Time.deltaTime;
        }

        if (_speed > maxSpeed)
        {
            _speed = maxSpeed;
            _isMaxSpeed = true;
        }
        else
        {
            _isMaxSpeed = false;
        }

        // Below stop speed the speed is only zeroed while not moving, so a mover that is still
        // accelerating is never snapped to zero.
        if (!isMove && _speed < stopSpeed)
        {
            _speed = 0;
            _isStop = true;
            return;
        }

        _isStop = false;
        return;
    }
}
