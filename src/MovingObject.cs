/*
 * Base for objects that travel in a straight line toward a point. StartMoveTo or StartChargeTo
 * fills MoveData, shortening it when a raycast hits something, and each frame the subclass calls
 * UpdateMovingSpeed and UpdateMovement until the latter returns false. It also holds HP, attack
 * and defense, and Hurt applies damage reduced by defense. MoveData is a struct, so MovementData
 * returns a copy and changes to it do not reach the object.
 */
using UnityEngine;

public class MovingObject: AbstractObject
{
	/// <summary>
	/// Setup derives direction and length from From to To; equal points give a zero direction and
	/// zero distance.
	/// </summary>
	public struct MoveData
	{
		public Vector3 m_From;
		public Vector3 m_To;
		public Vector3 m_Dir;
		public float m_Distance;

		public void Setup(Vector3 i_From, Vector3 i_To)
		{
			this.m_From = i_From;
			this.m_To = i_To;
			this.m_Dir = (i_To - i_From).normalized;
			this.m_Distance = (i_To - i_From).magnitude;
		}
	}

	public float WantedSpeedAtDistance
	{
		get{return m_WantedSpeedAtDistance;}
		set{m_WantedSpeedAtDistance=value;}
	}

	public float AccSpeed
	{
		get{return m_AccSpeed;}
		set{m_AccSpeed=value;}
	}

	public float RotateSpeed
	{
		get{return m_RotateSpeed;}
		set{m_RotateSpeed=value;}
	}

	[HideInInspector]
	public bool bIsPlayer;

	public Rigidbody _rigidbody;

	// health and attk
	public float m_MaxHP;
	public int m_AttackPower;
	public int m_Defense;

	[HideInInspector]
	public bool bIsDead=false;

	MoveData m_MoveData;
	

	public MoveData MovementData
	{
		get{return this.m_MoveData;}
	}

	public float MinSpeed
	{
		get{return m_MinSpeed;}
		set{m_MinSpeed=value;}
	}

	public float MaxSpeed
	{
		get{return m_MaxSpeed;}
		set{m_MaxSpeed=value;}
	}

	public float CurrentSpeed
	{
		get{return m_CurrentSpeed;}
		set{m_CurrentSpeed=value;}
	}


	/// <summary>
	/// Casts a ray 0.05 above the start against the move mask. When the ray hits, the target is
	/// pulled 0.25 units back from the hit point at the requested height. The move is accepted if
	/// that point is still more than about 0.32 units away (squared 0.1), and it returns false when
	/// the path is blocked right at the start.
	/// </summary>
	protected bool StartMoveTo(Vector3 i_MoveTo)
	{
		m_MoveData.Setup(_transform.position, i_MoveTo);
		RaycastHit hit;
		Vector3 from = m_MoveData.m_From + Vector3.up*0.05f;
		bool hasHit = Physics.Raycast(from, m_MoveData.m_Dir, out hit, m_MoveData.m_Distance, InputManager.s_OnMove);
		
		if(hasHit)
		{
			Vector3 finalPos = hit.point - m_MoveData.m_Dir*0.25f;
			finalPos.y = i_MoveTo.y;
			float dist = (this._transform.position-finalPos).sqrMagnitude;
			if(dist > 0.1f)
			{
				hasHit = false;
				m_MoveData.Setup(_transform.position, finalPos);
			}
		}
		
		Color debugColor = !hasHit ? Color.green : Color.red;
		Debug.DrawRay(from, m_MoveData.m_Dir * m_MoveData.m_Distance, debugColor, 2f);
		return !hasHit;
	}


	protected virtual void Awake()
	{
		m_HP = m_MaxHP;
	}


	protected void LoosePlayer()
	{
		if(m_DamageMeter!=null){
			m_DamageMeter.oTargetObject=null;
			m_DamageMeter.Active = false;
			m_DamageMeter=null;
		}
	}


	/// <summary>
	/// Works like StartMoveTo but uses the charging mask and keeps the hit point's height.
	/// </summary>
	protected bool StartChargeTo(Vector3 i_ChargeTo)
	{
		m_MoveData.Setup(_transform.position, i_ChargeTo);
		RaycastHit hit;
		Vector3 from = m_MoveData.m_From + Vector3.up*0.05f;
		bool hasHit = Physics.Raycast(from, m_MoveData.m_Dir, out hit, m_MoveData.m_Distance, InputManager.s_ChargingMask);
		if(hasHit)
		{
			Vector3 finalPos = hit.point - m_MoveData.m_Dir*0.25f;
			float dist = (this._transform.position-finalPos).sqrMagnitude;
			if(dist > 0.1f)
			{
				hasHit = false;
				m_MoveData.Setup(_transform.position, finalPos);
			}
		}
		
		Color debugColor = !hasHit ? Color.green : Color.red;
		Debug.DrawRay(from, m_MoveData.m_Dir * m_MoveData.m_Distance, debugColor, 2f);
		return !hasHit;
	}


	protected void ChangeMoveTo(Vector3 i_MoveTo)
	{
		m_MoveData.Setup(_transform.position, i_MoveTo);
	}


