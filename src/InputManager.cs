/*
 * Turns left mouse button presses into gameplay actions for the player held by LevelBuilder. Each
 * frame while detection is on, Update tracks press, hold and release, and SendInput raycasts from
 * m_DetectionCamera through a layer mask. The layer hit on the first press is stored in
 * m_OnClickLayer and decides how later hold frames are read. Releasing the button calls the
 * player's Released. The layer numbers and masks are static and shared by every instance.
 */
using UnityEngine;

public class InputManager : Singleton<InputManager>
{
    // -------------------------------
    // Attributes
    // ------------------------------------

    // Types of input

    public enum InputType
    {
        Click,
        Hold,
        Release
    }


    #region Static stuff

    /// <summary>
    /// Raycasts reach 50 world units from the camera; anything farther counts as no hit.
    /// </summary>
    static int s_RaycastLenght      = 50;

    static int s_InteractiveLayer   = 9; 
    static int s_FloorLayer         = 10;
    static int s_WallLayer          = 11;
    static int s_PlayerLayer        = 13;
    static int s_EnemyLayer         = 14;
    static int s_HudLayer           = 8;

    /// <summary>
    /// Each mask sets the bit for its layer number. The floor on layer 10 gives 1 &lt;&lt; 10 =
    /// 1024 and the wall on layer 11 gives 2048, so s_EnvMask is 1024 | 2048 = 3072.
    /// </summary>
    static int s_CollisionInteractive   = 1 << s_InteractiveLayer;
    static int s_CollisionFloor         = 1 << s_FloorLayer;
    static int s_CollisionWall          = 1 << s_WallLayer;
    static int s_CollisionPlayer        = 1 << s_PlayerLayer;
    static int s_CollisionEnemy         = 1 << s_EnemyLayer;
    static int s_CollisionHud           = 1 << s_HudLayer;  //For Controller

    public static int s_EnvMask         = s_CollisionFloor | s_CollisionWall;
    public static int s_OnMove          = s_CollisionFloor | s_CollisionWall | s_CollisionInteractive | s_CollisionEnemy;
    /// <summary>
    /// Only the first press tests every layer, including the player and HUD. Hold frames use the
    /// narrower s_HoldingMask or s_OnMove.
    /// </summary>
    public static int s_OnClickMask     = s_CollisionFloor | s_CollisionWall | s_CollisionInteractive | s_CollisionPlayer | s_CollisionEnemy | s_CollisionHud;
    public static int s_HoldingMask     = s_CollisionFloor;
    public static int s_ChargingMask    = s_CollisionWall;
    public static int s_ColliderMask    = s_CollisionWall | s_CollisionInteractive;
    #endregion

    #region Detection

    public Camera m_DetectionCamera = null;
    public bool DetectionEnable
    {
		get
		{
			return m_IsDetectionEnable;
		}
        set
        {
            // Without a detection camera, the flag is forced off whatever value is assigned.
            // Start's DetectionEnable = true therefore depends on the camera being set beforehand.
            if (m_DetectionCamera == null)
            {
                DRAVATRODebug.AssertFail(false, "InputManager: No Camera detection has been set.");
                m_IsDetectionEnable = false;
            }
            else
            {
                // Disabling also drops an ongoing press, so the next button-down starts a fresh
                // click.
                m_IsDetectionEnable = value;
                // Unpress if it was pressed
                if (!m_IsDetectionEnable)
                    m_Pressed = false;
            }

        }
    }

    #endregion

    private Vector3 m_OnClickScreenPos  = Vector3.zero;
    private Vector3 m_OnHoldScreenPos   = Vector3.zero;
    private Vector3 m_OnReleaseScreenPos= Vector3.zero;
    private Vector3 m_3DPressedPos      = Vector3.zero;
    
    private bool m_Pressed              = false;
    private bool m_IsDetectionEnable    = false;

    private int m_OnClickLayer          = -1;
    
    public Vector3 OnClickScreenPos {get { return m_OnClickScreenPos; } }
    public Vector3 OnHoldScreenPos {get { return m_OnHoldScreenPos; } }
    public Vector3 OnReleaseScreenPos {get { return m_OnReleaseScreenPos; } }

	// Use this for initialization
	void Start () 
    {
        DetectionEnable = true;
        m_Pressed = false;
	}
	
