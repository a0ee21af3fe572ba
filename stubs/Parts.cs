// Stand-in for the Unity engine's parts and services that the game calls: materials, renderers,
// audio, particles, curves, cameras, screen, logging, gizmos, GUI buttons, input, quitting,
// layers and the script attributes. A plain stand-in: it draws and plays nothing, it records.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material(string name) { this.name = name; }

		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public void SetColor(string property, Color color) => colors[property] = color;
		public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : Color.white;
		public void SetTextureOffset(string property, Vector2 offset) => offsets[property] = offset;
		public Vector2 GetTextureOffset(string property) => offsets.TryGetValue(property, out Vector2 v) ? v : default;

		public Vector2 mainTextureOffset
		{
			get => GetTextureOffset("_MainTex");
			set => SetTextureOffset("_MainTex", value);
		}
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		[NonSerialized] bool ownsMaterial;

		/// <summary>The first read gives this renderer its own copy of its shared material.</summary>
		public Material material
		{
			get
			{
				if (!ownsMaterial && sharedMaterial) { sharedMaterial = new Material(sharedMaterial); ownsMaterial = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownsMaterial = false; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public float startWidth, endWidth;
		public Vector3[] positions = new Vector3[2];

		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}

	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, playOnAwake;

		public void PlayOneShot(AudioClip c)
		{
			if (enabled && c) EngineHost.Sounds.Add(c.name);
		}

		public void Play() => PlayOneShot(clip);
	}

	public class ParticleSystem : Component
	{
		public float duration = 1f;
		[NonSerialized] readonly float born = Time.time;

		/// <summary>
		/// Alive only until duration has passed since creation in this stub; Unity's IsAlive also
		/// stays true while emitted particles live on.
		/// </summary>
		public bool IsAlive() => Time.time < born + duration;
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		readonly Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		/// <summary>Linear between keys, flat beyond the ends.</summary>
		public float Evaluate(float time)
		{
			// Unity instead blends between keys along their tangents, so its values between keys
			// differ from these straight lines.
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
					return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
			return keys[keys.Length - 1].value;
		}
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public bool orthographic;
		public float orthographicSize = 5f;

		/// <summary>The first camera made.</summary>
		public static Camera main => EngineHost.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c);

		/// <summary>Orthographic projection onto the whole screen, in pixels from the bottom left.</summary>
		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			// Every camera projects orthographically here, whatever its orthographic flag, and its
			// rect is ignored; Unity uses each camera's own projection and viewport.
			Vector3 local = Quaternion.Inverse(transform.rotation) * (point - transform.position);
			float pixels = Screen.height / (2 * orthographicSize);
			return new Vector3(Screen.width / 2f + local.x * pixels, Screen.height / 2f + local.y * pixels, local.z);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 800 by 600, unlike Unity, which reports the window's size.
		/// </summary>
		public static int width => 800;
		public static int height => 600;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawSphere(Vector3 center, float radius) => Draw("sphere", center, radius);
		public static void DrawWireSphere(Vector3 center, float radius) => Draw("wire sphere", center, radius);

		static void Draw(string shape, Vector3 center, float radius)
		{
			string drawn = $"{shape} at {center} radius {radius} {color}";
			EngineHost.Drawn.Add(drawn);
			Console.WriteLine("gizmo: " + drawn);
		}
	}

	public static class GUILayout
	{
		/// <summary>True once for a click the host queued on a button of this text.</summary>
		public static bool Button(string text) => EngineHost.clicks.Remove(text);
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && EngineHost.keyDown == key;
	}

	public static class Application
	{
		/// <summary>
		/// Only sets the flag the host's loop reads; Unity closes the player.
		/// </summary>
		public static void Quit() => EngineHost.QuitCalled = true;
	}

	public static class LayerMask
	{
		/// <summary>Unity's built-in layers and this game's "Ship"; -1 for an unknown name.</summary>
		public static int NameToLayer(string layerName) => layerName switch
		{
			"Default" => 0, "TransparentFX" => 1, "Ignore Raycast" => 2, "Water" => 4, "UI" => 5, "Ship" => 8, _ => -1
		};
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent) { }
	}
}
