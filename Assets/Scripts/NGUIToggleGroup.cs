/*
 * Manages exclusive selection across the NGUIToggle children found at Start. Each toggle is
 * registered with SetGroup, and the first one is chosen. Choose unselects the others unless
 * isMultipleChoose is set.
 */
using UnityEngine;

public class NGUIToggleGroup : MonoBehaviour
{
    public bool isMultipleChoose = false;

    private NGUIToggle[] toggles;

    private NGUIToggle current;

    // Use this for initialization
    void Start()
    {
        toggles = GetComponentsInChildren<NGUIToggle>();
        foreach (NGUIToggle t in toggles)
        {
            t.SetGroup(this);
        }
        // The first toggle in hierarchy order starts selected, so the group needs at least one
        // toggle child.
        Choose(toggles[0]);
    }

    public void Choose(NGUIToggle toggle)
    {
        // In multiple mode the other toggles keep their current state.
        if (!isMultipleChoose)
        {
            foreach (NGUIToggle nt in toggles)
            {
                if (nt != toggle)
                {
                    nt.UnChoose();
                }
            }
        }

        current = toggle;

        if (current != null)
        {
            current.Choose();
        }
    }

    public void UnChoose(NGUIToggle toggle)
    {

    }
}
