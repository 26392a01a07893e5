using UnityEngine;

public class TransferPage : TTUIPage
{
    UITweener                 outTween;
    UITweener                 inTween;
    
    public TransferPage()
        : base(UIType.Normal, UIMode.NoNeedBack, UILife.UnGlobal, UILayer.LAYER1)
    {
        prefabName = "UI/transferpanel";
    }

    public override void Awake()
    {
        base.Awake();
        outTween = transformCached.FindChild("1").GetComponent<UITweener>();
        inTween = transformCached.FindChild("1/2").GetComponent<UITweener>();
    }

    /// <summary>
    /// Runs the transfer mask: onOutFinished fires when the outgoing tween ends, then after
    /// delayTime the incoming tween plays and its end closes this page before onInFinished and
    /// finished run.
    /// </summary>
    public void Play(MaskTransfer.Transfer info,System.Action finished)
    {
        outTween.duration = info.outTime;
        inTween.duration = info.inTime;
        inTween.delay = info.delayTime;
        EventDelegate.Set(outTween.onFinished, () =>
        {
            if(info.onOutFinished != null)
            {
                info.onOutFinished();
            }
        });

        EventDelegate.Set(inTween.onFinished, () =>
        {
            // The page closes first so the callbacks see the transition already gone.
            TTUIPage.ClosePage(this);
            if(info.onInFinished != null)
            {
                info.onInFinished();
            }
            if(finished != null)
            {
                finished();
            }
        });
        effectItem.Reset(1);
        effectItem.Play(1, true);
    }
}
