/*
 * A health bar that follows one MovingObject's transform and links itself as that object's
 * m_DamageMeter. The shown fill only drains, by 0.02 per frame, toward the HP ratio; e.g. dropping
 * from 1.0 to 0.5 takes 25 frames. If HP rises, the fill stays where it is.
 */
using UnityEngine;

public class DamageMeter : MonoBehaviour {
	public UISlider oSlider;
	
	Transform m_TransformRef;
	private Transform _transform;
	GameObject _go;
	Vector3 m_Offset = new Vector3(0,3.2f,0);
	bool bActive = false;
	[HideInInspector]
	public MovingObject oTargetObject;
	
	public bool Active 
	{
		get { return bActive; }
		set { 
			bActive = value;
			if(bActive == true)
			{
				_go.SetActive(bActive);
			}
		}
	}
	
	float mCurrentHP;
	float mShownHP;
	float mDropSpeed=0.02f;
	// Update is called once per frame
	void Update () {
		if(bActive)
		{
			if(m_TransformRef != null)
			{
				_transform.position = m_TransformRef.position + m_Offset;
				
				mCurrentHP = (oTargetObject.m_HP/oTargetObject.m_MaxHP);
				
				if(mShownHP > mCurrentHP)
				{
						mShownHP -= mDropSpeed;
						if(mShownHP < mCurrentHP)
						{
							mShownHP = mCurrentHP;
						}
				}
				
				oSlider.value = mShownHP;
				
				
			}
			else
			{
				// Losing the followed transform hides the bar on the next frame.
				Active = false;
			}
		}
		else
		{
			
			if(_go)
			{
				_go.SetActive(false);
			}
		}
	}
	
	
	public void init(Transform _tr, MovingObject _movingObj)
	{
		// Re-initialising with the same target changes nothing. A new target takes the meter from
		// the previous one and starts at its current ratio, with no drain.
		if(oTargetObject != _movingObj)
		{
			if(oTargetObject!=null)
			{
				oTargetObject.m_DamageMeter=null;
			}
			
			oTargetObject = _movingObj;
			oTargetObject.m_DamageMeter = this;
			mCurrentHP = oTargetObject.m_HP/oTargetObject.m_MaxHP;
			mShownHP = mCurrentHP;
			oSlider.value = mShownHP;
			
			_transform = transform;
			
			
			
			_go = gameObject;
			bActive = true;
			_go.SetActive(true);
			m_TransformRef = _tr;
			_transform.position = m_TransformRef.position+m_Offset;
			_transform.localEulerAngles = CameraController.Instance._transform.localEulerAngles;
		}
	}
}
