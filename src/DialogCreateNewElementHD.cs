/*
 * Shows the outcome of combining elements, or a tip about an element not yet found. ShowResult and
 * ShowTip instantiate the full-HD prefab and call SetData, which caches child transforms and fills
 * the briefing text, the response slider and the buttons. SetData then starts an animation for the
 * chosen mode. Result mode hides the group and fades it back in. Tip mode shows two unknown
 * placeholders, fades them out, swaps in the two source elements and fades the group in. Closing,
 * sharing and the after-animation moment are announced through events.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.audio;

/// <summary>
/// An element paired with a world position, used as one source of a combination formula.
/// </summary>
public struct EventStruct
{
    public Element element;
    public Vector3 pos;

    public EventStruct(Element element, Vector3 pos)
    {
        this.element = element;
        this.pos = pos;
    }
}

/// <summary>
/// Pairs the source elements of a combination with the elements it produced; the slider shows
/// response, and tip mode reads elements[0] and elements[1].
/// </summary>
public struct ResultStruct
{
    public EventStruct[] elements;
    public List<Element> response;

    public ResultStruct(EventStruct[] elements, ElementCombination combination)
    {
        this.elements = elements;
        this.response = combination.result;
    }
    public ResultStruct(EventStruct[] elements, List<Element> response)
    {
        this.elements = elements;
        this.response = response;
    }
    /// <summary>
    /// Single-element form: response holds just this element and elements is null, so it suits only
    /// paths that never read elements, such as result mode.
    /// </summary>
    public ResultStruct(Element element)
    {
        this.response = new List<Element>();
        this.response.Add(element);
        this.elements = null;
    }
}

public class DialogCreateNewElementHD : MonoBehaviour, IDialogController, IHardBtnBack{
    
    public delegate void OnHandleClose();
    /// <summary>
    /// Each event starts with an empty handler, so it can be raised without a null check even when
    /// nobody has subscribed.
    /// </summary>
    public event OnHandleClose handleClose = delegate
    {

    };

    public delegate void OnHandleAfterAnimate();
    public event OnHandleAfterAnimate handleAfterAnimate = delegate
    {

    };

    public delegate void OnHandleShare();
    public event OnHandleShare handleShare = delegate
    {

    };

    /// <summary>
    /// m_type decides which buttons are visible; m_result keeps the data SetData received.
    /// </summary>
    private TypeDialogCreate m_type;
    private ResultStruct m_result;
    /// <summary>
    /// The two formula slots; in tip mode they first hold placeholders, which AnimateTip replaces
    /// with element views.
    /// </summary>
    private GameObject m_elementA;
    private GameObject m_elementB;

    private Transform m_containerElementA;
    private Transform m_containerElementB;

    private Transform m_share;
    private Transform m_ok;
    private CanvasGroup m_group;

    private Transform m_briefing;
    private Transform m_plus;
    private Transform m_buttons;

    /// <summary>
    /// Looks up child objects by fixed paths; this must run before any of the update or animation
    /// methods, because they all use these fields.
    /// </summary>
    private void PrepareVariables()
    {
        m_group = this.transform.FindChild("Group").GetComponent<CanvasGroup>();
        m_briefing = this.transform.FindChild("Briefing");
        m_buttons = this.transform.FindChild("Buttons");
        m_plus = this.transform.FindChild("Formula/Plus");
        m_share = this.transform.FindChild("Buttons/Share");
        m_ok = this.transform.FindChild("Buttons/Ok");

        m_containerElementA = this.transform.FindChild("ElementA");
        m_containerElementB = this.transform.FindChild("ElementB");
    }

    public void SetData(ResultStruct result, TypeDialogCreate type)
    {
        this.m_result = result;
        this.m_type = type;
        // Runs before the mode branches because each branch uses the cached transforms.
        PrepareVariables();
        switch (type)
        {
            case TypeDialogCreate.Result:
                {
                    // Result mode: the briefing reflects how many elements were produced, and the
                    // share button stays visible.
                    UpdateTexts(this.m_result.response);
                    UpdateResponse(this.m_result.response);
                    UpdateButtons();
                    StartCoroutine(AnimateResult());
                    break;
                }
            case TypeDialogCreate.Tip:
                {
                    // Tip mode: two unknown-element placeholders fill the formula slots, the
                    // caption is the fixed tip text and sharing is hidden.
                    UpdateFormula();
                    UpdateResponse(result.response);
                    UpdateTexts();
                    UpdateButtons();
                    StartCoroutine(AnimateTip());
                    break;
                }
        }
    }

    /// <summary>
    /// Hides the group at once and fires handleAfterAnimate. It then waits 0.2 s and fades the
    /// group back in over 0.3 s, so the whole reveal takes about half a second.
    /// </summary>
    private IEnumerator AnimateResult()
    {
        HideGroup();
        this.handleAfterAnimate();
        yield return StartCoroutine(PlayAnimateResultOther());
    }

    private IEnumerator PlayAnimateResultOther()
    {
        yield return new WaitForSeconds(0.2f);
        ShowGroup();
    }

    private IEnumerator PlayAnimateResultElements()
    {
        Vector3[] path1 = WayPointsController.Instance.GetRandomPath(null);
        Vector3[] path2 = WayPointsController.Instance.GetRandomPath(path1);

        Sequence sequence = DOTween.Sequence();
        sequence.Append(AnimateByCurve(path1, m_elementA.transform));
        sequence.Join(AnimateByCurve(path2, m_elementB.transform));
        yield return sequence.WaitForCompletion();
        sequence.Append(AnimateToEndPoint(m_elementA.transform, this.m_containerElementA.position));
        sequence.Join(AnimateToEndPoint(m_elementB.transform, this.m_containerElementB.position));
        yield return null;
    }

    private Tween AnimateByCurve(Vector3[] points, Transform element)
    {
        return element.DOLocalPath(points, 1.3f, PathType.CatmullRom, PathMode.Full3D, 10, Color.magenta).SetEase(Ease.Linear);
    }

    private Tween AnimateToEndPoint(Transform element, Vector3 position)
    {
        return element.DOMove(position, 0.5f).SetEase(Ease.Linear).SetDelay(0.1f);
    }

    /// <summary>
    /// Places the placeholders on the containers. A DOTween sequence then fades both out together
    /// over 0.3 s, waits 1 s, swaps in the real element views and fades the group in over 0.3 s,
    /// about 1.6 s in all. The coroutine yields once and ends, and the sequence keeps running on
    /// its own.
    /// </summary>
    private IEnumerator AnimateTip()
    {
        GameObject placeholderA = this.m_elementA;
        GameObject placeholderB = this.m_elementB;
        placeholderA.transform.localPosition = this.m_containerElementA.localPosition;
        placeholderB.transform.localPosition = this.m_containerElementB.localPosition;

        // Both placeholders must carry a CanvasGroup for the fade.
        CanvasGroup placeholderGroupA = placeholderA.GetComponent<CanvasGroup>();
        CanvasGroup placeholderGroupB = placeholderB.GetComponent<CanvasGroup>();
        Sequence sequence = DOTween.Sequence();
        sequence.Append(
            placeholderGroupA.DOFade(0f, 0.3f)
        ).Join(
            placeholderGroupB.DOFade(0f, 0.3f)
        ).AppendInterval(
            1f
        ).AppendCallback(() => {
            // Reads elements[0] and elements[1], so a tip needs two source elements. Each new view
            // goes under the placeholder's parent and takes the placeholder's position as its
            // anchoredPosition. The placeholder is then removed with DestroyImmediate, leaving
            // m_elementA and m_elementB pointing at the real views.
            this.m_elementA = FactoryEntity.GetElementSmallInfo(
                    m_result.elements[0].element, placeholderA.transform.parent
            );
			RectTransform rectA = this.m_elementA.GetComponent<RectTransform>();
			rectA.anchoredPosition = placeholderA.transform.localPosition;
            DestroyImmediate(placeholderA);
            
            this.m_elementB = FactoryEntity.GetElementSmallInfo(
                m_result.elements[1].element, placeholderB.transform.parent
            );
			RectTransform rectB = this.m_elementB.GetComponent<RectTransform>();
			rectB.anchoredPosition = placeholderB.transform.localPosition;
			DestroyImmediate(placeholderB);
        }).Append(
            m_group.DOFade(1f, 0.3f)
        ).SetEase(Ease.Linear);

		yield return null;
    }

    /// <summary>
    /// Makes the group transparent and turns off the briefing, plus sign and buttons; ShowGroup
    /// undoes each step, fading the alpha instead of setting it.
    /// </summary>
    private void HideGroup()
    {
        m_group.alpha = 0;
        this.m_briefing.gameObject.SetActive(false);
        this.m_plus.gameObject.SetActive(false);
        this.m_buttons.gameObject.SetActive(false);
    }

    private void ShowGroup()
    {
        m_group.DOFade(1f, 0.3f);
        this.m_briefing.gameObject.SetActive(true);
        this.m_plus.gameObject.SetActive(true);
        this.m_buttons.gameObject.SetActive(true);
    }

    private void UpdateFormula(EventStruct[] formula)
    {
        this.m_elementA = FactoryEntity.GetElementSmallInfo(formula[0].element, transform);
        this.m_elementB = FactoryEntity.GetElementSmallInfo(formula[1].element, transform);

        WorldToAnchorPosition(this.m_elementA, formula[0].pos);
        WorldToAnchorPosition(this.m_elementB, formula[1].pos);
    }

    private void UpdateFormula()
    {
        this.m_elementA = FactoryEntity.GetUnknownElement(this.transform);
        this.m_elementB = FactoryEntity.GetUnknownElement(this.transform);

        m_elementA.transform.localPosition = this.m_containerElementA.localPosition;
        m_elementB.transform.localPosition = this.m_containerElementB.localPosition;
    }

    /// <summary>
    /// Share is shown only in result mode; OK is always shown.
    /// </summary>
    private void UpdateButtons()
    {
        bool isShowShare = true;
        bool isShowOk = true;
        if (m_type == TypeDialogCreate.Tip)
        {
            isShowShare = false;
        }
        this.m_share.gameObject.SetActive(isShowShare);
        this.m_ok.gameObject.SetActive(isShowOk);
    }

    private void UpdateTexts(List<Element> response)
    {
        LanguageManager manager = LanguageManager.Instance;
        Transform briefing = this.transform.FindChild("Briefing");
        Text briefingText = briefing.GetComponent<Text>();
        // Any count above one picks the two-element key, so 2 gives "Created two new elements",
        // while 1 or an empty list gives the one-element key; the key is then looked up in the
        // localization table.
        string key = response.Count > 1 ? "Created two new elements" : "Created one new element";
        briefingText.text = manager.GetTextValue(key);
    }

    private void UpdateTexts()
    {
        LanguageManager manager = LanguageManager.Instance;
        Transform briefing = this.transform.FindChild("Briefing");
        Text briefingText = briefing.GetComponent<Text>();
        briefingText.text = manager.GetTextValue("screen.tip.newelement.caption");
    }

    private void UpdateResponse(List<Element> response)
    {
        // Hands the response list to the SliderElements component under Group/ScrollView.
        Transform slider = this.transform.FindChild("Group/ScrollView");
        SliderElements sliderElements = slider.GetComponent<SliderElements>();
        sliderElements.SetData(response);
    }

    public int countResponseElement()
    {
        return m_result.response.Count;
    }

    /// <summary>
    /// Plays the click sound, queues the object for destruction and then raises handleClose.
    /// Unity's Destroy takes effect at the end of the frame, so subscribers still see a live
    /// object.
    /// </summary>
    public void HandleClose()
    {
        AudioFxSound.Instance.Play("Tank_Masters_11_1");
        Close();
        this.handleClose();
    }

    /// <summary>
    /// Raises handleShare first, then opens a share dialog for whichever element the slider
    /// currently shows; this dialog stays open.
    /// </summary>
    public void HandleShare()
    {
        AudioFxSound.Instance.Play("Tank_Masters_11_1");
        this.handleShare();
        Transform slider = this.transform.FindChild("Group/ScrollView");
        SliderElements sliderElements = slider.GetComponent<SliderElements>();
        ShareDialogCtrlNew.Create(sliderElements.GetCurrentElement());
    }

    private void Close()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Loads the prefab from Resources on every call, instantiates it at the given position and
    /// rotation and configures it at once in result mode.
    /// </summary>
    public static DialogCreateNewElementHD ShowResult(ResultStruct result, Vector3 position, Quaternion rotation)
    {
        var prefab = Resources.Load("Prefabs/Dialog/FullHD/DialogCreateNewElementHD");
        GameObject go = Instantiate(prefab, position, rotation) as GameObject;
        DialogCreateNewElementHD controller = go.GetComponent<DialogCreateNewElementHD>();
        controller.SetData(result, TypeDialogCreate.Result);
        return controller;
    }

    public static DialogCreateNewElementHD ShowTip(ResultStruct result, Vector3 position, Quaternion rotation)
    {
        var prefab = Resources.Load("Prefabs/Dialog/FullHD/DialogCreateNewElementHD");
        GameObject go = Instantiate(prefab, position, rotation) as GameObject;
        DialogCreateNewElementHD controller = go.GetComponent<DialogCreateNewElementHD>();
        controller.SetData(result, TypeDialogCreate.Tip);
        return controller;
    }

    /// <summary>
    /// Creates the tip at the origin and reparents it with worldPositionStays false, so the
    /// prefab's local layout is kept relative to the parent.
    /// </summary>
    public static DialogCreateNewElementHD ShowTip(ResultStruct result, Transform parent)
    {
        DialogCreateNewElementHD controller = DialogCreateNewElementHD.ShowTip(result, Vector3.zero, Quaternion.identity);
        controller.transform.SetParent(parent, false);
        return controller;
    }

    public static DialogCreateNewElementHD ShowResult(ResultStruct result, Transform parent)
    {
        DialogCreateNewElementHD controller = DialogCreateNewElementHD.ShowResult(result, Vector3.zero, Quaternion.identity);
        controller.transform.SetParent(parent, false);
        return controller;
    }

    /// <summary>
    /// Converts a world point to main-camera viewport coordinates, 0 to 1 across the view, and sets
    /// both anchors to that point to pin the element there; a point at the screen centre gives
    /// (0.5, 0.5).
    /// </summary>
    public static void WorldToAnchorPosition(GameObject element, Vector3 destination)
    {
        RectTransform rectTransform = element.GetComponent<RectTransform>();
        Vector3 position = Camera.main.WorldToViewportPoint(destination);
        rectTransform.anchorMin = position;
        rectTransform.anchorMax = position;
    }

    public void onHardBtnBack()
    {
        this.HandleClose();
    }
}
