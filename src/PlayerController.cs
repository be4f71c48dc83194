/*
 * Drives the player's horse and knight through a state machine that Awake builds with six states.
 * Input-facing methods such as MoveTo, Holding and Released request transitions, and Update,
 * LateUpdate and FixedUpdate pass each frame to the current state's callbacks. Movement comes from
 * the MovingObject base (StartMoveTo, StartChargeTo, UpdateMovement), and each state's entry
 * rewrites the speed parameters it uses. Holding tracks a drag away from a start point. After a
 * minimum time, releasing the drag charges in the opposite direction, and during a charge,
 * contacts hurt enemies and break breakable objects. Start loads the equipment visuals and stats,
 * and death ends the game after a delay.
 */
using System;
using UnityEngine;

public class PlayerController : MovingObject
{
	/// <summary>
	/// Cast to int for the state machine; fail and success are registered but get no callbacks, so
	/// entering them only stops the other states' updates.
	/// </summary>
	public enum States
	{
		idle,
		moving,
		charge,
		holding,
		fail,
		success,
	}

	/// <summary>
	/// Charge length in world units, used both for the real charge target in Released and for the
	/// marker preview while holding.
	/// </summary>
	private const float m_ChargeDistance = 15f;
	private const float m_MinSqrDistToCharge = 2.5f;
    /// <summary>
    /// Seconds the drag must stay at least 2 units long before a release can charge; loaded into
    /// m_Timer when holding starts and again when the drag first reaches that length.
    /// </summary>
    private const float m_MinTimeToCharge = 1.25f;
	
	/// <summary>
	/// Rider component; Awake links its Horse back to this controller, and its auto-attack and
	/// auto-interact targets are checked or cleared on several transitions.
	/// </summary>
	public Knight m_Knight;
	
	public GameObject m_EndCamSequence;
	
	/// <summary>
	/// Detached from the player in Awake so it stays fixed in world space; it marks the move
	/// target, or the charge landing point while holding.
	/// </summary>
	public GameObject m_FloorMarker;
	/// <summary>
	/// Also detached and hidden in Awake; any accepted MoveTo hides it again.
	/// </summary>
	public GameObject m_FloorInteract;
	
	// Slash Script to rotate to camera only the GFX!
	public Animation m_SlashFx;
	[HideInInspector]
	public FaceCamera m_SlashScript;
	
	// JoustingCharge

    public GameObject m_JoustingChargeOriginal;
    /// <summary>
    /// Replaced in Awake by the component on a fresh instance of m_JoustingChargeOriginal.
    /// </summary>
    public JoustingTimeAdjust m_JoustingCharge;
    /// <summary>
    /// Plays its IN clip when a charge starts and its OUT clip when the charge state exits.
    /// </summary>
    public Animation m_JoustingTrail;
	
	/// <summary>
	/// True while the charge-up effect runs during holding; cleared when the drag gets shorter than
	/// 2 units or holding exits.
	/// </summary>
	private bool bChargeAnimPlaying = false;
	
	// New Player Equipment Mesh
	
	public SkinnedMeshRenderer m_KnightRenderer;
	public SkinnedMeshRenderer m_HorseRenderer;
    public GameObject[] m_SwordGameObj;
	public GameObject[] m_ShieldGameObjs;
	
	private HudWindow oHudWindow;
	
	private int mKey = 0;

    public HudWindow Hud
	{
		get { return oHudWindow; }
	}

	/// <summary>
	/// The setter forwards the value to the HUD window, which is only fetched in Start.
	/// </summary>
	public int Key
	{
		get
		{
			return mKey;
		}
		set
		{
			mKey = value;
			oHudWindow.SetKey(mKey);
		}
	}

	private MecanimControl m_Mecanim;

	/// <summary>
	/// Smoothed turn blend for the animator, heading toward a value between -1 and 1.
	/// </summary>
	private float m_CurrentDirAnimSpeed = 0.0f;
	/// <summary>
	/// Forward speed as a 0..1 fraction of MaxSpeed for the animator.
	/// </summary>
	private float m_CurrentMoveAnimSpeed = 0.0f;
	
	/// <summary>
	/// Countdown for the minimum hold time; a release can charge only once it is at or below zero.
	/// </summary>
	private float m_Timer = 0.0f;

