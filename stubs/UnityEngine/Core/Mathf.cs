// Stand-in for the Unity engine's Mathf, Random and LayerMask (UnityEngine): float maths, a seedable random
// source and the project's layer names.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Infinity = float.PositiveInfinity;

		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		public static float Sign(float f)
		{
			return f >= 0f ? 1f : -1f;
		}

		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}

		public static float Cos(float f)
		{
			return (float)Math.Cos(f);
		}

		public static float Atan2(float y, float x)
		{
			return (float)Math.Atan2(y, x);
		}

		public static float Pow(float f, float p)
		{
			return (float)Math.Pow(f, p);
		}

		public static float Floor(float f)
		{
			return (float)Math.Floor(f);
		}

		public static float Ceil(float f)
		{
			return (float)Math.Ceiling(f);
		}

		public static int CeilToInt(float f)
		{
			return (int)Math.Ceiling(f);
		}

		public static float Min(float a, float b)
		{
			return a < b ? a : b;
		}

		public static int Min(int a, int b)
		{
			return a < b ? a : b;
		}

		public static float Max(float a, float b)
		{
			return a > b ? a : b;
		}

		public static int Max(int a, int b)
		{
			return a > b ? a : b;
		}

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static int Clamp(int value, int min, int max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static float Clamp01(float value)
		{
			return Clamp(value, 0f, 1f);
		}

		// t is clamped to [0, 1].
		public static float Lerp(float from, float to, float t)
		{
			return from + (to - from) * Clamp01(t);
		}

		// current moved towards target by at most maxDelta, without passing it.
		public static float MoveTowards(float current, float target, float maxDelta)
		{
			return Math.Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
		}

		// t wrapped into [0, length).
		public static float Repeat(float t, float length)
		{
			return t - Floor(t / length) * length;
		}
	}

	// The generator's state is its seed, which moves on with every number drawn.
	public static class Random
	{
		static int currentSeed = Environment.TickCount;

		public static int seed
		{
			get { return currentSeed; }
			set { currentSeed = value; }
		}

		// the next 24 random bits, from a linear congruential step of the seed
		static uint Next()
		{
			currentSeed = (int)((uint)currentSeed * 1664525u + 1013904223u);
			return (uint)currentSeed >> 8;
		}

		// min included, max excluded.
		public static int Range(int min, int max)
		{
			return min < max ? min + (int)(Next() % (uint)(max - min)) : min;
		}

		// Both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * (Next() / (float)0xFFFFFF);
		}
	}

	public struct LayerMask
	{
		// The engine's built-in layers, then the project's own from index 8.
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", null, null, null, "Level", "UIComponent" };

		// -1 for a name that is not a layer.
		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(layers, layerName);
		}
	}
}
