// Stand-in for the editor's prefabs: the enemy knight of the tournaments, built in code with blank placeholder art.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the enemy knight from a box collider on the Enemy layer, a Rigidbody and a controller
	/// whose tuning is set inline. Its collider is 2.4 deep, against 1.2 for the ogres.
	/// </summary>
	static GameObject EnemyKnight(GameObject charge)
	{
		GameObject go = Go("EnemyKnight");
		Box(go, Enemy, new Vector3(0f, 1.1f, 0f), new Vector3(1.2f, 2f, 2.4f));
		go.AddComponent<Rigidbody>();
		EnemyKnightController e = go.AddComponent<EnemyKnightController>();
		e.m_MaxHP = 4;
		e.m_AttackPower = 2;
		e.m_FreeroamWanted = 2f;
		e.m_AttackWanted = 4f;
		e.m_ChargeWanted = 20f;
		e.m_DetectRange = 12f;
		e.m_AttackRange = 8f;
		e.m_StartFreeroamRange = 20f;
		e.m_AttackTimeToDo = 3f;
		e.mChargeLenght = 1.2f;
		GameObject horse = Go("Horse", go);
		e.oHorseAnim = Mecanim(horse, (int)Senario3DAnim.Horse_Run);
		e.m_HorseRenderer = Skin("HorseMesh", horse);
		// The rider sits one unit above the knight's origin, and the four shield items are its
		// children.
		GameObject rider = Go("Rider", go, 0f, 1f, 0f);
		e.oRiderAnim = Mecanim(rider, (int)Senario3DAnim.NPC_Horse_Attack_Ready_02);
		e.m_KnightRenderer = Skin("KnightMesh", rider);
		e.m_ShieldGameObjs = Items("Shield", rider);
		e.oEmiter = Go("StunFx", go, 0f, 2f, 0f).AddComponent<ParticleSystem>();
		e.m_JoustingTrail = Anim(Go("JoustingTrail", go), "fxJoustingTrailIN", "fxJoustingTrailOUT");
		// This is the same charge object that BuildPrefabs gives to the player.
		e.m_JoustingChargeOriginal = charge;
		e.m_ChargeMeterRef = Meter<ChargeMeter>("ChargeMeter");
		return go;
	}
}
