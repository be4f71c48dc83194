/*
 * Adds one key to the player on the first collection only. It then removes the collider and either
 * shows the key effect and plays the animation or destroys the object at once, then updates the
 * HUD and plays a sound.
 */
using UnityEngine;

public class Key : AbstractCollectable {
	
	[HideInInspector] public bool		bKeyType		= false;
	
	/// <summary>
	/// Stops a second key being counted while the animation plays.
	/// </summary>
	private bool bCollect = false;

    public Animation mAnimCollect;
    public GameObject m_FxKeyCollect;
	
	public override void DoCollect(int _value)
	{
		if(!bCollect)
		{
			// The debug line toward the player stays visible for 2 seconds.
			Debug.DrawLine(_transform.position, LevelBuilder.Instance.oPlayer._transform.position,Color.yellow, 2.0f);
			LevelBuilder.Instance.oPlayer.Key++;
			Destroy(collider);
            if (mAnimCollect != null)
            {
                m_FxKeyCollect.SetActive(true);
                mAnimCollect.Play();
            }
            else
            {
                Destroy(gameObject);
            }
			bCollect = true;
			Singleton<GameplayManager>.Instance.Hud.oCollectKey.Play();
            Singleton<FabricManager>.Instance.PlaySFX_2D(FabricManagerID.SoundEvent.mi_pmk_key);
		}
	}
}
