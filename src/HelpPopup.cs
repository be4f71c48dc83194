/*
 * Shows a paged help popup. Each tutorial panel prefab is copied once into a holder strip, and the
 * arrow buttons change the current page index. SetText then retargets the strip and refreshes the
 * localized texts and page counter, while Update slides the holder toward that target each frame.
 * OK starts a fade out, after which the window removes itself.
 */
using UnityEngine;

public class HelpPopup : Window
{
    # region Variables

    private WindowID.ID oNextScreen;
    public UILabel m_Label_Instruction;
    public UILabel m_Label_Description;
    public UILabel m_Label_Pages;
    public UIButton m_LeftArrow;
    public UIButton m_RightArrow;

    public GameObject m_TutoHolder;
    /// <summary>
    /// Must hold at least one panel, since Start calls SetText, which reads the entry at index 0.
    /// </summary>
    public TutorialPanel[] m_TutoPanels;
    private int mCurrentActive;

    private int m_WantedPos = 0;
    private Vector3 m_ImagePos;
    private int m_DistanceBetween = 1200;
    /// <summary>
    /// Speed in units per second, so a one-page move of 1200 takes half a second.
    /// </summary>
    private int m_MoveSpeed = 2400;

    #endregion

    protected override void Start()
    {
        base.Start();

        m_LeftArrow.gameObject.SetActive(false);
        mCurrentActive = 0;

        LoadTuto();

        SetText();
    }

    protected override void Update()
    {
        base.Update();

        if (m_TutoHolder.transform.localPosition.x < m_WantedPos)
        {
            m_ImagePos = m_TutoHolder.transform.localPosition;
            m_ImagePos.x += m_MoveSpeed * Time.deltaTime;
            // Clamp so that a long frame stops the step exactly on the target instead of passing
            // it.
            if (m_ImagePos.x > m_WantedPos)
            {
                m_ImagePos.x = m_WantedPos;
            }
            m_TutoHolder.transform.localPosition = m_ImagePos;
        }
        else if (m_TutoHolder.transform.localPosition.x > m_WantedPos)
        {
            m_ImagePos = m_TutoHolder.transform.localPosition;
            m_ImagePos.x -= m_MoveSpeed * Time.deltaTime;
            if (m_ImagePos.x < m_WantedPos)
            {
                m_ImagePos.x = m_WantedPos;
            }
            m_TutoHolder.transform.localPosition = m_ImagePos;
        }
    }

    private void LoadTuto()
    {
        GameObject oPanel = null;

        for (int i = 0; i < m_TutoPanels.Length; i++)
        {
            oPanel = Instantiate(m_TutoPanels[i].gameObject) as GameObject;
            oPanel.transform.parent = m_TutoHolder.transform;
            // Copies sit one spacing apart in array order, so page i rests at x = 1200·i.
            oPanel.transform.localPosition = new Vector3(m_DistanceBetween * i, 0, 0);
            oPanel.transform.localScale = Vector3.one;
        }
    }


    private void SetText()
    {
        // Moving the holder left by one spacing per page brings the current panel to x 0; page
        // index 2 gives a target of -2400.
        m_WantedPos = mCurrentActive * -m_DistanceBetween;

        m_Label_Instruction.text = Singleton<LocalizationManager>.Instance.GetString(m_TutoPanels[mCurrentActive].m_Label_Instruction);
        bool bIsWeb = false;
        if (!bIsWeb)
        {
            m_Label_Description.text = Singleton<LocalizationManager>.Instance.GetString(m_TutoPanels[mCurrentActive].m_Label_Description);
        }
        else
        {
            m_Label_Description.text = Singleton<LocalizationManager>.Instance.GetString(m_TutoPanels[mCurrentActive].m_Label_Description + "_PC");
        }
        // The counter is one-based, so index 1 of 4 panels shows 2/4.
        m_Label_Pages.text = (mCurrentActive + 1).ToString() + "/" + m_TutoPanels.Length.ToString();
    }

    public void ArrowLeft()
    {
        mCurrentActive--;
        // The left arrow is hidden on the first page, and the right arrow is shown because a later
        // page exists after any move left.
        if (mCurrentActive <= 0)
        {
            mCurrentActive = 0;
            m_LeftArrow.gameObject.SetActive(false);
        }
        m_RightArrow.gameObject.SetActive(true);
        SetText();
    }

    public void ArrowRight()
    {
        mCurrentActive++;
        // Clamped to the last index, where the right arrow is hidden.
        if (mCurrentActive >= m_TutoPanels.Length - 1)
        {
            mCurrentActive = m_TutoPanels.Length - 1;
            m_RightArrow.gameObject.SetActive(false);
        }
        m_LeftArrow.gameObject.SetActive(true);
        SetText();
    }

    public void OnClick_OK()
    {
        m_SM.SetState((int)WindowState.FADE_OUT);
    }

    public void OnFadeInComplete()
    {
        m_SM.SetState((int)WindowState.ACTIVE);
    }


    /// <summary>
    /// Removes this popup first, then pushes oNextScreen on the "Windows" layer at this window's
    /// display index; None only writes a log line.
    /// </summary>
    public void OnFadeOutComplete()
    {
        PopSelf();
        if (oNextScreen != WindowID.ID.None)
        {
            Singleton<WindowsManager>.Instance.PushWindow(oNextScreen, 0, null, "Windows", GetDisplayIndex());
        }
        else
        {
            Debug.Log("OptionPopup : oNextScreen is null");
        }
    }
}
