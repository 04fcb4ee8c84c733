/*
 * Coordinates the left and right element regions and turns a pair of chosen elements into a
 * combination attempt. Start creates both regions and routes their selection, drag and group
 * events here, so Show and the other methods depend on Start having run. A pair comes either from
 * the selections stored in the active game or from dropping one tile onto another, and
 * FindValidCombination picks the success path or the wrong-combination feedback. On success
 * RunElementCombination locks input, animates both tiles, opens the result elements and shows a
 * result dialog; closing it runs OnReactionClose, which unlocks input and re-shows the regions.
 */
using System.Collections.Generic;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.achievement;
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.datahelpers;
using UnityEngine;
using UnityEngine.UI;

public delegate void GameExitHandler();

public delegate void WrongCombinationPlayed();

public delegate void SuccessCombinationPlayed(ElementCombination elementCombination);

public delegate void ActiveElementChangedHandler(ElementController elementController);

public delegate void OnCreateDialogNewElementHD(DialogCreateNewElementHD dialogCreateNewElementHD);

public class GameHolderController : MonoBehaviour
{
    [HideInInspector] 
    public RegionController LeftRegion;

    [HideInInspector] 
    public RegionController RightRegion;

    public event GameExitHandler OnHide;
    public event WrongCombinationPlayed OnWrongCombination;
    public event SuccessCombinationPlayed OnSuccessCombination;
    public event ActiveElementChangedHandler OnActiveElementChanged;
    public event OnCreateDialogNewElementHD onCreateDialogNewElementHD;

    private GameMenuController gameMenuController;

    /// <summary>
    /// Static so tiles can check it in their touch handlers; set at the end of
    /// RunElementCombination and cleared in OnReactionClose.
    /// </summary>
    public static bool AnimationInProgress = false;

    public void Show()
    {
        Show(null, true);
    }

    public void Show(System.Action callback, bool updateGroups)
    {
        if (callback != null)
        {
            // Declared before it is assigned so the lambda can unsubscribe itself; the callback
            // therefore runs once, on the left region's next state change.
            ChangeStateHandler callbackFn = null;
            callbackFn = newState =>
            {
                LeftRegion.OnChangeState -= callbackFn;
                callback();
            };
            LeftRegion.OnChangeState += callbackFn;
        }
        
        if (updateGroups)
        {
            LeftRegion.UpdateGroups();
            RightRegion.UpdateGroups();
        }

        ActiveGame game = GameData.Instance.ActiveGame;

        LeftRegion.Show(game.SelectedLeftGroup, game.SelectedLeftElement);
        RightRegion.Show(game.SelectedRightGroup, game.SelectedRightElement);
        
    }
    
    public void Hide()
    {
        LeftRegion.Hide();
        RightRegion.Hide();
    }

    public void AnimationEventOnHide()
    {
        if (OnHide != null)
            OnHide();
    }

