// Stand-in for the editor's prefabs: the equipment shop, built in code with blank placeholder art.
using UnityEngine;

public static partial class Scenes
{
	static void EquipScreen()
	{
		// Registered as Windows/EquipScreen, with the fade tweens that every Window gets.
		EquipmentWindow w = Window<EquipmentWindow>("Windows", "EquipScreen");
		GameObject go = w.gameObject;
		w.oNextEquip = Button(go, "EquipNext");
		w.oPrevEquip = Button(go, "EquipPrev");
		w.oHelmetEquip = Button(go, "EquipHelmet");
		w.oArmorEquip = Button(go, "EquipArmor");
		w.oSwordEquip = Button(go, "EquipSword");
		w.oHorseEquip = Button(go, "EquipHorse");
		w.oAcceptBtn = Button(go, "EquipAcceptBtn");
		// These three buttons are made as children, but no field keeps them.
		Button(go, "CheatBtn");
		Button(go, "OnClick_Next");
		Button(go, "OnClick_Back");
		// Each equip button's in and out clips go on the button's own object.
		w.oHelmetBtnAnim = Anim(w.oHelmetEquip.gameObject, "animBtnEquipIN", "animBtnEquipOUT");
		w.oArmorBtnAnim = Anim(w.oArmorEquip.gameObject, "animBtnEquipIN", "animBtnEquipOUT");
		w.oSwordBtnAnim = Anim(w.oSwordEquip.gameObject, "animBtnEquipIN", "animBtnEquipOUT");
		w.oHorseBtnAnim = Anim(w.oHorseEquip.gameObject, "animBtnEquipIN", "animBtnEquipOUT");
		w.oAcceptLabel = Label(w.oAcceptBtn.gameObject, "AcceptLabel");
		// Gold and the three stat totals are direct children of the window.
		w.oGoldLabel = Label(go, "Gold");
		w.oHPLabel = Label(go, "HP");
		w.oAttackLabel = Label(go, "Attack");
		w.oDefenseLabel = Label(go, "Defense");
		w.m_StatModif_HP = Go("StatModifHP", go);
		w.m_StatModif_Attack = Go("StatModifAttack", go);
		w.m_StatModif_Defense = Go("StatModifDefense", go);
		// Each stat label is a child of its StatModif object rather than of the window.
		w.m_LabelStat_HP = Label(w.m_StatModif_HP, "StatHP");
		w.m_LabelStat_Attack = Label(w.m_StatModif_Attack, "StatAttack");
		w.m_LabelStat_Defense = Label(w.m_StatModif_Defense, "StatDefense");
		w.PurchaseFx = Anim(Go("PurchaseFx", go), "fxPurchase");
		w.oLight1 = Go("Light1", go).AddComponent<Light>();
		w.oLight2 = Go("Light2", go).AddComponent<Light>();

		// A menu copy of the rider on horseback, laid out like the player: horse and knight
		// models, four swords and four shields.
		GameObject model = Go("PlayerMenu", go);
		PlayerMenu menu = model.AddComponent<PlayerMenu>();
		GameObject horse = Go("Horse", model);
		// Both start states are cast from PropertyID hashes rather than from the controller enums
		// the gameplay characters use.
		menu.m_MecanimHorse = Mecanim(horse, (int)PropertyID.ID.hash_AM_Horse_Menu_Idle);
		menu.m_HorseRenderer = Skin("HorseMesh", horse);
		GameObject rider = Go("Knight", model);
		menu.m_MecanimKnight = Mecanim(rider, (int)PropertyID.ID.hash_AM_Armature_MainMenu);
		menu.m_KnightRenderer = Skin("KnightMesh", rider);
		menu.m_SwordGameObj = Items("Sword", rider);
		menu.m_ShieldGameObjs = Items("Shield", rider);
		w.m_PlayerMenu = menu;
	}
}