	/// <summary>
	/// MaxSpeed is zeroed too, so later UpdateMovingSpeed calls aim at a speed between MinSpeed and
	/// 0 instead of speeding up again.
	/// </summary>
	protected void StopMoveTo()
	{
		MaxSpeed = 0f;
		CurrentSpeed = 0f;
	}


	/// <summary>
	/// Movement is allowed only while facing within about 75 degrees of the move direction (dot at
	/// least 0.25).
	/// </summary>
	bool CanMove()
	{
		return Vector3.Dot(this._transform.forward, m_MoveData.m_Dir) >= 0.25f;
	}


	/// <summary>
	/// Target speed scales with the remaining distance. For example, with MinSpeed 1, MaxSpeed 5
	/// and WantedSpeedAtDistance 1, a point 0.5 away gives 3, and anything beyond 1 gives 5. The
	/// current speed eases toward that by deltaTime times AccSpeed.
	/// </summary>
	protected void UpdateMovingSpeed()
	{
		// update current speed
		if(this.CanMove())
		{
			float dist = (this.MovementData.m_To - this._transform.position).magnitude;
			dist = Mathf.Clamp(dist, 0f, this.WantedSpeedAtDistance);
			float distParam = Mathf.Clamp01(dist / this.WantedSpeedAtDistance);
			float wantedSpeed = Mathf.Lerp(this.MinSpeed, this.MaxSpeed, distParam);
			this.m_CurrentSpeed = Mathf.Lerp(this.m_CurrentSpeed, wantedSpeed, Time.deltaTime * this.AccSpeed);
		}
	}


	/// <summary>
	/// Returns false once within about 0.22 units (squared 0.05) or after passing the target.
	/// Passing is detected when the remaining vector points against the move direction.
	/// </summary>
	protected bool UpdateMovement(bool bStopAtTarget=true) // return false if reach final
	{
		if(bStopAtTarget){
			this.UpdateLookAt(this.m_MoveData.m_To);
		}
		
		// move the model
		if(this.CanMove()){
			this.UpdatePosition(this.m_MoveData.m_To);
		}
		
		// check to stop if has go too far
		Vector3 toTarget = m_MoveData.m_To - _transform.position;
		bool bIsClose = toTarget.sqrMagnitude <= 0.05f;
		bool bHasTooFar = Vector3.Dot(m_MoveData.m_Dir, toTarget.normalized) <= 0f;
		bool bStop = bIsClose || bHasTooFar;

		// update tile position
		UpdateTileData();
		
		return !bStop;
	}



	protected void UpdatePosition(Vector3 i_FinalPos)
	{
		// Steps along the fixed direction stored at setup, so overshoot is caught by
		// UpdateMovement and not corrected here.
		this._transform.position += this.m_MoveData.m_Dir * (Time.deltaTime * m_CurrentSpeed);
	}


	protected void UpdateLookAt(Vector3 i_LookAt)
	{
		if(!bIsDead)
		{
			// Dead objects keep their facing. Living ones blend their forward toward the target at
			// RotateSpeed per second.
			Vector3 targetDir = (i_LookAt - this._transform.position).normalized;
			this._transform.forward = Vector3.Lerp( this._transform.forward, targetDir, Time.deltaTime * RotateSpeed );
		}
	}


	public void KnockBack(Vector3 i_ObjToKnockback, Rigidbody i_Victim, Vector3 i_OriginImpulse, float i_Force)
	{
		// The impulse points from the impulse origin toward the knocked-back position.
		Vector3 dir = i_ObjToKnockback - i_OriginImpulse;
		i_Victim.AddForce(dir.normalized * i_Force, ForceMode.Impulse);
	}
	

	float m_MinSpeed;
	float m_MaxSpeed;
	float m_CurrentSpeed;
	float m_WantedSpeedAtDistance=1f;
	float m_AccSpeed=3f;
	float m_RotateSpeed=20f;

	[HideInInspector]
	public float m_HP;


	[HideInInspector]
	public DamageMeter m_DamageMeter;

	public float mHurtKnockback = 2f;

	/// <summary>
	/// Damage is attack minus defense, with a minimum of 1. For example, 5 against 2 deals 3, and 2
	/// against 3 deals 1. The player shows negative feedback and others positive. HP is not
	/// clamped, and Dead is not called here.
	/// </summary>
	public virtual void Hurt(int i_Damage, Vector3 i_Origin, bool bCharging)
	{
		float diff = i_Damage - m_Defense;

		if(m_Defense>=i_Damage)
			diff=1;

		if(bIsPlayer)
		{
			Singleton<FeedbackManager>.Instance.addFeedback(this._transform, FeedbackManager.FeedbackType.negative, "-"+diff.ToString());

		}
		else
		{
			Singleton<FeedbackManager>.Instance.addFeedback(this._transform, FeedbackManager.FeedbackType.positive, "-"+diff.ToString());
		}
		
		m_HP -= diff;
	}


	public virtual void Dead()
	{

	}
	

	public virtual void ActivateNear(int _TileX, int _TileY, float _TileIndex)
	{
	}
}
