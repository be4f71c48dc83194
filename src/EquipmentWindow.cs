/*
 * Runs an equipment shop screen where the player picks one of four slots (helmet, armor, sword,
 * horse), steps through item indices with next and previous arrows, and buys or equips items
 * against a gold balance held by EquipmentManager. Picking a slot through an Equip* method sets
 * m_CurrentActive and m_ParseActive. ActivateItem then previews the item, works out m_isLocked and
 * m_BuyPrice from unlock and purchase state, and sets the accept button and the stat-difference
 * labels. EquipAccept charges m_BuyPrice, records the equip, refreshes the labels and saves.
 * Leaving by back or next checks the preview first: a locked item or an unaffordable price shows a
 * one-button popup, an affordable unpaid item asks for confirmation, and otherwise the window
 * fades out so OnFadeOutComplete can push the chosen screen.
 */
using System.Text;
using UnityEngine;

public class EquipmentWindow : Window
{	
	
	/// <summary>
	/// Screen pushed by OnFadeOutComplete after this window is removed. The back path sets it to
	/// MainMenu and the next path to LevelSelector, each just before entering the fade-out state.
	/// </summary>
	private WindowID.ID oNextScreen; 
	
	public UIButton oNextEquip;
	public UIButton oPrevEquip;
	public UIButton oHelmetEquip;
	public UIButton oArmorEquip;
	public UIButton oSwordEquip;
	public UIButton oHorseEquip;
	public UIButton oAcceptBtn;
	public UILabel oAcceptLabel;
	public UILabel oGoldLabel;
	public UILabel oHPLabel;
	public UILabel oAttackLabel;
	public UILabel oDefenseLabel;
	
	public PlayerMenu m_PlayerMenu;
	
	public GameObject m_StatModif_HP;
	public GameObject m_StatModif_Attack;
	public GameObject m_StatModif_Defense;
	public UILabel m_LabelStat_HP;
	public UILabel m_LabelStat_Attack;
	public UILabel m_LabelStat_Defense;

	public Animation PurchaseFx;
	
	//btn
	public Animation oHelmetBtnAnim;
	public Animation oArmorBtnAnim;
	public Animation oSwordBtnAnim;
	public Animation oHorseBtnAnim;

	public Light oLight1;
	public Light oLight2;
	
	//navigation
	private string m_CurrentActive = string.Empty;
	/// <summary>
	/// Index of the previewed item within the current slot. It indexes the value and price arrays,
	/// and the navigation arrows keep it between 0 and 3.
	/// </summary>
	private int m_ParseActive = 0;
	
	/// <summary>
	/// Set by ActivateItem when the previewed item is not unlocked. While it is set, back and next
	/// show LockedMessage instead of leaving.
	/// </summary>
	private bool m_isLocked = false;
	/// <summary>
	/// Gold cost of the previewed item. It is 0 when the item is already purchased or locked. A
	/// nonzero value sends back and next through the price checks.
	/// </summary>
	private int m_BuyPrice = 0;
	/// <summary>
	/// Copy of m_isLocked kept for EquipAccept, which refuses to equip while it is set.
	/// </summary>
	private bool m_EquipmentLock = false;

	/// <summary>
	/// Close callback for every popup in this screen. It defers LockBtn by 0.1 seconds through
	/// Unity's Invoke.
	/// </summary>
	private void AdjustBtnEnableState()
	{
		Invoke("LockBtn", 0.1f);
		
		Debug.Log("AdjustBtnEnableState");
	}
	/// <summary>
	/// Disables only the current slot's button, matching the disabled state each Equip* method
	/// gives the selected slot. With an empty slot nothing changes.
	/// </summary>
	private void LockBtn()
	{
		switch(m_CurrentActive)
		{
			case "Helmet":
				oHelmetEquip.isEnabled = false;
			break;
			
			case "Armor":
				oArmorEquip.isEnabled = false;
			break;
			
			case "Sword":
				oSwordEquip.isEnabled = false;
			break;
			
			case "Horse":
				oHorseEquip.isEnabled = false;
			break;
			
		}
	}
	/// <summary>
	/// Back button. The checks run in order: locked item, then price against gold, then a plain
	/// exit. For example, with 500 gold a price of 800 shows CantAfford, while a price of 300 opens
	/// the confirm popup whose first button runs AcceptPurchaseBack.
	/// </summary>
	public void OnClick_Back()
	{
		if(m_isLocked)
		{
			LockedMessage();
		}
		else
		{
				if(m_BuyPrice != 0)
				{
					if(m_BuyPrice > Singleton<EquipmentManager>.Instance.Gold)
					{
						CantAfford();
					}
					else
					{
						TwoButtonPopup oPopup = NeedToPurchase();
						oPopup.callback_1 = new TwoButtonPopup.m_CallbackEnd(AcceptPurchaseBack);
						oPopup.callback_2 = new TwoButtonPopup.m_CallbackEnd(ReplacePurchase);
					}
				}
				else
				{
					// The price is 0 here, so EquipAccept(false) spends nothing and commits
					// whatever owned item is previewed before leaving.
					EquipAccept(false);
					
					oNextScreen = WindowID.ID.MainMenu;
					// STATE_OUT starts the fade. OnFadeOutComplete later reads oNextScreen, so it
					// must be set before this call.
					m_SM.SetState((int)StateID.ID.STATE_OUT);
					// Puts the horse and knight back into main-menu poses, replacing the
					// customization poses set in Start.
					m_PlayerMenu.m_MecanimHorse.SetTarget((int)PropertyID.ID.hash_AM_Horse_Menu_Idle);
					m_PlayerMenu.m_MecanimKnight.SetTarget((int)PropertyID.ID.hash_AM_Armature_MainMenu);
				}
		}
	}
	
