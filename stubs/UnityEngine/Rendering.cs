// Stand-in for the Unity engine: the drawing side, with nothing drawn. Camera (a plain
// perspective projection onto Screen's size), renderers, materials, meshes, textures, skybox,
// render settings and particle systems keep the values set on them.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public static class Screen {
		public static int width = 720;
		public static int height = 1280;
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60f;

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main {
			get {
				foreach (Camera c in Runtime.cameras) {
					if (!c.destroyed && c.enabled && c.gameObject.tag == "MainCamera" && !c.gameObject.isAsset && c.gameObject.activeInHierarchy) return c;
				}
				return null;
			}
		}

		/// <summary>Pixels per unit at distance 1 in front of the camera.</summary>
		float Scale {
			get { return Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		}

		/// <summary>Screen pixels (origin bottom left) and, in z, the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint (Vector3 position) {
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float k = Mathf.Abs(v.z) > 1e-6f ? Scale / v.z : 0f;
			return new Vector3(Screen.width * 0.5f + v.x * k, Screen.height * 0.5f + v.y * k, v.z);
		}

		/// <summary>The inverse: a screen point with z the distance in front of the camera, to the world.</summary>
		public Vector3 ScreenToWorldPoint (Vector3 position) {
			float z = position.z;
			float k = Mathf.Abs(z) > 1e-6f ? Scale / z : 0f;
			float x = k != 0f ? (position.x - Screen.width * 0.5f) / k : 0f;
			float y = k != 0f ? (position.y - Screen.height * 0.5f) / k : 0f;
			return transform.position + transform.rotation * new Vector3(x, y, z);
		}
	}

	public class Renderer : Component {
		bool _enabled = true;
		Material[] m_Materials = new Material[0];
		[NonSerialized] bool instanced;

		public bool enabled {
			get { return _enabled; }
			set { _enabled = value; }
		}

		/// <summary>Enabled and on an active object (nothing is culled here).</summary>
		public bool isVisible { get { return _enabled && gameObject != null && gameObject.activeInHierarchy; } }

		public Material sharedMaterial {
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set {
				if (m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		public Material[] sharedMaterials {
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		/// <summary>This renderer's own copy of its first material (made on first use, as in Unity).</summary>
		public Material material {
			get {
				Instance();
				return sharedMaterial;
			}
			set {
				sharedMaterial = value;
				instanced = true;
			}
		}

		void Instance () {
			if (instanced) return;
			instanced = true;
			for (int i = 0; i < m_Materials.Length; i++) {
				if (m_Materials[i] != null) {
					Material copy = new Material(m_Materials[i]);
					copy.name = m_Materials[i].name + " (Instance)";
					m_Materials[i] = copy;
				}
			}
			if (m_Materials.Length == 0) m_Materials = new Material[] { new Material() };
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class SkinnedMeshRenderer : Renderer {
		public Mesh sharedMesh;
	}

	public class Material : Object {
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public int renderQueue = 2000;

		public Material () {
		}

		/// <summary>A copy of source: its textures and render queue.</summary>
		public Material (Material source) {
			if (source == null) return;
			name = source.name;
			renderQueue = source.renderQueue;
			foreach (KeyValuePair<string, Texture> kv in source.textures) textures[kv.Key] = kv.Value;
		}

		public Texture mainTexture {
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void SetTexture (string name, Texture value) { textures[name] = value; }

		public Texture GetTexture (string name) {
			Texture t;
			return textures.TryGetValue(name, out t) ? t : null;
		}

		internal override Object CloneAsset () { return new Material(this); }
	}

	public class Texture : Object {
	}

	public class Mesh : Object {
		Vector3[] m_Vertices = new Vector3[0];

		/// <summary>A copy of the vertex positions, as in Unity; assign the array back after changing it.</summary>
		public Vector3[] vertices {
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		}

		internal override Object CloneAsset () {
			Mesh copy = new Mesh();
			copy.m_Vertices = (Vector3[])m_Vertices.Clone();
			return copy;
		}
	}

	public class MeshFilter : Component {
		Mesh m_Mesh;
		[NonSerialized] bool instanced;

		public Mesh sharedMesh {
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		/// <summary>This filter's own copy of its mesh (made on first use, as in Unity).</summary>
		public Mesh mesh {
			get {
				if (!instanced) {
					instanced = true;
					Mesh copy = m_Mesh != null ? (Mesh)m_Mesh.CloneAsset() : new Mesh();
					copy.name = (m_Mesh != null ? m_Mesh.name : "") + " Instance";
					m_Mesh = copy;
				}
				return m_Mesh;
			}
			set {
				m_Mesh = value;
				instanced = true;
			}
		}
	}

	public class Skybox : Behaviour {
		public Material material;
	}

	public static class RenderSettings {
		public static Color fogColor = Color.gray;
	}

	/// <summary>Particles are not simulated: Play/Stop/Clear (this system and those below it) keep a state.</summary>
	public class ParticleSystem : Component {
		[NonSerialized] bool playing;
		[NonSerialized] bool hasParticles;

		public bool isPlaying { get { return playing; } }
		/// <summary>1 once played, 0 after Clear (nothing is simulated).</summary>
		public int particleCount { get { return hasParticles ? 1 : 0; } }

		public void Play () {
			foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>(true)) {
				p.playing = true;
				p.hasParticles = true;
			}
		}

		public void Stop () {
			foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>(true)) p.playing = false;
		}

		/// <summary>Removes the particles alive now; a playing system goes on playing.</summary>
		public void Clear () {
			foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>(true)) p.hasParticles = false;
		}
	}
}
