/*
 * Runs one side of the play area through three states: hidden, a grid of group tiles, and the
 * element list of the opened group. changeState drives the groups container and the elements
 * container for each transition, then raises OnChangeState after a delay, reporting the state held
 * at that moment. A click on a group tile toggles the side's active group in ActiveGame and
 * re-enters changeState; a click on an element toggles the active element and detects double
 * clicks. Drag events from the elements container are relayed unchanged, and Create builds a
 * region from a prefab and sets its Side.
 */
using UnityEngine;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.datahelpers;
using ru.cyvomex.tanks.utils;
using System;
using ru.cyvomex.tanks.audio;

public delegate void ChangeStateHandler (RegionState newState);
public delegate void ElementInfoHandler (Element element);

/// <summary>
/// Handler for control of group container. Allows hide/show the group container,
/// update group container, etc.
/// </summary>
public class RegionController : MonoBehaviour
{
    #region Fields
        
    public ElementsContainerController ElementsContainerController;
    public GroupsContainerController GroupsContainer;
    public RegionSide Side;

    #endregion
    
    #region Variables
    
    // For generate selected groups
    private const float groupSelectedOffsetFromCenter = 31f;
    /// <summary>
    /// Set in Start to 31 units left or right of the origin, according to Side.
    /// </summary>
    private Vector2 groupSelectedPosition;
    /// <summary>
    /// Current region state. changeState writes it right after starting a transition, so it can
    /// change again before the delayed notification fires.
    /// </summary>
    private RegionState state;
    /// <summary>
    /// Time of the last element click, used to detect a second click within 500 ms.
    /// </summary>
    private DateTime elementSelectedAt;
    /// <summary>
    /// The element last deselected by a click; a quick second click on it still counts as a double
    /// click.
    /// </summary>
    private ElementController previousSelectedElement;

    #endregion

    #region Events

    public event SelectElementHandler OnSelectElement;
    public event GroupsClickedHandler OnSelectGroup;
    public event ChangeStateHandler OnChangeState;
    public event EndDraggingHandler OnEndDragging;
    public event StartDraggingHandler OnStartDragging;
    public event ElementInfoHandler OnElementInfo;

    #endregion

    #region Public Functions

    /// <summary>
    /// Updates the group container from data
    /// </summary>
    public void UpdateGroups()
    {
        // Regeneration must come first, because AlignElements measures the newly built tiles and
        // uses the layout chosen during regeneration.
        Nation nation = GameData.Instance.ActiveGame.ActiveNation;
        
        GroupsContainer.RegenerateContent(nation);
        GroupsContainer.AlignElements(Side);
    }

    #endregion

    #region Event Callbacks

    private void stateChanged()
    {
        // Reports the state field as it is when the delayed call runs, not the state that
        // scheduled the call.
        if (OnChangeState != null)
        {
            OnChangeState(state);
        }
    }

    #endregion Event Callbacks
		
    #region Private Functions

