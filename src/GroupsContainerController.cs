using DG.Tweening;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.datahelpers;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public delegate void GroupsClickedHandler(GroupElementController clickedGroup);

/// <summary>
/// Control for group container.
/// </summary>
public class GroupsContainerController : MonoBehaviour
{
    #region Fields

    private GroupElementLayout usedLayout;

    [HideInInspector]
    public List<GroupElementController> Groups = new List<GroupElementController>();

    [HideInInspector]
    public Bounds Bounds;

    #endregion

    #region Public fields

    public GameObject GroupElementPrefab;
    public RegionSide Side;

    public GroupElementController ActiveGroupController;

    public GroupBackArrowController GroupBackArrow;
    private DateTime lastTimeClick;


	#endregion

    #region Events

    public event GroupsClickedHandler OnClick;

    #endregion

    #region Private Functions

    /// <summary>
    /// Updates the group element positions.
    /// </summary>
    private void updateElementPositions()
    {
        // Calculate sizes
        GroupElementController firstGroup = Groups[0];

        // Update positions
        int index = 0;

        foreach (GroupElementController groupController in Groups)
        {
            ElementPositionInLayout position = this.usedLayout.GetElementPosition(index);

            // Odd rows shift half a width for the offset hexagon grid; e.g. Q=2, R=1, width 15.75
            // gives x = 31.5+7.875 = 39.375.
            float x = position.Q * firstGroup.HexagonSizeWidth + (position.R % 2) * firstGroup.HexagonSizeWidth / 2f;
            // Rows step down by H1+H2 so neighbouring hexagons interlock vertically.
            float y = -1f * (firstGroup.HexagonSizeH1 + firstGroup.HexagonSizeH2) * position.R;
           
            groupController.transform.position = new Vector2(x, y);
            index++;
        }
    }

    #endregion

    #region Public functions

    #region Event callbacks

    /// <summary>
    /// Активировать выбранную группу, деактивировать, остальные.
    /// </summary>
    /// <param name="activeGroup">Выбранная группа.</param>
    public void ActivateGroup(GroupElements activeGroup, System.Action callback = null)
    {
        foreach (GroupElementController groupController in Groups) 
        {
            if (groupController.GroupElements == activeGroup) 
            {
                groupController.ChangeState(GroupElementState.visibleActive, callback);
                groupController.MakeVisible();
                ActiveGroupController = groupController;
                GroupBackArrow.Show();
            } 
            else 
            {
                groupController.ChangeState(GroupElementState.hidden);
            }
        }
    }

    /// <summary>
    /// Деактивировать группу возвращая все группы в начальное положение.
    /// </summary>
    public void DeactivateGroup(System.Action callback = null)
    {
    	// The other groups come back only after the active one has finished returning to normal,
    	// via its state-change callback, which then calls the caller's callback.
    	ActiveGroupController.ChangeState(GroupElementState.visibleNormal, () =>
		{
            foreach (GroupElementController groupController in Groups) 
            {
                if (groupController != ActiveGroupController) 
                {
                    groupController.ChangeState(GroupElementState.visibleNormal);
                    groupController.MakeVisible();
                }
            }
            if (callback != null)
                callback();
        });

        ActiveGroupController.MakeVisible();
        GroupBackArrow.Hide();
    }
    #endregion

    #region Public functions

