/*
 * Shows a two-state switch by swapping the visibility of an "on" child button and an "off" child
 * button. A click on the visible on button switches to the off state, and a click on the off
 * button switches back. The toggle then tells its NGUIToggleGroup, if SetGroup has given it one.
 * Awake ends in the on state, and a group's Start may then change it.
 */
using UnityEngine;

public class NGUIToggle : MonoBehaviour
{
    private GameObject on;
    private GameObject off;

    private bool isShow = false;

    private GameObject page;

    private NGUIToggleGroup group;

    void Awake()
    {
        // Contains is a substring match, so a name with "off" (as in "button_off") is never taken
        // for the on button. With several matches, the last button found wins.
        foreach (UIButton btn in GetComponentsInChildren<UIButton>())
        {
            // Every child button routes its clicks here, including buttons that match neither
            // name; clicks on those pass through ButtonClick without effect.
            UIEventListener.Get(btn.gameObject).onClick += this.ButtonClick;
            if (btn.name.Contains("on") && !btn.name.Contains("off"))
            {
                on = btn.gameObject;
            }
            if (btn.name.Contains("off"))
            {
                off = btn.gameObject;
            }
        }

        // Shows the on button and hides the off button at startup.
        Choose();
    }

    public void SetGroup(NGUIToggleGroup group)
    {
        this.group = group;
    }

    void ButtonClick(GameObject button)
    {
        if (isShow) return;
        if (button == on)
        {
            UnChoose();
            if (group != null)
            {
                group.UnChoose(this);
            }
        }
        else if (button == off)
        {
            Choose();
            if (group != null)
            {
                group.Choose(this);
            }
        }
    }

    public void UnChoose()
    {
        if (page)
        {
            page.SetActiveRecursively(false);
        }
        // This needs both the on and the off button to have been found in Awake.
        on.SetActiveRecursively(false);
        off.SetActiveRecursively(true);
    }

    public void Choose()
    {
        if (page)
        {
            page.SetActiveRecursively(true);
        }
        on.SetActiveRecursively(true);
        off.SetActiveRecursively(false);
    }
}