    /// <summary>
    /// Changes the state of region controller.
    /// </summary>
    /// <param name="newState">State of region controller.</param>
    private void changeState(RegionState newState)
    {
        // Cancelling first means only the latest transition raises OnChangeState.
        CancelInvoke("stateChanged");

        if (newState == RegionState.Hidden)
        {
            // Hide all content
            GroupsContainer.Hide();
            this.ElementsContainerController.HideThenDestroy();

            // The Hidden notification also triggers the Awake handler that destroys the group
            // tiles, 0.7 s after hiding starts.
            Invoke("stateChanged", 0.7f);
        }
        else
        {
            if(GameData.Instance.ActiveGame == null)
            {
                Debug.Log("Cant switch to " + newState.ToString() + " because ActiveGame is Null");
                // Falls back to Hidden, which sets the state itself; the early return skips the
                // assignment at the end.
                changeState(RegionState.Hidden);

                return;
            }

            if(newState == RegionState.GroupVisible)
            {
                if(state == RegionState.ElementsVisible)
                {
                    // The elements must be gone before the active tile returns and the other tiles
                    // reappear, so DeactivateGroup waits for their removal.
                    this.ElementsContainerController.HideThenDestroy(() =>
                    {
                        this.GroupsContainer.DeactivateGroup();
                    });

                    // Clears the side's opened group, so the next tile click opens a group instead
                    // of closing one.
                    GameData.Instance.ActiveGame.SetActiveGroup(this.Side, null);
                }
                else
                {
                    GroupsContainer.Show();
                }

                Invoke("stateChanged", 0.7f);
            }
            else if(newState == RegionState.ElementsVisible)
            {
                // Load active element for current group
                GroupElements openedGroup = GameData.Instance.ActiveGame.GetActiveGroup(this.Side);
                
                if(openedGroup == null)
                {
                    Debug.Log("Cant switch to RegionState.ElementsVisible because no ActiveGroup found");
                    // Without an opened group, the region falls back to showing the group tiles.
                    changeState(RegionState.GroupVisible);
                    return;
                }
                
                // Handles a switch to another group while elements are showing. The current tile
                // is deactivated and the elements are removed; the callback then resets state to
                // Hidden, so the re-entry takes the activation branch below instead of looping
                // here. The early return keeps state at ElementsVisible until then.
                if(state == RegionState.ElementsVisible)
                {
                    GroupsContainer.DeactivateGroup();
                    this.ElementsContainerController.HideThenDestroy(() => 
                    {
                        this.state = RegionState.Hidden;
                        this.changeState(RegionState.ElementsVisible);
                    });
                    return;
                }
                else
                {
                    // The callback runs once the chosen tile reports visibleActive, 0.3 s after
                    // its ChangeState. Elements are generated only while the game screen is the
                    // active screen; otherwise the region only reports its state, after 0.5 s.
                    this.GroupsContainer.ActivateGroup(openedGroup, () => 
                    {
                        if(SceneController.Instance.ActiveScreenController is GameScreenController)
                        {
                            this.ElementsContainerController.Generate(this.Side, openedGroup);
                            this.ElementsContainerController.Show();
                            
                            Invoke("stateChanged", 0.3f);
                        }
                        else
                        {
                            Invoke("stateChanged", 0.5f);
                        }
                    });
                    
                    if(OnSelectGroup != null)
                    {
                        // The lookup returns null when no tile holds the opened group, and that
                        // null is passed on.
                        GroupElementController selectedGroupElement = GroupsContainer.FindGroupElementControllerByGroup(openedGroup);
                        OnSelectGroup(selectedGroupElement);
                    }
                }
            }
        }
        
        // Reached directly for Hidden, GroupVisible and a first ElementsVisible.
        state = newState;
    }

    #endregion

    #region Pubic Functions

    public void Show(GroupElements openedGroup = null, Element selectedElement = null)
    {
        // Only whether openedGroup is null matters; the group shown is read from ActiveGame for
        // this side.
        if (openedGroup != null)
        {
            this.changeState(RegionState.ElementsVisible);
        }
        else
        {
            this.changeState(RegionState.GroupVisible);
        }
    }

    public void Hide()
    {
        this.changeState(RegionState.Hidden);
    }

    #endregion
    
    #region Event callbacks

    /// <summary>
    /// Обработчик нажатия на иконку группы элементов.
    /// </summary>
    /// <param name="selectedGroupController">Нажатая иконка группы элементов.</param>
    private void clickOnGroupElement(GroupElementController selectedGroupController)
    {
        // Clicks arrive from the groups container, which drops any click within 500 ms of the last
        // accepted one. While a group is open, any tile click closes it; otherwise the clicked
        // tile's group opens.
        ActiveGame activeGame = GameData.Instance.ActiveGame;

        GroupElements openedGroup = activeGame.GetActiveGroup(this.Side);

        if(openedGroup != null)
        {
            AudioFxSound.Instance.Play("group_close");
            activeGame.SetActiveGroup(Side, null);
            
            this.changeState(RegionState.GroupVisible);
        }
        else
        {
            activeGame.SetActiveGroup(Side, selectedGroupController.GroupElements);
            this.changeState(RegionState.ElementsVisible);
        }
    }

    /// <summary>
    /// Handles click on element.
    /// </summary>
    /// <param name="selectedElement">Selected element.</param>
    private void clickOnElement(ElementController selectedElement)
    {
        ActiveGame activeGame = GameData.Instance.ActiveGame;

        // This code not permit users working with game if tank generation process
        if (activeGame.isDisableSelectedElement)
            return;

        // Example: element A is clicked at 0 s and becomes active. A second click at 0.3 s is
        // under 500 ms and A is active, so OnElementInfo fires, and A is then deselected because
        // it is the active element. A single click plays one of three random clips instead.
        Element activeElement = activeGame.GetActiveElement (Side);

        // Check if user making doubleclick on element.
        if ((DateTime.Now - this.elementSelectedAt).TotalMilliseconds < 500)
        {
            // This means, that user wants view element info. Calls callback.
            if(previousSelectedElement == selectedElement || activeElement == selectedElement.Element)
            {
                if(OnElementInfo != null)
                {
                    OnElementInfo(selectedElement.Element);
                }
            }
        }
        else
        {
            // Play random sounds if single click occurs.
            AudioFxSound.Instance.PlayRandomClips("Tank_Masters_3_1", "Tank_Masters_3_2", "Tank_Masters_3_3");
        }

        // When active element same selected this means element must be deactivated.
        if(activeElement == selectedElement.Element)
        {
            // Remembered so that a quick click on the same element right after deselecting it
            // still shows its info.
            previousSelectedElement = selectedElement;

            // Nulling both turns this into a deselection: the container, ActiveGame and
            // OnSelectElement all receive null.
            selectedElement = null;
            activeElement = null;
        }
        else
        {
            activeElement = selectedElement.Element;
        }

        // Restore previous time element selected.
        this.elementSelectedAt = DateTime.Now;
        
        // Save active element
        this.ElementsContainerController.ActivateElement(activeElement);
        activeGame.SetActiveElement(Side, activeElement);
        
        // Call delegate.
        if(OnSelectElement != null)
        {
            OnSelectElement(selectedElement);
        }
    }

