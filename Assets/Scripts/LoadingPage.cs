/*
 * Shows the loading screen: each activation picks a random tip and resets the bar, and every frame
 * the bar and percentage text are redrawn from the public progress field, which other code sets on
 * a 0–100 scale.
 */
using UnityEngine;

public class LoadingPage : TTUIPage
{
    /// <summary>
    /// One of these is picked at random on each Active.
    /// </summary>
    string[] tips = new string[]{
        "Be careful, the police car will encircle you.", 
        "In bonus level overtake can get buck rewards.", 
        "Upgrade can increase the rank of your bike.", 
        "Complete daily quests to get bucks/golds.",
        "All bikes will be displayed in the garage.",
        "Overtake can get extra time."};
    private UILabel tip;
    private UILabel progressText;
    private UISprite progressSp;

    /// <summary>
    /// Percent loaded on a 0–100 scale, written from outside; Active does not reset it.
    /// </summary>
    public float progress = 0f;

    public LoadingPage()
        : base(UIType.None, UIMode.NoNeedBack, UILife.Global, UILayer.LAYER0)
    {
        prefabName = "UI/loadingpanel";
    }

    public override void Awake()
    {
        base.Awake();

        tip = transformCached.FindChild("loading_tip").GetComponent<UILabel>();
        progressText = transformCached.FindChild("loading/loading_progress_txt").GetComponent<UILabel>();
        progressSp = transformCached.FindChild("loading/loading_progress").GetComponent<UISprite>();
    }

    public override void Active()
    {
        base.Active();
        // The display restarts at 0%, but the next Update redraws it from whatever value progress
        // holds.
        progressText.text = string.Format("LOADING {0}%", 0);
        progressSp.fillAmount = 0f;

        FreshTip();
    }

    public override void Hide()
    {
        base.Hide();
    }

    void FreshTip()
    {
        // Random.Range with int arguments excludes the upper bound, so any tip index from 0 to
        // tips.Length - 1 can be picked.
        tip.text = tips[Random.Range(0, tips.Length)];
    }

    public override void Update()
    {
        base.Update();

        ProgressShow();
    }

    public void ProgressShow()
    {
        // For example, a progress of 42.1 shows "LOADING 43%" and a fill of 0.421. Clamp01 keeps
        // the bar full above 100, but the text is not capped.
        progressText.text = string.Format("LOADING {0}%", Mathf.CeilToInt(progress));
        progressSp.fillAmount = Mathf.Clamp01(progress / 100f);
    }
}
