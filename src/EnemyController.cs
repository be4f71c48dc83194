/*
 * Drives one enemy through a byte-keyed StateMachine. The enemy is switched on by tile proximity
 * and wanders at random in Freeroam. Every few updates it measures its XZ distance and line of
 * sight to the player; it chases in Attack and swings in ChargeSword. An animation event on the
 * swing calls AttackPlayer, which deals damage and returns to Attack. Charge hits stun the enemy,
 * and death drops a potion or coin. GameplayManager.SpottedByEnemies is shared: every path that
 * enters Attack from Freeroam increments it, and every path that leaves Attack or ChargeSword
 * decrements it, so new transitions must keep both sides balanced.
 */
using UnityEngine;
public class EnemyController : MovingObject
{
    /// <summary>
    /// Copied into MaxSpeed when entering Freeroam; m_AttackWanted below is copied in when entering
    /// Attack.
    /// </summary>
    public float	m_FreeroamWanted                                = 1f;
    public float 	m_AttackWanted                                  = 2f;
    /// <summary>
    /// Radius in the XZ plane, compared squared, within which a Freeroam check spots the player.
    /// </summary>
    public float 	m_DetectRange                                   = 1f;
    /// <summary>
    /// Used twice: ChargeSword starts when squared distance is at most 0.8 of this squared (about
    /// 0.894 of the range), and AttackPlayer deals damage within the full range. With 0.1, the
    /// swing starts inside about 0.089 and still hits up to 0.1.
    /// </summary>
    public float 	m_AttackRange                                   = 0.1f;
    /// <summary>
    /// While in Attack, a check at or beyond this distance makes the enemy give up and return to
    /// Freeroam.
    /// </summary>
    public float 	m_StartFreeroamRange                            = 1.5f;
    public float 	m_AttackTimeToDo                                = 1f;
    /// <summary>
    /// Seconds of stun that each charge hit sets in mStun.
    /// </summary>
    public float 	mStunToDo                                       = 2f;

    public float 	m_GoldMultiplier								= 1f;	//Bonus for special types

    public ParticleSystem   oEmiter;
    /// <summary>
    /// Update runs the state machine only while this is true and the enemy is alive; ActivateNear
    /// sets and clears it, and a game pause clears it.
    /// </summary>
    public bool             bIsActive;
    public bool             bCanCharge;
    public GameObject       oShadow;

    public Types            m_Types;

    public Transform 		_HipsTr;

    public enum States
    {
        Freeroam,
        Attack,
        ChargeSword,

        Bash,

        Death
    }

    public enum Types
    {
        NormalOgre,
        GiantOgre
    }

    private StateMachine    m_SM;

    //Moving
    private float           mTimeWaitToDo       = 1f;
    private float           mTimeWait;
    private float           mTargetX;
    private float           mTargetY;
    private Vector3         mTargetPosition     = Vector3.zero;
    private bool            bIsMoving;

    /// <summary>
    /// Counts updates between player checks and is compared against mRangeCheckTODO. Entering a
    /// state seeds it at random in 0–10, so different enemies check on different frames.
    /// </summary>
    private float           mRangeCheck;
    private float           mRangeCheckTODO     = 10f;
    private float           mRangeDistanceX;
    private float           mRangeDistanceZ;

    /// <summary>
    /// Remaining stun time in seconds. It only counts down in StateAttack_Update, and while it is
    /// above zero the enemy neither moves nor checks range.
    /// </summary>
    private float           mStun;

    private float           mAttackTime;
    /// <summary>
    /// Set just before entering ChargeSword; StateChargeSword_Update and AttackPlayer read it.
    /// </summary>
    private Transform          mAttackTarget;

    //Animation
    public MecanimControl 	oMecanimEnemy;


    /// <summary>
    /// Acts only when the given tile index is within 2 of this enemy's. A position inside the 3x3
    /// tile block around the enemy wakes it into Freeroam if it is inactive and alive; anything
    /// farther deactivates it. For an enemy at tile (5,5), (6,4) activates it and (7,5) deactivates
    /// it.
    /// </summary>
    public override void ActivateNear( int _TileX, int _TileY, float _TileIndex )
    {
        if( Mathf.Abs( mTileIndex - _TileIndex ) < 2 )
        {
            if( Mathf.Abs( _TileX - mTileX ) <= 1 && Mathf.Abs( _TileY - mTileY ) <= 1 )
            {
                if( !bIsActive && !bIsDead )
                {
                    bIsActive = true;
                    m_SM.SetState( (byte)States.Freeroam );
                }
            }
            else
            {
                bIsActive = false;
            }
        }
    }

