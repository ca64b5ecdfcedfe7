// Stand-in for the Unity engine's value types and static services (vectors, colours, time, log,
// application), with only the members that the game's scripts call.
using System;
using System.IO;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2 (0, 0); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public Vector2 normalized { get { float m = MathF.Sqrt (sqrMagnitude); return m > 1e-5f ? this / m : zero; } }
		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }
		public static Vector2 operator / (Vector2 a, float d) { return new Vector2 (a.x / d, a.y / d); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }
		public Vector3 normalized { get { float m = MathF.Sqrt (x * x + y * y + z * z); return m > 1e-5f ? this * (1 / m) : new Vector3 (0, 0); } }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		public static Quaternion AngleAxis (float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			float half = angle * Mathf.Deg2Rad / 2, s = MathF.Sin (half);
			return new Quaternion (n.x * s, n.y * s, n.z * s, MathF.Cos (half));
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp (t, 0, 1);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, sign = dot < 0 ? -1 : 1;
			float wa = 1 - t, wb = t * sign;
			if (MathF.Abs (dot) < 0.9995f) {
				float angle = MathF.Acos (MathF.Abs (dot)), s = MathF.Sin (angle);
				wa = MathF.Sin ((1 - t) * angle) / s;
				wb = MathF.Sin (t * angle) / s * sign;
			}
			return new Quaternion (wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
		}

		/// <summary>
		/// In degrees from 0 to 360, in Unity's order: z, then x, then y.
		/// </summary>
		public Vector3 eulerAngles {
			get {
				float ex = MathF.Asin (Mathf.Clamp (2 * (w * x - y * z), -1, 1));
				float ey = MathF.Atan2 (2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
				float ez = MathF.Atan2 (2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
				return new Vector3 (Degrees (ex), Degrees (ey), Degrees (ez));
			}
		}

		static float Degrees (float radians)
		{
			float d = radians * Mathf.Rad2Deg;
			return d < 0 ? d + 360 : d;
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color green { get { return new Color (0, 1, 0); } }

		public static Color Lerp (Color a, Color b, float t)
		{
			t = Mathf.Clamp (t, 0, 1);
			return new Color (a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
		public static float Abs (float f) { return MathF.Abs (f); }
		public static float Max (float a, float b) { return MathF.Max (a, b); }
		public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Atan2 (float y, float x) { return MathF.Atan2 (y, x); }
		public static int RoundToInt (float f) { return (int)MathF.Round (f); }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random ();
		/// <summary>Max exclusive.</summary>
		public static int Range (int min, int max) { return max > min ? random.Next (min, max) : min; }
		public static float Range (float min, float max) { return min + (float)random.NextDouble () * (max - min); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Debug
	{
		/// <summary>
		/// Messages go to standard output, while Unity writes them to its own log. SceneTest
		/// redirects Console.Out to read these lines.
		/// </summary>
		public static void Log (object message) { Console.WriteLine (message); }
	}

	public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android, WSAPlayerX64 }

	public static class Application
	{
		/// <summary>Android, which the game ships for, unless the host sets another.</summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		static string dataPath = Path.Combine (Path.GetTempPath (), "persistentDataPath");
		public static string lastOpenedURL;

		/// <summary>The folder the game saves in; the host may set another. It is made when asked for.</summary>
		public static string persistentDataPath {
			get { Directory.CreateDirectory (dataPath); return dataPath; }
			set { dataPath = value; }
		}

		/// <summary>No browser or store app here: prints the address and keeps it.</summary>
		public static void OpenURL (string url)
		{
			Console.WriteLine ("OpenURL: " + url);
			lastOpenedURL = url;
		}
	}
}
