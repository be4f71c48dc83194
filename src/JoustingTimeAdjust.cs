/*
 * Plays the jousting charge effect and stretches it to a requested duration, or plays the cancel
 * effect.
 */
using UnityEngine;

public class JoustingTimeAdjust : MonoBehaviour {
	
	private Animation oAnim;
	private Animation[] oAnims;
	public GameObject[] m_Waves;
	private float mSpeed = 1f;
	
	void Awake()
	{
		oAnim = gameObject.GetComponent<Animation>();
		oAnims = gameObject.GetComponentsInChildren<Animation>();
	}
	
	public void StartCharge(float _Lenght)
	{
		oAnim.Play("fxJoustingCharge");
		// Ratio of the default clip's length to the wanted length; a 2 s clip over 4 s gives speed
		// 0.5. The speed is applied to every state of every Animation in the children, including
		// this object's own.
		mSpeed = oAnim.clip.length / _Lenght;
		foreach(Animation _anim in oAnims)
		{
			foreach(AnimationState _state in _anim)
			{
				_state.speed = mSpeed;
			}
		}
	}
	
	public void CancelCharge()
	{
		oAnim.Play("fxJoustingCancel");
	}
}