	/// <summary>
	/// The drag runs from m_HoldingStartPos to m_HoldingCurrentPos, and the charge goes along start
	/// minus current, opposite the drag.
	/// </summary>
	private Vector3 m_HoldingStartPos;
	private Vector3 m_HoldingCurrentPos;
	/// <summary>
	/// Whether the floor marker is already shown for the current hold, so it is activated and
	/// played only once per time the charge gets armed.
	/// </summary>
	private bool bActiveTexture = false;
	/// <summary>
	/// Last tile index seen by UpdateTileData; resetting it to 0 while paused makes the next tile
	/// update after resume activate nearby enemies again, unless the index is 0.
	/// </summary>
	private float mOldTileIndex = 0.0f;
	
	public GameObject mDamageBarRef;
	private GameObject mDamageBarObj;
	private DamageMeter mDamageMeter;

	private StateMachine m_SM;
	
	public float CurrentDirAnimSpeed
	{
		get { return m_CurrentDirAnimSpeed; }
	}

	public float CurrentMoveAnimSpeed
	{
		get { return m_CurrentMoveAnimSpeed; }
	}
	
	public PlayerController.States CurrentState
	{
		// The state machine stores plain ints, so this casts back to the enum.
		get { return (PlayerController.States)m_SM.CurrentState; }
	}
	
	// End Gameplay Properties
	[HideInInspector]
	public bool m_IsDead = false;
	
	// Break Charge Data
	
	private bool m_IsBrakingCharge = false;
	/// <summary>
	/// Charge braking uses two phases: m_IsBrakingCharge turns on when charge movement ends, and
	/// m_IsBrakingMove stays on while the horse still slides, until the brake animation's midpoint
	/// event.
	/// </summary>
	private bool m_IsBrakingMove = false;
    /// <summary>
    /// Speed at the moment braking starts, then decayed frame by frame while sliding.
    /// </summary>
    private float m_CurrentBrakeSpeed = 0.0f;

	private void OnDestroy()
	{
		m_SM = null;
	}

    /// <summary>
    /// The state machine must be built here, because Start sets its first state and Update runs it
    /// every frame.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
		
		// Create the Joust
		GameObject go = GameObject.Instantiate(m_JoustingChargeOriginal) as GameObject;
		// Parents the instance to the player at zero offset so the charge effect follows the
		// horse.
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localEulerAngles = Vector3.zero;
		
		m_JoustingCharge = go.GetComponent<JoustingTimeAdjust>();
		// Every wave object starts hidden until a charge effect activates it.
		foreach (GameObject gameObj in m_JoustingCharge.m_Waves)
		{
			gameObj.SetActive(false);
		}
		
        _rigidbody = rigidbody;

        bIsPlayer = true;

        m_SlashScript = m_SlashFx.GetComponentInChildren<FaceCamera>();
        m_Mecanim = gameObject.GetComponentInChildren<MecanimControl>();

		// Gives the knight a back reference so it can reach this controller.
		m_Knight.Horse = this;
		
        InitStateMachine();

        // Unparenting keeps the marker where it is placed while the player moves.
        m_FloorMarker.transform.parent = null;
        m_FloorMarker.SetActive(false);
		
