// Stand-in for the Unity engine's Matrix4x4 (UnityEngine): 4x4 transformation matrices for column vectors.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		[InlineArray(16)]
		struct Cells
		{
			float first;
		}

		Cells cells;

		/// <summary>
		/// This indexer and TRS are internal in this stub, unlike Unity, where both are public, so
		/// scripts cannot call them.
		/// </summary>
		internal float this[int row, int column]
		{
			get { return cells[row * 4 + column]; }
			set { cells[row * 4 + column] = value; }
		}

		// Translation * rotation * scale.
		internal static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 m = new Matrix4x4();
			float[] r =
			{
				1f - 2f * (q.y * q.y + q.z * q.z), 2f * (q.x * q.y - q.w * q.z), 2f * (q.x * q.z + q.w * q.y),
				2f * (q.x * q.y + q.w * q.z), 1f - 2f * (q.x * q.x + q.z * q.z), 2f * (q.y * q.z - q.w * q.x),
				2f * (q.x * q.z - q.w * q.y), 2f * (q.y * q.z + q.w * q.x), 1f - 2f * (q.x * q.x + q.y * q.y)
			};
			float[] scale = { s.x, s.y, s.z }, p = { pos.x, pos.y, pos.z };
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					m[i, j] = r[i * 3 + j] * scale[j];
				}
				m[i, 3] = p[i];
			}
			m[3, 3] = 1f;
			return m;
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 m = new Matrix4x4();
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					m[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
				}
			}
			return m;
		}

		public Vector3 MultiplyPoint(Vector3 v)
		{
			float w = this[3, 0] * v.x + this[3, 1] * v.y + this[3, 2] * v.z + this[3, 3];
			return MultiplyPoint3x4(v) * (1f / w);
		}

		public Vector3 MultiplyPoint3x4(Vector3 v)
		{
			return MultiplyVector(v) + new Vector3(this[0, 3], this[1, 3], this[2, 3]);
		}

		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(
				this[0, 0] * v.x + this[0, 1] * v.y + this[0, 2] * v.z,
				this[1, 0] * v.x + this[1, 1] * v.y + this[1, 2] * v.z,
				this[2, 0] * v.x + this[2, 1] * v.y + this[2, 2] * v.z);
		}
	}
}
