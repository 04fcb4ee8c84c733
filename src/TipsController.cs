/*
 * Runs the in-game tips menu, which has three buttons (element, combination, groups) whose
 * counters mirror the shop balances of the matching tip items. Each of the three tip actions
 * checks its balance and picks a random combination of opened elements that yields something not
 * yet opened. It then reports the use to the server and analytics, applies the tip and takes one
 * item. Awake builds the button map and subscribes to balance changes; OnDestroy unsubscribes.
 * Show toggles the menu, and Hide closes it and destroys the object after a delay. A static helper
 * marks elements whose pairing with the active element yields nothing new.
 */
using System;
using System.Collections.Generic;
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.datahelpers;
using Element = ru.cyvomex.tanks.Element;
using GameData = ru.cyvomex.tanks.datahelpers.GameData;
using Random = System.Random;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public delegate void TipCombinationHandler();

public class TipsController : MonoBehaviour {
    GameObject tipElementResultPrefab;

    public event ShowTipsMenuHandler   OnShowTipsMenu;
    public event TipCombinationHandler OnTipCombination;

    /// <summary>
    /// Keyed by TipType and filled by generateButtons during Awake; updateCounters indexes all
    /// three keys, so it depends on Awake having run.
    /// </summary>
    public Dictionary<TipType, ButtonTipController> buttons;
    public GameObject ButtonTipPrefab;
    /// <summary>
    /// Static, so every TipsController shares one generator for picking combinations.
    /// </summary>
    private static Random rnd = new Random();

    /* Update the counters on balance change events  */
    public void updateCounters(ShopItemModel item = null) {
        buttons[TipType.Element].UpdateCounter(ShopInventoryWrapper.GetItemBalance("tip.element.item"));
        buttons[TipType.Combination].UpdateCounter(ShopInventoryWrapper.GetItemBalance("tip.combination.item"));
        buttons[TipType.Groups].UpdateCounter(ShopInventoryWrapper.GetItemBalance("tip.group.item"));
    }


    /* Set up buttons with descriptions at start */
    private void generateButtons() {
        var localizeManager = LanguageManager.Instance;

        // Paths are relative to this object; if a child is missing, FindChild returns null and
        // .gameObject throws.
        var element = transform.FindChild("Wrapper/Button Tip Element").gameObject;
        var combination = transform.FindChild("Wrapper/Button Tip Combination").gameObject;
        var group = transform.FindChild("Wrapper/Button Tip Group").gameObject;

        buttons[TipType.Element] = element.GetComponent<ButtonTipController>();
        buttons[TipType.Combination] = combination.GetComponent<ButtonTipController>();
        buttons[TipType.Groups] = group.GetComponent<ButtonTipController>();

        buttons[TipType.Combination].SetCaption(localizeManager.GetTextValue("Tips.Combination.Caption"));
        buttons[TipType.Combination].SetDescription(localizeManager.GetTextValue("Tips.Combination.Description"));
        buttons[TipType.Combination].Type = TipType.Combination;

        buttons[TipType.Element].SetCaption(localizeManager.GetTextValue("Tips.Element.Caption"));
        buttons[TipType.Element].SetDescription(localizeManager.GetTextValue("Tips.Element.Description"));
        buttons[TipType.Element].Type = TipType.Element;

        buttons[TipType.Groups].SetCaption(localizeManager.GetTextValue("Tips.Groups.Caption"));
        buttons[TipType.Groups].SetDescription(localizeManager.GetTextValue("Tips.Groups.Description"));
        buttons[TipType.Groups].Type = TipType.Groups;


    }

    /* Awake sets up buttons and loads prefabs */
    void Awake() {
        // The dictionary must exist before generateButtons fills it, and the balance subscription
        // made here is undone in OnDestroy.
        tipElementResultPrefab = (GameObject)Resources.Load("Prefabs/Tip New Element");
        buttons = new Dictionary<TipType, ButtonTipController>();
        StoreEventsWrapper.OnGoodBalanceChanged += updateCounters;
        generateButtons();
    }

    /* Opening and closing tips menu */
    public void Show() {
        // Ignored while a combination animation runs; TipCombination sets this flag before it
        // starts one.
        if (GameHolderController.AnimationInProgress) {
            return;
        }

        var menuAnim = GetComponent<Animator>();
        // Flips the animator's visibility, so calling Show on an open menu closes it.
        var isVisible = menuAnim.GetBool("isVisible");
        menuAnim.SetBool("isVisible", !isVisible);

        // Counters are refreshed on each call, in addition to balance-change events.
        updateCounters();

        var ls = LanguageManager.Instance;
        var shopText = transform.FindChild("Wrapper/Button Shop/Button Main/Caption").GetComponent<Text>();
        shopText.text = ls.GetTextValue("tips.shop.title");
        
        // Assumes the active screen is a GameScreenController; any other screen makes this cast
        // throw InvalidCastException.
        var gameScreen = (GameScreenController) SceneController.Instance.ActiveScreenController;
        gameScreen.GameMenuController.SwitchTipHightlight(true);
        
        if (OnShowTipsMenu != null)
            OnShowTipsMenu();

    }

