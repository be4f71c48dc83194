/*
 * A floating label that follows a transform at 2.75 above it and takes the camera's rotation at
 * init. After mTimeVisible seconds it asks FeedbackManager to remove it. init resets the timer, so
 * calling it again restarts the display.
 */
using UnityEngine;



public class Feedback : MonoBehaviour 
{
	public UILabel m_Label;
	
	float mTimeDone = 0f;
	public float mTimeVisible = 2f;
	Transform m_TransformRef;
	Transform _transform;
	Vector3 m_Offset = new Vector3(0,2.75f,0);
	
	// Update is called once per frame
	void Update () {
			
		mTimeDone = mTimeDone + Time.deltaTime;
		if(m_TransformRef != null)
		{
			_transform.position = m_TransformRef.position+m_Offset;
		}
		if(mTimeDone >= mTimeVisible)
		{
			Singleton<FeedbackManager>.Instance.removeFeedback(this);
		}
	}
	
	public void init(Transform _tr,FeedbackManager.FeedbackType _type,string _text)
	{
		mTimeDone = 0;
		
		_transform = transform;
		m_TransformRef = _tr;
		transform.position = m_TransformRef.position+m_Offset;
		if(m_Label != null)
		{
			m_Label.text = _text;
		}
		_transform.localEulerAngles = CameraController.Instance._transform.localEulerAngles;
	}
}
