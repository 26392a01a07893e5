/*
 * Three-step countdown: Play runs effects 3, 2 and 1 in turn, each with a sound, then invokes the
 * callback and closes the page.
 */
using wh;
using UnityEngine;
using System;

public class CountDownPage : TTUIPage
{
    public CountDownPage()
        : base(UIType.Normal, UIMode.NoNeedBack, UILife.UnGlobal, UILayer.LAYER1)
    {
        this.prefabName = "UI/countdownpanel";
    }

    public void Play(System.Action func)
    {
        // A second Play while one is running is ignored, and its callback is dropped.
        if (!isPlaying)
        {
            isPlaying = true;
            finished = func;
            Play(3);
        }
    }

    void Play(int index)
    {
        if (index > 0)
        {
            effectItem.Reset(index);
            effectItem.IsStepFinishedReset(index);
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_stage321");
            // The lambda captures the variable index, and index-- below runs before the lambda
            // fires. So finishing step 3 calls Play(2), and Play(0) ends the sequence.
            effectItem.Finished(index,() =>{
                    Play(index);
            });

            effectItem.Play(index);

            index--;
        }
        else if (finished != null)
        {
            finished.Invoke();
            TTUIPage.ClosePage(this);
            isPlaying = false;
        }
    }

    private bool isPlaying;
    private Action finished;
}
