/*
 * Takes particle prefabs from the object pool by EffectType name under Particles/, places them in
 * local or world space, starts their legacy emitters and particle systems, and returns them to the
 * pool through a delayed coroutine. PlayWorldEffectManual skips the timer, so its caller owns the
 * effect and must pass it to DestroyEffect. DestroyEffect clears particles before pooling, so
 * effects vanish instead of fading out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using jalriNor.Unity;

public class GameEffectManager : TUSingleton<GameEffectManager> {

	public Dictionary<string, GameObject> catched = new Dictionary<string, GameObject>();
	//p为tansform 父节点
	//localPos transform的local position
	//isLoop 该effect是不是loop特效
	//destroyTime 特效销毁时间（默认5秒）

	public void PlayLocalEffect (EffectType type, Transform p, Vector3 localPos, bool isLoop = false, float destroyTime = 5.0f)
	{
        // The path is "Particles/" plus the enum member's name; if the pool returns nothing, no
        // effect or timer is started.
        GameObject effect = ObjectPoolProvider.Instance.CreateEx(string.Format("Particles/{0}", type.ToString()));
        if (!effect)
        {
            return;
        }
		// Parent is set before the local values so localPos is relative to p; rotation is assigned
		// in world space, so the effect stays unrotated whatever p's rotation is.
		effect.transform.parent = p;
		effect.transform.localPosition = localPos;
		effect.transform.rotation = Quaternion.identity;
		effect.transform.localScale = Vector3.one;

		PlayEffect (effect, isLoop);

		StartCoroutine(DestroyEffectDelay(effect, destroyTime));
	}

	public void PlayLocalRotationEffect (EffectType type, Transform p, Vector3 localPos, Vector3 eulerAngles, bool isLoop = false, float destroyTime = 5.0f)
	{
        GameObject effect = ObjectPoolProvider.Instance.CreateEx(string.Format("Particles/{0}", type.ToString()));
		if(!effect){
			return;
		}
		effect.transform.parent = p;
		effect.transform.localPosition = localPos;
		// World rotation from eulerAngles, so p's own rotation does not add to it.
		effect.transform.rotation = Quaternion.Euler (eulerAngles);
		effect.transform.localScale = Vector3.one;

		PlayEffect (effect, isLoop);

		StartCoroutine(DestroyEffectDelay(effect, destroyTime));
	}

	//pos控制位置
	public void PlayWorldEffect (EffectType type, Vector3 pos, bool isLoop = false, Transform p = null, float destroyTime = 5.0f)
	{
        GameObject effect = ObjectPoolProvider.Instance.CreateEx(string.Format("Particles/{0}", type.ToString()));
		if(!effect){
			return;
		}
		// SetEffect sets a world position after parenting, so p only carries the effect along and
		// does not offset pos; a null p leaves it at the scene root.
		SetEffect (effect, p, pos);
		PlayEffect (effect, isLoop);
		StartCoroutine(DestroyEffectDelay(effect, destroyTime));
	}

	public void PlayWorldRotaionEffect (EffectType type, Vector3 pos, Vector3 eulerAngles, bool isLoop = false, float destroyTime = 5.0f)
	{

        GameObject effect = ObjectPoolProvider.Instance.CreateEx(string.Format("Particles/{0}", type.ToString()));
		if(!effect){
			return;
		}
		effect.transform.parent = null;
		effect.transform.position = pos;
		effect.transform.rotation = Quaternion.Euler (eulerAngles);
		effect.transform.localScale = Vector3.one;

		PlayEffect (effect, isLoop);

		StartCoroutine(DestroyEffectDelay(effect, destroyTime));
	}

	//不自动销毁的方式
	public GameObject PlayWorldEffectManual (EffectType type, Vector3 pos, bool isLoop = false, Transform p = null)
	{
		GameObject effect = ObjectPoolProvider.Instance.CreateEx(string.Format("Particles/{0}", type.ToString()));
		if(effect != null){
			SetEffect (effect, p, pos);
			PlayEffect (effect, isLoop);
		}
		return effect;
	}

	public void DestroyEffect (GameObject go)
	{
		if (go)
			StopEffect (go);
		// Only an active object is handed back to the pool; an inactive one is only stopped.
		if (go && go.active)
			ObjectPoolProvider.Instance.DestroyEx(go);
	}

	private void PlayEffect (GameObject effect, bool isLoop)
	{
		ParticleEmitter[] pe = effect.GetComponentsInChildren<ParticleEmitter>();
		ParticleSystem[] ps = effect.GetComponentsInChildren<ParticleSystem>();
		// Looping makes legacy emitters emit continuously and sets systems to loop. One-shot fires
		// a single emitter burst and plays systems once.
		if (isLoop) {
			for (int i=0; i<pe.Length; i++) {
				pe [i].emit = true;
			}
			for (int i=0; i<ps.Length; i++) {
				ps [i].loop = isLoop;
				ps [i].Play ();
			}
		} else {
			for (int i=0; i<pe.Length; i++) {
				pe [i].Emit ();
			}
			for (int i=0; i<ps.Length; i++) {
				ps [i].loop = isLoop;
				ps [i].Play ();
			}
		}
	}

	private void StopEffect (GameObject effect)
	{
		ParticleEmitter[] pe = effect.GetComponentsInChildren<ParticleEmitter>();
		ParticleSystem[] ps = effect.GetComponentsInChildren<ParticleSystem>();

		for (int i=0; i<pe.Length; i++) {
			pe [i].emit = false;
		}
		for (int i=0; i<ps.Length; i++) {
			ps [i].Clear();
		}
	}

	private void SetEffect (GameObject effect, Transform p, Vector3 pos)
	{
		effect.transform.parent = p;
		effect.transform.position =pos;
		effect.transform.rotation = Quaternion.identity;
		effect.transform.localScale = Vector3.one;
	}

	IEnumerator DestroyEffectDelay(GameObject go, float time)
	{
		// A negative time ends the coroutine at once, so the effect is never returned
		// automatically.
		if (time >= 0) {
			yield return new WaitForSeconds (time);
			// The object may have been destroyed during the wait; Unity's null check skips it
			// then.
			if (go)
			{
				DestroyEffect(go);
			}
		}
	}
}
