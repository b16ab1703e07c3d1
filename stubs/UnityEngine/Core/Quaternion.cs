// Stand-in for the Unity engine's Quaternion (UnityEngine): unit quaternion rotations. Euler angles are in
// degrees and applied in the engine's order: z first, then x, then y.
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0f, 0f, 0f, 1f); }
		}

		// Each angle in 0..360.
		public Vector3 eulerAngles
		{
			// This stub has only a getter, unlike Unity, where eulerAngles can also be set.
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, this, Vector3.one);
				float sinX = Mathf.Clamp(-m[1, 2], -1f, 1f);
				float ex = (float)Math.Asin(sinX), ey, ez;
				if (Math.Abs(sinX) < 0.9999f)
				{
					ey = Mathf.Atan2(m[0, 2], m[2, 2]);
					ez = Mathf.Atan2(m[1, 0], m[1, 1]);
				}
				else
				{
					ey = Mathf.Atan2(-m[2, 0], m[0, 0]);
					ez = 0f;
				}
				return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
			}
		}

		static float Degrees(float radians)
		{
			return Mathf.Repeat(radians / Mathf.Deg2Rad, 360f);
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1f, 0f, 0f)) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		/// <summary>
		/// Internal in this stub, unlike Unity's public AngleAxis, so scripts cannot call it.
		/// </summary>
		internal static Quaternion AngleAxis(float degrees, Vector3 axis)
		{
			Vector3 a = axis.normalized * Mathf.Sin(degrees * Mathf.Deg2Rad * 0.5f);
			return new Quaternion(a.x, a.y, a.z, Mathf.Cos(degrees * Mathf.Deg2Rad * 0.5f));
		}

		/// <summary>
		/// Internal in this stub, unlike Unity's public Quaternion.Inverse.
		/// </summary>
		internal static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		// Spherical interpolation along the shorter arc; t is clamped to [0, 1].
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0f)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			float wa = 1f - t, wb = t;
			if (dot < 0.9995f)
			{
				float angle = (float)Math.Acos(dot), sin = (float)Math.Sin(angle);
				wa = (float)Math.Sin(wa * angle) / sin;
				wb = (float)Math.Sin(wb * angle) / sin;
			}
			Quaternion q = new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		// The rotation b followed by a.
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			return Matrix4x4.TRS(Vector3.zero, q, Vector3.one).MultiplyVector(v);
		}
	}
}
