using UnityEngine;

public class Door : InteractiveObject
{
	//Boolean to determine if it's a "Boss" door
	public bool bBossDoor = false;
	//Boolean to determine if the door is the same door but on the other side of the screen
	public bool bReverseDoor = false;

	public Animation oKeyFx;
	
	public GameObject oRigidLock;

	public GameObject oRigidDoor;
	
	public FaceCamera m_KeyScript;


	//Boolean that turns on when the door has been opened
	bool bOpen= false;
	
	//Collider on the script, so it can be easily accessible if the door needs to be activated
	public void MoveCollider()
	{
		// Assumes a BoxCollider. It shifts the trigger to x = -5 or +5, depending on which side
		// the door faces.
		BoxCollider _col = collider as BoxCollider;
		if(bReverseDoor)
		{
			_col.center = new Vector3(-5,_col.center.y,_col.center.z);
		}
		else
		{
			_col.center = new Vector3(5,_col.center.y,_col.center.z);
		}
	}
	
	//Function when we click on the door, start an animation when the door is rooming
	public override void DoInteraction()
	{

		if(bBossDoor == false)
		{
			Debug.DrawLine(_transform.position, Singleton<LevelBuilder>.Instance.oPlayer._transform.position, Color.blue,2f);
		// Opening costs one key and happens once. The collider is disabled so later clicks stop
		// reaching the door.
		if(Singleton<LevelBuilder>.Instance.oPlayer.Key>0 && bOpen==false)
		{
			bOpen=true;
			Singleton<LevelBuilder>.Instance.oPlayer.Key--;
			
			if(bReverseDoor == false)
			{
			oRigidDoor.GetComponent<Animation>().Play();
			}
			else
			{
			oRigidDoor.GetComponent<Animation>().Play("Doors_OpenINV");

			}

			collider.enabled=false;
			
			Singleton<FabricManager>.Instance.PlaySFX_2D (FabricManagerID.SoundEvent.mi_pmk_door_open);
			// Gameplay and input pause for one second. NotPause then resumes them, removes the
			// lock and schedules the tutorial step 2 s later.
			Singleton<GameplayManager>.Instance.IsGamePaused = true;
			Singleton<InputManager>.Instance.DetectionEnable = false;
			Invoke("NotPause",1f);
			
			CameraController.Instance.ForceZoom(1f);
		}
		else
		{
			// The missing-key effect restarts only when it is not already playing. The pending
			// hide is cancelled so it runs 2 s after this start.
			if(oKeyFx.isPlaying == false)
			{
				CancelInvoke("StopKeyAnim");
				oKeyFx.Play("fxKeyMissingIN");
				Invoke("StopKeyAnim",2f);
				
				m_KeyScript.LookAtCamera();
				
			}
			Singleton<FabricManager>.Instance.PlaySFX_2D (FabricManagerID.SoundEvent.mi_pmk_doorLocked);
		}
	}
	else
	{
		if(bOpen == true)
		{
			// An open boss door ends the level, except on level 0 while the tutorial is active.
			if(Singleton<ProgressionManager>.Instance.m_CurrentLevel !=0 ||
			  Singleton<TutorialManager>.Instance.bTutoActive == false)
			{
				Singleton<GameplayManager>.Instance.doEndGame(true);
			}
		}
	}
	}
	
	void StopKeyAnim()
	{
		oKeyFx.Play("fxKeyMissingOUT");
	}
	
	void OpenDoorTuto()
	{
		Singleton<TutorialManager>.Instance.OpenDoor();
	}
	
	void NotPause()
	{
		Singleton<InputManager>.Instance.DetectionEnable = true;
		Singleton<GameplayManager>.Instance.IsGamePaused = false;
		
		Invoke("OpenDoorTuto",2f);
		Singleton<LevelBuilder>.Instance.oPlayer.m_FloorInteract.SetActive(false);
		removeLock();
	}
	
	// For the tutorial
	public void OpenBossDoor()
	{
		bOpen=true;
		
			if(bReverseDoor == false)
			{
			
				oRigidDoor.GetComponent<Animation>().Play();
			}
			else
			{
				oRigidDoor.GetComponent<Animation>().Play("Doors_OpenINV");
			}

		Singleton<FabricManager>.Instance.PlaySFX_2D (FabricManagerID.SoundEvent.mi_pmk_door_open);
		// The lock is removed after the one-second animation without NotPause, so nothing is
		// paused on this path.
		Invoke("removeLock",1f);
	}
	
	void removeLock()
	{
		oRigidLock.SetActive(false);
	}
}