		m_FloorInteract.transform.parent=null;
		m_FloorInteract.SetActive(false);
    }

    /// <summary>
    /// Runs after every Awake, so the HUD window and equipment data are read here instead.
    /// </summary>
    private void Start()
    {
		// Update Mesh Skin
		if(Singleton<GameplayManager>.Instance.IsTournament)
		{
			// In a tournament, the last sword in the array is shown instead of the equipped one;
			// the other slots still use equipped items.
			UpdateVisual(-1, -1, m_SwordGameObj.Length-1, -1);
		}
		else
		{
			UpdateVisual(-1, -1, -1, -1);
		}
		
        // Turns the player toward the room at index 2.0 before idle begins.
        _transform.LookAt(Singleton<LevelBuilder>.Instance.GetRoomAtIndex(2.0f)._transform.position);
		
        m_SM.SetState((int)PlayerController.States.idle);
		
		oHudWindow = Singleton<WindowsManager>.Instance.GetWindow(WindowID.ID.Hud) as HudWindow;

        // Outside test mode, stats are looked up in the equipment value tables by equipped index,
        // and HP starts full.
        if (!Singleton<ProgressionManager>.Instance.m_TestMode)
        {
            m_MaxHP = Singleton<EquipmentManager>.Instance.mValueArmor[Singleton<EquipmentManager>.Instance.m_Equip_Armor];
            m_AttackPower = Singleton<EquipmentManager>.Instance.mValueSword[Singleton<EquipmentManager>.Instance.m_Equip_Sword];
            m_Defense = Singleton<EquipmentManager>.Instance.mValueHelmet[Singleton<EquipmentManager>.Instance.m_Equip_Helmet];
            m_HP = m_MaxHP;
        }
        InitDamageMeter();
		m_Mecanim.SetTarget((int)chaHorse_Controller.Base_Layer.Idle);
    }

	/// <summary>
	/// A -1 argument falls back to the equipped item, and the shield slot reads the helmet index;
	/// every index must be valid for its array.
	/// </summary>
	private void UpdateVisual(int i_knight = -1, int i_Horse = -1, int i_Sword = -1, int i_Shield  = -1)
	{
		if(i_knight == -1)
		{
			i_knight = Singleton<EquipmentManager>.Instance.m_Equip_Armor;
		}
		
		if(i_Horse == -1)
		{
			i_Horse = Singleton<EquipmentManager>.Instance.m_Equip_Horse;
		}
		
		if(i_Sword == -1)
		{
			i_Sword = Singleton<EquipmentManager>.Instance.m_Equip_Sword;
		}
		
		if(i_Shield == -1)
		{
			i_Shield = Singleton<EquipmentManager>.Instance.m_Equip_Helmet;
		}
		
		m_KnightRenderer.materials[0].mainTexture = Singleton<EquipmentManager>.Instance.m_KnightTextures[i_knight];
		m_KnightRenderer.sharedMesh = Singleton<EquipmentManager>.Instance.m_KnightMeshs[i_knight];
		
		m_HorseRenderer.materials[0].mainTexture = Singleton<EquipmentManager>.Instance.m_HorseTextures[i_Horse];
		
		// Disable All Swords
		foreach(GameObject sword in m_SwordGameObj)
		{
			sword.SetActive(false);
		}
		m_SwordGameObj[i_Sword].SetActive(true);
		
		// Disable All Shields
		foreach(GameObject shield in m_ShieldGameObjs)
		{
			shield.SetActive(false);
		}
		m_ShieldGameObjs[i_Shield].SetActive(true);
	}

    /// <summary>
    /// While the game is paused, idle is forced every frame, and the knight's automatic attack and
    /// interaction are cancelled.
    /// </summary>
    protected void Update()
    {
        if (!Singleton<GameplayManager>.Instance.IsGamePaused)
        {
            // Speed and animation blend values are refreshed before the state update.
            UpdateMovingSpeed();
            UpdateAnimationValues();

            m_SM.OnUpdate();
        }
        else
        {
			// Stop any movement
			m_SM.SetState((int)States.idle);
			m_Knight.CancelAutoEnemyAttack();
			m_Knight.CancelAutoInteract();
			mOldTileIndex = 0.0f;
        }
    }

    private void LateUpdate()
    {
        m_SM.OnLateUpdate();
    }
	
	private void FixedUpdate()
	{
		m_SM.OnFixedUpdate();
	}

    /// <summary>
    /// Only ends a normal move; a charge or a hold is not interrupted.
    /// </summary>
    public void CancelMoveTo()
    {
        if (CurrentState == PlayerController.States.moving)
        {
            m_SM.SetState((int)PlayerController.States.idle);
        }
    }

    /// <summary>
    /// Accepted only in idle or moving; it first drops the knight's automatic targets and the
    /// interact marker.
    /// </summary>
    public void MoveTo(Vector3 i_MoveTo, bool i_OnInteractObj = false)
    {
        if (CanMove())
        {		
			// Free the Interact Floor Marker Blocked!
			m_FloorInteract.SetActive(false);
			m_Knight.CancelAutoInteract(); m_Knight.m_AutoEnemyAttack = null;
			m_Knight.m_CurrenEnemyAttack = null;
			
            // Update the new Target and Move him
			if(CurrentState == PlayerController.States.moving)
			{
				if(m_Knight.m_AutoEnemyAttack == null && m_Knight.m_AutoInteractWith == null)
				{
		            // Activate the Marker
		            m_FloorMarker.SetActive(true);
		            m_FloorMarker.animation.Play();
				}
			
	            ChangeMoveTo(i_MoveTo);
			}
            else if (StartMoveTo(i_MoveTo))
            {
                // change the status to moving
                m_SM.SetState((int)PlayerController.States.moving);
            }
        }
    }

    /// <summary>
    /// Called repeatedly with the drag position; y is flattened to the player's height so the drag
    /// is horizontal.
    /// </summary>
    public void Holding(Vector3 i_HoldPos, bool i_UpdatePos = true)
    {
		m_Knight.m_AutoInteractWith = null;
		m_Knight.m_AutoEnemyAttack = null;
        if (i_UpdatePos)
        {
            m_HoldingCurrentPos = i_HoldPos;
            m_HoldingCurrentPos.y = _transform.position.y;
        }

        // Only idle enters holding; later calls during a hold just update the drag point.
        if (CurrentState == PlayerController.States.idle)
        {
            m_SM.SetState((int)PlayerController.States.holding);
        }
    }

    /// <summary>
    /// Does nothing outside holding, and otherwise always leaves the hold: it charges when armed
    /// and goes to idle in every other case.
    /// </summary>
    public void Released()
    {
        if (CurrentState == PlayerController.States.holding)
        {
            // m_ChargeEnabled is recomputed each holding update, so it reflects the drag as of the
            // last frame.
            if (m_Timer <= 0 && m_ChargeEnabled)
            {
                // change the status in Charge
                m_ChargeEnabled = false;
                m_FloorMarker.SetActive(false);

                // Charge to the specific Point
                Vector3 normalizedDir = m_HoldingStartPos - m_HoldingCurrentPos;
                Vector3 newTarget = (_transform.position + normalizedDir.normalized * m_ChargeDistance);

                if (StartChargeTo(newTarget))
                {
                    m_SM.SetState((int)PlayerController.States.charge);
                }
                else
                {
                    m_SM.SetState((int)PlayerController.States.idle);
                }
            }
            else
            {
                m_SM.SetState((int)PlayerController.States.idle);
            }
        }
    }

    /// <summary>
    /// Holding counts as not moving, even though the horse turns while holding.
    /// </summary>
    public bool IsMoving()
    {
        switch (CurrentState)
        {
            case PlayerController.States.charge:
            case PlayerController.States.moving:
                return true;
        }

        return false;
    }
	
	/// <summary>
	/// Turns off input detection so the celebration cannot be interrupted by new commands.
	/// </summary>
	public void SuccessCelebration()
	{
        m_SM.SetState((int)PlayerController.States.success);
        Singleton<InputManager>.Instance.DetectionEnable = false;

		m_Knight.Celebration();
	}

    /// <summary>
    /// Holding, charge, fail and success all block new move orders.
    /// </summary>
    private bool CanMove()
    {
        switch (CurrentState)
        {
            case PlayerController.States.idle:
            case PlayerController.States.moving:
                return true;
        }

        return false;
    }

    /// <summary>
    /// The meter is made a sibling of the player under the same parent, so it does not inherit the
    /// player's transform.
    /// </summary>
    private void InitDamageMeter()
    {
        mDamageBarObj = GameObject.Instantiate(mDamageBarRef) as GameObject;
        mDamageBarObj.transform.parent = this.transform.parent;

        mDamageMeter = mDamageBarObj.GetComponent<DamageMeter>();
        Debug.Log("InitDamageMeter");
    }

    /// <summary>
    /// Idle has no UPDATE callback, and fail and success have no callbacks at all.
    /// </summary>
    private void InitStateMachine()
    {
        m_SM = new StateMachine();
        
        m_SM.AddState((int)PlayerController.States.idle);
        m_SM.AddState((int)PlayerController.States.charge);
        m_SM.AddState((int)PlayerController.States.holding);
        m_SM.AddState((int)PlayerController.States.moving);
        m_SM.AddState((int)PlayerController.States.fail);
        m_SM.AddState((int)PlayerController.States.success);

        m_SM.AddCallback((int)PlayerController.States.idle, StateMachine.CallbackType.LOAD, StateIdle_Enter);
        m_SM.AddCallback((int)PlayerController.States.idle, StateMachine.CallbackType.UNLOAD, StateIdle_Exit);

        m_SM.AddCallback((int)PlayerController.States.moving, StateMachine.CallbackType.LOAD, StateMoving_Enter);
        m_SM.AddCallback((int)PlayerController.States.moving, StateMachine.CallbackType.UPDATE, StateMoving_Update);
        m_SM.AddCallback((int)PlayerController.States.moving, StateMachine.CallbackType.UNLOAD, StateMoving_Exit);

        m_SM.AddCallback((int)PlayerController.States.holding, StateMachine.CallbackType.LOAD, StateHolding_Enter);
        m_SM.AddCallback((int)PlayerController.States.holding, StateMachine.CallbackType.UPDATE, StateHolding_Update);
        m_SM.AddCallback((int)PlayerController.States.holding, StateMachine.CallbackType.UNLOAD, StateHolding_Exit);

        m_SM.AddCallback((int)PlayerController.States.charge, StateMachine.CallbackType.LOAD, StateCharge_Enter);
        m_SM.AddCallback((int)PlayerController.States.charge, StateMachine.CallbackType.UPDATE, StateCharge_Update);
        m_SM.AddCallback((int)PlayerController.States.charge, StateMachine.CallbackType.UNLOAD, StateCharge_Exit);
    }

    /// <summary>
    /// Keeps the knight's automatic targets only if they still hold from here: interaction in range
    /// of the current position, and attack accepted by CheckToAttack.
    /// </summary>
    void StateIdle_Enter()
    {
        m_Mecanim.SetTarget((int)chaHorse_Controller.Base_Layer.Idle);
		IdleHorseSound();
		
		if(m_Knight.m_AutoInteractWith != null)
		{
			if(!m_Knight.m_AutoInteractWith.IsInRange(_transform.position))
			{
				m_Knight.CancelAutoInteract();
			}
		}
		if(m_Knight.m_AutoEnemyAttack != null)
		{
			if(!m_Knight.CheckToAttack(m_Knight.m_AutoEnemyAttack))
			{
				m_Knight.CancelAutoEnemyAttack();
			}
		}
    }
	
	/// <summary>
	/// Stops the pending sneeze chain so it does not keep playing after leaving idle.
	/// </summary>
	void StateIdle_Exit()
	{
		CancelInvoke("IdleHorseSound");
	}
	
	/// <summary>
	/// Plays the idle sound and reschedules itself every 5 to 15 seconds; the chain ends when the
	/// game is not started or when idle exits.
	/// </summary>
	void IdleHorseSound()
	{
		//Sound
        if (Singleton<GameplayManager>.Instance.IsGameStarted)
        {
            Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.pl_pmk_horse_idle, gameObject);

			// Horse Sneezing
			float sneezeTime = UnityEngine.Random.Range(5.0f, 15.0f);
			Invoke("IdleHorseSound", sneezeTime);
        }
		
	}

    /// <summary>
    /// Charge tuning is much faster than normal movement (max 50 against 15, turning 20 against 7),
    /// and MinSpeed 0 lets it slow to a stop.
    /// </summary>
    void StateCharge_Enter()
    {
        // Movement Data
        RotateSpeed =				20.0f;
        MaxSpeed =					50.0f;
        AccSpeed =					50.0f;
		MinSpeed =					0.0f;
        WantedSpeedAtDistance =		1.0f;

        // Charge Audio
        Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.pl_pmk_charge02, gameObject);

        // Start Mecanim
		m_Mecanim.SetTarget((int)chaHorse_Controller.Base_Layer.Movement);
		
		// Clears both brake flags so each charge begins in the driving phase.
		m_IsBrakingCharge = false;
		m_IsBrakingMove = false;

        // FX TRAIL
		m_JoustingTrail.Play("fxJoustingTrailIN");
    }

    /// <summary>
    /// There are three phases: driving until UpdateMovement returns false, then sliding with
    /// decaying speed until the brake midpoint event, then waiting for the end event, which sets
    /// idle.
    /// </summary>
    void StateCharge_Update()
    {
        // Is Charging
		if(!m_IsBrakingCharge)
		{
			if(!UpdateMovement())
			{
				// Stop moving animation
				m_IsBrakingMove = true;
				
				// Start Braking Animation
				m_IsBrakingCharge = true;
                // Braking starts from the speed the charge had when its movement ended.
                m_CurrentBrakeSpeed = CurrentSpeed;

				// Play and set the end animation event
				m_Mecanim.AddEvent((int)chaHorse_Controller.Base_Layer.Brake, 0.5f, 0, BrakeMoveEnded); 
				m_Mecanim.AddEvent((int)chaHorse_Controller.Base_Layer.Brake, 1.0f, 0, BrakeEnded); 
				m_Mecanim.SetTarget((int)chaHorse_Controller.Base_Layer.Brake);
			}
		}
		else if(m_IsBrakingMove)
		{
            // Player use horse break animation and friction
            m_CurrentBrakeSpeed = Mathf.Lerp(m_CurrentBrakeSpeed, 0, Time.deltaTime * 5.0f);
			// Moves the transform directly instead of going through the movement routine.
			_transform.position += _transform.forward * (Time.deltaTime * m_CurrentBrakeSpeed);
		}
    }
	
	void BrakeMoveEnded(int i_Type)
	{
		m_IsBrakingMove = false;
	}
	
	void BrakeEnded(int i_Type)
	{
        m_SM.SetState((int)PlayerController.States.idle);
	}

    /// <summary>
    /// Runs on every exit from charge, whether braking finished or a wall, a pause or a
    /// StopMovement call cut it short.
    /// </summary>
    void StateCharge_Exit()
    {
        StopMoveTo();
		m_JoustingTrail.Play("fxJoustingTrailOUT");
    }

    /// <summary>
    /// Start and current positions both equal the player's position, so the drag starts at length
    /// zero and cannot charge until the update arms it.
    /// </summary>
    void StateHolding_Enter()
    {
        m_HoldingCurrentPos = _transform.position;
        m_HoldingStartPos = _transform.position;
		
		// New Min Time to charge
        m_Timer = m_MinTimeToCharge;
		
		m_Mecanim.SetTarget((int)chaHorse_Controller.Base_Layer.Idle);
		
		bActiveTexture = false;
		// Can charge state set false by default
		m_ChargeEnabled = false;
    }

	bool m_ChargeEnabled = false;
    void StateHolding_Update()
    {
        // Faces along start minus current, the charge direction, which is opposite the drag.
        Vector3 normalizedRot = (m_HoldingStartPos - m_HoldingCurrentPos);
        if (normalizedRot.sqrMagnitude > 0)
        {
            Vector3 lookAtDir = (m_HoldingStartPos + normalizedRot.normalized);
            _transform.LookAt(lookAtDir, Vector3.up);
        }

		// Drags shorter than 2 units count as no drag: the timer pauses, the charge is disarmed
		// and the charge-up effect is cancelled.
		float dist = Vector3.Distance(m_HoldingStartPos, m_HoldingCurrentPos);
		if(dist >= 2f)
		{
            m_Timer -= Time.deltaTime;
		}
		
		// Armed only when the hold time has elapsed and the drag is still long enough.
		if(m_Timer <= 0.0f && dist >= 2.0f)
        {
			if(!bActiveTexture)
			{
	            // Show marker colors.
				bActiveTexture = true;
	            m_FloorMarker.SetActive(true);
	            m_FloorMarker.animation.Play();
			}
			
            // Get Marker position
            Vector3 normalizedDir = m_HoldingStartPos - m_HoldingCurrentPos;
            Vector3 markerPos = (_transform.position + normalizedDir.normalized * m_ChargeDistance);
            // Keeps the preview marker at a fixed height of 0.05, whatever height the player is
            // at.
            markerPos.y = 0.05f;
            m_FloorMarker.transform.position = markerPos;

            // change the state to charge when release
			m_ChargeEnabled = true;
        }
        else
        {
            m_ChargeEnabled = false;
			if(bActiveTexture)
			{
				// Desactivate the marker
				bActiveTexture = false;
				m_FloorMarker.SetActive(false);
			}
        }
		
		// Charge anim
		if(dist >= 2f)
		{
			// The first frame the drag reaches 2 units also resets m_Timer to the full 1.25 s, so
			// the countdown effectively restarts whenever the drag is re-extended.
			if(bChargeAnimPlaying == false)
			{
				// Play Sound
				Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.pl_pmk_charge01, gameObject);
				
				// Start charge effect
	            m_Timer = m_MinTimeToCharge;
		        m_JoustingCharge.StartCharge(m_MinTimeToCharge);
    		    bChargeAnimPlaying = true;	
			}
		}
		else
		{
			if(bChargeAnimPlaying == true)
			{
				// Cancel the charge effect
                m_JoustingCharge.CancelCharge();
                bChargeAnimPlaying = false;
			}
		}
    }
	
	/// <summary>
	/// Cancels the charge-up effect on every exit, including the one into a real charge.
	/// </summary>
	void StateHolding_Exit()
	{
        m_JoustingCharge.CancelCharge();
        bChargeAnimPlaying = false;
	}
	
	/// <summary>
	/// Normal move tuning: slower acceleration and turning, with MinSpeed 1 so the horse keeps some
	/// speed until it arrives.
	/// </summary>
	void StateMoving_Enter()
	{
		Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.pl_pmk_horse_move, gameObject);
		
		// Set Movement Data
		m_Mecanim.SetTarget((int)chaHorse_Controller.Base_Layer.Movement);

		AccSpeed =                  5.0f;
        RotateSpeed =				7.0f;
        MaxSpeed =					15.0f;
        MinSpeed = 					1.0f;
        WantedSpeedAtDistance =		10.0f;
		
		// Activate the Marker
		if(m_Knight.m_AutoEnemyAttack == null && m_Knight.m_AutoInteractWith == null)
		{
		    m_FloorMarker.SetActive(true);
		    m_FloorMarker.animation.Play();
		}
		
		// If the knight's auto-interact target is not in range of the destination, it is dropped
		// and the plain move marker is shown.
		if(m_Knight.m_AutoInteractWith != null)
		{
			// Check if there is colliders
			if(!m_Knight.m_AutoInteractWith.IsInRange(MovementData.m_To))
			{
				Debug.Log("Path Block!!");
				m_Knight.CancelAutoInteract();
				m_FloorMarker.SetActive(true);
				m_FloorMarker.animation.Play();
			}
		}
	}

    void StateMoving_Update()
    {
        // Keeps the marker 0.1 above the current target, so it follows a target changed by
        // ChangeMoveTo.
        m_FloorMarker.transform.position = MovementData.m_To + Vector3.up * 0.1f;
		// Reaching the target, or failing to move, returns to idle.
		if(!UpdateMovement())
		{
			m_SM.SetState((int)PlayerController.States.idle);
		}
    }
	
	/// <summary>
	/// Stops the move sound, hides the marker and ends the move.
	/// </summary>
	void StateMoving_Exit()
	{
		Singleton<FabricManager>.Instance.StopSFX_3D(FabricManagerID.SoundEvent.pl_pmk_horse_move, gameObject);
		
		// Desactivate the Marker
        m_FloorMarker.SetActive(false);
		
        StopMoveTo();
	}

    /// <summary>
    /// Runs every unpaused frame in every state, using the base movement direction and the speed
    /// parameters of the last entered state.
    /// </summary>
    void UpdateAnimationValues()
    {
        // Get Angle with the target
        float dot = Vector3.Dot(_transform.forward, MovementData.m_Dir);
		
		// Get the side of the object
		float side = Vector3.Dot(_transform.right, MovementData.m_Dir);
		float selectedSide = 0.0f;
		// Beyond a small angle the blend is a full ±1 turn; when nearly aligned it is 1 - |dot|,
		// so with dot 0.95 and side 0.3 the target is 0.05, and with dot 0.5 and side -0.8 it is
		// -1.
		if(dot <= 0.9f)
		{
            selectedSide = (side >= 0) ? 1.0f : -1.0f;
		}
		else
		{
			selectedSide = (1.0f - Mathf.Abs(dot));
 			selectedSide *= (side >= 0) ? 1.0f : -1.0f;
		}
        m_CurrentDirAnimSpeed = Mathf.Lerp(m_CurrentDirAnimSpeed, selectedSide, RotateSpeed * Time.deltaTime);
        m_Mecanim.m_Anim.SetFloat("horseMoveDir", m_CurrentDirAnimSpeed);
        
        // Get the Move Speed
        m_CurrentMoveAnimSpeed = Mathf.Clamp(CurrentSpeed - MinSpeed, 0, CurrentSpeed) / MaxSpeed;
        m_CurrentMoveAnimSpeed = Mathf.Clamp(m_CurrentMoveAnimSpeed, 0, 1);
        m_Mecanim.m_Anim.SetFloat("horseMoveSpeed", m_CurrentMoveAnimSpeed);
    }
	
	/// <summary>
	/// Only during a charge, contact breaks breakable interactive objects and hurts enemies as a
	/// charge hit; hitting a wall returns to idle from any state.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		if(CurrentState == PlayerController.States.charge)
		{
			// Check collisions object types
			if(collision.gameObject.layer == LayerMask.NameToLayer("Interactive"))
			{
				// Is an Interactive Object
				InteractiveObject iObj = collision.gameObject.GetComponent<InteractiveObject>();
				if(iObj != null)
				{
					if( iObj.m_Type == InteractiveObject.Type.breakable )
					{
						// Make the interaction
						iObj.DoInteraction();
					}
				}
			}
			
			if(collision.gameObject.layer == LayerMask.NameToLayer("Enemy"))
			{
				// Get the object ref.
				MovingObject mObj = collision.gameObject.GetComponent<MovingObject>();
                SetDamageBarEnemy(mObj);
				mObj.Hurt(m_AttackPower, _transform.position, true);
			}
		}
        if (collision.gameObject.layer == LayerMask.NameToLayer("Wall"))
        {
            m_SM.SetState((int)PlayerController.States.idle);
        }
	}
	
	/// <summary>
	/// Repeats the charge effects for each physics step the contact lasts, so an enemy pressed
	/// against the horse is hurt again each step; walls are handled only on first contact.
	/// </summary>
	void OnCollisionStay(Collision collision)
	{
		if(CurrentState == PlayerController.States.charge)
		{
			// Check collisions object types
			if(collision.gameObject.layer == LayerMask.NameToLayer("Interactive"))
			{
				// Is an Interactive Object
				InteractiveObject iObj = collision.gameObject.GetComponent<InteractiveObject>();
				if(iObj != null)
				{
					if( iObj.m_Type == InteractiveObject.Type.breakable )
					{
						// Make the interaction
						iObj.DoInteraction();
					}
				}
			}
			
			if(collision.gameObject.layer == LayerMask.NameToLayer("Enemy"))
			{
				// Get the object ref.
				MovingObject mObj = collision.gameObject.GetComponent<MovingObject>();
				SetDamageBarEnemy(mObj);
				mObj.Hurt(m_AttackPower, _transform.position, true);
			}
		}
	}

    /// <summary>
    /// A collider that has both components is both collected and used as a door.
    /// </summary>
    void OnTriggerEnter(Collider oCollider)
    {
        AbstractCollectable oCollectable = oCollider.gameObject.GetComponent<AbstractCollectable>();
        if (oCollectable != null)
        {
            oCollectable.DoCollect(0);
        }
        Door oDoor = oCollider.gameObject.GetComponent<Door>();
        if (oDoor != null)
        {
            oDoor.DoInteraction();
        }
    }
	
	public void StopMovement()
	{
		m_SM.SetState((int)PlayerController.States.idle);
	}
	
	public void SetDamageBarEnemy(MovingObject oEnemy)
	{	
		// Points the shared damage meter at the enemy just hit, so it tracks the last enemy hit.
		mDamageMeter.init(oEnemy._transform, oEnemy);
	}

    /// <summary>
    /// Damage is taken unless the knight is blocking or the player is holding; charge hits ignore
    /// both. Blocked hits only show block feedback.
    /// </summary>
    public override void Hurt(int i_Damage, Vector3 i_Origin, bool bCharge)
    {
		// Check if blocking
		if((!m_Knight.IsBlocking() && CurrentState != PlayerController.States.holding) || bCharge)
		{
		    base.Hurt(i_Damage, i_Origin, bCharge);
			
			if(bCharge)
			{
				Singleton<FeedbackManager>.Instance.addFeedback(_transform, FeedbackManager.FeedbackType.ChargeHit, string.Empty);
			}
			
	        // dirHit points from the player to the source, so a positive dot with the player's
	        // right means the hit came from the right.
	        Vector3 dirHit = (i_Origin - _transform.position).normalized;

	        // Calculate side
	        float dotHit = Vector3.Dot(dirHit, _transform.right);
			
	        // Check if is alive
	        if (m_HP > 0)
	        {
	            // Animate Hurt
	            m_Knight.HurtStart(dotHit);

	            // Knockback is applied only while HP stays above zero.
	            KnockBack(_transform.position ,_rigidbody, i_Origin, mHurtKnockback);
	        }
	        else
	        {
	            // Disable input
	            Singleton<InputManager>.Instance.DetectionEnable = false;
			
				// Calculate side
				if( dotHit < 0.3f )
				{
					dotHit = 0.0f;
				}
				else if( dotHit > 0.7f )
				{
					dotHit = 1.0f;
				}
				else
				{
					dotHit = 0.5f;
				}

				m_Knight.DeadStart(1.0f - dotHit);			
	            Dead();
	        }
		}
		else
		{
			// Block fx
			Singleton<FeedbackManager>.Instance.addFeedback(_transform, FeedbackManager.FeedbackType.block, "Block");
		}
    }

    public override void Dead()
    {
        // The flag makes repeated calls, such as further hits at zero HP, do nothing after the
        // first.
        if (!m_IsDead)
        {
			// Dead Animations
			Singleton<FeedbackManager>.Instance.addFeedback(_transform, FeedbackManager.FeedbackType.DefaultKill, string.Empty);
            
			Hud.StopAlert();
			
			
            m_IsDead = true;
			
			// Wait until animation ends
            Singleton<InputManager>.Instance.DetectionEnable = false;
            // The 2-second delay lets the death animation play before the game ends.
            Invoke("DoEndgame", 2.0f);
        }
    }
	
	void DoEndgame()
	{
		// End Game [Dead]
		Singleton<GameplayManager>.Instance.doEndGame(false);
	}

    /// <summary>
    /// Nearby enemies are activated only when the player moves to a new tile index, not on every
    /// update.
    /// </summary>
    public override void UpdateTileData()
    {
        base.UpdateTileData();
        if (mTileIndex != mOldTileIndex)
        {
            mOldTileIndex = mTileIndex;
            Singleton<LevelBuilder>.Instance.ActivateEnemyNearTile(mTileX, mTileY, mTileIndex);
        }
    }
}
