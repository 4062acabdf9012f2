// Stand-in for Unity's maths types (Vector2, Vector3, Quaternion, Mathf, Random, Rect), written for this project:
// the members that the game calls, with Unity's conventions (left-handed, degrees, Euler order Z, X, Y).
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);
		public static Vector3 up => new Vector3(0f, 1f, 0f);
		public static Vector3 forward => new Vector3(0f, 0f, 1f);

		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => (float)Math.Sqrt(sqrMagnitude);
		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1E-05f ? this / m : zero;
			}
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
	}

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

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		static Quaternion Axis(float angle, float ax, float ay, float az)
		{
			float h = angle * Mathf.Deg2Rad * 0.5f;
			float s = (float)Math.Sin(h);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(h));
		}

		// Unity's order: about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z) => Axis(y, 0f, 1f, 0f) * Axis(x, 1f, 0f, 0f) * Axis(z, 0f, 0f, 1f);

		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			if (f.sqrMagnitude < 1E-10f)
			{
				return identity;
			}
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1E-10f)
			{
				r = Vector3.Cross(Mathf.Abs(f.y) < 0.9f ? Vector3.up : Vector3.forward, f);
			}
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			return FromAxes(r, u, f);
		}

		// The rotation whose matrix has the columns r, u, f.
		static Quaternion FromAxes(Vector3 r, Vector3 u, Vector3 f)
		{
			float trace = r.x + u.y + f.z;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			if (r.x > u.y && r.x > f.z)
			{
				float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
				return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z)
			{
				float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
				return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float t = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
			return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, 0.25f * t, (r.y - u.x) / t);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float cos = Dot(a, b);
			if (cos < 0f)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				cos = -cos;
			}
			float wa = 1f - t;
			float wb = t;
			if (cos < 0.9995f)
			{
				float angle = (float)Math.Acos(cos);
				float sin = (float)Math.Sin(angle);
				wa = (float)Math.Sin((1f - t) * angle) / sin;
				wb = (float)Math.Sin(t * angle) / sin;
			}
			Quaternion q = new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
			float n = (float)Math.Sqrt(Dot(q, q));
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public Vector3 eulerAngles
		{
			get
			{
				Vector3 r = this * new Vector3(1f, 0f, 0f);
				Vector3 u = this * new Vector3(0f, 1f, 0f);
				Vector3 f = this * new Vector3(0f, 0f, 1f);
				float ex = (float)Math.Asin(Mathf.Clamp(-f.y, -1f, 1f));
				float ey;
				float ez;
				if (Math.Cos(ex) > 1E-04)
				{
					ey = (float)Math.Atan2(f.x, f.z);
					ez = (float)Math.Atan2(r.y, u.y);
				}
				else
				{
					ey = (float)Math.Atan2(-r.z, r.x);
					ez = 0f;
				}
				return new Vector3(Mathf.Repeat(ex * Mathf.Rad2Deg, 360f), Mathf.Repeat(ey * Mathf.Rad2Deg, 360f), Mathf.Repeat(ez * Mathf.Rad2Deg, 360f));
			}
		}
	}

	// Where a control would be drawn; nothing is drawn.
	public struct Rect
	{
		/// <summary>
		/// The values are dropped and the struct has no fields, unlike Unity's Rect, which keeps
		/// position and size.
		/// </summary>
		public Rect(float x, float y, float width, float height)
		{
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static int Min(int a, int b) => a < b ? a : b;
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		/// <summary>
		/// An empty array throws here, where Unity's Mathf.Max returns 0.
		/// </summary>
		public static float Max(params float[] values)
		{
			float m = values[0];
			foreach (float v in values)
			{
				m = Max(m, v);
			}
			return m;
		}
		public static float Clamp(float value, float min, float max) => value < min ? min : (value > max ? max : value);
		public static float Clamp01(float value) => Clamp(value, 0f, 1f);
		public static int Abs(int value) => Math.Abs(value);
		public static float Abs(float value) => Math.Abs(value);
		public static float Sign(float f) => f >= 0f ? 1f : -1f;
		public static float Round(float f) => (float)Math.Round(f);
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Atan(float f) => (float)Math.Atan(f);
		public static float Exp(float f) => (float)Math.Exp(f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
		public static bool Approximately(float a, float b) => Math.Abs(b - a) < Max(1E-06f * Max(Math.Abs(a), Math.Abs(b)), 1.1E-44f);
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		// Unity 4's seed: setting it restarts the sequence.
		public static int seed
		{
			// Write-only here; Unity's Random.seed can also be read.
			set { generator = new System.Random(value); }
		}

		/// <summary>
		/// NextDouble stays below 1, while Unity's Random.value can also return 1.
		/// </summary>
		public static float value => (float)generator.NextDouble();

		public static int Range(int min, int max) => max > min ? generator.Next(min, max) : min;
	}
}
