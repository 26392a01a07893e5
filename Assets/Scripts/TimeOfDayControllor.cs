/*
 * Builds the sky and the camera overlays for rain, cracked glass and speed lines to match the
 * current mission's time of day and weather, then drives them each frame. CreateSky must run
 * first. It picks the sky texture, sets the rain intensity and, only on phones that are not
 * low-end, creates the three overlays. That is why every other method checks the overlay
 * transforms before using them. Update keeps the sky on the player's motor and turns and tints the
 * speed lines from the values stored by SpeedLine. Stop hides the overlays, and OnDisable detaches
 * them from the UI root.
 */
using System;
using UnityEngine;
using jalriNor.Unity;
using wh.Utility;
using jalriNor.Excel;
using jalriNor.Legion.Routers;

public class TimeOfDayControllor : TUSingleton<TimeOfDayControllor>
{
    Transform sky;
    Renderer skyRenderer;
    Material skyMat;
    /// <summary>
    /// Orange tint (1, 130/255, 0) used for speed lines in nitrogen mode, scaled by speedScale in
    /// Update.
    /// </summary>
    Color nitrogenColor = new Color(1,130/255f,0);
    Transform camRain;
    Material rainMat;
    Transform camBroken;
    Material camBrokenMat;
    Transform camNitrogen;
    Material camNitrogenMat;
    /// <summary>
    /// Filled from "Texture/posui0" to "Texture/posui3". CameraBroken picks one at random each time
    /// the overlay is shown.
    /// </summary>
    Texture2D[] texs = new Texture2D[4];
    Texture2D camNitrogenTex;
    Texture2D camNitrogenTex1;
    /// <summary>
    /// Rain intensity from the mission weather, 0 when clear. It feeds the rain shader's
    /// _IntensityRain and is passed to PlaySound for both rain sounds.
    /// </summary>
    float fade = 0;
    float speedScale = 0;
    bool isNitrogen = false;
    AudioSource rainAudio;
    AudioSource thunderAudio;
    public override void Awake()
    {
        base.Awake();
        // Two separate sources let the rain and thunder loops play at the same time.
        rainAudio = gameObject.AddComponent<AudioSource>();
        thunderAudio = gameObject.AddComponent<AudioSource>();
    }
    void Update()
    {
        // While paused, the speed lines stop turning and the sky stops following the motor.
        if (TUSingleton<GameControllor>.Singleton.gameState == GameState.Pause)
        {
            return;
        }
        // The overlays exist only off low-end phones, so the speed-line work is skipped there.
        if (!AndroidManager.Instance.IsLowPhone())
        {
            if (camNitrogen && camNitrogenMat)
            {
                // Speed lines spin at 50 degrees per second times speedScale (this overload takes
                // radians). The colour is also scaled by speedScale, so a scale of 0 makes them black.
                camNitrogen.RotateAround(Vector3.forward, Time.deltaTime * 50 * speedScale * Mathf.Deg2Rad);
                if (isNitrogen)
                {
                    camNitrogenMat.SetTexture("_MainTex", camNitrogenTex1);
                    camNitrogenMat.SetColor("_Color", nitrogenColor * speedScale);
                }
                else
                {
                    camNitrogenMat.SetTexture("_MainTex", camNitrogenTex);
                    camNitrogenMat.SetColor("_Color", Color.white * speedScale);
                }
            }
        }
			if (sky)
			{
            	// Assumes userMotor is set whenever a sky exists.
            	sky.position = TUSingleton<MotorManager>.Singleton.userMotor.motor.transform.position;	
			}
    }
    void CreateRain()
    {
        camRain = SingletonScript<ObjectPoolProvider>.Instance.CreateEx("Effects/CameraRain").transform;
        camRain.parent = TTUIRoot.Instance.transform;
        // The overlays sit at different depths in front of the UI root: rain at 300, speed lines
        // at 200, cracked glass at 100.
        camRain.localPosition = Vector3.forward * 300;
        camRain.eulerAngles = new Vector3(90, 0, 0);
        camRain.localScale = new Vector3(80, 1, 80);
        // A sharedMaterial edit affects every renderer that uses this material, not just this
        // instance.
        rainMat = camRain.GetComponent<Renderer>().sharedMaterial;
        rainMat.SetFloat("_IntensityRain", fade);
        TUSingleton<AudioManager>.Singleton.PlaySound(rainAudio, "fx_rain", true, fade, 1f);
        TUSingleton<AudioManager>.Singleton.PlaySound(thunderAudio, "fx_thunder", true, fade, 1f);
    }
    void CreateCameraBroken()
    {
        camBroken = SingletonScript<ObjectPoolProvider>.Instance.CreateEx("Effects/CameraBroken").transform;
        camBroken.parent = TTUIRoot.Instance.transform;
        camBroken.localPosition = Vector3.forward * 100;
        camBroken.eulerAngles = new Vector3(90, 180, 0);
        camBroken.localScale = new Vector3(40, 1, 40);
        camBrokenMat = camBroken.GetComponent<Renderer>().sharedMaterial;
        for (int i = 0; i < texs.Length; i++)
        {
            texs[i] = TUGlobalSingleton<ResourcesManager>.Singleton.LoadImmediate<Texture2D>("Texture/posui" + i);
        }
        // Created hidden; CameraBroken(true) shows it.
        camBroken.gameObject.SetActiveRecursively(false);
    }
    void CreateCameraNitrogen()
    {
        camNitrogen = SingletonScript<ObjectPoolProvider>.Instance.CreateEx("Effects/CameraNitrogen").transform;
        camNitrogen.parent = TTUIRoot.Instance.transform;
        camNitrogen.localPosition = Vector3.forward * 200;
        camNitrogen.eulerAngles = new Vector3(90, 0, 0);
        camNitrogen.localScale = new Vector3(100, 1, 100);
        camNitrogenMat = camNitrogen.GetComponent<Renderer>().sharedMaterial;
        // Starts black, so the speed lines are invisible until SpeedLine gives a non-zero scale.
        camNitrogenMat.SetColor("_Color", Color.white * 0);
        camNitrogenTex = TUGlobalSingleton<ResourcesManager>.Singleton.LoadImmediate<Texture2D>("Texture/speed");
        camNitrogenTex1 = TUGlobalSingleton<ResourcesManager>.Singleton.LoadImmediate<Texture2D>("Texture/speed1");
    }
    public void CreateSky()
    {
		this.sky = SingletonScript<ObjectPoolProvider>.Instance.CreateEx("Map/Sky").transform;
        this.sky.position = Vector3.zero;
		this.sky.localScale = Vector3.one;
        this.sky.rotation = Quaternion.identity;
        skyRenderer = sky.transform.FindChild("skybox01").GetComponent<Renderer>();
        skyMat = skyRenderer.sharedMaterial;
        MissionParse.PeriodData pd = TUSingleton<MissionParse>.Singleton.GetCurrentMissionDayTime();
        // A period other than these three keeps the texture the prefab's material already has.
        if (pd.period == Period.Night)
        {
            skyMat.SetTexture("_MainTex", TUGlobalSingleton<ResourcesManager>.Singleton.LoadImmediate<Texture2D>("Texture/sky_night"));
        }
        else if (pd.period == Period.Morning)
        {
            skyMat.SetTexture("_MainTex", TUGlobalSingleton<ResourcesManager>.Singleton.LoadImmediate<Texture2D>("Texture/sky_morning"));
        }
        else if (pd.period == Period.Noon)
        {
            skyMat.SetTexture("_MainTex", TUGlobalSingleton<ResourcesManager>.Singleton.LoadImmediate<Texture2D>("Texture/sky_noon"));
        }
        MissionParse.weatherData wd = TUSingleton<MissionParse>.Singleton.GetCurrentMissionWeather();
        if (wd.weather == Weather.Null)
        {
            fade = 0;
        }
        else if (wd.weather == Weather.Rain)
        {
            fade = wd.intensity;
            // Rain swaps in the skyfog material and sets fog to end at 6500. The texture chosen
            // above belonged to the replaced material.
            skyMat = TUGlobalSingleton<ResourcesManager>.Singleton.LoadImmediate<Material>("Materials/skyfog");
            skyRenderer.sharedMaterial = skyMat;
            RenderSettings.fogEndDistance = 6500;
        }
        if (!AndroidManager.Instance.IsLowPhone())
        {
            CreateRain();
            CreateCameraBroken();
            CreateCameraNitrogen();
        }
        // Fog takes the same grey as the scene light, so distant fog matches the lighting.
        RenderSettings.fogColor = GetLightColor();
    }
    public Color GetLightColor()
    {
        // Grey is chosen by weather, then by period. Clear night gives 0.35, morning 0.9 and noon
        // 1, while rain gives 0.7 at any time. Multiplying Color.white also scales alpha, so night
        // returns (0.35, 0.35, 0.35, 0.35). Any other case stays white.
        Color ret = Color.white;
        MissionParse.PeriodData pd = TUSingleton<MissionParse>.Singleton.GetCurrentMissionDayTime();
        MissionParse.weatherData wd = TUSingleton<MissionParse>.Singleton.GetCurrentMissionWeather();
        if (wd.weather == Weather.Null)
        {
            if (pd.period == Period.Night)
            {
                ret = Color.white * 0.35f;
            }
            else if (pd.period == Period.Morning)
            {
                ret = Color.white * 0.9f;
            }
            else if (pd.period == Period.Noon)
            {
                ret = Color.white * 1f;
            }
        }
        else if (wd.weather == Weather.Rain)
        {
            ret = Color.white * 0.7f;
        }
        return ret;
    }
    public bool IsNight()
    {
        MissionParse.PeriodData pd = TUSingleton<MissionParse>.Singleton.GetCurrentMissionDayTime();
        if (pd.period == Period.Night)
        {
            return true;
        }
        return false;
    }
    public void CameraRain(bool visiable)
    {
        if (camRain)
        {
            camRain.gameObject.SetActiveRecursively(visiable);
        }
    }
    public void CameraBroken(bool isVisiable)
    {
        if (camBroken && camBrokenMat)
        {
            if (isVisiable)
            {
                // Random.Range with int arguments excludes the maximum, so the index runs from 0
                // to 3.
                camBrokenMat.SetTexture("_MainTex", texs[UnityEngine.Random.Range(0, texs.Length)]);
            }
            camBroken.gameObject.SetActiveRecursively(isVisiable);
        }
    }
    public void SpeedLine(bool state, float scale)
    {
        // Only stores the values; Update applies them on the next unpaused frame on phones that
        // are not low-end.
        speedScale = scale;
        isNitrogen = state;
    }
    public void Stop()
    {
        if (camRain)
        {
            camRain.gameObject.SetActiveRecursively(false);
        }
        if (camBroken)
        {
            camBroken.gameObject.SetActiveRecursively(false);
        }
        if (camNitrogen)
        {
            camNitrogen.gameObject.SetActiveRecursively(false);
        }
    }
    /// <summary>
    /// Detaches the overlays from the UI root; they stay in the scene as root objects.
    /// </summary>
    void OnDisable()
    {
        if (camRain)
        {
            camRain.parent = null;
        }
        if (camBroken)
        {
            camBroken.parent = null;
        }
        if (camNitrogen)
        {
            camNitrogen.parent = null;
        }
    }
}
