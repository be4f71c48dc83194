/*
 * A slider that hovers 2.75 above a given transform while active, rotated once at init to match
 * the camera's angles. init must run before Active is set, because the setter uses the GameObject
 * cached there.
 */
using UnityEngine;

public class ChargeMeter : MonoBehaviour {
	
	public UISlider oSlider;
	Transform m_TransformRef;
	private Transform _transform;
	GameObject _go;
	Vector3 m_Offset = new Vector3(0,2.75f,0);
	bool bActive = false;
	
	public bool Active 
	{
		get { return bActive; }
		set { 
			bActive = value; 
			_go.SetActive(bActive);
            Debug.Log("Set Active : "+ bActive);
			}
	}
	// Update is called once per frame
	void Update () {
		if(bActive && m_TransformRef != null)
		{
			_transform.position = m_TransformRef.position+m_Offset;
		}
	}
	
	public void init(Transform _tr)
	{
        
		_transform = transform;
		_go = gameObject;
		bActive = false;
		_go.SetActive(false);
		m_TransformRef = _tr;
		_transform.position = m_TransformRef.position+m_Offset;
		_transform.localEulerAngles = CameraController.Instance._transform.localEulerAngles;
	}
}
