/*
 * Computes a launch velocity that carries a body, fired at a given elevation angle under
 * Physics.gravity, onto a target point. FishSpawner and Fisher apply the result as an impulse
 * scaled by mass.
 */
using UnityEngine;

namespace GGJ2019
{
    /// <summary>
    /// Uses horizontal distance x and drop y in v = sqrt(g·x² / (2·cos²θ·(x·tanθ + y))). When the
    /// target is out of reach at that angle, the root is NaN and zero velocity is returned. The
    /// direction vector rises x·tanθ over x, so its slope equals the angle.
    /// </summary>
    public static class Calculater
    {
        /// <summary>
        /// 目的の座標に合わせた初速度で投げるための計算
        /// </summary>
        /// <param name="startPosition">Start position.</param>
        /// <param name="targetPosition">Target position.</param>
        /// <param name="angle">Angle.</param>
        public static Vector3 CalculateVelocity(Vector3 startPosition, Vector3 targetPosition, float angle)
        {
            //角度をラジアンに変換
            var rad = angle * Mathf.PI / 180;
            //指定した二点間の距離を取得
            var x = Vector2.Distance(new Vector2(startPosition.x, startPosition.z), new Vector2(targetPosition.x, targetPosition.z));
            //指定した２点間のｙ座標の距離
            var y = startPosition.y - targetPosition.y;
            //射出角度を求める計算式
            var v = Mathf.Sqrt(-Physics.gravity.y * Mathf.Pow(x, 2) / (2 * Mathf.Pow(Mathf.Cos(rad), 2) * (x * Mathf.Tan(rad) + y)));

            // 例外処理としてNaNが入っていたらVector3.zeroを返す
            if (float.IsNaN(v)) return Vector3.zero;
            else return (new Vector3(targetPosition.x - startPosition.x, x * Mathf.Tan(rad), targetPosition.z - startPosition.z)).normalized * v;
        }
    }
}
