/*
 * Switches the level between a high and a low render setup at start. When low mode is on, it drops
 * lightmaps and light probes and resets the lightmap mapping of each renderer under oLevelHolder.
 * It also sets a flat grey ambient light and gives each listed material its low shader and low
 * color.
 */
using UnityEngine;

public class ShaderManager : MonoBehaviour
{
	[System.Serializable]
	public class ShaderModifier
	{
		public Material mRefMaterial;
		
		public Shader m_High_Shader;
		public Shader m_Low_Shader;
		
		[HideInInspector]
		public Color m_High_Color;
		/// <summary>
		/// Defaults to gray, so a modifier left untouched still gets a visible low-mode tint.
		/// </summary>
		public Color m_Low_Color = Color.gray;
	}

	public ShaderModifier[] m_ShaderModifier;
	
	public bool bCheatLowMode;
	public bool bCheatHighMode;
	private bool bLowMode;

	public GameObject oLevelHolder;

	// Use this for initialization
	void Start ()
	{
		bLowMode = false;
		
		if( bCheatLowMode )	bLowMode = true;
		else if( bCheatHighMode )	bLowMode = false;
       
        bLowMode = false;

		if( bLowMode )
		{
			LightmapSettings.lightmaps = null;
			
			// Unity's default call returns only active renderers on oLevelHolder and its children.
			Renderer[] _renderers = oLevelHolder.GetComponentsInChildren<Renderer>();
			foreach(Renderer _rend in _renderers)
			{
                
				_rend.lightmapIndex = 0;
				// Tiling (1,1) with offset (0,0) maps the whole lightmap onto the renderer.
				_rend.lightmapTilingOffset = new Vector4(1.0f, 1.0f, 0.0f, 0.0f);
                
				
			}
			RenderSettings.ambientLight = new Color(0.6f, 0.6f, 0.6f, 1.0f);
			
			LightmapSettings.lightProbes = null;
            
			
			foreach( ShaderModifier _shaderMod in m_ShaderModifier)
			{
				// An entry missing the material or either shader is skipped entirely.
				if( _shaderMod.mRefMaterial != null && _shaderMod.m_Low_Shader != null && _shaderMod.m_High_Shader != null)
				{
					if( bLowMode )
					{
						_shaderMod.mRefMaterial.shader = _shaderMod.m_Low_Shader;
						// The color is set both as the main color and under "_MainColor", so
						// shaders that read either name get the low tint.
						_shaderMod.mRefMaterial.color = _shaderMod.m_Low_Color;
						_shaderMod.mRefMaterial.SetColor("_MainColor",_shaderMod.m_Low_Color);
					}
					else _shaderMod.mRefMaterial.shader = _shaderMod.m_High_Shader;
				}
				
			}
		}     
	}
	
	void OnDestroy ()
	{
	}
}