    /// <summary>
    /// Container references come from the named children and replace any values set in the
    /// Inspector. The click, selection and drag handlers are wired once here.
    /// </summary>
    private void Awake()
    {
        // Set default group state
        state = RegionState.Hidden;

        // Store elements container area
        GameObject elementsContainer = transform.FindChild("Elements Container").gameObject;
        GameObject groupContainer = transform.FindChild("Groups Container").gameObject;
        
        ElementsContainerController = elementsContainer.GetComponent<ElementsContainerController>();
        GroupsContainer = groupContainer.GetComponent<GroupsContainerController>();
        GroupsContainer.OnClick += this.clickOnGroupElement;
        
        ElementsContainerController.OnSelectElement += this.clickOnElement;
        ElementsContainerController.OnEndDragging += (ElementController dragged, ElementController dropTarget) =>
        {
            if (OnEndDragging != null)
                OnEndDragging(dragged, dropTarget);
        };
        ElementsContainerController.OnStartDragging += (ElementController dragged) =>
        {
            if (OnStartDragging != null)
                OnStartDragging(dragged);
        };

        // Group tiles are destroyed when the delayed Hidden notification fires, so a later show
        // needs UpdateGroups to rebuild them.
        OnChangeState += (RegionState newState) =>
        {
        	if(newState == RegionState.Hidden)
			{
            	this.GroupsContainer.Clear();
            }
        };
    }
    
    private void Start()
    {
        groupSelectedPosition = Vector2.zero;
        // For example, Left gives (-31, 0) and any other side gives (31, 0).
        groupSelectedPosition.x = (Side == RegionSide.Left) ? -1f * groupSelectedOffsetFromCenter : groupSelectedOffsetFromCenter;
    }
    
    #endregion

    #region Public functions

    /// <summary>
    /// Instantiate runs Awake at once, but Start runs later, so the Side set below is already in
    /// place when Start computes the offset.
    /// </summary>
    public static RegionController Create(Transform parent, RegionSide side)
    {
        GameObject prefab = (GameObject) HashPrefab.Instance.get("Prefabs/Region");
        GameObject regionContainer = (GameObject) UnityEngine.Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        // Assigning transform.parent keeps the world position, which here is the origin.
        regionContainer.transform.parent = parent;

        RegionController controller = regionContainer.GetComponent<RegionController>();
        controller.Side = side;
        
        return controller;
    }


    public ElementController GetElementController(Element element)
    {
        // Linear search of the current element controllers; returns null when none holds the
        // element.
        foreach (ElementController elementController in this.ElementsContainerController.Elements)
        {
            if(elementController.Element == element)
            {
                return elementController;
            }
        }

        return null;
    }

    /// <summary>
    /// Hides every element except the up to two given ones. The active tile is then hidden, and all
    /// tiles are destroyed when its hidden notification fires 0.5 s later.
    /// </summary>
    public void HideForCombination(ElementController combinationElement = null, ElementController secondElement = null)
    {
        foreach (ElementController elementController in this.ElementsContainerController.Elements)
        {
            if(elementController != combinationElement && elementController != secondElement)
            {
                elementController.Hide();
            }
        }

        if(this.GroupsContainer.ActiveGroupController != null)
        {
            this.GroupsContainer.ActiveGroupController.ChangeState(GroupElementState.hidden, () => 
                                                                   {
                this.GroupsContainer.Clear();
            });
        }

        // Only AlignElements finds the back arrow, so UpdateGroups must have run before this call.
        this.GroupsContainer.GroupBackArrow.Hide();
    }

    public void DismissNewElementsForGroup(GroupElements group)
    {
        // Stops at the first tile that shows this group.
        foreach (var groupController in GroupsContainer.Groups)
        {
            if (groupController.GroupElements == group)
            {
                groupController.NewElements.Hide();
                break;
            }
        }
    }

    #endregion
}
