/*
 * Shows a short quest notice: Active puts the static questname into the label, plays effect 1 and
 * closes the page when that effect finishes.
 */
using UnityEngine;
using wh.Utility;
using jalriNor.Excel;

public class QuestTipPage : TTUIPage
{
    UILabel questNameText;
    public QuestTipPage()
        : base(UIType.Fixed, UIMode.NoNeedBack, UILife.UnGlobal, UILayer.LAYER0)
    {
        prefabName = "UI/questtippanel";
    }
    public static string questname = string.Empty;
    public override void Awake()
    {
        base.Awake();
        questNameText = transformCached.FindChild("quest/quest/quest_name").GetComponent<UILabel>();
    }
    public override void Active()
    {
        base.Active();
        questNameText.text = questname;
        // Registered before Play, so the close callback is already in place when the effect
        // starts.
        effectItem.Finished(1, () =>
        {
            ClosePage(this);
        });
        effectItem.Play(1, true);
    }
}
