/*
 * Shows a touch button whose hit area is a box on screen and whose behavior is a per-frame state
 * machine. Enabled waits for a touch inside the box, Pressed follows that touch by ID, and lifting
 * the touch while still inside gives one Clicked frame; that frame fires OnClicked, sends Command
 * with Parameters to TargetObject and plays a sound. Start can pin the button to a screen anchor,
 * then swaps its BoxCollider for a Bounds that LateUpdate recenters each frame. The anchor array
 * and the fallback sound player are static, so every button shares them.
 */
using UnityEngine;
using System.Collections.Generic;

public delegate void OnButtonClicked(ButtonController sender);
public delegate void OnButtonPressed(ButtonController sender);
public delegate void OnButtonPressStarted(ButtonController sender);

public class ButtonController : UIComponent {

    public enum AnchorPosition
    {
        None,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public AnchorPosition screenAnchorPosition;
    public Vector3 screenAnchorOffset = Vector3.zero;


    /// <summary>
    /// Indexed by AnchorPosition minus one: LowerLeft, LowerCenter and LowerRight map to slots 0, 1
    /// and 2, and None has no slot.
    /// </summary>
    private static tk2dCameraAnchor[] screenAnchors;
    private static bool anchorsExist;

    public AudioSource clickSound;

    public OnButtonClicked OnClicked;
    public OnButtonPressed OnPressed;
    public OnButtonPressStarted OnPressStarted;

    public enum ButtonState
    {
        Enabled,
        Pressed,
        Clicked,
        Disabled
    }
    public bool ClickWhenTouchLeaving = false;
    public GameObject TargetObject;
    public string Command;
    public string Parameters;
    public ButtonState State;
    public string Caption;

    public bool enableColoring = false;
    public Color EnabledColor;
    public Color DisabledColor;
    public Color PressedColor;
    public Color AttentionColor;
    public float attentionBlinkSpeed = 1;
    public bool EnableAttention = false;
    public bool isExclusive;
    public ButtonController[] exclusiveIgnore;
    private ButtonController[] otherButtons;
    private ButtonState[] otherButtonStates;
    public tk2dSprite sprite;
    public tk2dSprite stroke;
    public tk2dSprite icon;

    public Rect defaultFrame;
    public Rect pressedFrame;
    
    private struct TouchContainer
    {
        public TouchLocation touch;
        public RaycastHit rayCastHit;
        
        public TouchContainer(TouchLocation loc, RaycastHit raycast)
        {
            touch = loc;
            rayCastHit = raycast;
        }
    }

    public Camera viewCamera;
    public TouchLocation LastTouch;

    private int touchID = -1;
    private static bool buttonIsPressed = false;
    private bool anchorPositionSet;

    private static ButtonController pressedButton;
    
    public Bounds boundingBox;
    public Vector3 boundingBoxRelativeCenter;

    public bool allowSlidePress;
    public float pressedScale = 1.2f;

    private static bool doRaycast = false;
    private static List<TouchContainer> touchHits = new List<TouchContainer>();

    public bool disableAllSounds;

    private static SfxPlayer globalButtonSounds;



    /// <summary>
    /// Child names must match exactly, case included; a child whose name differs leaves its slot
    /// null.
    /// </summary>
    private static void findAnchors()
    {
        GameObject anchorsGameObject = GameObject.Find("Screen anchors");

        screenAnchors = new tk2dCameraAnchor[3];
        foreach (tk2dCameraAnchor screenAnchor in anchorsGameObject.GetComponentsInChildren<tk2dCameraAnchor>())
        {
            if (screenAnchor.gameObject.name == "Lower left")
            {
                screenAnchors[(int)AnchorPosition.LowerLeft -1] = screenAnchor;
            }
            else if (screenAnchor.gameObject.name == "Lower right")
            {
                screenAnchors[(int)AnchorPosition.LowerRight -1] = screenAnchor;
            }
            else if (screenAnchor.gameObject.name == "Lower Center")
            {
                screenAnchors[(int)AnchorPosition.LowerCenter - 1] = screenAnchor;
            }
        }

        // Set even when some slots stayed empty, so later buttons reuse the array without
        // searching again.
        anchorsExist = true;
    }

