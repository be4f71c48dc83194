/*
 * Follows a target at a zoom-scaled offset, easing toward it in LateUpdate. It also keeps the
 * ApplicationManager transform above the target at the offset height. LateUpdate has three modes:
 * normal follow with pinch zoom, a forced pan that visits another transform and then returns, and
 * a forced zoom that eases in and then back out. While either force flag is set, pinch input and
 * the ApplicationManager update are skipped. ForcePan also pauses gameplay and input until its
 * sequence ends. Normal following does nothing until SetTarget provides a target.
 */
using UnityEngine;


public class CameraController : MonoBehaviour {
	
	
	#region  INSTANCE
	/// <summary>
	/// Set in Awake to the latest instance; other scripts reach the camera through Instance.
	/// </summary>
	private static CameraController m_Instance;
	public static CameraController Instance 
	{ 
		get 
		{ 
			return m_Instance; 
		} 
	}
	#endregion
	#region init
	[HideInInspector]
	public Transform _transform;
	
	private Transform m_Target;
	private float mDistanceX;
	private float mDistanceZ;
	/// <summary>
	/// Camera position relative to the target before it is scaled by mCurrentZoom, so smaller zoom
	/// values bring the camera closer.
	/// </summary>
	Vector3 oOffset = new Vector3(-11, 20, -11);
	private Vector3 oCamPos;
	//Zoom Camera
	float mCurrentZoom = 1;
	float mMinZoom = 0.6f;
	float mMaxZoom = 1.3f;
	float mZoomSpeed = 0.1f;
	
	float mPanSpeed = 2.5f;
	
	private Transform oApplicationManager;
	private Vector3 oApplicationManagerPos;
	#endregion
	
	#region ISPAN
	private bool m_IsPanning = true;
	public bool IsPanning
	{
		get { return m_IsPanning; }
		set { m_IsPanning=value; }
	}
	#endregion
	#region PUBLIC FUNCTIONS
	
	// Use this for initialization
	void Awake () {
		m_Instance = this;
		_transform=transform;
		IsPanning=true;
		oApplicationManager = Singleton<ApplicationManager>.Instance.transform;
	}
	
	public void SetTarget (Transform _tr) 
	{
		m_Target=_tr;
		// Snaps at once rather than easing, and points the ApplicationManager transform at the
		// target from above.
		_transform.position = m_Target.position +(oOffset*mCurrentZoom);
		oApplicationManagerPos = m_Target.position;
		oApplicationManagerPos.y = m_Target.position.y + oOffset.y;
		oApplicationManager.position = oApplicationManagerPos;
        oApplicationManager.LookAt(m_Target.position);
	}
	//Function which will be called to Zoom regarding the "CelebrationZooms" Boolean
	bool bForceZoom = false;
	float mDifferenceZoom;

	float mTimeZoomed=0f;
	float mTimeToZoom;
	float mSavedZoom;
	
	public void CelebrationZoom (float _TimeZoomed) 
	{
		bForceZoom=true;
		mTimeZoomed=0;
		mTimeToZoom=_TimeZoomed;
		mSavedZoom=mCurrentZoom;
		// Lowers the zoom floor used by both the forced zoom-in and the pinch clamp.
		mMinZoom=0.1f;
		
		m_Target = Singleton<LevelBuilder>.Instance.oPlayer.m_EndCamSequence.transform;
		// With the X and Z offset at zero, the camera sits straight above the target.
		oOffset.x=0;
		oOffset.z=0;
		
		// Stays set afterwards, so every later forced-zoom frame re-aims the camera at the knight.
		bForceLookAt = true;
		
		camera.nearClipPlane=2.5f;
		
	}
	
	public void ForceZoom (float _TimeZoomed) 
	{
		bForceZoom=true;
		mTimeZoomed=0;
		mTimeToZoom=_TimeZoomed;
		mSavedZoom=mCurrentZoom;
	}
		
	
	//Boolean to disable the "Lateupdate"
	bool bForcePan = false;
	float mTimePanDone=0;
	float mTimePanTODO;
	Transform mSavedTrans;
	public void ForcePan (float _TimePan,Transform _tempTransform) 
	{
		
		bForcePan = true;
		mTimePanDone = 0;
		mTimePanTODO = _TimePan;
		mSavedTrans=m_Target;
		m_Target = _tempTransform;
		// Gameplay and input stay off until LateUpdate ends the pan, one second after _TimePan.
		Singleton<GameplayManager>.Instance.IsGamePaused = true;
		Singleton<InputManager>.Instance.DetectionEnable = false;
	}
	
	bool bForceLookAt=false;
	