    public void RunElementCombination(ElementCombination elementCombination, ElementController leftElement,
        ElementController rightElement)
    {
        Debug.Log("RunElementCombination: leftElement: " + leftElement + ", rightElement: " + rightElement);
        // Read before the loop below marks result elements opened, so it holds the value from
        // before this combination.
        bool isOpenedNewElement = elementCombination.HasNewElement();

        AudioFxSound.Instance.Play(elementCombination.GetSfxName());
        // Prevent spamming combinations, hide Menu and Mixer Button
        ActiveGame activeGame = GameData.Instance.ActiveGame;
        activeGame.isDisableSelectedElement = true;

        GameScreenController controller = (GameScreenController) SceneController.Instance.ActiveScreenController;
        controller.HideUI();

        leftElement.Selected = false;
        rightElement.Selected = false;
        
        // When both tiles come from one region, the other region is hidden entirely and the shared
        // region gets both tiles for HideForCombination; otherwise each region gets its own tile.
        if (leftElement.ElementsContainer.Side == rightElement.ElementsContainer.Side)
        {
            if (leftElement.ElementsContainer.Side == RegionSide.Left)
            {
                RightRegion.Hide();
                LeftRegion.HideForCombination(leftElement, rightElement);

            }
            else
            {
                LeftRegion.Hide();
                RightRegion.HideForCombination(leftElement, rightElement);
            }
        }
        else
        {
            LeftRegion.HideForCombination(leftElement);
            RightRegion.HideForCombination(rightElement);
        }
            

        
		Vector3[] leftPath = WayPointsController.Instance.GetRandomPath();
		Vector3[] rightPath = WayPointsController.Instance.GetRandomPath(leftPath);
                                                  
        // The two tiles fly to mirrored end points at x -21.9 and 21.9, both at y 41.8.
        leftElement.PlayCombination(leftPath, new Vector2(-21.9f, 41.8f));
        // Only the right tile's flight carries the callback, so the result dialog is built once,
        // when the right tile finishes its path.
        rightElement.PlayCombination(rightPath, new Vector2(21.9f, 41.8f), () =>
        {
            ResultStruct resultData = new ResultStruct();

            resultData.elements = new EventStruct[]
            {
                new EventStruct(leftElement.Element, leftElement.transform.position),
                new EventStruct(rightElement.Element, rightElement.transform.position)
            };
            
            resultData.response = elementCombination.result;

            DialogCreateNewElementHD dialogCreateNewElementHd =
                DialogCreateNewElementHD.ShowResult(resultData, SceneController.Instance.Canvas.transform);
	        
            // Closing the dialog unlocks input through OnReactionClose, then records the
            // achievement and reports a new element if one was found.
            dialogCreateNewElementHd.handleClose += () =>
            {
                OnReactionClose();
                
                AchievementController.Instance.newCombination(elementCombination);
                
                if(isOpenedNewElement)
	                MATHelpers.ViewNewElement();
            };

            if (onCreateDialogNewElementHD != null)
                onCreateDialogNewElementHD(dialogCreateNewElementHd);
            
        });
        
        List<string> pictureNames = new List<string>();        
        
        // This loop runs right away rather than in the animation callback, so the result pictures
        // and any unopened group pictures go to LoadSyncImagesFromBundle while the tiles are still
        // flying.
        foreach (Element e in elementCombination.result)
        {
            pictureNames.Add(e.PictureName);
            
            if(!e.Group.isOpened())
                pictureNames.Add(e.Group.PictureName);
            
            // Only elements not yet opened are flagged as new, opened, reported and saved; the
            // save runs once for each such element.
            if (!e.IsOpen())
            {
                e.IsNewElement = true;
                e.makeOpened();
				
			    MATHelpers.OpenElement(e);
                GameData.Instance.SaveStatusElements();
            }
        }

        GameHistory.Instance.addHistoryCombination(elementCombination);
        
        ImagesController.Instance.LoadSyncImagesFromBundle(pictureNames);

        // Set after the setup above; tiles ignore touches while it is true.
        AnimationInProgress = true;

        if (OnSuccessCombination != null)
            OnSuccessCombination(elementCombination);
    }

    /// <summary>
    /// Decides from the selections stored in the active game rather than from the tapped tile; the
    /// tapped tile is reported as active only while one side still has no selection.
    /// </summary>
    private void elementSelected(RegionSide side, ElementController elementController = null)
    {
        ActiveGame activeGame = GameData.Instance.ActiveGame;
        Element left = activeGame.GetActiveElement(RegionSide.Left);
        Element right = activeGame.GetActiveElement(RegionSide.Right);
        
        ElementController leftController = LeftRegion.GetElementController(left);
        ElementController rightController = RightRegion.GetElementController(right);

        // Both stored selections are cleared and both tiles deselected before the attempt, so a
        // failed pair leaves nothing selected.
        if (left != null && right != null)
        {
            // And other selected, so find reaction
            ElementCombination elementCombination =
                GameData.Instance.FindValidCombination(left, right);

            activeGame.SetActiveElement(RegionSide.Left, null);
            activeGame.SetActiveElement(RegionSide.Right, null);
            
            if(leftController)
                leftController.Selected = false;
            if(rightController)
                rightController.Selected = false;
            
            changeActiveElement(null);
            
            if (elementCombination != null)
            {
                leftController.BringToFront();
                RunElementCombination(elementCombination, leftController, rightController);
            }
            else
            {
                AudioFxSound.Instance.PlayRandomClips("Tank_Masters_9_1", "Tank_Masters_9_2", "Tank_Masters_9_3");
                
                if(leftController)
                    leftController.PlayWrongCombination();
                if(rightController)
                    rightController.PlayWrongCombination();
                
                if (OnWrongCombination != null)
                    OnWrongCombination();
            }
        }
        else
        {
            changeActiveElement(elementController);
        }
    }

    void changeActiveElement(ElementController elementController)
    {
        if(OnActiveElementChanged!=null)
            OnActiveElementChanged(elementController);
    }

    void onDragStart(ElementController dragged)
    {
        changeActiveElement(dragged);
    }
    
