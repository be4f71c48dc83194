/*
 * Base for pickups: caches its transform and starting rotation on Awake, then spins it one degree
 * around Y each frame while m_DoRotate is set.
 */
using UnityEngine;

public class AbstractCollectable : MonoBehaviour {
	[HideInInspector]
	public Transform _transform;
	[HideInInspector]
	public Vector3 _rotation;
	
	public int m_ScoreValue = 100;
	public bool m_DoRotate=true;
	
	// Use this for initialization
	public virtual void Awake () {
		_transform = transform;
		_rotation = _transform.localEulerAngles;
	}
	
	/// <summary>
	/// The base version does nothing; Coin and Key override it.
	/// </summary>
	public virtual void DoCollect(int _value)
	{}
	
	// Update is called once per frame
	void Update () {
		if(m_DoRotate)
		{
			_rotation.y++;
			_transform.localEulerAngles = _rotation;
		}
	}
}
