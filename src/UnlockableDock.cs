/*
 * Builds a horizontal strip of unlock buttons for one unlock type and scrolls it to the selected
 * one. Validate hides every pooled button, then reuses or clones the prototype for each distinct
 * unlock index and lays the shown ones out side by side. After a rebuild, OnSelectionChanged
 * scrolls to the active button whose toggle is on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnlockableDock : MonoBehaviour {
    public Unlockable unlockType;
    public string unlockSubType;

    public UnlockButton prototype;
    public ScrollRect dragArea;

    public float spacing = 4f;

    private List<UnlockButton> buttons;


    public int selection {
        set {
        }
    }

    void OnEnable() {
        Validate();
    }

    void Start() {
        Validate();
    }

    public void Validate() {
        List<UnlockManager.Unlock> unlocksOfType = UnlockManager.GetAllOfType(unlockType);
        // Sorting by index before deduplication keeps one entry per index and shows buttons in
        // index order.
        unlocksOfType.Sort((x, y) => x.index.CompareTo(y.index));
        List<UnlockManager.Unlock> unlocked = new List<UnlockManager.Unlock>();
        unlocksOfType.ForEach(u => {
            if (unlocked.FindIndex(ul => ul.index == u.index) < 0) {
                unlocked.Add(u);
            }
        });

        if (buttons == null) {
            buttons = new List<UnlockButton>();
        }

        for (int a = 0; a < buttons.Count; a++) {
            buttons[a].gameObject.SetActive(false);
        }
        prototype.gameObject.SetActive(false);

        UnlockButton button;

        int spacerCount = 0;
        List<string> listNames = null;

        // Button names come from the sprite variants of unlockSubType or, for themes, from the
        // Season enum names, both looked up by unlock index.
        if (unlockType == Unlockable.Sprite) {

            listNames = ObjectRegistry.GetVariantNames(unlockSubType);   
        } else {
            listNames = new List<string>(System.Enum.GetNames(typeof(Arena.Season)));
        }

        dragArea.horizontalNormalizedPosition = 0f;

        Debug.Log("==========================");

        for (int a = 0; a < unlocked.Count; a++) {
            if (buttons.Count > a) {
                button = buttons[a];
            } else {
                button = Instantiate<UnlockButton>(prototype);
                buttons.Add(button);
            }

            // An index with no matching name gets no button.
            if (listNames.Count > unlocked[a].index) {
                
                if (UnlockManager.Instance.IsUnlocked(unlocked[a].unlockable, unlocked[a].index) ||
                    !unlocked[a].hideIfLocked                    
                    ) {

                    // Deactivated while being configured and reactivated afterwards, so any enable
                    // logic on the button sees the new values.
                    button.gameObject.SetActive(false);

                    button.name = "Unlock_" + listNames[unlocked[a].index];
                    button.transform.SetParent(prototype.transform.parent);
                    // spacerCount grows only for shown buttons, so hidden entries leave no gap:
                    // the third shown button sits 2 * spacing to the right of the prototype.
                    button.transform.localPosition = prototype.transform.localPosition + (Vector3.right * (spacerCount * spacing));
                    button.transform.localScale = prototype.transform.localScale;
                    button.transform.localRotation = prototype.transform.localRotation;
                    button.Set(listNames[unlocked[a].index], unlocked[a].index, unlockType, unlockSubType);
                    button.gameObject.SetActive(true);
                    spacerCount++;
                    continue;
                }
            }

            button.name = "Unlock_None";
            button.gameObject.SetActive(false);

        }
        OnSelectionChanged(false);
        
    }

    public void OnSelectionChanged(bool animated) {
        List<UnlockButton> btns = buttons.FindAll(b => b.gameObject.activeSelf);

        if (btns.Count > 0) {
            // Without a toggled-on button, the scroll position stays at the start set in Validate.
            int idx = btns.FindIndex(b => { return b.toggle.isOn; });
            if (idx < 0) {
                return;
            }
            //increase this delay to scroll nav is less jumpy, but could effect other things...
            BBJuice.NextThink(1, new BBJuice.JuiceAction(() => {
                // Maps position to a 0 to 1 scroll value: with 5 buttons, the third (idx 2) gives
                // 2 / 4 = 0.5; a single button gives 0.
                ScrollTo(btns.Count > 1 ? idx / (btns.Count - 1f) : 0f, animated);
            }));
        }

    }

    private void ScrollTo(float value, bool animated) {
        if (!animated) {
            dragArea.horizontalNormalizedPosition = value;
        } else {
            // The starting position is captured once so the tween runs from it to the target over
            // 0.25 seconds.
            float from = dragArea.horizontalNormalizedPosition;
            BBJuice.Juice(this.dragArea, t => {
                dragArea.horizontalNormalizedPosition = bbMath.Lerp(from, value, t);
            }, 0.25f, BBJuice.Options.TweenQuadInOut().Single("Scroll"));
        }

    }
}
