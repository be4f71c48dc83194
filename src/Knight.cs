/*
 * Drives the rider's animation and combat on top of the PlayerController held in m_Horse, which
 * must be assigned before Update runs because every frame reads it. Each frame it passes the
 * horse's movement values to the animator, chooses an animator state from the horse's state unless
 * hurt or attacking, and keeps the floor marker on the current target. Clicks arrive through
 * OnClickAttack or Interact. An out-of-range target makes the horse move and is stored as an auto
 * target that Update polls until it is in range. AttackStart registers animation events so that
 * Attack lands the hit or interaction mid-swing and AttackEnd either clears the target or
 * schedules ReAttack.
 */
using System;
using UnityEngine;

public class Knight : MonoBehaviour
{
	private Transform m_Transform;
	private MecanimControl m_Mecanim;
	public PlayerController Horse {get{return this.m_Horse;}set{ this.m_Horse = value;}}
	private float m_CurMovingAnimParam;

	public InteractiveObject m_AutoInteractWith;
	InteractiveObject m_CurrentInteractWith;

	public GameObject m_AutoEnemyAttack; // auto enemy attack or attack after escape by move
	public GameObject m_CurrenEnemyAttack; // enemy we are attacking

	/// <summary>
	/// Squared attack range, compared without a square root; 20 corresponds to about 4.47 units.
	/// </summary>
	private const float m_EnemyAttackSqrDist=20f;
	private bool m_IsHurt;
	private bool m_IsAttacking;
	private bool m_IsDead;
	private PlayerController m_Horse;
	bool m_bAutoAttack;

	void Awake()
	{
		this.m_IsDead = false;
		this.m_Transform = this.transform;
		// The animator wrapper comes from a child object, and isDead is cleared so the character
		// starts alive.
		this.m_Mecanim = this.gameObject.GetComponentInChildren<MecanimControl>();
		m_Mecanim.m_Anim.SetBool("isDead", false);
	}


	void Update()
	{
		UpdateMecanimValues();
		UpdateMecanim();

		// enemy tobe attack
		if(m_AutoEnemyAttack!=null){
			// Keeps the marker following the enemy while the horse approaches, 0.1 units above the
			// enemy's pivot.
			m_Horse.m_FloorInteract.transform.position = new Vector3(m_AutoEnemyAttack.transform.position.x, 
											m_AutoEnemyAttack.transform.position.y+0.1f, 
											m_AutoEnemyAttack.transform.position.z);
			// CheckToAttack succeeds only when the knight is in range and not already swinging, so
			// the horse keeps walking until then.
			if(CheckToAttack(m_AutoEnemyAttack)){
				m_Horse.StopMovement();
				CancelAutoEnemyAttack();
			}
		}
		// if we are currently attack something
		else if(m_CurrenEnemyAttack!=null)
		{
			m_Horse.m_FloorInteract.transform.position = new Vector3(m_CurrenEnemyAttack.transform.position.x, 
											m_CurrenEnemyAttack.transform.position.y+0.1f, 
											m_CurrenEnemyAttack.transform.position.z);
		}

		// interact object
		if(m_AutoInteractWith!=null && m_AutoInteractWith.IsInRange(m_Horse._transform.position)){
			Interact(m_AutoInteractWith);
			CancelAutoInteract();
		}

		// If the AttackEnd event never arrives, m_IsAttacking would stay true and block CanAttack
		// and UpdateMecanim. After 2 seconds of swinging the flag is released; AttackStart resets
		// the timer.
		if(m_IsAttacking)
		{
			mAttackJamSafetyTimer += Time.deltaTime;

			if (mAttackJamSafetyTimer > 2.0f)
				m_IsAttacking = false;
		}
	}

	float mAttackJamSafetyTimer = 0f;

	public void CancelAutoEnemyAttack()
	{
		m_AutoEnemyAttack=null;
	}


	public void CancelAutoInteract()
	{
		m_AutoInteractWith = null;
	}


	/// <summary>
	/// Shows the interaction marker on the enemy in place of the plain floor marker, and lets
	/// Update track the enemy until CheckToAttack succeeds.
	/// </summary>
	public void StartAutoEnemyAttack(GameObject oEnemy)
	{
		m_AutoEnemyAttack=oEnemy;
		m_Horse.m_FloorInteract.SetActive(true);
		m_Horse.m_FloorInteract.transform.position = new Vector3(oEnemy.transform.position.x, oEnemy.transform.position.y+0.1f, oEnemy.transform.position.z);
		m_Horse.m_FloorMarker.SetActive(false);
		m_Horse.m_FloorInteract.animation.Play("fxInteractiveMarkerAttack");
	}


