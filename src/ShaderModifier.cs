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
			
			Renderer[] m_rend = oLevelHolder.GetComponentsInChildren<Renderer>();
			foreach(Renderer _rend in m_rend)
			{
                
				_rend.lightmapIndex = 0;
				_rend.lightmapTilingOffset = new Vector4(1.0f, 1.0f, 0.0f, 0.0f);
                
				
			}
			RenderSettings.ambientLight = new Color(0.6f, 0.6f, 0.6f, 1.0f);
			
			LightmapSettings.lightProbes = null;
            
			
			foreach( ShaderModifier m_ShaderMod in m_ShaderModifier)
			{
				if( m_ShaderMod.mRefMaterial != null && m_ShaderMod.m_Low_Shader != null && m_ShaderMod.m_High_Shader != null)
				{
					if( bLowMode )
					{
						m_ShaderMod.mRefMaterial.shader = m_ShaderMod.m_Low_Shader;
						m_ShaderMod.mRefMaterial.color = m_ShaderMod.m_Low_Color;
						m_ShaderMod.mRefMaterial.SetColor("_MainColor",m_ShaderMod.m_Low_Color);
					}
					else m_ShaderMod.mRefMaterial.shader = m_ShaderMod.m_High_Shader;
				}
				
			}
		}     
	}
	
	void OnDestroy ()
	{
	}
}