    /// <summary>
    /// Prefers the left side's stored selection and falls back to the right; listeners get the tile
    /// only if it still reports Selected, otherwise null.
    /// </summary>
    void restoreActiveElement()
    {
        ActiveGame activeGame = GameData.Instance.ActiveGame;

        RegionSide side = RegionSide.Left;
        Element element = activeGame.GetActiveElement(side);

        if (element == null)
        {
            side = RegionSide.Right;
            element = activeGame.GetActiveElement(side);
        }
        
        if (element == null)
            changeActiveElement(null);
        else
        {
            
            ElementController controller;
            if (side == RegionSide.Left)
            {
                controller = LeftRegion.GetElementController(element);
            }
            else
            {
                controller = RightRegion.GetElementController(element);
            }

            if (controller != null && controller.Selected)
                changeActiveElement(controller);
            else
                changeActiveElement(null);
        }
    }


    private void onDragEnd(ElementController dragged, ElementController dropTarget, RegionSide dragFromSide)
    {
        ElementCombination combination = null;
        
        // A tile dropped on nothing has already sent itself back, so only the selection is
        // restored here.
        if (dropTarget == null)
        {
            restoreActiveElement();
            return;
        }
     
        // A placeholder target has no Element, so no combination is looked up and the dragged tile
        // is simply reverted below.
        if(dragged.Element != null && dropTarget.Element != null)
            combination =  GameData.Instance.FindValidCombination(dragged.Element, dropTarget.Element);

        if (combination != null)
        {
            changeActiveElement(null);
            // The tile from the left region goes in as the left argument; when both come from the
            // right region, the drop target takes that place and RunElementCombination tells the
            // case apart by comparing container sides.
            if(dragFromSide == RegionSide.Left)
                RunElementCombination(combination, dragged, dropTarget);
            else
                RunElementCombination(combination, dropTarget, dragged);
        }
        else
        {
            restoreActiveElement();
            if (dropTarget.Element != null)
            {
                AudioFxSound.Instance.PlayRandomClips("Tank_Masters_9_1", "Tank_Masters_9_2", "Tank_Masters_9_3");
                
                dragged.RevertElementToStartPosition();
                dropTarget.PlayWrongCombination();
                if (OnWrongCombination != null)
                    OnWrongCombination();
            }
            else
            {
                dragged.RevertElementToStartPosition();
            }
        }
        
    }

    void onGroupSelected(GroupElementController selectedGroup)
    {
        AudioFxSound.Instance.Play("group_open");
        // New-element markers are cleared in the group data and in both regions.
        GameData.Instance.ActiveGame.ActiveNation.Groups[selectedGroup.GroupElements.Id].DismissNewElements();
        LeftRegion.DismissNewElementsForGroup(selectedGroup.GroupElements);
        RightRegion.DismissNewElementsForGroup(selectedGroup.GroupElements);
        // Restores the active element after 0.5 s, called by name through Invoke.
        Invoke("restoreActiveElement", 0.5f);
    }

    // Use this for initialization
    void Start()
    {
        LeftRegion =  RegionController.Create(this.transform, RegionSide.Left);
        RightRegion =  RegionController.Create(this.transform, RegionSide.Right);

        // The lambdas add the region side, which onDragEnd needs to order the pair.
        LeftRegion.OnSelectElement += ec => { elementSelected(RegionSide.Left, ec); };
        RightRegion.OnSelectElement += ec => { elementSelected(RegionSide.Right, ec); };

        LeftRegion.OnEndDragging += (dragged, dropTarget) => {  onDragEnd(dragged, dropTarget, RegionSide.Left); };
        RightRegion.OnEndDragging += (dragged, dropTarget) => {  onDragEnd(dragged, dropTarget, RegionSide.Right); };
        
        LeftRegion.OnSelectGroup += onGroupSelected;
        RightRegion.OnSelectGroup += onGroupSelected;
        
        LeftRegion.OnStartDragging += onDragStart;
        RightRegion.OnStartDragging += onDragStart;
    }
    

    /// <summary>
    /// Undoes the lock from RunElementCombination: it clears AnimationInProgress and
    /// isDisableSelectedElement, clears both active groups and restores the UI, then hides both
    /// regions and calls Show by name after 0.2 s.
    /// </summary>
    void OnReactionClose()
    {
        AnimationInProgress = false;
        ActiveGame activeGame = GameData.Instance.ActiveGame;
        activeGame.SetActiveGroup(RegionSide.Left, null);
        activeGame.SetActiveGroup(RegionSide.Right, null);
        activeGame.isDisableSelectedElement = false;
        GameScreenController controller = (GameScreenController) SceneController.Instance.ActiveScreenController;
        controller.ShowUI();

        LeftRegion.Hide();
        RightRegion.Hide();
        Invoke("Show", 0.2f);
    }
}