	/// <summary>
	/// Allows align all group elements in group container. This function call when
	/// group container has fill with group elements.
	/// </summary>
	/// <param name="alignSide">Align side.</param>
	public void AlignElements(RegionSide alignSide)
    {
        // Starting bounds are a unit box at the origin, so the origin is always inside the
        // encapsulated area.
        Bounds = new Bounds(Vector3.zero, Vector3.one);

        Vector2 cameraSize;
        cameraSize.y = Camera.main.orthographicSize * 2;
        cameraSize.x = cameraSize.y * Camera.main.aspect;

        // Align elements
        Side = alignSide;

        var backArrowGameObjectLeftPath = "GameHolder/Back Arrow Left";
        var backArrowGameObjectRightPath = "GameHolder/Back Arrow Right";
        
        var backArrowGameObjectName = Side == RegionSide.Left ? backArrowGameObjectLeftPath : backArrowGameObjectRightPath;
        
        GroupBackArrow = GameObject.Find(backArrowGameObjectName).GetComponent<GroupBackArrowController>();

        foreach (GroupElementController groupController in Groups)
        {
            Bounds.Encapsulate(groupController.GetBounds());
        }

        // offset1 moves the bounds centre to the origin; offset2 then pushes the grid to its side
        // and down by OffsetTop.
        Vector3 offset1 = new Vector3(-1f * Bounds.center.x, -1f * Bounds.center.y, 0f);
        Vector2 padding;
        // Padding centres the grid in its half-screen: a quarter of the camera width minus the
        // half-width of the bounds.
        padding.x = cameraSize.x / 4f - Bounds.extents.x;
        Vector3 offset2 = new Vector3(0, usedLayout.OffsetTop, 0);

        if (alignSide == RegionSide.Left)
        {
            offset2.x = -1f * Bounds.extents.x - usedLayout.OffsetRight - padding.x;
        }
        else
        {
            offset2.x = Bounds.extents.x + usedLayout.OffsetRight + padding.x;
        }

        foreach (GroupElementController groupController in Groups)
        {
            groupController.transform.position += offset1 + offset2;
            // DefaultPosition is recorded after alignment so MoveToDefaultPosition returns to the
            // aligned spot.
            groupController.DefaultPosition = groupController.transform.position;
        }
    }

    /// <summary>
    /// Clears the container content.
    /// </summary>
    public void ClearContent()
    {
        foreach (GroupElementController group in Groups)
        {
            Destroy(group.gameObject);
        }

        Groups.Clear();
    }

    /// <summary>
    /// Generates groups based on the user's opened groups.
    /// </summary>
    /// <param name="nation">Nation to take groups from.</param>
    public void RegenerateContent(Nation nation)
    {
        if (Groups.Count > 0) ClearContent();

        transform.position = Vector2.zero;

        /* From all opened groups, calculate elements count */
        int groupsCount = nation.GetGroupsCount(true);

        // The layout is picked from the count of opened groups only, matching the groups created
        // below.
        usedLayout = GameData.Instance.GetMatchedLayout(groupsCount);

        // Load groups for current nation
        List<GroupElements> groups = nation.GetSortedGroups();

        foreach (GroupElements group in groups)
        {
            if(!group.isOpened())
                continue;

            GroupElementController container = GroupElementController.Create (transform, group, this.usedLayout);
            container.GroupsContainer = this;
            container.OnClick += (GroupElementController clickedGroup) =>
            {
                if(OnClick != null)
                {
                    // Taps less than 500 ms after the last accepted one are ignored, so a double
                    // tap toggles a group once.
                    if((DateTime.Now - lastTimeClick).TotalMilliseconds > 500)
                    {
                        lastTimeClick = DateTime.Now;
                        OnClick(clickedGroup);
                    }
                }
            };

            Groups.Add(container);
        }

        // Guards updateElementPositions, which reads Groups[0].
        if (Groups.Count > 0) this.updateElementPositions();
    }

    /// <summary>
    /// Hide all group elements.
    /// </summary>
    public void Hide()
    {
        // The arrow is found by AlignElements, so a region hidden before its first show has none.
        if (this.GroupBackArrow != null)
            this.GroupBackArrow.Hide();

        foreach (GroupElementController elementGroup in Groups)
        {
            elementGroup.ChangeState(GroupElementState.hidden);
        }
    }

    /// <summary>
    /// Shows all group elements.
    /// </summary>
    public void Show()
    {
        foreach (GroupElementController elementGroup in Groups)
        {
            elementGroup.MakeVisible();
            elementGroup.ChangeState(GroupElementState.visibleNormal);
        }
    }

    /// <summary>
    /// Clear this instance.
    /// </summary>
    public void Clear()
    {
        foreach (GroupElementController item in Groups)
        {
            Destroy(item.gameObject);
        }

        Groups.Clear();
    }

    #endregion

    public GroupElementController FindGroupElementControllerByGroup(GroupElements group)
    {
        GroupElementController groupController = null;
		
        foreach (GroupElementController _groupController in Groups)
		{
            if(_groupController.GroupElements == group)
			{
                groupController = _groupController;
                break;
            }
        }
		
        return groupController;
    }

    #endregion

	private void Update () {
		
	}
}
