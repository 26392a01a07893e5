/*
 * Makes its collider a trigger and calls NextMission(1) the first time a PlayerMoto-layer object
 * leaves it; OnEnable clears the flag so each enable can fire it once more.
 */
using UnityEngine;

public class MissionCreator : MonoBehaviour {

    private bool isCreated;
   
    void Awake()
    {
        GetComponent<Collider>().isTrigger = true;
    }

    void OnEnable()
    {
        isCreated = false;
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == (int)FacadeAndroidVariable.CarCollisionType.PlayerMoto)
        {
            if (!isCreated)
            {
                isCreated = true;
                MissionInfoManager.Singleton.NextMission(1);
            }
        }
    }
}