	public void StartAutoInteract(InteractiveObject oInteract)
	{
		m_AutoInteractWith = oInteract;
		m_Horse.m_FloorInteract.SetActive(true);
		m_Horse.m_FloorInteract.transform.position = new Vector3(oInteract.transform.position.x, oInteract.transform.position.y+0.1f, oInteract.transform.position.z);
		m_Horse.m_FloorMarker.SetActive(false);

		// A door shows the attack marker when the player holds no key, and every other case shows
		// the action marker.
		if (m_AutoInteractWith.m_Type == InteractiveObject.Type.door && Singleton<LevelBuilder>.Instance.oPlayer.Key == 0)
			m_Horse.m_FloorInteract.animation.Play("fxInteractiveMarkerAttack");
		else
			m_Horse.m_FloorInteract.animation.Play("fxInteractiveMarkerAction");
	}


	bool IsInEnemyRange(GameObject i_Enemy)
	{
		// Measured from the knight's own transform, while movement and interaction range use the
		// horse's.
		return (i_Enemy.transform.position - this.transform.position).sqrMagnitude <= m_EnemyAttackSqrDist;
	}


	/// <summary>
	/// Ignored while a swing is running, so repeated calls cannot stack events or restart the clip.
	/// </summary>
	void AttackStart(GameObject i_GameObj)
	{
		if(!m_IsAttacking)
		{
			m_IsAttacking = true;
			mAttackJamSafetyTimer = 0f;
			// Attack and AttackEnd are registered on the Attack state at 0.4 and 1, so the hit
			// lands partway into the clip.
			m_Mecanim.AddEvent((int)chaKnight_Controller.Base_Layer.Attack, 0.4f, 0, Attack, true);
			m_Mecanim.AddEvent((int)chaKnight_Controller.Base_Layer.Attack, 1f, 0, AttackEnd, true);

			Vector3 toTarget = i_GameObj.transform.position - m_Horse._transform.position;
			// Only a target behind the horse (dot at or below 0) makes it turn, and a target in
			// front keeps the current heading.
			bool inFrontOf = Vector3.Dot(toTarget.normalized, m_Horse._transform.forward) > 0f;
			if(!inFrontOf)
			{
				m_Horse._transform.LookAt(i_GameObj.transform.position);
			}

			// calculate direction
			float dot = Vector3.Dot(toTarget.normalized, m_Horse._transform.right);
			m_Mecanim.SetTarget((int)chaKnight_Controller.Base_Layer.Attack);
			m_Mecanim.m_Anim.SetFloat("knightAttackDir", dot);
			// The animator is doubled for the swing, and AttackEnd sets it back to 1.
			m_Mecanim.m_Anim.speed = 2f;

			Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.pl_pmk_sword, this.gameObject);

			m_Horse.m_FloorInteract.SetActive(true);
			m_Horse.m_FloorInteract.transform.position = new Vector3(i_GameObj.transform.position.x, i_GameObj.transform.position.y+0.1f, i_GameObj.transform.position.z);
			m_Horse.m_FloorMarker.SetActive(false);

			// Targets carrying a MovingObject get the attack marker, and others get the action
			// marker.
			if(i_GameObj.GetComponent<MovingObject>())
				m_Horse.m_FloorInteract.animation.Play("fxInteractiveMarkerAttack");
			else
				m_Horse.m_FloorInteract.animation.Play("fxInteractiveMarkerAction");
		}
	}


	/// <summary>
	/// Runs from the animation event, so range and HP are checked at impact time, not at the start
	/// of the swing.
	/// </summary>
	void Attack(int i_Type)
	{
		m_Horse.m_SlashFx.Play();
		m_Horse.m_SlashScript.LookAtCamera();
		// attack enemy
		if(m_CurrenEnemyAttack!=null && IsInEnemyRange(m_CurrenEnemyAttack)){

			MovingObject moveEnemy = m_CurrenEnemyAttack.GetComponent<MovingObject>();
			if(moveEnemy!=null && moveEnemy.m_HP > 0.0f) {
				m_Horse.SetDamageBarEnemy(moveEnemy);
				moveEnemy.Hurt(m_Horse.m_AttackPower, m_Transform.position, false);
				Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.pl_pmk_hit, this.gameObject);
			}

		}

		// interact with object
		if(m_CurrentInteractWith!=null){
			m_CurrentInteractWith.DoInteraction();
			m_CurrentInteractWith = null;
		}
	}


	void AttackEnd(int i_Type)
	{
		m_IsAttacking = false;
		m_CurrentInteractWith = null;

		bool bAllDead = true;
		// With the auto flag set and the target still alive, the knight drops to Idle and ReAttack
		// is invoked 0.05 s later, which lets the Attack state be entered again.
		if(m_bAutoAttack)
		{
			if(m_CurrenEnemyAttack!=null)
			{
				MovingObject moveEnemy = m_CurrenEnemyAttack.GetComponent<MovingObject>();
				if(moveEnemy.m_HP > 0.0f) 
				{
					bAllDead = false;
					m_Mecanim.m_Anim.speed = 1f;
					m_Mecanim.SetTarget((int)chaKnight_Controller.Base_Layer.Idle);
					Invoke("ReAttack", 0.05f);
				}
			}
		}

		// Otherwise the target is forgotten, speed is restored and the marker is hidden.
		if(bAllDead)
		{
			m_CurrenEnemyAttack = null;
			m_Mecanim.m_Anim.speed = 1f;
			m_Mecanim.SetTarget((int)chaKnight_Controller.Base_Layer.Idle);
			m_Horse.m_FloorInteract.SetActive(false);
		}

	}


	void ReAttack()
	{
		AttackStart(m_CurrenEnemyAttack);
	}


	/// <summary>
	/// Clears any pending auto attack, then starts a swing. It returns false for a null target, a
	/// busy knight or an out-of-range target.
	/// </summary>
	public bool CheckToAttack(GameObject i_Enemy)
	{
		// do the attack
		if( i_Enemy!=null && CanAttack() && IsInEnemyRange(i_Enemy) )
		{
			CancelAutoEnemyAttack();
			m_CurrenEnemyAttack = i_Enemy;
			AttackStart(m_CurrenEnemyAttack);
			return true;
		}
		return false;
	}


	bool CanAttack()
	{
		return m_IsAttacking==false;
	}


	public bool IsBlocking()
	{
		int currenState = m_Mecanim.GetCurrentState();
		return currenState == (int)chaKnight_Controller.Base_Layer.Block_Loop;
	}


	/// <summary>
	/// Hurt is skipped while attacking. HurtEnd is registered at 0.8 of the Hurt state, and i_Side
	/// picks the blend direction.
	/// </summary>
	public void HurtStart(float i_Side)
	{
		if(!m_IsAttacking)
		{
			Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.pl_pmk_hurt, this.gameObject);
			m_Mecanim.AddEvent((int)chaKnight_Controller.Base_Layer.Hurt, 0.8f, 0, HurtEnd, true);
			m_IsHurt = true;
			m_Mecanim.m_Anim.SetFloat("knightHurtDir", i_Side);
			m_Mecanim.SetTarget((int)chaKnight_Controller.Base_Layer.Hurt);
		}
	}

	
	/// <summary>
	/// The sound and death animation play only on the first call, but the dead flag is set every
	/// time.
	/// </summary>
	public void DeadStart(float i_Side)
	{
		if(!m_IsDead)
		{
			Debug.Log("PLAY DEAD");
			Singleton<FabricManager>.Instance.PlaySFX_3D(FabricManagerID.SoundEvent.pl_pmk_hurt, this.gameObject);
			m_Mecanim.m_Anim.SetFloat("knightHurtDir", i_Side);
			m_Mecanim.m_Anim.SetBool("isDead", true);
			m_Mecanim.SetTarget((int)chaKnight_Controller.Base_Layer.Death);
		}
		m_IsDead = true;
	}


	/// <summary>
	/// A knight that died during the hurt clip stays in the Death state instead of returning to
	/// Idle.
	/// </summary>
	void HurtEnd(int i_Type)
	{
		m_IsHurt = false;
		if(!m_IsDead){
			m_Mecanim.SetTarget((int)chaKnight_Controller.Base_Layer.Idle);
		}
	}


	/// <summary>
	/// In range, the interaction rides on an attack swing and fires from Attack. Out of range, the
	/// horse walks to a stand-off point and Update finishes the interaction on arrival.
	/// </summary>
	public void Interact(InteractiveObject i_InteractWith)
	{
		if( CanAttack() )
		{
			if(i_InteractWith.IsInRange(m_Horse._transform.position)){
				m_CurrentInteractWith = i_InteractWith;
				this.AttackStart(i_InteractWith.gameObject);
			}
			else
			{
				Vector3 targetDir = i_InteractWith._transform.position - m_Horse._transform.position;
				// Height is flattened so a height difference does not shorten the horizontal
				// stand-off.
				targetDir.y = 0f;
				// Stops 75% of the interaction range short of the object, for example 1.5 units
				// away when the range is 2.
				Vector3 finalPos = i_InteractWith._transform.position - targetDir.normalized * (i_InteractWith.m_InteractRange * 0.75f);
				m_Horse.MoveTo(finalPos, true);
				StartAutoInteract(i_InteractWith);
			}
		}
	}


	/// <summary>
	/// An out-of-range click during a swing is ignored, so it neither moves the horse nor queues a
	/// target.
	/// </summary>
	public void OnClickAttack(GameObject i_Enemy)
	{
		if(i_Enemy!=null){
			if(IsInEnemyRange(i_Enemy)){
				CheckToAttack(i_Enemy);
			}
			else if(!m_IsAttacking){
				m_Horse.MoveTo(i_Enemy.transform.position, false);
				StartAutoEnemyAttack(i_Enemy);
			}
		}
	}


	/// <summary>
	/// Holding never moves the horse and attacks only a target already in range.
	/// </summary>
	public void OnHoldAttack(GameObject i_Enemy)
	{
		CheckToAttack(i_Enemy);
	}


	public void Celebration()
	{
		m_Mecanim.SetTarget((int)chaKnight_Controller.Base_Layer.Success);
	}


	/// <summary>
	/// Changes state only when the current one differs, and leaves the animator alone during hurt
	/// or attack clips.
	/// </summary>
	void UpdateMecanim()
	{
		if(!(m_IsHurt || m_IsAttacking))
		{
			switch(m_Horse.CurrentState)
			{
			case PlayerController.States.idle:
				if(m_Mecanim.GetCurrentState()!= (int)chaKnight_Controller.Base_Layer.Idle){
					m_Mecanim.SetTarget((int)chaKnight_Controller.Base_Layer.Idle);
				}
				break;
				
			case PlayerController.States.moving:
				if(m_Mecanim.GetCurrentState()!= (int)chaKnight_Controller.Base_Layer.movement){
					m_Mecanim.SetTarget((int)chaKnight_Controller.Base_Layer.movement);
				}
				break;

			case PlayerController.States.charge:
				if(m_Mecanim.GetCurrentState() != (int)chaKnight_Controller.Base_Layer.Joust_Loop){
					m_Mecanim.SetTarget((int)chaKnight_Controller.Base_Layer.Joust_Loop);
				}
				break;

			case PlayerController.States.holding:
				if(m_Mecanim.GetCurrentState()!=(int)chaKnight_Controller.Base_Layer.Block_Loop){
					m_Mecanim.SetTarget((int)chaKnight_Controller.Base_Layer.Block_Loop);
					// Block direction is always 1 here.
					m_Mecanim.m_Anim.SetFloat("knightBlockDir", 1f);
				}
				break;

			case PlayerController.States.success:
				if(m_Mecanim.GetCurrentState() != (int)chaKnight_Controller.Base_Layer.Success){
					m_Mecanim.SetTarget((int)chaKnight_Controller.Base_Layer.Success);
				}
				break;
				
			case PlayerController.States.fail:
				if(m_Mecanim.GetCurrentState()!= (int)chaKnight_Controller.Base_Layer.Fail){
					m_Mecanim.SetTarget((int)chaKnight_Controller.Base_Layer.Fail);
				}
				break;
			}
		}
	}


	void UpdateMecanimValues()
	{
		m_Mecanim.m_Anim.SetFloat("knightMoveDir", m_Horse.CurrentDirAnimSpeed);
		m_Mecanim.m_Anim.SetFloat("knightMoveSpeed", m_Horse.CurrentMoveAnimSpeed);
	}
}