	/// <summary>
	/// The state machine is built here so it exists before ActivateNear or Update call SetState.
	/// The emitter is off until a charge stun turns it on.
	/// </summary>
	protected override void Awake () 
	{
		base.Awake();
		_rigidbody = rigidbody;

		oEmiter.enableEmission = false;

		InitStateMachine();
	}

    /// <summary>
    /// Hooks MecanimControl events on the attack and hurt animations, at point 0.6, to AttackPlayer
    /// and HurtAnim; damage and the hurt reaction happen only through these callbacks.
    /// </summary>
    void Start()
    {
        oMecanimEnemy.AddEvent( MecanimControl.Animations.ENEMY_ATTACK, 0.6f, 0, AttackPlayer, false ); 
        oMecanimEnemy.AddEvent( MecanimControl.Animations.ENEMY_HURT, 0.6f, 0, HurtAnim, false ); 
    }

    /// <summary>
    /// LOAD callbacks run on entering a state and UPDATE callbacks on each OnUpdate. Death has no
    /// update, and only Freeroam has an UNLOAD, which stops its sound loop.
    /// </summary>
    void InitStateMachine()
    {
        m_SM = new StateMachine();
        m_SM.AddState( (byte)States.Freeroam );
        m_SM.AddState( (byte)States.ChargeSword );
        m_SM.AddState( (byte)States.Attack );
        m_SM.AddState( (byte)States.Death );

        m_SM.AddCallback( (byte)States.Freeroam,        StateMachine.CallbackType.LOAD,     StateFreeroam_Enter );
        m_SM.AddCallback( (byte)States.Attack,          StateMachine.CallbackType.LOAD,     StateAttack_Enter );
        m_SM.AddCallback( (byte)States.ChargeSword,     StateMachine.CallbackType.LOAD,     StateChargeSword_Enter );
        m_SM.AddCallback( (byte)States.Death,           StateMachine.CallbackType.LOAD,     StateDeath_Enter );

        m_SM.AddCallback( (byte)States.Freeroam,        StateMachine.CallbackType.UPDATE,   StateFreeroam_Update );
        m_SM.AddCallback( (byte)States.Attack,          StateMachine.CallbackType.UPDATE,   StateAttack_Update );
        m_SM.AddCallback( (byte)States.ChargeSword,     StateMachine.CallbackType.UPDATE,   StateChargeSword_Update );

        m_SM.AddCallback( (byte)States.Freeroam,        StateMachine.CallbackType.UNLOAD,   StateFreeroam_Exit );
    }

	void Update ()
	{
		if( bIsActive && !bIsDead )
		{
			if( !Singleton<GameplayManager>.Instance.IsGamePaused )
			{
				UpdateMovingSpeed();
				m_SM.OnUpdate();
			}
			else 
			{
				//When there is a pause go back to idle
				if( m_SM.CurrentState == (byte)EnemyController.States.Attack || m_SM.CurrentState == (byte)EnemyController.States.ChargeSword )
				{
					Singleton<GameplayManager>.Instance.SpottedByEnemies--;
				}
				m_SM.SetState( (byte)EnemyController.States.Freeroam );

				// Stays inactive until ActivateNear wakes it again.
				bIsActive = false;

				oMecanimEnemy.SetTarget( MecanimControl.Animations.ENEMY_IDLE );
				StopRunWalk();

			}
		}
	}

    void StateDeath_Enter() 
    {
        Singleton<FabricManager>.Instance.StopSFX_3D( FabricManagerID.SoundEvent.no_pmk_run, gameObject );
        Singleton<FabricManager>.Instance.StopSFX_3D( FabricManagerID.SoundEvent.no_pmk_walk, gameObject );
        Singleton<FabricManager>.Instance.PlaySFX_3D( FabricManagerID.SoundEvent.no_pmk_die, gameObject );
    }