	/// <summary>
	/// First-button handler of the confirm popup opened by OnClick_Back. m_BuyPrice is still
	/// nonzero here, so EquipAccept deducts it, equips and plays the purchase effects before the
	/// exit to the main menu.
	/// </summary>
	private void AcceptPurchaseBack()
	{
		EquipAccept(false);
		oNextScreen = WindowID.ID.MainMenu;
		m_SM.SetState((int)StateID.ID.STATE_OUT);
		m_PlayerMenu.m_MecanimHorse.SetTarget((int)PropertyID.ID.hash_AM_Horse_Menu_Idle);
		m_PlayerMenu.m_MecanimKnight.SetTarget((int)PropertyID.ID.hash_AM_Armature_MainMenu);
	}

/// <summary>
/// Same as AcceptPurchaseBack, but the fade leads to the level selector. It is attached by
/// OnClick_Next.
/// </summary>
private void AcceptPurchaseNext()
	{
		EquipAccept(false);
		oNextScreen = WindowID.ID.LevelSelector;
		m_SM.SetState((int)StateID.ID.STATE_OUT);
		m_PlayerMenu.m_MecanimHorse.SetTarget((int)PropertyID.ID.hash_AM_Horse_Menu_Idle);
		m_PlayerMenu.m_MecanimKnight.SetTarget((int)PropertyID.ID.hash_AM_Armature_MainMenu);
	}

	private void ReplacePurchase()
	{
		
	}
	/// <summary>
	/// Pushes a one-button popup on the "Popups" layer and fetches it by the returned key to fill
	/// in the localized title and text. Its close callback re-disables the current slot button
	/// through AdjustBtnEnableState.
	/// </summary>
	private void LockedMessage()
	{
		WindowsManager oWM = Singleton<WindowsManager>.Instance;
		
		uint WindowKey = oWM.PushWindow(WindowID.ID.OneButtonPopup, 0, null, "Popups");
		OneButtonPopup oWindow = oWM.GetWindow(WindowKey) as OneButtonPopup;
		oWindow.SetInfoPopup(Singleton<LocalizationManager>.Instance.GetString("equipment_warning_title"), Singleton<LocalizationManager>.Instance.GetString("equipment_warning_locked"), " ");
		oWindow.callbackEnd = new OneButtonPopup.m_CallbackEnd(AdjustBtnEnableState);
	}
	
	/// <summary>
	/// Same popup pattern as LockedMessage, with the text for a price above the gold balance.
	/// </summary>
	private void CantAfford()
	{
		WindowsManager oWM = Singleton<WindowsManager>.Instance;
		
		uint WindowKey = oWM.PushWindow(WindowID.ID.OneButtonPopup, 0, null, "Popups");
		OneButtonPopup oWindow = oWM.GetWindow(WindowKey) as OneButtonPopup;
		oWindow.SetInfoPopup(Singleton<LocalizationManager>.Instance.GetString("equipment_warning_title"), Singleton<LocalizationManager>.Instance.GetString("equipment_warning_toomuch"), " ");
		oWindow.callbackEnd = new OneButtonPopup.m_CallbackEnd(AdjustBtnEnableState);
	}
	
	/// <summary>
	/// Builds the two-button confirm popup with localized texts and sets its shared close callback.
	/// It returns the popup so the caller can attach the accept handler for its own destination.
	/// </summary>
	private TwoButtonPopup NeedToPurchase()
	{
		WindowsManager oWM = Singleton<WindowsManager>.Instance;
		
		uint WindowKey = oWM.PushWindow(WindowID.ID.TwoButtonPopup, 0, null, "Popups");
		TwoButtonPopup oWindow = oWM.GetWindow(WindowKey) as TwoButtonPopup;
		oWindow.SetInfoPopup(
			Singleton<LocalizationManager>.Instance.GetString("equipment_warning_title"),
			Singleton<LocalizationManager>.Instance.GetString("equipment_warning_payfor"),
			Singleton<LocalizationManager>.Instance.GetString("equipment_warning_btn_ok"),
			Singleton<LocalizationManager>.Instance.GetString("equipment_warning_btn_no"));
		
		oWindow.callbackEnd = new TwoButtonPopup.m_CallbackEnd(AdjustBtnEnableState);
		
		return oWindow;
	}
	/// <summary>
	/// Next button. It runs the same lock, price and gold checks as OnClick_Back but leads to the
	/// level selector.
	/// </summary>
	public void OnClick_Next()
	{
		if(m_isLocked)
		{
			LockedMessage();
		}
		else
		{
			if(m_BuyPrice != 0)
			{
				if(m_BuyPrice > Singleton<EquipmentManager>.Instance.Gold)
				{
					CantAfford();
				}
				else
				{
					TwoButtonPopup oPopup = NeedToPurchase();
					oPopup.callback_1 =new TwoButtonPopup.m_CallbackEnd(AcceptPurchaseNext);
					oPopup.callback_2 =new TwoButtonPopup.m_CallbackEnd(ReplacePurchase);
				}
			}
			else
			{ 
				EquipAccept(false);
				
				oNextScreen = WindowID.ID.LevelSelector;
				m_SM.SetState((int)StateID.ID.STATE_OUT);
				m_PlayerMenu.m_MecanimHorse.SetTarget((int)PropertyID.ID.hash_AM_Horse_Menu_Idle);
				m_PlayerMenu.m_MecanimKnight.SetTarget((int)PropertyID.ID.hash_AM_Armature_MainMenu);
			}
		}
	}
	/// <summary>
	/// Runs when the fade-out ends. It turns off both screen lights, removes this window, then
	/// pushes oNextScreen on the "Windows" layer unless it is None.
	/// </summary>
	public void OnFadeOutComplete()
	{
		oLight1.enabled = false;
		oLight2.enabled = false;
		
		Singleton<WindowsManager>.Instance.RemoveWindow(m_WindowID);
		
		if(oNextScreen != WindowID.ID.None)
		{
			Singleton<WindowsManager>.Instance.PushWindow(oNextScreen, 0, null, "Windows");
		}
	}
	
