// Stand-in for the Unity engine's math types: only the members and operators the game's scripts,
// the example and the tests use.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 left => new Vector3(-1, 0, 0);
		public static Vector3 right => new Vector3(1, 0, 0);

		public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), System.Math.Min(a.z, b.z));

		public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(System.Math.Max(a.x, b.x), System.Math.Max(a.y, b.y), System.Math.Max(a.z, b.z));

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	public struct Vector4
	{
		public float x, y, z, w;
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		public Vector3 size => extents * 2;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;

		public void Encapsulate(Bounds bounds)
		{
			Vector3 low = Vector3.Min(min, bounds.min);
			Vector3 high = Vector3.Max(max, bounds.max);
			center = (low + high) * 0.5f;
			extents = (high - low) * 0.5f;
		}
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

		public static float Clamp01(float value) => Clamp(value, 0, 1);

		public static float Abs(float value) => System.Math.Abs(value);

		public static int RoundToInt(float value) => (int)System.Math.Round(value);

		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

		public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0;
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>
		/// An int from min up to, not including, max.
		/// </summary>
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public struct Keyframe
	{
		public float time;
		public float value;
	}

	/// <summary>
	/// Linear between its keys, flat before the first and after the last.
	/// </summary>
	public class AnimationCurve
	{
		public Keyframe[] keys { get; set; } = new Keyframe[0];

		public float Evaluate(float time)
		{
			if(keys.Length == 0) return 0;
			if(time <= keys[0].time) return keys[0].value;
			for(int i = 1; i < keys.Length; i++)
			{
				if(time <= keys[i].time)
				{
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}