    /// <summary>
    /// LoosePlayer runs first, then the first wander waits 3.0–5.9 s, because the int Random.Range
    /// excludes 60.
    /// </summary>
    void StateFreeroam_Enter()
    {
        LoosePlayer();

        mTimeWait = 0f;
        mTimeWaitToDo       = Random.Range( 30, 60 ) / 10f;
        MaxSpeed            = m_FreeroamWanted;
        mRangeCheck         = Random.Range( 0f, mRangeCheckTODO );

        FreeroamRandomSound();
    }

    /// <summary>
    /// Reschedules itself every 5–15 s through Invoke until the enemy dies or StateFreeroam_Exit
    /// cancels it.
    /// </summary>
    private void FreeroamRandomSound() 
    {

        if( !bIsDead )
        {
            switch( m_Types )
            {
            case Types.NormalOgre:
                Singleton<FabricManager>.Instance.PlaySFX_3D( FabricManagerID.SoundEvent.no_pmk_idle, gameObject );
                break;

            case Types.GiantOgre:
                Singleton<FabricManager>.Instance.PlaySFX_3D( FabricManagerID.SoundEvent.go_pmk_idle, gameObject );
                break;
            }
            float time = Random.Range( 5f, 15f ); 
            Invoke( "FreeroamRandomSound", time ); 
        }
    }

    /// <summary>
    /// Without the CancelInvoke, idle grunts would keep playing during the chase.
    /// </summary>
    void StateFreeroam_Exit()
    {
        CancelInvoke( "FreeroamRandomSound" );
        Singleton<FabricManager>.Instance.StopSFX_3D( FabricManagerID.SoundEvent.no_pmk_walk, gameObject );
    }

    /// <summary>
    /// If the enemy enters while stunned, footsteps stop instead of the run starting;
    /// StateAttack_Update starts the run when the stun expires.
    /// </summary>
    void StateAttack_Enter()
    {
        MaxSpeed            = m_AttackWanted;
        mTimeWaitToDo       = .5f;
        mTimeWait           = mTimeWaitToDo;
        mRangeCheck         = Random.Range( 0f, mRangeCheckTODO );

            if( mStun <= 0f )
            {
                oMecanimEnemy.SetTarget( MecanimControl.Animations.ENEMY_RUN );
                Singleton<FabricManager>.Instance.PlaySFX_3D( FabricManagerID.SoundEvent.no_pmk_run, gameObject );
            }
            else
            {
                Singleton<FabricManager>.Instance.StopSFX_3D( FabricManagerID.SoundEvent.no_pmk_run, gameObject );
                Singleton<FabricManager>.Instance.StopSFX_3D( FabricManagerID.SoundEvent.no_pmk_walk, gameObject );
            }
    }

    /// <summary>
    /// Only starts the swing animation and sound; damage is applied later by AttackPlayer from the
    /// animation event.
    /// </summary>
    void StateChargeSword_Enter()
    {
        mAttackTime = 0f;
        oMecanimEnemy.SetTarget( MecanimControl.Animations.ENEMY_ATTACK );

        switch( m_Types )
        {
        case Types.NormalOgre:
            Singleton<FabricManager>.Instance.PlaySFX_3D( FabricManagerID.SoundEvent.no_pmk_attack, gameObject );
            break;
            
        case Types.GiantOgre:
            Singleton<FabricManager>.Instance.PlaySFX_3D( FabricManagerID.SoundEvent.go_pmk_attack, gameObject );
            break;
        }
    }

    /// <summary>
    /// Picks a point up to 15 units away on X and Z and retries with a fresh random point whenever
    /// StartMoveTo rejects it.
    /// </summary>
    void ChangeDirection()
    {
        mTargetPosition     = _transform.position;
        mTargetX            = Random.Range( -15f, 15f );
        mTargetY            = Random.Range( -15f, 15f );

        mTargetPosition.x   += mTargetX;
        mTargetPosition.z   += mTargetY;

        if( !StartMoveTo( mTargetPosition ) )
        {
            ChangeDirection();
        }
    }

