// Stand-in for Unity's rendering types: placeholders that hold the values the game sets; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		// The prefab (asset) keeps the host's materials; each live renderer uses its own copies, made on first use.
		[SerializeField] Material[] m_SharedMaterials;
		[System.NonSerialized] Material[] m_Materials;

		public int lightmapIndex = -1;
		public Vector4 lightmapTilingOffset;
		public bool enabled = true;

		// Never empty: with none set, it makes one blank material.
		public Material[] materials
		{
			get
			{
				if (m_SharedMaterials == null || m_SharedMaterials.Length == 0)
					m_SharedMaterials = new Material[] { new Material() };
				if (gameObject.m_Asset)
					return m_SharedMaterials;
				if (m_Materials == null)
				{
					m_Materials = new Material[m_SharedMaterials.Length];
					for (int i = 0; i < m_Materials.Length; i++)
						m_Materials[i] = m_SharedMaterials[i] != null ? new Material(m_SharedMaterials[i]) : new Material();
				}
				return m_Materials;
			}
			set
			{
				m_SharedMaterials = value;
				m_Materials = null;
			}
		}

		public Material material
		{
			get { return materials[0]; }
			set { materials[0] = value; }
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;

		public Material() {}

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
		}

		// Only "_Color" maps to a member; other names are not kept.
		public void SetColor(string propertyName, Color value)
		{
			if (propertyName == "_Color")
				color = value;
		}
	}

	public class Shader : Object {}

	public class Texture : Object {}

	public class Mesh : Object {}

	public class Light : Behaviour {}

	public class TextMesh : Component
	{
		public string text;
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
	}

	public sealed class LightmapData {}

	public sealed class LightProbes : Object {}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps;
		public static LightProbes lightProbes;
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
	}
}
