using UnityEngine;

namespace Fw.Systems.Util
{
	/// <summary>
	/// 移動・配置用の計算
	/// </summary>
	public static class MathFunction
	{
		/// <summary>XY 平面上の 2 点の距離</summary>
		public static float Difference_2(Vector3 a, Vector3 b)
		{
			float dx = a.x - b.x;
			float dy = a.y - b.y;
			return Mathf.Sqrt(dx * dx + dy * dy);
		}

		/// <summary>長さ 1 の向き (零ベクトルはそのまま)</summary>
		public static Vector3 Vector3_Normalization(Vector3 v)
		{
			float length = Mathf.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
			return length > 0f ? v / length : Vector3.zero;
		}

		/// <summary>角度 (ラジアン) の向きの XY 平面上の単位ベクトル</summary>
		public static Vector3 Radian_Vector2D(float radian)
		{
			return new Vector3(Mathf.Cos(radian), Mathf.Sin(radian), 0f);
		}

		/// <summary>0 以上 max 未満の乱数</summary>
		public static int Random(int max)
		{
			return UnityEngine.Random.Range(0, max);
		}
	}
}
