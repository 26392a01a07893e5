/*
 * Waits a tenth of a second after starting, then detaches its object from any parent, asks the
 * scene manager to enter the main scene, and adds one to GameGlobalData.enterGameCount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using wh.Utility;
using jalriNor.Legion.Routers;
using jalriNor.Unity;
using jalriNor.Excel;

public class ResourceUpdateTest : MonoBehaviour
{
    private bool isStartLoading = false;
    // Use this for initialization
    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);
		OnUpdateComplete();            
		// OnUpdateComplete clears this flag first, so it ends up true; Update then only returns.
		isStartLoading = true;
        TUGlobalSingleton<GameGlobalData>.Singleton.enterGameCount++;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isStartLoading)
        {
            return;
        }

    }
	
	void OnUpdateComplete()
    {
        isStartLoading = false;
        
        transform.parent = null;
        
        TUGlobalSingleton<GameSceneManager>.Singleton.EnterScene(GameSceneManager.SceneType.Main);        
    }
}