	/// <summary>
	/// Once the fade-in ends the state machine goes idle, which runs StateIdle_Enter.
	/// </summary>
	public void OnFadeInComplete()
	{
		m_SM.SetState((int)StateID.ID.STATE_IDLE);
	}
	
	/// <summary>
	/// ActivateEquipNavig(false) runs while m_ParseActive is still 0, so the previous arrow starts
	/// hidden. SetEquipValue then fills the labels from the equipped items.
	/// </summary>
	protected override void Start()
	{
		base.Start();	
		
		ActivateEquipNavig(false);
		SetEquipValue();
	
		// Restores normal time speed on entering the screen.
		Time.timeScale = 1.0f;
		m_PlayerMenu.m_MecanimHorse.m_Anim.SetBool("bMenuIdle", true);
		m_PlayerMenu.m_MecanimHorse.m_Anim.SetBool("bIdle", false);
		m_PlayerMenu.m_MecanimHorse.SetTarget((int)PropertyID.ID.hash_AM_Horse_Menu_Custo);
		m_PlayerMenu.m_MecanimKnight.SetTarget((int)PropertyID.ID.hash_AM_Armature_MainMenu_Custo);
		
		// Horse is the default slot. Because m_CurrentActive is still empty, EquipHorse skips
		// committing a previous slot.
		EquipHorse();
		
		// Overrides whatever ActivateItem set inside EquipHorse: the accept button starts disabled
		// with the equip text.
		oAcceptLabel.text = Singleton<LocalizationManager>.Instance.GetString("equipment_screen_equip");
		oAcceptBtn.isEnabled = false;
		oAcceptBtn.GetComponent<UISprite>().spriteName = "btnText_DISABLE";
		
		// Logs a shop-visit analytics event.
		Singleton<FlurryManager>.Instance.LogEvent(Singleton<FlurryManager>.Instance.s_SHOP_VISIT);
	}
	
	protected override void StateIdle_Enter()
	{
		base.StateIdle_Enter();	
		
		// The accept button is disabled both now and again 0.2 seconds later through
		// DeactivateBtn.
		Invoke("DeactivateBtn", 0.2f);
		oAcceptBtn.isEnabled = false;
		oAcceptBtn.GetComponent<UISprite>().spriteName = "btnText_DISABLE";
	}
	
	private void DeactivateBtn()
	{
		oAcceptBtn.isEnabled = false;
	}
	
	/// <summary>
	/// Adds 120000 gold and unlocks indices 1 to 3 of helmet, armor and sword. It also clears the
	/// lock flag of each level. Only the gold label is refreshed, not the current preview.
	/// </summary>
	public void CheatBtn()
	{
		Singleton<EquipmentManager>.Instance.Gold += 120000;
		oGoldLabel.text = Singleton<EquipmentManager>.Instance.Gold.ToString();
		
		Singleton<EquipmentManager>.Instance.DoUnlock(EquipmentManager.equipmentType.Armor, 1);
		Singleton<EquipmentManager>.Instance.DoUnlock(EquipmentManager.equipmentType.Armor, 2);
		Singleton<EquipmentManager>.Instance.DoUnlock(EquipmentManager.equipmentType.Armor, 3);
		
		Singleton<EquipmentManager>.Instance.DoUnlock(EquipmentManager.equipmentType.Helmet, 1);
		Singleton<EquipmentManager>.Instance.DoUnlock(EquipmentManager.equipmentType.Helmet, 2);
		Singleton<EquipmentManager>.Instance.DoUnlock(EquipmentManager.equipmentType.Helmet, 3);
		
		Singleton<EquipmentManager>.Instance.DoUnlock(EquipmentManager.equipmentType.Sword, 1);
		Singleton<EquipmentManager>.Instance.DoUnlock(EquipmentManager.equipmentType.Sword, 2);
		Singleton<EquipmentManager>.Instance.DoUnlock(EquipmentManager.equipmentType.Sword, 3);
		
		// The loop bound comes from LevelInfoManager, while the entries come from
		// ProgressionManager.GetLevelInfo.
		for(int i=0;i< Singleton<LevelInfoManager>.Instance.m_LevelInfo.Length ;i++)
		{
			ProgressionManager.LevelInfo levelInfo = Singleton<ProgressionManager>.Instance.GetLevelInfo(i);
			levelInfo.m_Lock = false;
		}
	}
	