    private void setAnchor()
    {
        // In promo mode the search runs again for every button instead of reusing the cached
        // array.
        if (!anchorsExist || Game.CurrentGame.promoMode)
        {
            findAnchors();

        }
        if (screenAnchorPosition != AnchorPosition.None)
        {
            // Only x and y follow the anchor, since the button keeps its own z and the z of
            // screenAnchorOffset is ignored. Example: an anchor at (5, 1, 0), a button at z 10 and
            // an offset of (0.5, 0.2, 3) give (5.5, 1.2, 10).
            float zValue = transform.position.z;

            transform.position = screenAnchors[(int)screenAnchorPosition - 1].transform.position;

            transform.position = new Vector3(transform.position.x, transform.position.y, zValue);
            transform.position += new Vector3(screenAnchorOffset.x, screenAnchorOffset.y, 0);

        }
    }
    

    void Start()
    {

        if (clickSound != null)
        {
            clickSound.playOnAwake = false;
        }

        base.Start();
        if (viewCamera == null)
            viewCamera = Camera.main;

        // An exclusive button disables every ButtonController in the scene, itself and the ignore
        // list included, then restores the saved states of the ignore list and of itself.
        // Afterward only those buttons keep their earlier states, and the earlier states of the
        // rest are kept in otherButtonStates.
        if (isExclusive)
        {
            ButtonState thisState = State;


            ButtonState[] ignores = new ButtonState[exclusiveIgnore.Length];
            for (int i = 0; i < exclusiveIgnore.Length; i++)
            {
                ignores[i] = exclusiveIgnore[i].State;
            }

            otherButtons = (ButtonController[])FindSceneObjectsOfType(typeof(ButtonController));
            otherButtonStates = new ButtonState[otherButtons.Length];
            for (int i = 0; i < otherButtonStates.Length; i++)
            {
                otherButtonStates[i] = otherButtons[i].State;
                otherButtons[i].State = ButtonState.Disabled;
            }

            for (int i = 0; i < exclusiveIgnore.Length; i++)
            {
                exclusiveIgnore[i].State = ignores[i];
            }

            State = thisState;
        }
        
        // Fills only the fields left unassigned, matching child names case-insensitively; the loop
        // variable hides the sprite field, so that field is reached through this.
        foreach (tk2dSprite sprite in GetComponentsInChildren<tk2dSprite>())
        {
            if (null == this.sprite && sprite.gameObject.name.ToLower() == "sprite")
                this.sprite = sprite;
            if (null == stroke && sprite.gameObject.name.ToLower() == "stroke")
                stroke = sprite;
            if (null == icon && sprite.gameObject.name.ToLower() == "icon")
                icon = sprite;
        }

        setAnchor();
        createBounds();
      
    }

    /// <summary>
    /// Copies the collider's local center and world bounds, then destroys the collider, so touch
    /// tests use boundingBox alone. A BoxCollider must therefore be present at Start, and the box
    /// size never changes after that.
    /// </summary>
    private void createBounds()
    {
        BoxCollider buttonCollider = GetComponent<BoxCollider>();
        boundingBoxRelativeCenter = buttonCollider.center;
        boundingBox = buttonCollider.bounds;

        Destroy(collider);
    }

    private void updateBounds()
    {
        // Only the center follows the transform; rotation and scale, including the pressed
        // scale-up, leave the box unchanged.
        boundingBox.center = transform.position + boundingBoxRelativeCenter;
    }

