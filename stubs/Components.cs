// Stand-in for the Unity engine's components: physics with no physics engine, and rendering, sound
// and UI that only keep what they are given, so it can be read back. Only what the scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	/// <summary>AddComponent adds the required components that the object lacks.</summary>
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type[] types;
		public RequireComponent (params Type[] types) { this.types = types; }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute { public TooltipAttribute (string tooltip) { } }

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute (string header) { } }

	public enum ForceMode2D { Force, Impulse }

	/// <summary>The engine's frame moves the body by its velocity at each fixed step; there is no gravity.</summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1;
		public bool useAutoMass;
		public Vector2 centerOfMass;

		/// <summary>Changes the velocity by force over mass, taken over one fixed step unless it is an impulse.</summary>
		public void AddForce (Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
		}

		public void MovePosition (Vector2 position) { transform.position = new Vector3 (position.x, position.y, transform.position.z); }
		public void MoveRotation (float angle) { transform.rotation = Quaternion.AngleAxis (angle, Vector3.forward); }
	}

	public class Collider2D : Behaviour { }

	/// <summary>The host makes one for each contact it reports.</summary>
	public class Collision2D
	{
		public GameObject gameObject { get; private set; }
		public Collision2D (GameObject other) { gameObject = other; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float> ();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color> ();
		public Color color { get { return GetColor ("_Color"); } set { SetColor ("_Color", value); } }
		public void SetFloat (string name, float value) { floats[name] = value; }
		public float GetFloat (string name) { return floats.TryGetValue (name, out float value) ? value : 0; }
		public void SetColor (string name, Color value) { colors[name] = value; }
		public Color GetColor (string name) { return colors.TryGetValue (name, out Color value) ? value : new Color (1, 1, 1); }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public Color[] colors;
		public Vector2[] uv;
		public int[] triangles;
		/// <summary>Nothing is drawn here, so there are no bounds to keep.</summary>
		public void RecalculateBounds () { }
	}

	public class MeshFilter : Component { public Mesh mesh; }

	public class Renderer : Component
	{
		public Material material = new Material ();
		public string sortingLayerName;
		public int sortingOrder;
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer { public Color color = new Color (1, 1, 1); }

	/// <summary>The host sets what the editor would; Emit counts the particles.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 5, startLifetime = 5;
		public readonly EmissionModule emission = new EmissionModule ();
		public int particleCount { get; private set; }
		public void Emit (int count) { particleCount += count; }

		public struct MinMaxCurve
		{
			public float constantMax;
			public static implicit operator MinMaxCurve (float constant) { return new MinMaxCurve { constantMax = constant }; }
		}

		public struct Burst
		{
			public float time;
			/// <summary>Only the time is kept: no particles are drawn here.</summary>
			public Burst (float time, short count) { this.time = time; }
		}

		public class EmissionModule
		{
			public MinMaxCurve rate = 10;
			Burst[] bursts = new Burst[0];
			public int burstCount { get { return bursts.Length; } }
			public void SetBursts (Burst[] value) { bursts = (Burst[])value.Clone (); }
			public int GetBursts (Burst[] result)
			{
				int count = Math.Min (result.Length, bursts.Length);
				Array.Copy (bursts, result, count);
				return count;
			}
		}
	}

	public class AudioClip : Object { }

	/// <summary>Keeps the clips it was asked to play.</summary>
	public class AudioSource : Behaviour
	{
		public float pitch = 1;
		public readonly List<AudioClip> clipsPlayed = new List<AudioClip> ();
		public void PlayOneShot (AudioClip clip) { clipsPlayed.Add (clip); }
	}

	/// <summary>Here a component of its own beside the object's Transform.</summary>
	public class RectTransform : Component { public Vector2 sizeDelta; }
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = new Color (0, 0, 0);
	}

	public class Image : Behaviour { }

	public class Button : Behaviour
	{
		public class ButtonClickedEvent
		{
			event Action listeners;
			public void AddListener (Action call) { listeners += call; }
			/// <summary>A tap.</summary>
			public void Invoke () { if (listeners != null) listeners (); }
		}

		public readonly ButtonClickedEvent onClick = new ButtonClickedEvent ();
	}
}