    void StateFreeroam_Update()
    {
        // Once the wait expires, the enemy heads to a new random point and the next wait is
        // 2.0–4.9 s.
        mTimeWait += Time.deltaTime;
        if( mTimeWait > mTimeWaitToDo )
        {
            ChangeDirection();
            mTimeWait       = 0f;
            bIsMoving       = true;

            mTimeWaitToDo   = Random.Range( 20, 50 ) / 10f;

            oMecanimEnemy.SetTarget( MecanimControl.Animations.ENEMY_ROAM );
            Singleton<FabricManager>.Instance.PlaySFX_3D( FabricManagerID.SoundEvent.no_pmk_walk, gameObject );
        }

        if( bIsMoving )
        {
            // When UpdateMovement returns false, the enemy drops to idle and stops its footsteps
            // until the next wait expires.
            if( !UpdateMovement(true) )
            {
                bIsMoving = false;
                oMecanimEnemy.SetTarget( MecanimControl.Animations.ENEMY_IDLE );
                Singleton<FabricManager>.Instance.StopSFX_3D( FabricManagerID.SoundEvent.no_pmk_walk, gameObject );
            }
        }

        // Post-increment compares the old value, so with mRangeCheckTODO 10 a check runs once the
        // counter reaches 10. While the player is dead the counter is not reset, so the comparison
        // keeps passing every update.
        if( mRangeCheck++ >= mRangeCheckTODO )
        {
            //When dead do not already attack
            if( !Singleton<LevelBuilder>.Instance.oPlayer.m_IsDead ) 
            {
                mRangeCheck = 0f;
                mRangeDistanceX = Mathf.Abs( _transform.position.x - Singleton<LevelBuilder>.Instance.oPlayer._transform.position.x );
                mRangeDistanceZ = Mathf.Abs( _transform.position.z - Singleton<LevelBuilder>.Instance.oPlayer._transform.position.z );

                // Squared distances avoid a square root. With detect range 1, dx 0.6 and dz 0.7
                // give 0.36 + 0.49 = 0.85 ≤ 1, so the player is spotted if the ray is clear.
                if( mRangeDistanceX * mRangeDistanceX + mRangeDistanceZ * mRangeDistanceZ <= m_DetectRange * m_DetectRange )
                {
                    if( WayToPlayerClear() )
                    {

                        switch( m_Types )
                        {
                        case Types.NormalOgre:
                            Singleton<FabricManager>.Instance.PlaySFX_3D( FabricManagerID.SoundEvent.no_pmk_spot, gameObject );
                            break;

                        case Types.GiantOgre:
                            Singleton<FabricManager>.Instance.PlaySFX_3D( FabricManagerID.SoundEvent.go_pmk_spot, gameObject );
                            break;
                        }

                        // This increment is matched by the decrements when the enemy leaves Attack
                        // or ChargeSword.
                        Singleton<GameplayManager>.Instance.SpottedByEnemies++;
                        Singleton<FabricManager>.Instance.StopSFX_3D( FabricManagerID.SoundEvent.no_pmk_walk, gameObject );
                        m_SM.SetState( (byte)States.Attack );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps facing the target captured when the swing began; the enemy does not move during
    /// ChargeSword.
    /// </summary>
    void StateChargeSword_Update()
    {
        UpdateLookAt( mAttackTarget.transform.position );
    }

    void StateAttack_Update()
    {
        // Stunned enemies skip movement and range checks until mStun runs out.
        if( mStun <= 0f )
        {
            if( bIsMoving )
            {
                UpdateMovement( true );
            }

            if( mRangeCheck++ >= mRangeCheckTODO )
            {
                //When dead do not already attack
                if( !Singleton<LevelBuilder>.Instance.oPlayer.m_IsDead ) 
                {
                    mRangeCheck = 0f;
                    mRangeDistanceX = Mathf.Abs( _transform.position.x - Singleton<LevelBuilder>.Instance.oPlayer._transform.position.x );
                    mRangeDistanceZ = Mathf.Abs( _transform.position.z - Singleton<LevelBuilder>.Instance.oPlayer._transform.position.z );
                
                    // With m_AttackRange 0.1 the limit is 0.008, so a distance of 0.085 (0.007225)
                    // starts the swing if the ray to the player is clear.
                    if( mRangeDistanceX * mRangeDistanceX + mRangeDistanceZ * mRangeDistanceZ <= m_AttackRange * m_AttackRange * 0.8f && WayToPlayerClear() )
                    {
                            bIsMoving       = false;
                            mAttackTarget   = Singleton<LevelBuilder>.Instance.oPlayer._transform;

                            Singleton<FabricManager>.Instance.StopSFX_3D( FabricManagerID.SoundEvent.no_pmk_run, gameObject );
                            m_SM.SetState( (byte)States.ChargeSword );
                    }
                    else if( mRangeDistanceX * mRangeDistanceX + mRangeDistanceZ * mRangeDistanceZ >= m_StartFreeroamRange * m_StartFreeroamRange )
                    {
                        Singleton<GameplayManager>.Instance.SpottedByEnemies--;

                        oMecanimEnemy.SetTarget( MecanimControl.Animations.ENEMY_IDLE );;
                        Singleton<FabricManager>.Instance.StopSFX_3D( FabricManagerID.SoundEvent.no_pmk_run, gameObject );
                        m_SM.SetState( (byte)States.Freeroam );
                    }
                    else
                    {
                        // Otherwise the path is re-aimed at the player's current position on each
                        // check, about every 10 updates.
                        StartMoveTo( Singleton<LevelBuilder>.Instance.oPlayer._transform.position );
                        bIsMoving = true;
                    }
                }
                else 
                {
                    // A dead player ends the chase, and the spotted count is released.
                    Singleton<GameplayManager>.Instance.SpottedByEnemies--;
                    Singleton<FabricManager>.Instance.StopSFX_3D( FabricManagerID.SoundEvent.no_pmk_run, gameObject );
                    oMecanimEnemy.SetTarget( MecanimControl.Animations.ENEMY_IDLE );;
                    m_SM.SetState( (byte)States.Freeroam );
                }
            }
        }
        else
        {
            // When the stun expires, the run animation and sound resume and the stun particles
            // stop.
            mStun -= Time.deltaTime;
            if( mStun <= 0f ) 
            {
                Singleton<FabricManager>.Instance.PlaySFX_3D( FabricManagerID.SoundEvent.no_pmk_run, gameObject );
                oMecanimEnemy.SetTarget( MecanimControl.Animations.ENEMY_RUN );
                oEmiter.enableEmission = false;
            }
        }
    }

    /// <summary>
    /// Casts from the enemy toward the player over exactly their distance against
    /// InputManager.s_ChargingMask, so a hit behind the player does not count; true means nothing
    /// on that mask lies in between.
    /// </summary>
    bool WayToPlayerClear() 
    {
        Vector3 TempRayOrigin       = _transform.position;
        Vector3 TempRayDirection    = Singleton<LevelBuilder>.Instance.oPlayer._transform.position - _transform.position;

        float TempDistance          = Vector3.Distance( TempRayOrigin, Singleton<LevelBuilder>.Instance.oPlayer._transform.position );

        return !Physics.Raycast( TempRayOrigin, TempRayDirection, TempDistance, InputManager.s_ChargingMask );
    }

    /// <summary>
    /// Runs from the hurt animation event. A hit while wandering counts as being spotted, so the
    /// counter is raised before the chase starts.
    /// </summary>
    void HurtAnim( int i_Type ) 
    {
        if( m_SM.CurrentState != (byte)States.Death )
        {
            if( m_SM.CurrentState == (byte)States.Freeroam )
            {
                Singleton<GameplayManager>.Instance.SpottedByEnemies++;
            }
            m_SM.SetState( (byte)States.Attack );
        }
    }

    /// <summary>
    /// Runs from the attack animation event and re-measures distance with the full m_AttackRange,
    /// so a player who stepped away during the swing takes no damage. Resetting mRangeCheck delays
    /// the next chase check by about 10 updates.
    /// </summary>
    void AttackPlayer( int i_Type ) 
    {
        if( m_SM.CurrentState != (byte)States.Death )
        {
            mRangeCheck = 0f;
            mRangeDistanceX = Mathf.Abs( _transform.position.x - mAttackTarget.position.x );
            mRangeDistanceZ = Mathf.Abs( _transform.position.z - mAttackTarget.position.z );
            
            if( mRangeDistanceX * mRangeDistanceX + mRangeDistanceZ * mRangeDistanceZ <= m_AttackRange * m_AttackRange )
            {
                PlayerController TempPlayer = mAttackTarget.GetComponent<PlayerController>();
                
                //if player within distance hurt the player
                if( TempPlayer != null )
                {
                    TempPlayer.Hurt( m_AttackPower, _transform.position, false );
                }
            }

            m_SM.SetState( (byte)States.Attack );
        }
    }
    /// <summary>
    /// Bumping a wall, interactive object or another enemy knocks the enemy back 0.25 and halts it.
    /// It waits 1.0–2.9 s before wandering again.
    /// </summary>
    void OnCollisionEnter( Collision collision )
    {
        if( collision.gameObject.layer == LayerMask.NameToLayer( "Wall" ) || 
            collision.gameObject.layer == LayerMask.NameToLayer( "Interactive" ) ||
            collision.gameObject.layer == LayerMask.NameToLayer( "Enemy" ) )
        {
            KnockBack( _transform.position, _rigidbody, collision.contacts[0].point, 0.25f );

            mTimeWaitToDo   = Random.Range( 10, 30 ) / 10f;
            mTimeWait       = 0f;
            bIsMoving       = false;
            CurrentSpeed    = 0f;

            if( m_SM.CurrentState == (byte)States.Freeroam )
            {
                Singleton<FabricManager>.Instance.StopSFX_3D( FabricManagerID.SoundEvent.no_pmk_walk, gameObject );
                oMecanimEnemy.SetTarget( MecanimControl.Animations.ENEMY_IDLE );;
            }
                
        }
    }

    /// <summary>
    /// A charge hit while already stunned is ignored, so one charge damages once. m_HP is checked
    /// again after base.Hurt to choose between the hurt reaction and death.
    /// </summary>
    public override void Hurt( int i_Damage, Vector3 i_Origin, bool bCharge )
    {
        if( m_HP > 0f )
        {
            //Only hurt one time per charge
            if( mStun > 0f && bCharge ) 
            {
                return;
            }

            base.Hurt( i_Damage, i_Origin, bCharge );
            if( m_HP > 0f )
            {
				// Random.Range with ints gives 0 or 1 here.
				oMecanimEnemy.m_Anim.SetFloat( "DeathRandom", Random.Range( 0, 2 ) );

                if( !bCharge )
                {
                    oMecanimEnemy.SetTarget( MecanimControl.Animations.ENEMY_HURT );
                }
                else
                {
                    oMecanimEnemy.SetTarget( MecanimControl.Animations.HURT_CHARGE );
                }

                KnockBack( _transform.position, _rigidbody, i_Origin, mHurtKnockback );

                if( bCharge )
                {
                    // Charge-hit feedback shows only when the enemy was not already stunned. Each
                    // charge hit restarts the full stun and forces Attack, counting a wandering
                    // enemy as spotted.
                    if( mStun <= 0f )
                    {
                        Singleton<FeedbackManager>.Instance.addFeedback( _transform, FeedbackManager.FeedbackType.ChargeHit, string.Empty );
                    }
                    mStun = mStunToDo;
                    oEmiter.enableEmission = true;
                    if( m_SM.CurrentState == (byte)States.Freeroam )
                    {
                        Singleton<GameplayManager>.Instance.SpottedByEnemies++;
                    }
                    m_SM.SetState( (byte)States.Attack );
                }
            }
            else
            {
                // LoosePlayer runs before Dead, which sets the death state and drops loot.
                LoosePlayer();
                Dead();
            }
        }
    }

    public override void Dead()
    {		
        bIsDead = true;

		// Picks 1, 2 or 3 for the death animation variant.
		oMecanimEnemy.m_Anim.SetFloat( "DeathRandom", Random.Range( 1, 4 ) );

        //Feedback when killed by Sword
        switch( Singleton<EquipmentManager>.Instance.m_Equip_Sword )
        {
            case 0:
                Singleton<FeedbackManager>.Instance.addFeedback( _transform, FeedbackManager.FeedbackType.IceKill, string.Empty );
                break;

            case 1:
                Singleton<FeedbackManager>.Instance.addFeedback( _transform, FeedbackManager.FeedbackType.RockKill, string.Empty );
                break;

            case 2:
                Singleton<FeedbackManager>.Instance.addFeedback( _transform, FeedbackManager.FeedbackType.StormKill, string.Empty );
                break;

            case 3:
                Singleton<FeedbackManager>.Instance.addFeedback( _transform, FeedbackManager.FeedbackType.FireKill, string.Empty );

                break;
        }
            
        GameObject  TempCollecting  = null;

        Vector3 TempItemPosition    = _transform.localPosition;
        TempItemPosition.y          += 0.25f;

        // The potion chance in percent is the player's missing health fraction times 50. At 40 of
        // 100 HP, 0.6 × 50 = 30 beats Random 0–99 about 30% of the time; at full health it never
        // does. Level 0 always drops a potion.
        float TempPlayerHealthPer   = Singleton<LevelBuilder>.Instance.oPlayer.m_HP / Singleton<LevelBuilder>.Instance.oPlayer.m_MaxHP;
        if( Mathf.Abs( TempPlayerHealthPer - 1f ) * 50f > Random.Range( 0, 100 ) || Singleton<ProgressionManager>.Instance.m_CurrentLevel == 0 ) // Tutorial always healt
        {
            TempCollecting                  = Object.Instantiate( Resources.Load( "Collectable/HpPotion" ) ) as GameObject;
            TempCollecting.transform.parent = _transform.parent;
            TempCollecting.transform.localPosition = TempItemPosition;
        }
        else if( Singleton<LevelBuilder>.Instance.Info.m_EnemyDropRate > Random.Range( 0, 100 ) )
        {
            int TempCoinValue = Random.Range( Singleton<LevelBuilder>.Instance.Info.m_GoldMin, Singleton<LevelBuilder>.Instance.Info.m_GoldMax );
            if( TempCoinValue < 15 )
            {
                TempCollecting                  = Object.Instantiate( Resources.Load( "Collectable/CoinLow" ) ) as GameObject;
            }
            else if( TempCoinValue < 35 )
            {
                TempCollecting                  = Object.Instantiate( Resources.Load( "Collectable/CoinMedium" ) ) as GameObject;
            }
            else
            {
                TempCollecting                  = Object.Instantiate( Resources.Load( "Collectable/CoinHigh" ) ) as GameObject;
            }

            TempCollecting.transform.parent         = _transform.parent;
            TempCollecting.transform.localPosition  = TempItemPosition;
            TempCollecting.GetComponent<Coin>().mMultiplier = m_GoldMultiplier;
            TempCollecting.GetComponent<Coin>().DoCollect( TempCoinValue );
        }

        oMecanimEnemy.SetTarget( MecanimControl.Animations.ENEMY_DIE );

        // The counter is released before SetState, since afterwards the current state is Death.
        if( m_SM.CurrentState == (byte)States.Attack || m_SM.CurrentState == (byte)States.ChargeSword )
        {
            Singleton<GameplayManager>.Instance.SpottedByEnemies--;
        }
        m_SM.SetState( (byte)States.Death );

        oEmiter.enableEmission = false;

        // Colliders are disabled so the corpse no longer collides or receives hits.
        foreach( Collider tempCol in gameObject.GetComponentsInChildren<Collider>() )
        {
            tempCol.enabled = false;
        }

        // After 1.25 s StopRunWalk shows the vanish feedback at the hips and silences any
        // remaining run or walk sound.
        Invoke( "StopRunWalk", 1.25f );
        Singleton<FabricManager>.Instance.StopSFX_3D( FabricManagerID.SoundEvent.no_pmk_run, gameObject );
        Singleton<FabricManager>.Instance.StopSFX_3D( FabricManagerID.SoundEvent.no_pmk_walk, gameObject );
        Singleton<LevelBuilder>.Instance.KillEnemy( this );
        Object.Destroy( oShadow );
    }

    /// <summary>
    /// Stops both the 3D sounds on this object and the 2D versions. The vanish feedback appears
    /// only when dead, because the pause path in Update also calls this.
    /// </summary>
    void StopRunWalk() 
    {
        if( bIsDead )
        {
            Singleton<FeedbackManager>.Instance.addFeedback( _HipsTr, FeedbackManager.FeedbackType.Vanish, string.Empty );
        }
        Singleton<FabricManager>.Instance.StopSFX_3D( FabricManagerID.SoundEvent.no_pmk_run, gameObject );
        Singleton<FabricManager>.Instance.StopSFX_3D( FabricManagerID.SoundEvent.no_pmk_walk, gameObject );

        Singleton<FabricManager>.Instance.StopSFX_2D( FabricManagerID.SoundEvent.no_pmk_run );
        Singleton<FabricManager>.Instance.StopSFX_2D( FabricManagerID.SoundEvent.no_pmk_walk );
    }
}
