using UnityEngine;

/// <summary>
/// A floating tip under root: its icon and text are set and the tweens of the given step play it
/// from the start.
/// </summary>
public class TTUIEffectBubbling
{
    private readonly Transform root;

    public TTUIEffectBubbling(Transform root)
    {
        this.root = root;
    }

    public void BubblingPlay(int effectIndex, string iconName, string content)
    {
        foreach (UISprite icon in root.GetComponentsInChildren<UISprite>(true)) icon.spriteName = iconName;
        foreach (UILabel text in root.GetComponentsInChildren<UILabel>(true)) text.text = content;
        foreach (UITweener tween in root.GetComponentsInChildren<UITweener>(true))
        {
            if (tween.tweenGroup != effectIndex) continue;
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }
}
