using UnityEngine;

/// <summary>
/// Counts the label on its object from from to to; '#' in content stands for the number.
/// </summary>
public class TweenCount : UITweener
{
    public int from;
    public int to;
    public string content = "#";
    private UILabel label;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (label == null) label = GetComponent<UILabel>();
        label.text = content.Replace("#", Mathf.RoundToInt(Mathf.Lerp(from, to, factor)).ToString());
    }
}