    void Update()
    {

        // Pressed buttons are drawn at pressedScale (1.2 by default), and every other state at 1.
        transform.localScale = Vector3.one * (State == ButtonState.Pressed ? pressedScale : 1);
        // Disabled has no case, so a disabled button ignores touches until Enable runs.
        switch (State)
        {
            case ButtonState.Clicked:
                // A click shows in State for a single frame; the next Update returns the button to
                // Enabled.
                State = ButtonState.Enabled;
                break;

            case ButtonState.Enabled:
 
                foreach (TouchLocation touch in TouchManager.GetState())
                {
                    // Without allowSlidePress, only a touch held for less than 0.033 s can start a
                    // press, so a finger dragged in from elsewhere does nothing. The first touch
                    // found inside wins.
                    if (allowSlidePress || touch.holdTime < 0.033f)
                    {
                        Vector3 wp = touch.WPosition;
                        // Moving the touch onto the button's z plane means the test depends on x
                        // and y only.
                        wp.z = transform.position.z;

                        if (boundingBox.Contains(wp))
                        {
                        

                            if (OnPressStarted != null)
                                OnPressStarted(this);

                            touchID = touch.ID;
                            State = ButtonState.Pressed;

                            break;
                        }
                    }
                }
                break;

            case ButtonState.Pressed:
                // Fires on every Pressed frame, including the frame on which the press ends.
                if (OnPressed != null)
                    OnPressed(this);

                bool touchExists = false;
                bool touchInside = false;
                foreach (TouchLocation touch in TouchManager.GetState())
                {
                    // Only the touch that started the press counts; other touches are ignored.
                    if (touch.ID == touchID)
                    {
                        touchExists = true;

                        Vector3 wp = touch.WPosition;
                        wp.z = boundingBox.center.z;
                        if (boundingBox.Contains(wp))
                        {
                            touchID = touch.ID;
                            State = ButtonState.Pressed;

                            touchInside = true;
                            break;
                        }

                        break;
                    }
                }

                // The tracked touch is gone, meaning it was lifted. A touch that strays outside
                // cancels the press on that frame, so a click needs a touch last seen inside. The
                // order is State, then OnClicked, then SendMessage, then the sound.
                if (!touchExists)
                {
                    State = ButtonState.Clicked;

                    if (OnClicked != null)
                        OnClicked(this);

                    if (TargetObject != null)
                        TargetObject.SendMessage(Command, Parameters, SendMessageOptions.DontRequireReceiver);

                    playClickSound();
                }
                else if (!touchInside)
                {
                    // The finger slid off, so the press ends without a click and a new touch must
                    // begin inside the box.
                    State = ButtonState.Enabled;
                    touchID = -1;
                }
                break;
        }
    }

    void LateUpdate()
    {
        updateBounds();
    }

    /// <summary>
    /// disableAllSounds silences both paths. The button's own clickSound plays only when the
    /// player's sfx setting is on, while the shared ButtonSounds player is looked up once, cached
    /// in a static and played without that check.
    /// </summary>
    private void playClickSound()
    {
        if (!disableAllSounds)
        {
            if (null != clickSound)
            {
                if (PlayerData.current.SfxEnabled)
                    clickSound.PlayOneShot(clickSound.clip);
            }
            else
            {
                if (null == globalButtonSounds)
                    globalButtonSounds = GameObject.Find("ButtonSounds").GetComponent<SfxPlayer>();

                globalButtonSounds.Play();
            }
        }
    }

    /// <summary>
    /// Hide also disables and Show also enables, so showing a button sets it back to Enabled even
    /// if it was disabled before it was hidden.
    /// </summary>
    public override void Hide()
    {
        Disable();
        base.Hide();
    }

    public override void Show()
    {
        Enable();
        base.Show();
    }

    /// <summary>
    /// Moves the object to the Ignore Raycast layer; Enable puts it back on the UIComponent layer.
    /// </summary>
    public override void Disable()
    {
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        State = ButtonState.Disabled;
        base.Disable();
    }

    public override void Enable()
    {
        State = ButtonState.Enabled;
        gameObject.layer = LayerMask.NameToLayer("UIComponent");
        base.Enable();
    }

    public static void Flush()
    {
        pressedButton = null;
        buttonIsPressed = false;
    }
}