	/// <summary>
	/// Selects the helmet slot. If a slot was already active, an unpaid preview is first reset to
	/// that slot's equipped index with m_BuyPrice 0, and EquipAccept(false) then commits it. So
	/// switching slots never buys anything. For example, browsing armor index 2 priced 400 with
	/// armor 1 equipped, then clicking helmet, re-equips armor 1 at no cost.
	/// </summary>
	public void EquipHelmet()
	{
		bool bAllow = true;
		
		if(m_CurrentActive != string.Empty)
		{
			if(m_BuyPrice != 0)
			{
				m_BuyPrice = 0;
				
				switch(m_CurrentActive)
				{
				    case "Helmet":
				    	m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Helmet;
				    break;
					
					case "Armor":
						m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Armor;
					break;
					
					case "Sword":
						m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Sword;
					break;
					
					case "Horse":
						m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Horse;
					break;
				}
			}
			
			// Commits the old slot's preview. An owned item gets equipped and a reset one is
			// re-equipped. A locked preview has price 0 and m_EquipmentLock set, so EquipAccept
			// refuses it and plays the locked sound.
			EquipAccept(false);
			bAllow =true;
		}
		
		if(bAllow)
		{
			if(m_CurrentActive == "Helmet")
			{
				// The previously selected slot button animates out and returns to its normal
				// sprite.
				oHelmetBtnAnim.Play("animBtnEquipOUT");
				oHelmetEquip.GetComponent<UISprite>().spriteName = "btnShield_NORMAL";
			}
			else
			if(m_CurrentActive == "Armor")
			{
				oArmorBtnAnim.Play("animBtnEquipOUT");
				oArmorEquip.GetComponent<UISprite>().spriteName = "btnShield_NORMAL";
			}
			else
			if(m_CurrentActive == "Sword")
			{
				oSwordBtnAnim.Play("animBtnEquipOUT");
				oSwordEquip.GetComponent<UISprite>().spriteName = "btnShield_NORMAL";
			}
			else
			if(m_CurrentActive == "Horse")
			{
				oHorseBtnAnim.Play("animBtnEquipOUT");
				oHorseEquip.GetComponent<UISprite>().spriteName = "btnShield_NORMAL";
			}
			
			Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_cust_shield );
			
			m_PlayerMenu.m_MecanimKnight.SetTarget((int)PropertyID.ID.hash_AM_Armature_MainMenu_Custo_Shield);
			// Browsing starts at the equipped helmet index.
			m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Helmet;
			ActivateEquipNavig(true);
			
			m_CurrentActive = "Helmet";
			
			// The selected slot button is disabled so it can't be clicked again, and the other
			// three are enabled. LockBtn restores this state after popups.
			oHelmetEquip.isEnabled = false;
			oHelmetBtnAnim.Play("animBtnEquipIN");
			oHelmetEquip.GetComponent<UISprite>().spriteName = "btnShield_ACTIVE";
			
			oArmorEquip.isEnabled = true;
			oSwordEquip.isEnabled = true;
			oHorseEquip.isEnabled = true;
			
			// Passing true makes ActivateItem make one UpdateVisual call with all -1 instead of
			// the per-slot preview call. The index here is the equipped one anyway.
			ActivateItem(true);
			
		}
	}
	
	/// <summary>
	/// Commits the current preview silently, then switches to the helmet slot.
	/// </summary>
	private void PurchaseEquipHelmet()
	{
		EquipAccept(false);
		EquipHelmet();
	}
	
	/// <summary>
	/// Same flow as EquipHelmet for the armor slot, using the armor sound and the plain
	/// customization pose.
	/// </summary>
	public void EquipArmor()
	{
		bool bAllow = true;
		
		if(m_CurrentActive != string.Empty)
		{
			if(m_BuyPrice != 0)
			{
				m_BuyPrice = 0;
				
				switch(m_CurrentActive)
				{
				    case "Helmet":
				    	m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Helmet;
				    break;
					
					case "Armor":
						m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Armor;
					break;
					
					case "Sword":
						m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Sword;
					break;
					
					case "Horse":
						m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Horse;
					break;
				}
			}
			
			EquipAccept(false);
			bAllow =true;
		}
		
		if(bAllow)
		{
			
			if(m_CurrentActive == "Helmet")
			{
				oHelmetBtnAnim.Play("animBtnEquipOUT");
				oHelmetEquip.GetComponent<UISprite>().spriteName = "btnShield_NORMAL";
			}
			else
			if(m_CurrentActive == "Armor")
			{
				oArmorBtnAnim.Play("animBtnEquipOUT");
				oArmorEquip.GetComponent<UISprite>().spriteName = "btnShield_NORMAL";
			}
			else
			if(m_CurrentActive == "Sword")
			{
				oSwordBtnAnim.Play("animBtnEquipOUT");
				oSwordEquip.GetComponent<UISprite>().spriteName = "btnShield_NORMAL";
			}
			else
			if(m_CurrentActive == "Horse")
			{
				oHorseBtnAnim.Play("animBtnEquipOUT");
				oHorseEquip.GetComponent<UISprite>().spriteName = "btnShield_NORMAL";
			}
			
			Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_cust_armor );
			m_PlayerMenu.m_MecanimKnight.SetTarget((int)PropertyID.ID.hash_AM_Armature_MainMenu_Custo);
			m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Armor;
			ActivateEquipNavig(true);
			
			m_CurrentActive = "Armor";
			
			oHelmetEquip.isEnabled = true;
			
			oArmorEquip.isEnabled = false;
			oArmorBtnAnim.Play("animBtnEquipIN");
			oArmorEquip.GetComponent<UISprite>().spriteName = "btnShield_ACTIVE";
			
			oSwordEquip.isEnabled = true;
			oHorseEquip.isEnabled = true;
			
			ActivateItem(true);
			
		}
	}
	
	/// <summary>
	/// Commits the current preview silently, then switches to the armor slot.
	/// </summary>
	private void PurchaseEquipArmor()
	{
		EquipAccept(false);
		EquipArmor();
	}
	
	/// <summary>
	/// Same flow as EquipHelmet for the sword slot, using the sword sound and pose.
	/// </summary>
	public void EquipSword()
	{
		
		bool bAllow = true;
		
		if(m_CurrentActive != string.Empty)
		{
			if(m_BuyPrice != 0)
			{
				m_BuyPrice = 0;
				
				switch(m_CurrentActive)
				{
				    case "Helmet":
				    	m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Helmet;
				    break;
					
					case "Armor":
						m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Armor;
					break;
					
					case "Sword":
						m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Sword;
					break;
					
					case "Horse":
						m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Horse;
					break;
				}
			}
			
			EquipAccept(false);
			bAllow =true;
		}
		
		if(bAllow)
		{
			if(m_CurrentActive == "Helmet")
			{
				oHelmetBtnAnim.Play("animBtnEquipOUT");
				oHelmetEquip.GetComponent<UISprite>().spriteName = "btnShield_NORMAL";
			}
			else
			if(m_CurrentActive == "Armor")
			{
				oArmorBtnAnim.Play("animBtnEquipOUT");
				oArmorEquip.GetComponent<UISprite>().spriteName = "btnShield_NORMAL";
			}
			else
			if(m_CurrentActive == "Sword")
			{
				oSwordBtnAnim.Play("animBtnEquipOUT");
				oSwordEquip.GetComponent<UISprite>().spriteName = "btnShield_NORMAL";
			}
			else
			if(m_CurrentActive == "Horse")
			{
				oHorseBtnAnim.Play("animBtnEquipOUT");
				oHorseEquip.GetComponent<UISprite>().spriteName = "btnShield_NORMAL";
			}
			
			Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_cust_sword );
			m_PlayerMenu.m_MecanimKnight.SetTarget((int)PropertyID.ID.hash_AM_Armature_MainMenu_Custo_Sword);
			m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Sword;
			ActivateEquipNavig(true);
			
			m_CurrentActive = "Sword";
			
			oHelmetEquip.isEnabled = true;
			oArmorEquip.isEnabled = true;
			
			oSwordEquip.isEnabled = false;
			oSwordBtnAnim.Play("animBtnEquipIN");
			oSwordEquip.GetComponent<UISprite>().spriteName = "btnShield_ACTIVE";
			
			oHorseEquip.isEnabled = true;
			
			ActivateItem(true);
			
		}
	}
	
	/// <summary>
	/// Commits the current preview silently, then switches to the sword slot.
	/// </summary>
	private void PurchaseEquipSword()
	{
		EquipAccept(false);
		EquipSword();
	}
	/// <summary>
	/// Same flow for the horse slot. Unlike the other slots, it also calls DisableActive(true) when
	/// a slot was already active.
	/// </summary>
	public void EquipHorse()
	{
		bool bAllow = true;
		
		if(m_CurrentActive != string.Empty)
		{
			if(m_BuyPrice != 0)
			{
				m_BuyPrice = 0;
				
				switch(m_CurrentActive)
				{
				    case "Helmet":
				    	m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Helmet;
				    break;
					
					case "Armor":
						m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Armor;
					break;
					
					case "Sword":
						m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Sword;
					break;
					
					case "Horse":
						m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Horse;
					break;
				}
			}
			
			EquipAccept(false);
			bAllow =true;
		}
		
		if(bAllow)
		{
			if(m_CurrentActive == "Helmet")
			{
				oHelmetBtnAnim.Play("animBtnEquipOUT");
				oHelmetEquip.GetComponent<UISprite>().spriteName = "btnShield_NORMAL";
			}
			else
			if(m_CurrentActive == "Armor")
			{
				oArmorBtnAnim.Play("animBtnEquipOUT");
				oArmorEquip.GetComponent<UISprite>().spriteName = "btnShield_NORMAL";
			}
			else
			if(m_CurrentActive == "Sword")
			{
				oSwordBtnAnim.Play("animBtnEquipOUT");
				oSwordEquip.GetComponent<UISprite>().spriteName = "btnShield_NORMAL";
			}
			else
			if(m_CurrentActive == "Horse")
			{
				oHorseBtnAnim.Play("animBtnEquipOUT");
				oHorseEquip.GetComponent<UISprite>().spriteName = "btnShield_NORMAL";
			}
			
			Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_cust_rider );
			m_PlayerMenu.m_MecanimKnight.SetTarget((int)PropertyID.ID.hash_AM_Armature_MainMenu_Custo);
			m_ParseActive = Singleton<EquipmentManager>.Instance.m_Equip_Horse;
			ActivateEquipNavig(true);
			
			if(m_CurrentActive != string.Empty)
			{
				// With true, DisableActive only runs SetEquipValue, refreshing gold and stats from
				// the equipped items. The arrows stay as ActivateEquipNavig just set them.
				DisableActive(true);
			}
			m_CurrentActive = "Horse";
			
			oHelmetEquip.isEnabled = true;
			oArmorEquip.isEnabled = true;
			oSwordEquip.isEnabled = true;
			
			oHorseEquip.isEnabled = false;
			oHorseBtnAnim.Play("animBtnEquipIN");
			oHorseEquip.GetComponent<UISprite>().spriteName = "btnShield_ACTIVE";
			
			ActivateItem(true);
		}
	}
	
	/// <summary>
	/// Commits the current preview silently, then switches to the horse slot.
	/// </summary>
	private void PurchaseEquipHorse()
	{
		EquipAccept(false);
		EquipHorse();
	}
	
	/// <summary>
	/// Next arrow. It advances the index, hides itself at 3 and always shows the previous arrow.
	/// ActivateItem then previews the new index and works out the lock and price again. For
	/// example, going from 2 to 3 hides next and leaves previous visible.
	/// </summary>
	public void EquipNext()
	{
		m_ParseActive++;
		
		if(m_ParseActive == 3)//last case
		{
			oNextEquip.isEnabled = false;
			oNextEquip.gameObject.SetActive(false);
		}
		else
		{
			oNextEquip.isEnabled = true;
			oNextEquip.gameObject.SetActive(true);
		}
		
		oPrevEquip.isEnabled = true;
		oPrevEquip.gameObject.SetActive(true);
		
		ActivateItem();
		
		// Plays the current slot's sound as feedback for the move.
		switch(m_CurrentActive)
		{
			case "Helmet": Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_cust_shield ); break;
			case "Armor": Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_cust_armor ); break;
			case "Sword": Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_cust_sword ); break;
			case "Horse": Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_cust_rider ); break;
		}
	}
	
	/// <summary>
	/// Previous arrow. It mirrors EquipNext: it hides itself at index 0 and always shows the next
	/// arrow.
	/// </summary>
	public void EquipPrev()
	{
		m_ParseActive--;
		
		if(m_ParseActive == 0)//last case
		{
			oPrevEquip.isEnabled = false;
			oPrevEquip.gameObject.SetActive(false);
		}
		else
		{
			oPrevEquip.isEnabled = true;
			oPrevEquip.gameObject.SetActive(true);
		}
		
		oNextEquip.isEnabled = true;
		oNextEquip.gameObject.SetActive(true);
		
		ActivateItem();
		
		switch(m_CurrentActive)
		{
			case "Helmet": Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_cust_shield ); break;
			case "Armor": Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_cust_armor ); break;
			case "Sword": Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_cust_sword ); break;
			case "Horse": Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_cust_rider ); break;
		}
	}
	

	/// <summary>
	/// Previews item m_ParseActive in the current slot and works out its buy state. The slot's stat
	/// label shows the item value (horse has none). Not unlocked means locked with price 0;
	/// unlocked but not purchased takes the price from the slot's price array; owned means price 0.
	/// The accept button ends up either disabled with the lock text, disabled with the equip text,
	/// or enabled showing the price.
	/// </summary>
	private void ActivateItem( bool i_UpdateVisualToCurrent = false)
	{
		// With true, one UpdateVisual call with all -1 replaces the per-slot preview call in the
		// switch below.
		if(i_UpdateVisualToCurrent)
			m_PlayerMenu.UpdateVisual(-1, -1, -1, -1);
		
		switch(m_CurrentActive)
		{
			case "Helmet":
			oDefenseLabel.text = Singleton<EquipmentManager>.Instance.mValueHelmet[m_ParseActive].ToString();
				
			if(!i_UpdateVisualToCurrent)
				m_PlayerMenu.UpdateVisual(-1, -1, -1, m_ParseActive);
			break;
			
			case "Armor":
			oHPLabel.text = Singleton<EquipmentManager>.Instance.mValueArmor[m_ParseActive].ToString();
				
			if(!i_UpdateVisualToCurrent)
				m_PlayerMenu.UpdateVisual(m_ParseActive, -1, -1, -1);
			break;
			
			case "Sword":
			oAttackLabel.text = Singleton<EquipmentManager>.Instance.mValueSword[m_ParseActive].ToString();
			
			if(!i_UpdateVisualToCurrent)
				m_PlayerMenu.UpdateVisual(-1, -1, m_ParseActive, -1);
			break;
			
			case "Horse":
			if(!i_UpdateVisualToCurrent)
				m_PlayerMenu.UpdateVisual(-1, m_ParseActive, -1, -1);
			break;
			
		}
		
		// Reset before the checks so a previous item's lock or price never carries over to this
		// one.
		m_isLocked = false;
		m_BuyPrice = 0;
		
		switch(m_CurrentActive)
		{
			case "Helmet":
			if(Singleton<EquipmentManager>.Instance.IsUnlock(EquipmentManager.equipmentType.Helmet, m_ParseActive))
			{
				if(!Singleton<EquipmentManager>.Instance.IsPurchase(EquipmentManager.equipmentType.Helmet, m_ParseActive))
				{
					m_BuyPrice = Singleton<EquipmentManager>.Instance.mPriceHelmet[m_ParseActive];
				}
			}
			else
				m_isLocked = true;
			break;
			
			case "Armor":
			if(Singleton<EquipmentManager>.Instance.IsUnlock(EquipmentManager.equipmentType.Armor, m_ParseActive)) 
			{
				if(!Singleton<EquipmentManager>.Instance.IsPurchase(EquipmentManager.equipmentType.Armor, m_ParseActive))
				{
					m_BuyPrice = Singleton<EquipmentManager>.Instance.mPriceArmor[m_ParseActive];
				}
			}
			else
				m_isLocked = true;
			break;
			
			case "Sword":
			if(Singleton<EquipmentManager>.Instance.IsUnlock(EquipmentManager.equipmentType.Sword, m_ParseActive)) 
			{
				if(!Singleton<EquipmentManager>.Instance.IsPurchase(EquipmentManager.equipmentType.Sword, m_ParseActive))
				{
					m_BuyPrice = Singleton<EquipmentManager>.Instance.mPriceSword[m_ParseActive];
				}
			}
			else
				m_isLocked = true;
			break;
			
			case "Horse":
			if(Singleton<EquipmentManager>.Instance.IsUnlock(EquipmentManager.equipmentType.Horse, m_ParseActive))
			{
				if(!Singleton<EquipmentManager>.Instance.IsPurchase(EquipmentManager.equipmentType.Horse, m_ParseActive))
				{
					m_BuyPrice = Singleton<EquipmentManager>.Instance.mPriceHorse[m_ParseActive];
				}
			}
			else
				m_isLocked = true;
			break;
			
		}
		
		// m_EquipmentLock follows m_isLocked, so EquipAccept refuses the same items that block
		// leaving.
		m_EquipmentLock = false;
		
		if(m_isLocked)
		{
			oAcceptLabel.text = Singleton<LocalizationManager>.Instance.GetString("equipment_screen_lock");
			//update screen
			oAcceptBtn.isEnabled = false;
			oAcceptBtn.GetComponent<UISprite>().spriteName = "btnText_DISABLE";
			
			m_EquipmentLock = true;
		}
		else
		{
			oAcceptBtn.isEnabled = true;
			// An owned item leaves the accept button disabled. It is committed later by
			// EquipAccept(false) when leaving or switching slots.
			if(m_BuyPrice == 0)
			{
				oAcceptLabel.text = Singleton<LocalizationManager>.Instance.GetString("equipment_screen_equip");
				//update screen
				oAcceptBtn.isEnabled = false;
				oAcceptBtn.GetComponent<UISprite>().spriteName = "btnText_DISABLE";
			}
			else
			{
				// The button label shows the numeric price, e.g. "300".
				oAcceptLabel.text = m_BuyPrice.ToString();
				oAcceptBtn.isEnabled = true;
				oAcceptBtn.GetComponent<UISprite>().spriteName = "btnText_NORMAL";
			}
		}
		
		// modif stats
		SetStatsModifier();
	}
	
	/// <summary>
	/// Accept button handler. It equips with the slot sound.
	/// </summary>
	public void EquipAcceptBtn()
	{
		EquipAccept();
	}
	
	/// <summary>
	/// Equips the previewed item and charges m_BuyPrice. It needs an unlocked preview and gold at
	/// least equal to the price; for example, 500 gold and a price of 300 leaves 200, and a price
	/// of 0 just equips. If either condition fails it plays the locked sound and changes nothing.
	/// </summary>
	public void EquipAccept(bool bPlaySound = true)
	{
		if(!m_EquipmentLock && m_BuyPrice <= Singleton<EquipmentManager>.Instance.Gold )
		{
			Singleton<EquipmentManager>.Instance.Gold -= m_BuyPrice;
			
			switch(m_CurrentActive)
			{
				case "Helmet":
					Singleton<EquipmentManager>.Instance.DoEquip(EquipmentManager.equipmentType.Helmet, m_ParseActive);
					if(bPlaySound)
						Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_cust_shield );
					break;
				
				case "Armor":
					Singleton<EquipmentManager>.Instance.DoEquip(EquipmentManager.equipmentType.Armor, m_ParseActive);
					if(bPlaySound)
						Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_cust_armor );
					break;
				
				case "Sword":
					Singleton<EquipmentManager>.Instance.DoEquip(EquipmentManager.equipmentType.Sword, m_ParseActive);
					if(bPlaySound)
						Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_cust_sword );
					break;
				
				case "Horse":
					Singleton<EquipmentManager>.Instance.DoEquip(EquipmentManager.equipmentType.Horse, m_ParseActive);
					if(bPlaySound)
						Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_cust_rider );
					break;			
			}
			// With false, DisableActive refreshes the labels from the new equipment and resets the
			// accept button and arrows.
			DisableActive(false);
			
			// Saves after both gold and equipment have changed, so they are written together.
			Singleton<SaveGameManager>.Instance.SaveAllSaveGame();
			
			// Purchase effects and analytics happen only for paid items. m_BuyPrice is zeroed so a
			// later accept or exit check can't charge again.
			if(m_BuyPrice > 0)
			{
				Singleton<FabricManager>.Instance.PlaySFX_2D(FabricManagerID.SoundEvent.UI_pmk_purchase);
				PurchaseFx.Play();
				m_BuyPrice = 0;
				
				switch(m_CurrentActive)
				{
					// The event name gets the index plus one appended; for example, index 2 logs
					// the shield purchase name followed by 3.
					case "Helmet":  Singleton<FlurryManager>.Instance.LogEvent(Singleton<FlurryManager>.Instance.s_PURCHASE_SHIELD + (m_ParseActive+1) ); break; 
					case "Armor":  Singleton<FlurryManager>.Instance.LogEvent(Singleton<FlurryManager>.Instance.s_PURCHASE_ARMOR + (m_ParseActive+1) ); break;
					case "Sword":  Singleton<FlurryManager>.Instance.LogEvent(Singleton<FlurryManager>.Instance.s_PURCHASE_SWORD + (m_ParseActive+1) ); break;
					case "Horse":  Singleton<FlurryManager>.Instance.LogEvent(Singleton<FlurryManager>.Instance.s_PURCHASE_HORSE + (m_ParseActive+1) ); break;
				}
			}
		}
		else
		{
			Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_cust_locked );
		}
	}
	
	/// <summary>
	/// Refreshes the labels from the equipped items. With false it also resets the accept button
	/// and the navigation arrows.
	/// </summary>
	private void DisableActive(bool bStillParse)
	{
		SetEquipValue();
		
		if(!bStillParse)
			ActivateEquipNavig(false);
	}
	
	/// <summary>
	/// Puts the accept button into its disabled equip state, then shows previous only above index 0
	/// and next only below index 3.
	/// </summary>
	private void ActivateEquipNavig(bool bActive)
	{
		Debug.Log("m_ParseActive : "+m_ParseActive);
		oAcceptLabel.text = Singleton<LocalizationManager>.Instance.GetString("equipment_screen_equip");
		//update screen
		oAcceptBtn.isEnabled = false;
		oAcceptBtn.GetComponent<UISprite>().spriteName = "btnText_DISABLE";
		
		if(m_ParseActive == 0)
		{
			oPrevEquip.isEnabled = false;
			oPrevEquip.gameObject.SetActive(false);
		}
		else
		{
			oPrevEquip.isEnabled = true;
			oPrevEquip.gameObject.SetActive(true);
		}
		
		if(m_ParseActive == 3)//last case
		{
			oNextEquip.isEnabled = false;
			oNextEquip.gameObject.SetActive(false);
		}
		else
		{
			oNextEquip.isEnabled = true;
			oNextEquip.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Fills the gold label and the three stat labels from the equipped indices. The horse has no
	/// stat label.
	/// </summary>
	private void SetEquipValue()
	{
		oGoldLabel.text = Singleton<EquipmentManager>.Instance.Gold.ToString();
		oHPLabel.text = Singleton<EquipmentManager>.Instance.mValueArmor[Singleton<EquipmentManager>.Instance.m_Equip_Armor].ToString();
		oDefenseLabel.text = Singleton<EquipmentManager>.Instance.mValueHelmet[Singleton<EquipmentManager>.Instance.m_Equip_Helmet].ToString();
		oAttackLabel.text = Singleton<EquipmentManager>.Instance.mValueSword[Singleton<EquipmentManager>.Instance.m_Equip_Sword].ToString();
	}
	
	/// <summary>
	/// Shows the difference between the previewed and the equipped item's stat for the current
	/// slot. It starts at -1, so for the horse, which sets nothing, all indicators stay hidden.
	/// </summary>
	private void SetStatsModifier()
	{
		float iStatsModifier = -1f;
		float iBefore = 0f;
		UILabel oLabel = null;
		
		m_StatModif_HP.SetActive(false);
		m_StatModif_Attack.SetActive(false);
		m_StatModif_Defense.SetActive(false);
		switch(m_CurrentActive)
		{
			case "Helmet": m_StatModif_Defense.SetActive(true); oLabel = m_LabelStat_Defense; 
			iBefore = Singleton<EquipmentManager>.Instance.mValueHelmet[Singleton<EquipmentManager>.Instance.m_Equip_Helmet];
			iStatsModifier = Singleton<EquipmentManager>.Instance.mValueHelmet[m_ParseActive];
			break;
			
			case "Armor": m_StatModif_HP.SetActive(true); oLabel = m_LabelStat_HP; 
			iBefore = Singleton<EquipmentManager>.Instance.mValueArmor[Singleton<EquipmentManager>.Instance.m_Equip_Armor];
			iStatsModifier = Singleton<EquipmentManager>.Instance.mValueArmor[m_ParseActive];
			break;
			
			case "Sword": m_StatModif_Attack.SetActive(true); oLabel = m_LabelStat_Attack; 
			iBefore = Singleton<EquipmentManager>.Instance.mValueSword[Singleton<EquipmentManager>.Instance.m_Equip_Sword];
			iStatsModifier = Singleton<EquipmentManager>.Instance.mValueSword[m_ParseActive];
			break;
			
			case "Horse": break;
		}
		
		// For example, an equipped sword of 10 and a preview of 15 shows "+5". A preview of 8
		// shows "-2", because the "+" is dropped and the minus comes from the number. Equal values
		// show "+0".
		if(iStatsModifier != -1f)
		{
			string sVal = "+";
			
			if(iStatsModifier < iBefore)
				sVal = string.Empty;
			oLabel.text = sVal+(iStatsModifier-iBefore).ToString();
		}
	}
}
