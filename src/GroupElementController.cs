/*
 * Drives one hexagonal group tile. Create builds it from a prefab, sizes it from a layout, fills
 * its image, caption and new-elements badge from the assigned GroupElements, and then leaves it
 * hidden at zero scale. ChangeState sets the Animator state and raises OnStateChanged after a
 * delay that depends on the transition; one-shot callbacks hang on that event. LateUpdate keeps
 * the scale at DefaultScale times RelativeScale every frame, while MakeHidden and MakeVisible swap
 * render layers and the badge. Touch handlers toggle the Animator's Selected flag and raise
 * OnClick with this controller.
 */
using DG.Tweening;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.datahelpers;
using ru.cyvomex.tanks.utils;
using UnityEngine;
using UnityEngine.UI;

public delegate void GroupElementStateChangedHandler();
public delegate void GroupCovertClickedHandler(GroupElementController clickedGroup);

public class GroupElementController : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Unscaled hexagon width times DefaultScale, plus the margin; UpdateSizeData fills it.
    /// </summary>
    [HideInInspector]
    public float HexagonSizeWidth;

    [HideInInspector]
    public float HexagonSizeH1;

    [HideInInspector]
    public float HexagonSizeH2;

    /// <summary>
    /// Cached in Awake and used by the touch handlers for the Selected flag.
    /// </summary>
    private Animator animator;
    private GroupElements _groupElements;
    private GameObject imageGameObject; 
    private GameObject textGameObject; 
    private GameObject newGameObject; 

    // This objects are required for set offsets when open some group
    private Vector2 activeGroupPositionRight = new Vector2(62.6f, 5f);
    /// <summary>
    /// World positions used by MoveToActivePosition, picked by the container's Side.
    /// </summary>
    private Vector2 activeGroupPositionLeft = new Vector2(-62.6f, 5f);

    public GroupNewElementsController NewElements;

    public Vector2 DefaultPosition;
    public Vector2 DefaultScale;
    /// <summary>
    /// Multiplier on DefaultScale applied in LateUpdate; Create sets it to 0, so a new tile starts
    /// at zero size.
    /// </summary>
    public float RelativeScale = 0.6f;
    public float Alpha = 1.0f;
    /// <summary>
    /// Last state passed to ChangeState. Awake sets it to hidden, and ChangeState reads it to
    /// choose the notification delay.
    /// </summary>
    private GroupElementState state;

    public GroupsContainerController GroupsContainer;

    /// <summary>
    /// Unscaled hexagon width and its two height parts; the full unscaled height is 8 * 2 + 16 =
    /// 32, as GetBounds computes.
    /// </summary>
    public static float HEXAGON_SIZE_WIDTH = 27.5f;
    public static float HEXAGON_SIZE_HEIGHT_1 = 8f;
    public static float HEXAGON_SIZE_HEIGHT_2 = 16f;

    public event GroupCovertClickedHandler OnClick;
    public event GroupElementStateChangedHandler OnStateChanged;

    public readonly Vector2 ActiveScale = new Vector2(0.6f, 0.6f);

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the group elements.
    /// </summary>
    /// <value>The group elements.</value>
    public GroupElements GroupElements
    {
        get
        {
            return _groupElements;
        }
        set
        {
            // Assigning a group redraws image, caption, object name and badge at once, so Awake
            // must already have cached the child objects.
            _groupElements = value;
            updateElementData();
        }
    }

    #endregion

    #region Unity Functions

    private void Awake()
    {
        state = GroupElementState.hidden;

        // Get animator component
        animator = GetComponent<Animator>();
        // Children are looked up by path; if one is missing, the .gameObject access throws here.
        imageGameObject = transform.FindChild("Image").gameObject;
        textGameObject = transform.FindChild("Canvas/Text").gameObject;
        newGameObject = transform.FindChild("New Elements").gameObject;

        NewElements = newGameObject.GetComponent<GroupNewElementsController>();
    }

    #endregion

    #region Public Functions

    public void MoveToActivePosition()
    {
        Vector2 pos = Vector2.zero;

        // With no container, or a Side that is neither Left nor Right, the tile tweens to the
        // world origin.
        if (GroupsContainer)
        {
            if (GroupsContainer.Side == RegionSide.Left)
            {
                pos = activeGroupPositionLeft;
            }
            else if (GroupsContainer.Side == RegionSide.Right)
            {
                pos = activeGroupPositionRight;
            }
        }

        // DOMove tweens the world position over 0.3 seconds. DefaultPosition stays unchanged, so
        // MoveToDefaultPosition can return there.
        transform.DOMove(pos, 0.3f);
    }

    public void MoveToDefaultPosition()
    {
        transform.DOMove(this.DefaultPosition, 0.3f);
    }

    private void stateChanged()
    {
        if (OnStateChanged != null)
        {
            OnStateChanged();
        }
    }

    /// <summary>
    /// Changes the state of the controller.
    /// </summary>
    /// <param name="newState">New state.</param>
    /// <param name="callback"></param>
    public void ChangeState(GroupElementState newState, System.Action callback = null)
    {
        // Cancelling first means only the latest transition notifies. Delays are 0.3 s into
        // visibleActive, 0.1 s from visibleActive back to visibleNormal, and 0.5 s for every other
        // transition; for example, hidden to visibleNormal notifies after 0.5 s.
        CancelInvoke("stateChanged");
        
        Animator animator = GetComponent<Animator>();
        animator.SetInteger("State", (int)newState);

        if (newState == GroupElementState.visibleActive)
        {
            Invoke("stateChanged", 0.3f);
        }
        else if ((newState == GroupElementState.visibleNormal) && (state == GroupElementState.visibleActive))
        {
            Invoke("stateChanged", 0.1f);
        }
        else
        {
            Invoke("stateChanged", 0.5f);
        }

        // Stored only after the delay is chosen, because the active-to-normal case compares
        // against the previous state.
        this.state = newState;

        if (callback != null) 
        {
            // The handler unsubscribes itself before calling back, so each callback runs once, on
            // the next OnStateChanged. If a later ChangeState cancels the pending notification,
            // the handler stays subscribed and runs on that later call's notification instead.
            GroupElementStateChangedHandler callbackFn = null;
            callbackFn = () => 
            {
                OnStateChanged -= callbackFn;
                callback();
            };
            OnStateChanged += callbackFn;
        }
    }

    #endregion

    #region Private Functions

    void LateUpdate()
    {
        // Only the x scale is compared. With DefaultScale 0.5 and RelativeScale 0.6, both axes
        // become 0.3, and they are written only when x differs.
        float newScale = this.DefaultScale.x * RelativeScale;
        
        if (newScale != this.transform.localScale.x)
        {
            this.transform.localScale = new Vector2(this.DefaultScale.x * RelativeScale, this.DefaultScale.y * RelativeScale);
        }
    }

    private void updateElementData()
    {
        // Change group element data
        string pictureName = this._groupElements.Picture.Replace(".png", string.Empty);
        // The picture name loses its .png suffix before the sprite lookup.
        Sprite elementPictureSprite = ImagesController.Instance.GetSpriteByName(pictureName);
        SpriteRenderer elementPictureRenderer = imageGameObject.GetComponent<SpriteRenderer>();
        elementPictureRenderer.sprite = elementPictureSprite;
        
        Vector2 spriteTargetSize = new Vector2(29, 19);

        // Fits the sprite into a 29 by 19 box and keeps its aspect. A 58 by 19 sprite gives scaleX
        // 0.5 and scaleY 1, so both axes use 0.5.
        float scaleY = spriteTargetSize.y / elementPictureSprite.bounds.size.y;
        float scaleX = spriteTargetSize.x / elementPictureSprite.bounds.size.x;
        
        var minScale = Mathf.Min(scaleX, scaleY);
        
        imageGameObject.transform.localScale = new Vector2(minScale,minScale);

        Text textGroupElement = textGameObject.GetComponent<Text>();
        textGroupElement.text = this._groupElements.Caption;

        gameObject.name = "Group " + this._groupElements.Id;

        // The badge is shown only for a positive count; a zero count leaves it as it was.
        var newCount = this._groupElements.GetNewElementsCount();
        if (newCount > 0)
        {
            NewElements.SetValueAndShow(newCount);
        }

    }

    private void OnTouchRelease()
    {
        if (OnClick != null)
        {
            // Passes this controller, so the listener knows which tile was touched.
            OnClick(this);
        }
    }

    private void OnTouchDown()
    {
        // Selected stays true in the Animator from touch down to touch up.
        this.animator.SetBool("Selected", true);
    }

    private void OnTouchUp()
    {
        this.animator.SetBool("Selected", false);
    }

    #endregion
    
    /// <summary>
    /// Updates size data
    /// </summary>
    /// <param name="scale">A new scale.</param>
    /// <param name="margin">New margin for hexagonals.</param>
    public void UpdateSizeData(float scale, float margin)
    {
        // Only the width and the first height part get the margin, not H2. With scale 0.5 and
        // margin 1, width is 27.5 * 0.5 + 1 = 14.75, H1 is 4 + 1 = 5 and H2 is 8.
        this.DefaultScale = new Vector2(scale, scale);
        HexagonSizeWidth = GroupElementController.HEXAGON_SIZE_WIDTH * DefaultScale.x;
        HexagonSizeH1 = GroupElementController.HEXAGON_SIZE_HEIGHT_1 * DefaultScale.x;
        HexagonSizeH2 = GroupElementController.HEXAGON_SIZE_HEIGHT_2 * DefaultScale.x;

        // MarginHexagons
        this.HexagonSizeWidth += margin;
        this.HexagonSizeH1 += margin;
    }

    /// <summary>
    /// Hide text and align image to center.
    /// </summary>
    public void HideText()
    {
        // The image is then centred on the tile by copying the tile's world position to it.
        this.textGameObject.SetActive(false);
        this.imageGameObject.transform.position = new Vector2(this.transform.position.x, this.transform.position.y);
    }

    /// <summary>
    /// Hide this group from game.
    /// </summary>
    public void MakeHidden()
    {
        gameObject.layer = LayerMask.NameToLayer("Hidden");

        // Iterating a Transform visits only direct children, so the nested Canvas/Text gets its
        // layer set separately below.
        foreach (Transform child in this.transform)
        {
            child.gameObject.layer = LayerMask.NameToLayer("Hidden");
        }

        this.NewElements.Hide();

        transform.FindChild("Canvas/Text").gameObject.layer = LayerMask.NameToLayer("Hidden");
    }

    /// <summary>
    /// Make this group visible.
    /// </summary>
    public void MakeVisible()
    {
        // Mirrors MakeHidden and also re-shows the badge when the group has new elements;
        // GroupElements must be set before this call.
        gameObject.layer = LayerMask.NameToLayer("Default");

        foreach (Transform child in this.transform)
        {
            child.gameObject.layer = LayerMask.NameToLayer("Default");
        }

        var newCount = this.GroupElements.GetNewElementsCount();
        if (newCount > 0)
        {
            NewElements.SetValueAndShow(newCount);
        }

        transform.FindChild("Canvas/Text").gameObject.layer = LayerMask.NameToLayer("Default");
    }

    /// <summary>
    /// Gets the bounds for this group container.
    /// </summary>
    /// <returns>New bounds.</returns>
    public Bounds GetBounds()
    {
        // Uses the hexagon without margin. At scale 0.5 the box is 13.75 wide and 32 * 0.5 = 16
        // high, centred on the world position, with z size 0.
        return new Bounds()
        {
            center = transform.position,
            size = new Vector3()
            {
                x = GroupElementController.HEXAGON_SIZE_WIDTH * DefaultScale.x,
                y = (GroupElementController.HEXAGON_SIZE_HEIGHT_1 * 2f + GroupElementController.HEXAGON_SIZE_HEIGHT_2) * DefaultScale.y
            }
        };
    }

    public static GroupElementController Create(Transform parent, GroupElements group, GroupElementLayout layout)
    {
        /* Create a group container object */

        // Load prefab and instantiate
        GameObject prefab = (GameObject)HashPrefab.Instance.get("Prefabs/GroupElementObject");
        // The parent is set with worldPositionStays false, so the tile keeps local zero values and
        // sits at the parent's origin.
        GameObject obj = (GameObject)UnityEngine.Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);

        // Set parent of obj as parent
        obj.transform.SetParent(parent, false);

        // Get GroupElementController for manage obj
        GroupElementController controller = obj.GetComponent<GroupElementController>();
        // Sizes are set before the group is assigned. The tile is then zeroed in scale and moved
        // to the Hidden layer until someone shows it.
        controller.UpdateSizeData(layout.Scale, layout.MarginHexagons);
        controller.GroupElements = group;
        controller.RelativeScale = 0f;
        controller.MakeHidden();

        // And return
        return controller;
    }

    public override string ToString()
    {
        // Prints a null caption when no group has been assigned yet.
        return string.Format("[GroupElementController: Caption={0}]", this.GroupElements != null ? this.GroupElements.Caption : null);
    }
}