	// Update is called once per frame CURRENTLY ONLY MOUSE
	void Update () 
    {
        if (DetectionEnable)
        {
            //press
			if (Input.GetMouseButtonDown(0) && !m_Pressed && Input.touchCount < 2)
            {
                // press state is true
                m_OnClickScreenPos = Input.mousePosition;
                // The hold position starts at the click point, so the Hold check that runs in this
                // same frame sees no movement.
                m_OnHoldScreenPos = Input.mousePosition;
                // A press needs fewer than two touches and no press already in progress.
                // m_OnClickLayer is reset before SendInput, so a click that hits nothing leaves it
                // at -1.
                m_Pressed = true;
                m_OnClickLayer = -1;
                // Checks for what was hit on click
                SendInput(InputType.Click, s_OnClickMask);
            }
            //hold press
            if (Input.GetMouseButton(0) && m_Pressed)
            {
				// Checks for what is currently being pressed
				if(m_OnClickLayer == s_PlayerLayer)
					SendInput(InputType.Hold, s_HoldingMask); // Hold Floor Mask
				else
					SendInput(InputType.Hold, s_OnMove); // Hold Env Mask
                // update held position
                m_OnHoldScreenPos = Input.mousePosition;
            }
            //release press
            else if (Input.GetMouseButtonUp(0))
            {
                // set on release position
                m_OnReleaseScreenPos = Input.mousePosition;

                // This branch is reached only on frames where the button is not held. It clears
                // the press whatever layer the click hit, then tells the player.
                m_Pressed = false;
                m_OnClickLayer = -1;

                Singleton<LevelBuilder>.Instance.oPlayer.Released();
            }
        }
    }

    private void SendInput(InputType i_InputType, int i_Mask)
    {
        // Do a big raycast with certain layer mask (static for ease)
        Ray ray = m_DetectionCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit; 
        // Only colliders on layers in i_Mask within s_RaycastLenght count; with no hit, the input
        // does nothing.
        bool HitSomething = Physics.Raycast(ray, out hit, s_RaycastLenght, i_Mask);

        // Send input based on what we hit

        if (HitSomething)
        {
            Collider hitCollider = hit.collider;
            int colliderLayer = hitCollider.gameObject.layer;

            // Process inputs for this layer
            if (i_InputType == InputType.Click)
            {

                // The clicked layer is kept for the rest of the press. A click on the player makes
                // later hold frames drag along the floor only.
                m_OnClickLayer = colliderLayer;
                // Process the click depending on the type of collision
                if (colliderLayer == s_InteractiveLayer)
                {
                    InteractiveObject oActiveObject = hit.collider.gameObject.GetComponent<InteractiveObject>();
                    if (oActiveObject != null)
                        Singleton<LevelBuilder>.Instance.oPlayer.m_Knight.Interact(oActiveObject);
                }
                else if (colliderLayer == s_PlayerLayer)
                {
                    Singleton<LevelBuilder>.Instance.oPlayer.CancelMoveTo();
                }
                else if(colliderLayer == s_EnemyLayer)
                {
                    Singleton<LevelBuilder>.Instance.oPlayer.m_Knight.OnClickAttack(hit.collider.gameObject);
                }
            }
            // Process Hold
            if (i_InputType == InputType.Hold)
            {
                // m_OnHoldScreenPos still holds the previous frame's position here, because Update
                // refreshes it after this call. So moving is true once the pointer has moved more
                // than one pixel since the last frame.
                bool moving = (m_OnHoldScreenPos - Input.mousePosition).sqrMagnitude > 1;
                // Move mask has same id as Holding mask for now but will probably change (DRAG)
                if (colliderLayer == s_FloorLayer)
                {
                    if (m_OnClickLayer == s_PlayerLayer)
                    {
                        Singleton<LevelBuilder>.Instance.oPlayer.Holding(hit.point, moving);
                    }
                    else
                    {
                        // Holding over the floor after a click elsewhere turns the press into a
                        // floor press. The player is then sent to the hit point on every such
                        // frame, and m_3DPressedPos keeps that point for the gizmo.
                        m_OnClickLayer = s_FloorLayer;
                        m_3DPressedPos = hit.point;
                        Singleton<LevelBuilder>.Instance.oPlayer.MoveTo(hit.point);
                    }
                }
                else if(colliderLayer == s_EnemyLayer)
                {
                    // Holding over an enemy passes that enemy to the knight's hold attack on each
                    // frame it stays under the pointer.
                    Singleton<LevelBuilder>.Instance.oPlayer.m_Knight.OnHoldAttack(hit.collider.gameObject);
                }
            }
            else if (i_InputType == InputType.Release)
            {
            }
        }
   }

    private void OnDrawGizmos()
    {
        // Editor-only marker at the last floor point the player was sent to.
        Gizmos.DrawWireSphere(m_3DPressedPos, 0.1f);
    }
}