	void LateUpdate()
	{
		if(!(bForceZoom || bForcePan))
		{
			DetectInput();
			if(m_Target!=null&&IsPanning==true)
			{
				PanTotarget();
			}
			if(m_Target!=null)
			{
				oApplicationManagerPos = m_Target.position;
				oApplicationManagerPos.y = m_Target.position.y + oOffset.y;
				oApplicationManager.position = oApplicationManagerPos;
			}
		}
		else
		{
			if(bForcePan)
			{
				
				mTimePanDone += Time.deltaTime;
				
				// Timeline: for the first _TimePan seconds the camera follows the temporary
				// target, for the next second the saved target, and then control is handed back.
				if(mTimePanDone < mTimePanTODO)
				{
				}
				else if(mTimePanDone < mTimePanTODO + 1)
				{
					m_Target = mSavedTrans;
				}
				else
				{
					bForcePan = false;
					Singleton<GameplayManager>.Instance.IsGamePaused = false;
					Singleton<InputManager>.Instance.DetectionEnable = true;
				}
				if(m_Target!=null)
				{
					PanTotarget();
				}
			}
			else if(bForceZoom)
			{
				mTimeZoomed += Time.deltaTime;
				if(mTimeZoomed < mTimeToZoom)
				{
					// Each frame closes a tenth of the gap; e.g. zoom 1 heading toward 0.6 becomes
					// 0.96, then 0.924.
					mDifferenceZoom = mCurrentZoom	- mMinZoom;
					mCurrentZoom -= (mDifferenceZoom/10);
					if(mCurrentZoom < mMinZoom)
					{
						mCurrentZoom = mMinZoom;
					}
				}
				else if(mTimeZoomed < mTimeToZoom + 1f)
				{
					mDifferenceZoom = mSavedZoom - mCurrentZoom;
					mCurrentZoom += mDifferenceZoom/10;
					if(mCurrentZoom > mSavedZoom)
					{
						mCurrentZoom = mSavedZoom;
					}
				}
				else
				{
					bForceZoom = false;
				}
				if(m_Target!=null)
				{
					PanTotarget();
				}
				if(bForceLookAt)
				{
					transform.LookAt(Singleton<LevelBuilder>.Instance.oPlayer.m_Knight.transform);
				}
			}
		}
	}
	void PanTotarget()
	{
			// Gaps from the camera to the zoom-scaled offset point; Y is snapped, while X and Z
			// are eased.
			mDistanceX = m_Target.position.x+(oOffset.x*mCurrentZoom) - _transform.position.x;
			mDistanceZ = m_Target.position.z+(oOffset.z*mCurrentZoom) - _transform.position.z;
			oCamPos.y = m_Target.position.y + (oOffset.y*mCurrentZoom);
			
			mPanSpeed = 2.5f;
			if(bForcePan)
			{
				mPanSpeed = 10f;
			}
			
			// Moves 1/mPanSpeed of the gap each frame: 40% normally and 10% during a forced pan,
			// so forced pans glide more slowly.
			oCamPos.x = _transform.position.x + mDistanceX/mPanSpeed;
			oCamPos.z = _transform.position.z + mDistanceZ/mPanSpeed;
			
			_transform.position = oCamPos;
	}
	
	#endregion
	
	void DetectInput()
	{
		if(Singleton<GameplayManager>.Instance.IsGameStarted == true)
		{
		  if (Input.touchCount >= 2)
		 {
		 
		 Touch touchZero = Input.GetTouch (0);
		 Touch touchOne =  Input.GetTouch (1);
		 
		 // Current finger distance minus last frame's; it is positive when the fingers spread.
		 float pinchDelta = Vector2.Distance (touchZero.position, touchOne.position) - Vector2.Distance (touchZero.position - touchZero.deltaPosition, touchOne.position - touchOne.deltaPosition);
		 
		 // Changes within ±2 pixels are ignored. Spreading lowers the zoom and brings the camera
		 // closer; pinching raises it. E.g. delta 10 with deltaTime 0.02 drops zoom by 0.02.
		 if (pinchDelta < -2)
		{
		
		mCurrentZoom -= Time.deltaTime * mZoomSpeed * pinchDelta;
		mCurrentZoom = Mathf.Clamp(mCurrentZoom, mMinZoom, mMaxZoom);
		} 
		if (pinchDelta > 2)
		{
		
		mCurrentZoom -= Time.deltaTime * mZoomSpeed * pinchDelta;
		mCurrentZoom = Mathf.Clamp(mCurrentZoom, mMinZoom, mMaxZoom);
		}
		 
		 }
		}
		
	}
	
}