    public void Hide() {
        var menuAnim = GetComponent<Animator>();
        menuAnim.SetBool("isVisible", false);
        // The object is destroyed 0.3 seconds after the animator is told to hide, not at once.
        GameObject.Destroy(gameObject, 0.3f);
        var gameScreen = (GameScreenController) SceneController.Instance.ActiveScreenController;
        if (gameScreen.GameMenuController) {
            gameScreen.GameMenuController.SwitchTipHightlight(false);
        }
    }

#region Event Handlers

    void OnDestroy() {
        // The event is reached through the type name, so the subscription outlives this object
        // unless removed here.
        StoreEventsWrapper.OnGoodBalanceChanged -= updateCounters;
    }

#endregion 

#region Tips Actions

    /* Search all combinations that give new elements */
    private List<ElementCombination> getValidCombinations() {
        var game = GameData.Instance.ActiveGame;
        var openedElements = game.ActiveNation.GetOpenedElements();
        var availebleCombinations = new List<ElementCombination>();

        for (var n = 0; n < openedElements.Count; n++) {
            // The inner loop starts at n, so each unordered pair is tried once, including an
            // element with itself. With opened elements A, B and C the pairs are AA, AB, AC, BB,
            // BC and CC, six in all.
            for (var i = n; i < openedElements.Count; i++) {
                var combination = GameData.Instance.FindValidCombination(
                    openedElements[n],
                    openedElements[i]
                );

                if (combination != null) {
                    /*
                     * Count new elements in coombination,
                     * Append to array if there is some new elements.
                     */
                    var newElements = 0;
                    // A combination is kept only if at least one of its results is not in the
                    // opened list; combinations whose results are all opened are dropped.
                    foreach (var element in combination.result) {
                        if (!openedElements.Contains(element)) {
                            newElements++;
                        }
                    }

                    if (newElements > 0) {
                        availebleCombinations.Add(combination);
                    }
                }
            }
        }

        return availebleCombinations;
    }

    private ElementCombination getRandomValidCombination() {
        var combinations = getValidCombinations();

        // No combination left to reveal: returns null, and every tip action then stops before
        // spending an item.
        if (combinations.Count == 0)
            return null;
        // Next(count) yields 0 to count - 1, so each valid combination is equally likely.
        var index = rnd.Next(combinations.Count);
        return combinations[index];
    }

    public void TipGroups() {
        var itemCount = ShopInventoryWrapper.GetItemBalance("tip.group.item");
        // Returns without side effects when the local balance is zero or below; the other tip
        // actions do the same.
        if (itemCount <= 0) {
            return;
        }

        var combination = getRandomValidCombination();
        if (combination == null)
            return;
        // The callback only logs an error; the code below runs without waiting for the server's
        // answer.
        Server.Instance.UseTip("tip.group.item", delegate(string error) {
            if (error != null) {
                Debug.Log("Error using tip: " + error);
            }
        });

        /* Log using tip to MAT */
        MATHelpers.UseTip("Show Groups");

        var game = GameData.Instance.ActiveGame;
        // Shows the groups of both ingredients of the chosen combination, left and right, without
        // running the combination.
        game.SetActiveGroup(RegionSide.Left, combination.componentA.Group);
        game.SetActiveGroup(RegionSide.Right, combination.componentB.Group);

        var gameScreen = (GameScreenController) SceneController.Instance.ActiveScreenController;
        gameScreen.GameHolder.Show(null, false);
        
        // One tip item is taken locally after the tip has been applied; Hide then closes and
        // destroys the menu.
        ShopInventoryWrapper.TakeItem("tip.group.item");

        Hide();
    }

    /// <summary>
    /// Set once TipCombination gets past its checks; nothing in this class clears it, so one
    /// instance runs that tip at most once.
    /// </summary>
    private bool isOneClick = false;

    /** 
     * Action for second tip button     - Tip Combination.
	 * Find a random combination and run it
	 */

    public void TipCombination() {
        /* Block on click more then one time */
        if (isOneClick)
            return;

        var itemCount = ShopInventoryWrapper.GetItemBalance("tip.combination.item");
        if (itemCount <= 0) {
            return;
        }

        var combination = getRandomValidCombination();
        if (combination == null)
            return;
        Server.Instance.UseTip("tip.combination.item", delegate(string error) {
            if (error != null) {
                Debug.Log("Error using tip: " + error);
            }
        });

        /* Log using tip to MAT */
        MATHelpers.UseTip("Show Reaction");
        isOneClick = true;
        // Raising this shared flag makes Show ignore clicks until it is cleared again.
        GameHolderController.AnimationInProgress = true;

        var gameScreen = (GameScreenController) SceneController.Instance.ActiveScreenController;
        gameScreen.HideUI();

        var game = GameData.Instance.ActiveGame;
        game.SetActiveGroup(RegionSide.Left, combination.componentA.Group);
        game.SetActiveGroup(RegionSide.Right, combination.componentB.Group);


        // The callback runs after the holder shows the two groups, so the element controllers can
        // be looked up there. componentA is taken from the left region and componentB from the
        // right, matching the groups set above.
        gameScreen.GameHolder.Show(delegate {
            var lefEl = gameScreen.GameHolder.LeftRegion.GetElementController(combination.componentA);
            var rigEl = gameScreen.GameHolder.RightRegion.GetElementController(combination.componentB);

            lefEl.BringToFront();
            gameScreen.GameHolder.RunElementCombination(
                combination,
                lefEl,
                rigEl
            );


        }, false);

        // The item is taken right after the show is started, before the callback and the
        // combination animation have run.
        ShopInventoryWrapper.TakeItem("tip.combination.item");
        
        if (OnTipCombination != null)
            OnTipCombination();
    }

