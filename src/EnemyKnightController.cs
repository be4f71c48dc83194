/*
 * A mounted enemy run by a five-state machine built in Awake. It wanders at random until the
 * player comes within detect range, then chases, winds up a charge, and rushes forward for a set
 * time before going back to the chase. Update counts down the hurt timer and runs the current
 * state's update only while the knight is active and the game is unpaused; it feeds the animators
 * every frame. During a rush, a wall or solid object stuns the knight, and the player can be hurt
 * at most once per rush. Hurt deals damage only from charge hits, and Dead schedules removal
 * through the level builder.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyKnightController : MovingObject 
{
    /// <summary>
    /// The enum values serve as the integer state IDs in m_SM. No callbacks are registered for
    /// Death.
    /// </summary>
    public enum States { Freeroam = 0, Attack = 1, ChargeSword = 2, Bash = 3, Death = 4};
    /// <summary>
    /// MaxSpeed used in free roam, in the attack chase and during the rush, in that order.
    /// </summary>
    public float m_FreeroamWanted = 6.0f;
    public float m_AttackWanted = 12.0f;
    public float m_ChargeWanted = 40.0f;
    /// <summary>
    /// Compared as a squared distance on the XZ plane only, so height differences are ignored.
    /// </summary>
    public float m_DetectRange = 15.0f;
    public float m_AttackRange = 10.0f;
    /// <summary>
    /// In the Attack state, a player at this distance or farther sends the knight back to free
    /// roam.
    /// </summary>
    public float m_StartFreeroamRange = 25.0f;
    /// <summary>
    /// Total wind-up time in ChargeSword before the rush starts.
    /// </summary>
    public float m_AttackTimeToDo = 3.0f;
    public ParticleSystem oEmiter;
    public float mStunToDo = 2.0f;
    public float mChargeLenght = 1.0f;
    /// <summary>
    /// The final part of the wind-up, during which the knight stops steering toward the player.
    /// </summary>
    public float mCharge_DeadTimeZone = 0.2f;
    /// <summary>
    /// Set by ActivateNear. Update skips all state logic while this is false.
    /// </summary>
    public bool bIsActive = false;
    public bool bCanCharge = false;

    private StateMachine m_SM;
    /// <summary>
    /// Free-roam timers: mTimeWait accumulates seconds until it passes mTimeWaitToDo, which
    /// triggers a new random heading.
    /// </summary>
    private float        mTimeWaitToDo = 1;
    private float        mTimeWait = 0;
    private float        mTargetX = 0;
    private float        mTargetY = 0;
    private Vector3      mTargetPosition = Vector3.zero;
    private bool         bIsMoving = false;
    /// <summary>
    /// A frame counter that throttles range checks. It is increased once per update and fires when
    /// its old value reaches 10. Starting from 0, the check runs on every 11th call. A random start
    /// value staggers knights so they don't all check on the same frame.
    /// </summary>
    private float        mRangeCheck = 0.0f;
    private float        mRangeCheckTODO = 10.0f;
    private float        mRangeDistanceX = 0.0f;
    private float        mRangeDistanceZ = 0.0f;
    /// <summary>
    /// Seconds of stun left. It is counted down only in StateAttack_Update, so every stun is
    /// followed by a switch to Attack.
    /// </summary>
    private float        mStun = 0.0f;
    /// <summary>
    /// A 0.5 s window after a charge hit during which further hits are ignored. Update counts it
    /// down even while the knight is inactive or paused.
    /// </summary>
    private float        mHurt = 0.0f;
    private float        mAttackTime = 0.0f;
    private Transform    mAttackTarget = null;
    /// <summary>
    /// Seconds spent in the current rush, compared against mChargeLenght.
    /// </summary>
    private float        mChargeDone = 0.0f;

    /// <summary>
    /// Reset when a rush starts and set on the first player hit. It limits the rush to one hit and
    /// picks the miss sound on exit.
    /// </summary>
    private bool         mHurtPlayer = false;

    private GameObject        mChargeMeterObj;
    private ChargeMeter        mChargeMeter;

    public GameObject        m_ChargeMeterRef;

    public GameObject           m_JoustingChargeOriginal;
    public JoustingTimeAdjust   m_JoustingCharge;
    public Animation            m_JoustingTrail;

    public MecanimControl oHorseAnim;
    public MecanimControl oRiderAnim;

    /// <summary>
    /// The smoothed direction value fed to both animators.
    /// </summary>
    private float m_CurMovingAnimParam = 0.0f;

    public SkinnedMeshRenderer m_KnightRenderer;
    public SkinnedMeshRenderer m_HorseRenderer;
    public GameObject[]        m_ShieldGameObjs;

    /// <summary>
    /// Activates the knight only when the tile index differs by less than 2 and both tile
    /// coordinates are within one, which is a 3x3 neighbourhood. For a knight at tile (4,4) with
    /// index 3, the call (5,3,3.5) activates it, (6,4,3) deactivates it, and an index of 6 changes
    /// nothing.
    /// </summary>
    public override void ActivateNear(int _TileX, int _TileY, float _TileIndex)
    {
        if(Mathf.Abs(mTileIndex - _TileIndex) < 2)
        {
            if(Mathf.Abs(_TileX - mTileX) <= 1 && Mathf.Abs(_TileY - mTileY) <= 1)
            {
                // Entering Freeroam only on the inactive-to-active change keeps repeated calls
                // from restarting the state.
                if(!bIsActive) 
                {
                    bIsActive = true;

                    m_SM.SetState((int)States.Freeroam);
                }
            }
            else
                bIsActive = false;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        _rigidbody = rigidbody;
        // The particle emitter stays off until a stun turns it on.
        oEmiter.enableEmission = false;
        InitStateMachine();

        // The jousting-charge effect is spawned as a child with zero local offset and rotation, so
        // it follows the knight.
        GameObject JoustingChargeObj = Instantiate(m_JoustingChargeOriginal) as GameObject;
        JoustingChargeObj.transform.parent = transform;
        JoustingChargeObj.transform.localPosition    = Vector3.zero;
        JoustingChargeObj.transform.localEulerAngles = Vector3.zero;
        m_JoustingCharge = JoustingChargeObj.GetComponent<JoustingTimeAdjust>();

        foreach(GameObject Wave in m_JoustingCharge.m_Waves)
        {
            Wave.SetActive(true);
        }
    }

    /// <summary>
    /// Gives the knight random armor, horse and shield variants, leaving out each variant the
    /// player has equipped. With NB_ITEMS of 4 and player armor 1, the armor ID is drawn from
    /// {0,2,3}. Random.Range with int bounds excludes the upper bound.
    /// </summary>
    private void Start()
    {
        List<int> ArmorChoiceList = new List<int>();
        List<int> HorseChoiceList = new List<int>();
        List<int> HelmetChoiceList = new List<int>();

        for(int i = 0; i < ProgressionManager.NB_ITEMS; ++i)
        {
            if(i != Singleton<EquipmentManager>.Instance.m_Equip_Armor)
            {
                ArmorChoiceList.Add(i);
            }
            if(i != Singleton<EquipmentManager>.Instance.m_Equip_Horse)
            {
                HorseChoiceList.Add(i);
            }
            if(i != Singleton<EquipmentManager>.Instance.m_Equip_Helmet)
            {
                HelmetChoiceList.Add(i);
            }
        }
        int ArmorID = ArmorChoiceList[Random.Range(0, ArmorChoiceList.Count)];
        // Reading materials rather than sharedMaterials gives this renderer its own material
        // instance, so the texture change does not affect other knights.
        m_KnightRenderer.materials[0].mainTexture = Singleton<EquipmentManager>.Instance.m_KnightTextures[ArmorID];
        m_KnightRenderer.sharedMesh               = Singleton<EquipmentManager>.Instance.m_KnightMeshs[ArmorID];

        int HorseID = HorseChoiceList[Random.Range(0, HorseChoiceList.Count)];
        m_HorseRenderer.materials[0].mainTexture = Singleton<EquipmentManager>.Instance.m_HorseTextures[HorseID];

        int HelmetID = HelmetChoiceList[Random.Range(0, HelmetChoiceList.Count)];
        // All shields are hidden first so that exactly the chosen index ends up visible.
        foreach(GameObject shield in m_ShieldGameObjs)
        {
            shield.SetActive(false);
        }
        m_ShieldGameObjs[HelmetID].SetActive(true);
    }

    /// <summary>
    /// The meter is parented to the knight's parent, making it a sibling rather than a child, and
    /// init receives this knight's transform.
    /// </summary>
    void InitChargeMeter()
    {
        mChargeMeterObj = Instantiate(m_ChargeMeterRef) as GameObject;
        mChargeMeterObj.transform.parent = transform.parent;
        mChargeMeter = mChargeMeterObj.GetComponent<ChargeMeter>();
        mChargeMeter.init(transform);
    }

    /// <summary>
    /// Only Freeroam, ChargeSword and Bash have exit callbacks, and Death has none at all.
    /// </summary>
    void InitStateMachine()
    {
        m_SM = new StateMachine();
        
        m_SM.AddState((int)States.Freeroam);
        m_SM.AddState((int)States.ChargeSword);
        m_SM.AddState((int)States.Attack);
        m_SM.AddState((int)States.Bash);
        m_SM.AddState((int)States.Death);
        
        m_SM.AddCallback((int)States.Freeroam, StateMachine.CallbackType.LOAD, StateFreeroam_Enter);
        m_SM.AddCallback((int)States.Attack, StateMachine.CallbackType.LOAD, StateAttack_Enter);
        m_SM.AddCallback((int)States.ChargeSword, StateMachine.CallbackType.LOAD, StateChargeSword_Enter);
        m_SM.AddCallback((int)States.Bash, StateMachine.CallbackType.LOAD, StateBash_Enter);

        m_SM.AddCallback((int)States.Freeroam, StateMachine.CallbackType.UPDATE, StateFreeroam_Update);
        m_SM.AddCallback((int)States.Attack, StateMachine.CallbackType.UPDATE, StateAttack_Update);
        m_SM.AddCallback((int)States.ChargeSword, StateMachine.CallbackType.UPDATE, StateChargeSword_Update);
        m_SM.AddCallback((int)States.Bash, StateMachine.CallbackType.UPDATE, StateBash_Update);
        
        m_SM.AddCallback((int)States.Freeroam, StateMachine.CallbackType.UNLOAD, StateFreeroam_Exit);
        m_SM.AddCallback((int)States.ChargeSword, StateMachine.CallbackType.UNLOAD, StateChargeSword_Exit);
        m_SM.AddCallback((int)States.Bash, StateMachine.CallbackType.UNLOAD, StateBash_Exit);
    }
    
    void Update()
    {
        if(mHurt > 0.0f)
            mHurt -= Time.deltaTime;

        if (bIsActive && !Singleton<GameplayManager>.Instance.IsGamePaused)
        {
            // Speed is not updated while stunned, so the knight stays at the speed the stun left
            // it.
            if (mStun <= 0)
            {
                UpdateMovingSpeed();
            }

            m_SM.OnUpdate();
        }

        UpdateAnimationValues();
    }

    /// <summary>
    /// Direction value: when the heading is more than about 25.8 degrees off forward (dot at or
    /// below 0.9), it is a full ±1 by side. Otherwise it is 1-|dot| with a sign, so moving straight
    /// ahead gives 0 and a dot of 0.95 to the right gives 0.05. Speed value:
    /// (CurrentSpeed-MinSpeed) over MaxSpeed, clamped to 0..1. For example, 8, 2 and 12 give 0.5.
    /// </summary>
    void UpdateAnimationValues()
    {
        float forwardDot = Vector3.Dot(_transform.forward, MovementData.m_Dir);
        float rightDot = Vector3.Dot(_transform.right, MovementData.m_Dir);
        float animParam = 0.0f;
        if(forwardDot <= 0.9f)
        {
            animParam = rightDot >= 0.0f? 1.0f : -1.0f;
        }
        else
        {
            animParam = 1-Mathf.Abs(forwardDot);
            animParam *= rightDot >= 0.0f? 1.0f : -1.0f;
        }
        m_CurMovingAnimParam = Mathf.Lerp(m_CurMovingAnimParam, animParam, RotateSpeed * Time.deltaTime);
        oHorseAnim.m_Anim.SetFloat("horseMoveDir", m_CurMovingAnimParam);
        oRiderAnim.m_Anim.SetFloat("knightMoveDir", m_CurMovingAnimParam);

        float moveSpeed = Mathf.Clamp(CurrentSpeed - MinSpeed, 0.0f, CurrentSpeed) / MaxSpeed;
        // The legs animation stops when no move is under way, even if CurrentSpeed is still above
        // zero.
        if(bIsMoving == false)
            moveSpeed = 0.0f;
        moveSpeed = Mathf.Clamp(moveSpeed, 0.0f, 1.0f);
        oHorseAnim.m_Anim.SetFloat("horseMoveSpeed", moveSpeed);
        oRiderAnim.m_Anim.SetFloat("knightMoveSpeed", moveSpeed);
    }

    void StateFreeroam_Enter()
    {
        LoosePlayer();
        mTimeWait = 0;
        // Integer Random.Range(30,60) gives 30..59, so the first wait is 3.0 to 5.9 seconds.
        mTimeWaitToDo = Random.Range(30,60)/10f;
        MaxSpeed = m_FreeroamWanted;
        mRangeCheck = Random.Range(0.0f, mRangeCheckTODO);
        oRiderAnim.SetTarget((int)Senario3DAnim.NPC_Horse_Attack_Ready_02);
        oHorseAnim.SetTarget((int)Senario3DAnim.Horse_Run);
        Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.en_pmk_horse_move, gameObject);
        FreeroamRandomSound();
    }

    /// <summary>
    /// Reschedules itself every 5 to 15 seconds until the knight is dead or StateFreeroam_Exit
    /// cancels the pending call.
    /// </summary>
    void FreeroamRandomSound()
    {
        if(!bIsDead)
        {
            Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.en_pmk_horse_idle, gameObject);
            float RandomCD = UnityEngine.Random.Range(5.0f, 15.0f);
            Invoke("FreeroamRandomSound", RandomCD);
        }
    }

    void StateFreeroam_Exit()
    {
        CancelInvoke("FreeroamRandomSound");
        Singleton<FabricManager>.Instance.StopSFX_3D(FabricManagerID.SoundEvent.en_pmk_horse_move, gameObject);
    }

    void StateAttack_Enter()
    {
        MaxSpeed = m_AttackWanted;
        mTimeWaitToDo = 0.5f;
        mTimeWait = mTimeWaitToDo;
        mRangeCheck = Random.Range(0.0f, mRangeCheckTODO);
        oHorseAnim.SetTarget((int)Senario3DAnim.Horse_Run);
        // Hurt and the collision stun set mStun before switching here, so this check keeps the
        // ready pose from replacing the stun animation they set next.
        if (mHurt <= 0 && mStun <= 0)
        {
            oRiderAnim.SetTarget((int)Senario3DAnim.NPC_Horse_Attack_Ready_02);
        }
        // Undoes the animation scaling applied in ChargeSword.
        oRiderAnim.m_Anim.speed = 1.0f;
    }

    void StateChargeSword_Enter()
    {
        mAttackTime = 0;
        oHorseAnim.SetTarget((int)Senario3DAnim.Horse_Shout);
        oRiderAnim.SetTarget((int)Senario3DAnim.NPC_Horse_Attack_Charge);
        // Scales the charge animation so that two seconds of it play across the steering part of
        // the wind-up. The defaults give 2/(3.0-0.2), which is about 0.714.
        float attackTimeScale = (2.0f / (m_AttackTimeToDo - mCharge_DeadTimeZone));
        oRiderAnim.m_Anim.speed = attackTimeScale;

        Singleton<FabricManager>.Instance.StopSFX_3D(FabricManagerID.SoundEvent.en_pmk_horse_move, gameObject);
        m_JoustingCharge.StartCharge(m_AttackTimeToDo);
        Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.pl_pmk_charge01, gameObject);
    }

    /// <summary>
    /// The charge effect is cancelled on every exit from ChargeSword, including the normal move
    /// into Bash.
    /// </summary>
    void StateChargeSword_Exit()
    {
        m_JoustingCharge.CancelCharge();
    }

    void StateBash_Enter()
    {
        // Resets the per-rush hit flag so this rush can hurt the player once.
        mHurtPlayer = false;
        MaxSpeed = m_ChargeWanted;
        mChargeDone = 0;
        oRiderAnim.m_Anim.speed = 1.0f;
        oHorseAnim.SetTarget((int)Senario3DAnim.Horse_Run);
        oRiderAnim.SetTarget((int)Senario3DAnim.NPC_Horse_Attack_Charge_Execute);
        Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.en_pmk_charge, gameObject);
        m_JoustingTrail.Play("fxJoustingTrailIN");
    }

    void StateBash_Exit()
    {
        if(!mHurtPlayer)
            Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.en_pmk_miss, gameObject);
        m_JoustingTrail.Play("fxJoustingTrailOUT");
    }

    /// <summary>
    /// Picks a point up to 15 units away on X and Z (mTargetY is applied to z). Whenever
    /// StartMoveTo rejects the point, it calls itself again with a fresh offset.
    /// </summary>
    void ChangeDirection()
    {
        mTargetPosition = _transform.position;
        mTargetX = Random.Range(-15.0f, 15.0f);
        mTargetY = Random.Range(-15.0f, 15.0f);
        mTargetPosition.x += mTargetX;
        mTargetPosition.z += mTargetY;
        if(!StartMoveTo(mTargetPosition))
        {
            ChangeDirection();
        }
        else
        {
            oHorseAnim.SetTarget((int)Senario3DAnim.Horse_Run);
        }
    }

    /// <summary>
    /// Sweeps a sphere of radius 1.2 toward the player against the charging mask, stopping 0.5
    /// short of the player's position. Returns true when nothing is hit.
    /// </summary>
    bool WayToPlayerClear()
    {
        Vector3 rayStart = _transform.position;
        Vector3 direction = LevelBuilder.Instance.oPlayer._transform.position - _transform.position;
        float distance = Vector3.Distance(rayStart, LevelBuilder.Instance.oPlayer._transform.position)-0.5f;

        RaycastHit hitTarget;
        return !Physics.SphereCast( rayStart, 1.2f, direction, out hitTarget, distance, InputManager.s_ChargingMask );
    }

    void StateFreeroam_Update()
    {
        mTimeWait += Time.deltaTime;
        // change direction time
        if (mTimeWait > mTimeWaitToDo)
        {
            ChangeDirection();
            mTimeWait = 0;
            bIsMoving = true;
            // Later waits are shorter than the first one: 2.0 to 4.9 seconds.
            mTimeWaitToDo = Random.Range(20, 50)/10f;
            Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.en_pmk_horse_move, gameObject);
        }

        if (bIsMoving)
        {
            // When UpdateMovement returns false, the move sound stops and the knight idles until
            // the next heading change.
            if (!UpdateMovement(true))
            {
                Singleton<FabricManager>.Instance.StopSFX_3D(FabricManagerID.SoundEvent.en_pmk_horse_move, gameObject);
                bIsMoving = false;
            }
        }
        if (mRangeCheck++ >= mRangeCheckTODO)
        {
            mRangeCheck = 0;
            mRangeDistanceX = Mathf.Abs(_transform.position.x - LevelBuilder.Instance.oPlayer._transform.position.x);
            mRangeDistanceZ = Mathf.Abs(_transform.position.z - LevelBuilder.Instance.oPlayer._transform.position.z);
            // For example, dx 9 and dz 12 give 81+144=225, which is at most 15² and so starts the
            // attack.
            if (((mRangeDistanceX * mRangeDistanceX) + (mRangeDistanceZ * mRangeDistanceZ)) <= (m_DetectRange * m_DetectRange))
            {
                Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.en_pmk_horse_move, gameObject);
                m_SM.SetState((int)States.Attack);
            }

        }
    }
    /// <summary>
    /// The order of checks matters. In attack range with a clear path, the knight winds up. In
    /// range but blocked, it heads to the room centre. At or beyond the free-roam range, it gives
    /// up. In between, it chases the player if the path is clear, and otherwise heads to the room
    /// centre. With the defaults, a distance of 12 with a clear path means chase, and 30 means free
    /// roam.
    /// </summary>
    void StateAttack_Update()
    {
        if (mStun <= 0)
        {
            if (bIsMoving)
            {
                UpdateMovement(true);
            }
            if (mRangeCheck++ >= mRangeCheckTODO)
            {
                // Work on attack

                mRangeCheck = 0;
                mRangeDistanceX = Mathf.Abs(_transform.position.x - LevelBuilder.Instance.oPlayer._transform.position.x);
                mRangeDistanceZ = Mathf.Abs(_transform.position.z - LevelBuilder.Instance.oPlayer._transform.position.z);
                if ( (((mRangeDistanceX * mRangeDistanceX) + (mRangeDistanceZ * mRangeDistanceZ)) <= (m_AttackRange * m_AttackRange)) && WayToPlayerClear() )
                {
                    bIsMoving = false;
                    // Stored for LookAt during the wind-up.
                    mAttackTarget = LevelBuilder.Instance.oPlayer._transform;
                    Singleton<FabricManager>.Instance.StopSFX_3D(FabricManagerID.SoundEvent.en_pmk_horse_move, gameObject);
                    m_SM.SetState((int)States.ChargeSword);
                }
                else if( (((mRangeDistanceX * mRangeDistanceX) + (mRangeDistanceZ * mRangeDistanceZ)) <= (m_AttackRange * m_AttackRange)) )
                {
                    Debug.Log ("MOVE ASSIDE");
                    StartMoveTo(mRoomRef._roomInfo.oCenterTile.position);
                    bIsMoving = true;
                }
                else if(( ((mRangeDistanceX * mRangeDistanceX) + (mRangeDistanceZ * mRangeDistanceZ)) >= (m_StartFreeroamRange * m_StartFreeroamRange) ) )
                {
                    Singleton<FabricManager>.Instance.StopSFX_3D(FabricManagerID.SoundEvent.en_pmk_horse_move, gameObject);
                    m_SM.SetState((int)States.Freeroam);
                }
                else if( WayToPlayerClear() )
                {
                    StartMoveTo(LevelBuilder.Instance.oPlayer._transform.position);
                    bIsMoving = true;
                }
                else
                {
                    Debug.Log ("MOVE ASSIDE");
                    StartMoveTo(mRoomRef._roomInfo.oCenterTile.position);
                    bIsMoving = true;
                }
            }
        }
        else
        {
            // Stunned: no movement or range checks happen until the timer runs out. The ready pose
            // and the emitter shutoff come at that point.
            mStun -= Time.deltaTime;
            if (mStun <= 0)
            {
                oRiderAnim.SetTarget((int)Senario3DAnim.NPC_Horse_Attack_Ready_02);
                oEmiter.enableEmission = false;
            }
        }
    }

    /// <summary>
    /// With the defaults, the knight re-aims at the player and faces them for the first 2.8
    /// seconds. Its heading is then fixed for the last 0.2 seconds, and the rush starts at 3.0.
    /// </summary>
    void StateChargeSword_Update()
    {
        mAttackTime += Time.deltaTime;
        if (mAttackTime >= m_AttackTimeToDo)
        {
            m_SM.SetState((int)States.Bash);
        }
        else if (mAttackTime <= m_AttackTimeToDo - mCharge_DeadTimeZone)
        {
            StartMoveTo(LevelBuilder.Instance.oPlayer._transform.position);
            _transform.LookAt(mAttackTarget.transform);
        }
    }

    /// <summary>
    /// Drives movement without any range checks for mChargeLenght seconds. The speed is then zeroed
    /// before the chase resumes.
    /// </summary>
    void StateBash_Update()
    {
        if (mChargeDone < mChargeLenght)
        {
            mChargeDone += Time.deltaTime;
            bIsMoving = true;
            UpdateMovement(false);
        }
        else
        {
            bIsMoving = false;
            CurrentSpeed = 0;
            m_SM.SetState((int)States.Attack);
        }
    }

    /// <summary>
    /// During a rush, a wall or a non-breakable interactive object knocks the knight back, stuns it
    /// and returns it to Attack. A breakable object is broken instead and the rush continues. The
    /// player is hurt once per rush. Outside a rush, hitting a wall, an interactive object or
    /// another enemy only knocks the knight back and halts it.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (m_SM.CurrentState == (int)States.Bash)
        {
            if (collision.gameObject.layer == LayerMask.NameToLayer("Wall"))
            {
                KnockBack(_transform.position, _rigidbody, collision.contacts[0].point, 0.25f);
                // This wait only matters in free roam, where the next heading change comes after
                // 1.0 to 2.9 seconds.
                mTimeWaitToDo = Random.Range(10, 30)/10f;
                mTimeWait = 0;
                bIsMoving = false;
                CurrentSpeed = 0;
                Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.en_pmk_stuned, gameObject);
                // mStun is set before SetState so that StateAttack_Enter skips the ready pose; the
                // stun animation is set after it.
                mStun = mStunToDo;
                oEmiter.enableEmission = true;
                m_SM.SetState((int)States.Attack);
                oRiderAnim.SetTarget((int)Senario3DAnim.NPC_Horse_Attack_Stun);
            }
            if (collision.gameObject.layer == LayerMask.NameToLayer("Interactive"))
            {
                InteractiveObject Interact = collision.gameObject.GetComponent<InteractiveObject>();
                if(Interact != null && Interact.m_Type == InteractiveObject.Type.breakable)
                {
                    Interact.DoInteraction();
                }
                else
                {
                    KnockBack(_transform.position, _rigidbody, collision.contacts[0].point, 0.25f);
                    mTimeWaitToDo = Random.Range(10, 30)/10f;
                    mTimeWait = 0;
                    bIsMoving = false;
                    CurrentSpeed = 0;
                    Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.en_pmk_stuned, gameObject);
                    mStun = mStunToDo;
                    oEmiter.enableEmission = true;
                    m_SM.SetState((int)States.Attack);
                    oRiderAnim.SetTarget((int)Senario3DAnim.NPC_Horse_Attack_Stun);
                }
            }
            if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
            {
                PlayerController oPlayer = collision.gameObject.GetComponent<PlayerController>();
                if(!mHurtPlayer)
                {
                    Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.en_pmk_hit, gameObject);
                    mHurtPlayer = true;
                    oPlayer.Hurt(m_AttackPower, _transform.position, true);
                }
            }
        }
        else
        {
            if(collision.gameObject.layer == LayerMask.NameToLayer("Wall") ||
                collision.gameObject.layer == LayerMask.NameToLayer("Interactive") ||
                collision.gameObject.layer == LayerMask.NameToLayer("Enemy"))
            {
                Singleton<FabricManager>.Instance.StopSFX_3D(FabricManagerID.SoundEvent.en_pmk_horse_move, gameObject);
                KnockBack(_transform.position, _rigidbody, collision.contacts[0].point, 0.25f);
                mTimeWaitToDo = Random.Range(10, 30) / 10f;
                mTimeWait = 0;
                bIsMoving = false;
                CurrentSpeed = 0;
            }
        }
    }

    /// <summary>
    /// Only charge hits do damage; anything else shows Block. For example, 10 damage against a
    /// defense of 3 removes 7 HP. A surviving knight gets a 0.5 s stun in Attack.
    /// </summary>
    public override void Hurt(int i_Damage, Vector3 i_Origin, bool bCharge)
    {
        float Damage = 0.0f;
        // Only hurt when attack with charge
        if (bCharge)
        {
            if (mHurt <= 0)
            {
                Singleton<FeedbackManager>.Instance.addFeedback(_transform, FeedbackManager.FeedbackType.ChargeHit, string.Empty);
                Singleton<FabricManager>.Instance.StopSFX_3D(FabricManagerID.SoundEvent.en_pmk_horse_move, gameObject);
                Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.en_pmk_hurt, gameObject);
                mHurt = 0.5f;
                Damage = i_Damage - m_Defense;
                Singleton<FeedbackManager>.Instance.addFeedback(_transform, FeedbackManager.FeedbackType.positive, "-" + Damage.ToString());
                m_HP -= Damage;
                if (m_HP <= 0)
                {
                    LoosePlayer();
                    Dead();
                }
                else
                {
                    mStun = 0.5f;
                    m_SM.SetState((int)States.Attack);
                    oRiderAnim.SetTarget((int)Senario3DAnim.NPC_Horse_Attack_Stun);
                }
                
            }
        }
        else
        {
            Singleton<FeedbackManager>.Instance.addFeedback(_transform, FeedbackManager.FeedbackType.block, "Block");
        }
    }

    public override void Dead()
    {
        // The kill effect follows the player's equipped sword index 0 to 3. Any other index shows
        // no kill feedback.
        switch(Singleton<EquipmentManager>.Instance.m_Equip_Sword)
        {
        case 0:
            Singleton<FeedbackManager>.Instance.addFeedback(_transform, FeedbackManager.FeedbackType.IceKill, string.Empty);
            break;
        case 1:
            Singleton<FeedbackManager>.Instance.addFeedback(_transform, FeedbackManager.FeedbackType.RockKill, string.Empty);
            break;
        case 2:
            Singleton<FeedbackManager>.Instance.addFeedback(_transform, FeedbackManager.FeedbackType.StormKill, string.Empty);
            break;
        case 3:
            Singleton<FeedbackManager>.Instance.addFeedback(_transform, FeedbackManager.FeedbackType.FireKill, string.Empty);
            break;
        }
        // Removal through the level builder is delayed by 0.1 seconds.
        Invoke("KillEnemyInSec", 0.1f);
        oRiderAnim.m_Anim.SetFloat("knightHurtDir", 0.0f);
        oRiderAnim.m_Anim.SetBool("isDead", true);
        oRiderAnim.SetTarget((int)Senario3DAnim.NPC_Horse_Die);
        m_SM.SetState((int)States.Death);
    }

    void KillEnemyInSec()
    {
        Singleton<LevelBuilder>.Instance.KillEnemy(this);
    }
}
