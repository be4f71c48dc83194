/*
 * Paged tutorial popup. TutorialPanel objects carry each page's localization keys. TutorialPopup
 * clones them side by side under a holder and slides the holder to centre the current page.
 * InitTuto must run first: it sets the pages, arrows and text, and mutes sfx. OnFadeOutComplete
 * later runs the end callback, removes the popup and restores sfx volume. Update drives the slide
 * with real time, so it keeps moving while Time.timeScale is 0.
 */
using UnityEngine;

public class TutorialPanel : MonoBehaviour
{
	public string m_Label_Instruction;
	public string m_Label_Description;
	public UISprite m_Sprite;
    public int m_tutoNum;
    public bool bHavePCText = false;
    public bool bHavePCVersion = true;

    void Awake()
    {

    }
}

public class TutorialPopup : Window 
{
	public delegate void m_CallbackEnd();

	public UILabel m_Label_Instruction;
	public UILabel m_Label_Description;

    public GameObject m_TutoHolder;

    public UIButton m_LeftArrow;
    public UIButton m_RightArrow;

    private WindowID.ID oNextScreen;

    public TutorialPopup.m_CallbackEnd callbackEnd;

	private TutorialPanel[] m_TutoPanels;

	private int mCurrentActive;

    private int m_DistanceBetween = 1200;
    private int m_WantedPos;

    private Vector3 m_ImagePos;

	private int m_MoveSpeed = 2400;
	float mTimeSinceStart =0;

    public void InitTuto( TutorialPanel[] _TutoPanels )
    {
        mCurrentActive = 0;

        // The left arrow is hidden on page 0, and with one page the right arrow is hidden too.
        m_LeftArrow.gameObject.SetActive( false );
        if(_TutoPanels.Length == 1)
        {
            m_RightArrow.gameObject.SetActive( false );
        }

        m_TutoPanels = _TutoPanels;

        LoadTuto();
        SetText();

        // MUTE SFX
        Singleton<FabricManager>.Instance.AjustVolumeByType( FabricManager.SoundType.sfx, 0f, false );
    }

	// FRAME UPDATE
	protected override void Update ()
	{
		base.Update ();

		float deltaTime = 0;
		// The first frame gets a zero delta. After that, deltaTime is the real seconds since the
		// previous Update.
		if(mTimeSinceStart==0)mTimeSinceStart =Time.realtimeSinceStartup;
		deltaTime = (Time.realtimeSinceStartup - mTimeSinceStart);
		mTimeSinceStart = Time.realtimeSinceStartup;

		if (m_TutoHolder.transform.localPosition.x < m_WantedPos)
		{
			m_ImagePos = m_TutoHolder.transform.localPosition;
			// At 2400 units per second, a one-page move of 1200 takes half a second, and the clamp
			// stops it exactly on the target.
			m_ImagePos.x += m_MoveSpeed * deltaTime;
			if(m_ImagePos.x > m_WantedPos) { m_ImagePos.x = m_WantedPos; }
			m_TutoHolder.transform.localPosition = m_ImagePos;
		}
		else if (m_TutoHolder.transform.localPosition.x > m_WantedPos)
		{
			m_ImagePos = m_TutoHolder.transform.localPosition;
			m_ImagePos.x -= m_MoveSpeed * deltaTime;
			if(m_ImagePos.x < m_WantedPos) { m_ImagePos.x = m_WantedPos; }
			m_TutoHolder.transform.localPosition = m_ImagePos;
		}
	}
		
	private void LoadTuto()
	{
        GameObject oPanel = null;
        for(int i = 0; i < m_TutoPanels.Length; ++i)
        {
            oPanel = Instantiate( m_TutoPanels[i].gameObject ) as GameObject;
            oPanel.transform.parent = m_TutoHolder.transform;
            // Pages sit m_DistanceBetween apart on x, so page i is at 1200 * i in holder space.
            oPanel.transform.localPosition = new Vector3(m_DistanceBetween * i, 0, 0);
			oPanel.transform.localScale = Vector3.one;
        }
	}

    private void SetText()
	{
        // Moving the holder by -1200 per page brings the current page to its origin, so page 2
        // wants x = -2400.
        m_WantedPos = mCurrentActive * -m_DistanceBetween;

		m_Label_Instruction.text = Singleton<LocalizationManager>.Instance.GetString( m_TutoPanels[ mCurrentActive ].m_Label_Instruction );

        bool bUsePCText = false;
        if(!bUsePCText)
        {
            m_Label_Description.text = Singleton<LocalizationManager>.Instance.GetString( m_TutoPanels[ mCurrentActive ].m_Label_Description );    
        }
        else
        {
            m_Label_Description.text = Singleton<LocalizationManager>.Instance.GetString( m_TutoPanels[ mCurrentActive ].m_Label_Description + "_PC" );
        }
	}

    public void ArrowLeft()
    {
        // The index is clamped to 0..Length-1. The arrow at the reached end is hidden and the
        // opposite arrow is shown again.
        --mCurrentActive;

        if(mCurrentActive <= 0)
        {
            m_LeftArrow.gameObject.SetActive( false );

            mCurrentActive = 0;
        }
        m_RightArrow.gameObject.SetActive(true);
        SetText();
    }

    public void ArrowRight()
    {
        ++mCurrentActive;

        if(mCurrentActive >= m_TutoPanels.Length - 1)
        {
            m_RightArrow.gameObject.SetActive( false );

            mCurrentActive = m_TutoPanels.Length - 1;
        }
        m_LeftArrow.gameObject.SetActive(true);
        SetText();
    }

    public void OnClick_OK()
    {
        m_SM.SetState( (int)StateManager.StateWindow.FadeOut );
    }

    public void OnFadeInComplete()
    {
        m_SM.SetState( (int)StateManager.StateWindow.Idle );
    }

    public void OnFadeOutComplete()
    {
        // The callback runs before the window is removed and before sfx volume is restored.
        if(callbackEnd != null)
        {
            callbackEnd();
        }

        Singleton<WindowsManager>.Instance.RemoveWindow( WindowID.ID.TutorialPopup, 0 );

        // UNMUTE SFX
        Singleton<FabricManager>.Instance.AjustVolumeByType( FabricManager.SoundType.sfx, 1f, false );
    }
}
