/*
 * Static 2D geometry helpers that operate on Vector2 values. They cover a signed angle between two
 * vectors, conversion of an angle to a direction, the closest point on a segment and segment
 * intersection. None of them keep state.
 */
using Sigh;
using System;
using UnityEngine;

/// <summary> 
/// 使いやすい数学関数を集めたクラス 
/// </summary> 
public static class SighMath {

    /// <summary> 
    /// from から to までのベクトルの回転方向と角度を返す 
    /// </summary> 
    /// <param name="from">開始点のベクトル</param> 
    /// <param name="to">終点のベクトル</param> 
    /// <returns>from から to までの回転方向と角度</returns> 
    public static float SignedAngle(Vector2 from, Vector2 to) {
        //2点間角度の絶対値を取得(0から180) 
        float absoluteAngle = Vector2.Angle(from, to);

        //方向判定用(if文で２回計算しないようにする) 
        float cross = from.Cross(to);

        //回転方向による補正用変数(初期状態は反時計回り) 
        float rotateDirCorrection = 1;

        // 0 から 1 が時計回り 0 から -1 が反時計回り 
        if (cross > 0) rotateDirCorrection = -1;

        // Vector2.Angle gives an unsigned value from 0 to 180. The value is negated when Cross is
        // positive, so 90 becomes -90.
        return absoluteAngle * rotateDirCorrection;
    }

    /// <summary> 
    /// 角度をVector2にして返す 
    /// </summary> 
    /// <param name="_angle">角度</param> 
    /// <returns>角度からVectorに変換した値</returns> 
    public static Vector2 AngleToVector2(float _angle) {
        //Degree値をラジアン値に変換 
        float radian = _angle * Mathf.Deg2Rad;

        // Sine goes to x and cosine to y, so 0 degrees gives (0,1) and 90 gives (1,0). The angle
        // turns from +Y toward +X.
        return new Vector2(Mathf.Sin(radian), Mathf.Cos(radian));
    }

    /// <summary> 
    /// 線分上で元の位置からの距離が最短の位置を求める 
    /// </summary> 
    /// <param name="fromPosition">元の位置</param> 
    /// <param name="toStartPos">線分の始点</param> 
    /// <param name="toEndPos">線分の終点</param> 
    /// <returns>最短の位置</returns> 
    public static Vector2 NearestPosition(Vector2 fromPosition, Vector2 toStartPos, Vector2 toEndPos) {
        // This projects P onto the segment from A to B. For example, with A(0,0), B(10,0) and
        // P(3,5), the dot product is 30, |AB| is 10 and r is 3, so the result is (3,0). P(12,1)
        // gives r=12 and returns B. P(-2,1) has a negative dot product and returns A.
        Vector2 AP = fromPosition - toStartPos;
        Vector2 AB = toEndPos - toStartPos;

        //垂線が端点を結ぶ線分の上にある時 
        float distShort = Vector2.Dot(AP, AB);
        // When A equals B, AB is zero and the dot product is 0, so start is returned before any
        // division by |AB|.
        if (distShort > 0) {
            float d_AB = AB.magnitude;

            //射影ベクトルがABの大きさを超えていれば、終点が最短 
            float r = distShort / d_AB;
            // r is the length of AP's projection onto AB, measured from the start point.
            if (r < d_AB) {
                AB.Normalize();
                AB *= r;
                return new Vector2(toStartPos.x + AB.x, toStartPos.y + AB.y);
            }
            else {
                return new Vector2(toEndPos.x, toEndPos.y);
            }
        }

        //垂線が線分の上にない時 
        else {
            return new Vector2(toStartPos.x, toStartPos.y);
        }
    }
    /// <summary>   
    /// 線分同士が交差しているかしていないかを判定する    
    /// </summary>      
    /// <param name="intersection">交差点(out)</param>    
    /// <returns>交差しているかどうかの結果</returns>    
    public static bool LineSegmentsIntersection(Vector2 stStartPos, Vector2 stEndPos,
        Vector2 tarStartPos, Vector2 tarEndPos, out Vector2 intersection) {
        intersection = Vector2.zero;

        //線分の交差判定 
        float d = (stEndPos.x - stStartPos.x) * (tarEndPos.y - tarStartPos.y)
            - (stEndPos.y - stStartPos.y) * (tarEndPos.x - tarStartPos.x);

        //線分が平行の場合は計算しない 
        if (d == 0) {
            return false;
        }

        //辺上にあるか否か(線分の交点) 
        float u1 = ((tarStartPos.x - stStartPos.x) * (tarEndPos.y - tarStartPos.y)
                    - (tarStartPos.y - stStartPos.y) * (tarEndPos.x - tarStartPos.x)) / d;
        float u2 = ((tarStartPos.x - stStartPos.x) * (stEndPos.y - stStartPos.y)
                    - (tarStartPos.y - stStartPos.y) * (stEndPos.x - stStartPos.x)) / d;

        //線分の範囲外の場合 
        if (u1 < 0.0f || u1 > 1.0f || u2 < 0.0f || u2 > 1.0f) {
            return false;
        }

        //求まる位置座標 
        intersection.x = stStartPos.x + u1 * (stEndPos.x - stStartPos.x);
        intersection.y = stStartPos.y + u1 * (stEndPos.y - stStartPos.y);

        return true;
    }
}
