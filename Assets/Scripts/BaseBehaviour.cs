/*
 * MonoBehaviour base that looks up its Transform, GameObject, CharacterController and Rigidbody
 * once and reuses them, and can run a virtual Tick on a repeating timer.
 */
using UnityEngine;

/// <summary>
/// 加了缓存的行为基类
/// </summary>
public class BaseBehaviour : UnityEngine.MonoBehaviour {
	private UnityEngine.Transform mt = null;
	private UnityEngine.GameObject mg = null;
	private CharacterController mcc = null;
	private Rigidbody mrig = null;

    private float fStartTime = 0.02f;
    private float fDeltaTime = 0.02f;
    private bool bInvokeTick = true;
    /// <summary>
    /// Tick only runs after SetInvoke(true), every 0.02 s after a 0.02 s delay; each true call adds
    /// another repeat, and false cancels every Invoke on this behaviour, not just Tick.
    /// </summary>
    public void SetInvoke( bool bInVoke = false )
    {
        bInvokeTick = bInVoke;
        if ( bInvokeTick )
        {
            InvokeRepeating( "Tick" , fStartTime , fDeltaTime );
        }
        else
        {
            CancelInvoke();
        }
    }

    public virtual void Tick()
    {

    }

	/// <summary>
	/// Transform的属性缓存
	/// </summary>
	public UnityEngine.Transform transformCached
    {
		get
        {
			if (mt == null)
            {
				mt = this.transform;
			}
			return mt;
		}
	}
	/// <summary>
	/// GameObject的属性缓存
	/// </summary>
	public UnityEngine.GameObject gameObjectCached
    {
		get
        {
			if (mg == null)
            {
				mg = this.gameObject;
			}
			return mg;
		}
	}
	
	/// <summary>
	/// CharacterController的属性缓存
	/// </summary>
	public CharacterController controller
    {
		get
        {
			if (mcc == null)
            {
				// A missing component leaves the cache null, so GetComponent is retried on each
				// access.
				mcc = this.GetComponent<CharacterController>();
			}
			return mcc;
		}
	}
	
	/// <summary>
	/// Rigidbody的属性缓存
	/// </summary>
	public Rigidbody rigid
    {
		get
        {
			if (mrig == null)
            {
				mrig = this.GetComponent<Rigidbody>();
			}
			return mrig;
		}
	}
}
