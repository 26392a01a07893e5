/*
 * Queues screen transitions and plays them one at a time through a TransferPage. OnShow turns a
 * transition kind into a timed Transfer and appends it to the queue. While no transition is
 * running, Update shows the page, starts the oldest queued transfer and removes it. The completion
 * callback passed to Play then lets the next one start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MaskTransfer : TUSingleton<MaskTransfer> {
	private float maxAlpha = 1f;
	private float currAlpha;
	private TransferPage transferpage;
	List<TransferType> transferPool = new List<TransferType>();
	bool showNext = true;
	List<Transfer> transfers = new List<Transfer>();

	/// <summary>
	/// Crash maps to the 4-2-4 timing and Settlement to the 9-1 timing; func and func1 become the
	/// out-finished and in-finished callbacks.
	/// </summary>
	public void OnShow(TransferType type, float _durtion, Action func, Action func1 = null) {
		if (type == TransferType.Crash) {
			transfers.Add(new Transfer(_durtion, MaskType.Once4_2_4, func, func1));
		} else if (type == TransferType.Settlement) {
			transfers.Add(new Transfer(_durtion, MaskType.Once9_1, func, func1));
		}
	}
	public enum TransferType {
		Crash,
		Settlement,
	}

	public class Transfer {
		public float durtion = 1f;
		public float outTime = 0.5f;
		public float delayTime;
		public float inTime = 0.5f;
		public MaskType type;
		public Action onOutFinished;
		public Action onInFinished;
		public Transfer(float d, MaskType t, Action ac, Action ac1) {
			durtion = d;
			type = t;
			onOutFinished = ac;
			onInFinished = ac1;
			// Splits the duration into phases. With d = 2, Once4_2_4 gives out 0.8, delay 1.2 and
			// in 0.8, and Once9_1 gives out 1.8 and in 0.2 with a fixed 0.9 delay.
			if (t == MaskType.Once4_2_4) {
				outTime = durtion * 0.4f;
				delayTime = durtion * 0.6f;
				inTime = durtion * 0.4f;
			} else if (t == MaskType.Once9_1) {
				outTime = durtion * 0.9f;
				delayTime = 0.9f;
				inTime = durtion * 0.1f;
			} else {
				outTime = durtion * 0.5f;
				delayTime = 0.5f;
				inTime = durtion * 0.5f;
			}
		}
	}

	public enum MaskType {
		Once4_2_4,
		Once9_1
	}
	/// <summary>
	/// showNext stays false from Play until its callback fires, so only one transfer plays at a
	/// time.
	/// </summary>
	void Update() {
		if (showNext == false) {
			return;
		}
		if (transfers.Count > 0) {
			transferpage = TTUIPage.ShowPage<TransferPage>();
			transferpage.Play(transfers[0], () => { showNext = true; });
			transfers.RemoveAt(0);
			showNext = false;
		}
	}

}