    public void TipShowResultElement() {
        var itemCount = ShopInventoryWrapper.GetItemBalance("tip.element.item");
        if (itemCount <= 0) {
            return;
        }

        var combination = getRandomValidCombination();
        if (combination == null)
            return;
        Server.Instance.UseTip("tip.element.item", delegate(string error) {
            if (error != null) {
                Debug.Log("Error using tip: " + error);
            }
        });

        /* Log using tip to MAT */
        MATHelpers.UseTip("Show Resulted Element");

        var gameScreen = (GameScreenController) SceneController.Instance.ActiveScreenController;

        AudioFxSound.Instance.PlayRandomClips(
            "Tank_Masters_10_1",
            "Tank_Masters_10_2",
            null
        );

        // The game screen stays hidden while the new-element dialog is up and is shown again when
        // the dialog closes.
        gameScreen.Hide();

        // Only the first unopened result is revealed, even when the combination produces several.
        var resultStruct = new ResultStruct(new[] { new EventStruct(combination.componentA, Vector3.zero), new EventStruct(combination.componentB, Vector3.zero) }, new List<Element> { combination.result.Find(e => !e.IsOpen()) });
        // The dialog is placed under the scene canvas, next to the screens.
        var dialog = DialogCreateNewElementHD.ShowTip(resultStruct, SceneController.Instance.Canvas.transform);

        // Clears the active screen reference before asking for the game screen again.
        dialog.handleClose += delegate {
            SceneController.Instance.ActiveScreenController = null;
            SceneController.Instance.ShowGameScreen(null);
        };

        ShopInventoryWrapper.TakeItem("tip.element.item");
    }

    /* Buy tips */
    public void BuyTipGroup() {
        // Buys only when the confirmation dialog reports true; the pack id differs from the tip
        // item id it refills.
        ConfirmDialogCtrl.ConfirmPurhcaseTip(TipType.Groups, (res) => {
            if (res)
                ShopInventoryWrapper.BuyItem("dthd.tip.group.pack");
        });
    }

    /* Buy */
    public void BuyTipCombination() {
        ConfirmDialogCtrl.ConfirmPurhcaseTip(TipType.Combination, (res) => {
            if (res)
                ShopInventoryWrapper.BuyItem("dthd.tip.combination.pack");
        });
    }

    public void BuyTipResultElement() {
        ConfirmDialogCtrl.ConfirmPurhcaseTip(TipType.Element, (res) => {
            if (res)
                ShopInventoryWrapper.BuyItem("dthd.tip.elements.pack");
        });
    }
#endregion 

    /// <summary>
    /// Borders elements in both game regions that would produce nothing new with the active
    /// element. An element with a null Element is skipped. The active element gets no border, and
    /// neither does any element when no element is active. Any other element gets the border when
    /// its pairing has at least one combination and none of them has a new element. For example,
    /// zero combinations leaves validComb true and no border, while two combinations without a new
    /// element set the border.
    /// </summary>
    public static void UpdateCurrentActiveElement(ElementController activeElement) {
        Action<List<ElementController>> processElements =
            delegate(List<ElementController> elements) {
                foreach (var el in elements) {
                    if (el.Element == null)
                        continue;

                    if (el == activeElement) {
                        el.EnableDuplicateBorder(false);
                        continue;
                    }

                    if (activeElement) {
                        var combinations = GameData.Instance.FindValidCombinations(
                            activeElement.Element,
                            el.Element,
                            false
                        );

                        // No combination at all counts as valid, so only pairs that combine into
                        // already known results are bordered.
                        var validComb = combinations.Count == 0;

                        foreach (var comb in combinations) {
                            if (comb.HasNewElement()) {
                                validComb = true;
                                break;
                            }
                        }

                        el.EnableDuplicateBorder(!validComb);

                    }
                    else {
                        el.EnableDuplicateBorder(false);
                    }
                }
            };

        // Does nothing unless the game screen is active.
        if (SceneController.Instance.ActiveScreenController is GameScreenController) {
            var gameScreen = (GameScreenController) SceneController.Instance.ActiveScreenController;

            processElements(gameScreen.GameHolder.LeftRegion.ElementsContainerController.Elements);
            processElements(gameScreen.GameHolder.RightRegion.ElementsContainerController.Elements);
        }
    }

    /// <summary>
    /// Opens the shop screen through the scene controller.
    /// </summary>
    public void onClickShop() {
        SceneController.Instance.ShowShopScreen();
    }
}
