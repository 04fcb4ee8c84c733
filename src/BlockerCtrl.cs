/*
 * Makes a blocker overlay clickable: MakeInteractable adds a Button to each direct child and wires
 * it to onClick. onClick destroys the blocker when RemoveOnClick is set, then raises
 * OnBlockerClick. The isInteractable flag makes repeat calls return early, so children are wired
 * only once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ru.cyvomex.tanks.datahelpers;

public delegate void BlockerClickHandler();

public class BlockerCtrl : MonoBehaviour {
    public bool RemoveOnClick = false;
    private bool isInteractable;

    public event BlockerClickHandler OnBlockerClick;

    private void onClick() {
        // Destroy is deferred to the end of the frame, so the event below still fires.
        if (RemoveOnClick)
            Destroy(gameObject);

        if (OnBlockerClick != null)
            OnBlockerClick();
    }

    public void MakeInteractable() {
        if (isInteractable)
            return;
        isInteractable = true;

        var buttons = new List<Button>();

        foreach (Transform child in transform) {
            var newButton = child.gameObject.AddComponent("Button") as Button;
            if (newButton == null)
                continue;

            newButton.onClick.AddListener(onClick);
            buttons.Add(newButton);
        }
    }



    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }
}
