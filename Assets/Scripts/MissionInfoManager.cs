/*
 * Builds an endless road from a comma-separated mission string: each entry names a map section,
 * and the obstacle cars for that section are read from a pooled template prefab. Parse turns the
 * string into per-section map names and car placements. It also records per-name peak counts,
 * which the preload methods turn into pool preload entries. MissionPreload must run before
 * MissionStart, which lays down the first mapCount sections; NextMission appends more, cycling
 * through the list and deleting the oldest section once mapCount exist. Map and car creation share
 * curMapIndex and mapItems, so each batch of cars is placed on the section created just before it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using wh.Utility;
using jalriNor.Excel;
using jalriNor.Unity;

public class MissionInfoManager : TUSingleton<MissionInfoManager>
{
    /// <summary>
    /// Also the number of sections MissionStart builds, and one less than the preload counting
    /// window; from curMapIndex 3 on, each new section deletes the oldest, so three stay alive.
    /// </summary>
    private const int mapCount = 3; // 在地图上显示的地图数量

	[System.Serializable]
	private class MissionInfo
	{
		public MapInfo mapInfo;
        /// <summary>
        /// Counts cars of each model in this section, e.g. two "Bus" entries give Bus → 2; Parse
        /// folds these into carMax.
        /// </summary>
        public Dictionary<string, int> carInfoDic;
		public List<ObstacleCarInfo> carInfo;

		public MissionInfo()
		{
			mapInfo = new MapInfo();
			carInfo = new List<ObstacleCarInfo>();
			carInfoDic = new Dictionary<string, int>();
		}
	}

	[System.Serializable]
	private class MapInfo
	{
		public string name;
	}

	[System.Serializable]
	private class ObstacleCarInfo
	{
		public int index;
		/// <summary>
		/// 1 for "left", 0 for "right"; in two-way mode a 1 turns the car 180 degrees about Y.
		/// </summary>
		public int side;
		public string name;
		public Vector3 localPos;
		public Vector3 localRotate;

		public bool isTargetcCar;
		public float targetDistance;
		public float targetTime;

		public ObstacleCarInfo(string _name, Vector3 _pos, Vector3 _rotate)
		{
			name = _name;
			localPos = _pos;
			localRotate = _rotate;
			ParseName();
		}

		/// <summary>
		/// Expects "index_side_model", e.g. "3_left_Bus" gives index 3, side 1, name "Bus"; any
		/// other part count keeps the whole name with index 0, and a non-numeric index makes
		/// int.Parse throw.
		/// </summary>
		private void ParseName()
		{
			string[] strSplit = name.Split('_');
			if (strSplit.Length == 3)
			{
				index = int.Parse(strSplit[0]);
				if (strSplit[1].Equals("left"))
				{
					side = 1;
				}
				else if (strSplit[1].Equals("right"))
				{
					side = 0;
				}
                else
                {
                    Debug.LogError(string.Format("WH: {0} data is wrong!", name));
                }
				name = strSplit[2];
			}
			else
			{
				Debug.LogError(string.Format("data is error{0}", name));
			}
		}
	}

	/// <summary>
	/// Sections are comma-separated; each is a template name, optionally followed by
	/// "/index_distance_time" marking one target car; low phones keep this serialized value because
	/// Parse only replaces it on other devices.
	/// </summary>
	[SerializeField]
	public string missionStr = "Map100_0,Map100_0,Map100_0,Map100_0";

	[SerializeField]
	private List<MissionInfo> missionInfoList = new List<MissionInfo>();

	/// <summary>
	/// Largest count of each car model within any single section.
	/// </summary>
	private Dictionary<string, int> carMax = new Dictionary<string, int>();
	/// <summary>
	/// Largest count of each map name within any window of mapCount + 1 consecutive sections.
	/// </summary>
	private Dictionary<string, int> mapMax = new Dictionary<string, int>();

	//Run
	private Transform skyBoxTsf;

	private Transform cars;
    private Transform maps;
	/// <summary>
	/// Live sections in creation order: index 0 is the oldest and is deleted first, and the last
	/// one supplies the joint for the next section and the parent for new cars.
	/// </summary>
	private List<MapData> mapItems = new List<MapData>();

	private class MapData
	{
		public GameObject go;
		public int index;
		public MapData(GameObject _go, int _index)
		{
			go = _go;
			index = _index;
		}
	}

	private Transform mapTemplateDatas;

	/// <summary>
	/// Sections created since MissionStart; taken modulo the list count, it picks the section to
	/// build, so the mission loops.
	/// </summary>
	private int curMapIndex;

	private bool isMissionRun;

	public MissionInfoManager()
		: base()
	{

	}

    /// <summary>
    /// Parse and creation parent objects under these roots, so Awake must run first;
    /// MapTemplateDatas is left at the scene root and only briefly holds template prefabs.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        //Map
        cars = new GameObject("Cars").transform;
        maps = new GameObject("Maps").transform;
        cars.parent = this.transform;
        maps.parent = this.transform;
        mapTemplateDatas = new GameObject("MapTemplateDatas").transform;
    }

	private void Parse()
	{
		if (!AndroidManager.Instance.IsLowPhone())
		{
			missionStr = TUSingleton<MissionParse>.Singleton.GetCurrentMissionScene();
		}

		missionInfoList.Clear();

		string[] missionInfos = missionStr.Split(',');
		for (int i = 0; i < missionInfos.Length; i++)
		{
			// "Map100_0/2_50_30" splits into template "Map100_0" and target "2_50_30"; the text
			// before the first '_' ("Map100") is the map prefab name.
			string[] sectionParts = missionInfos[i].Split('/');

			string mapStr = sectionParts[0];
			string name = mapStr.Split('_')[0];

			// The template is instantiated only to read its PrefabCarsTemplateData and is then
			// returned to the pool.
			GameObject go = SingletonScript<ObjectPoolProvider>.Instance.CreateEx(string.Format("Mission/{0}", mapStr), mapTemplateDatas);

			var carsTemplateData = go.GetComponent<PrefabCarsTemplateData>();
			SingletonScript<ObjectPoolProvider>.Instance.DestroyEx(go);

			MissionInfo missionInfo = new MissionInfo();
			missionInfo.mapInfo.name = name;

			for (int j = 0; j < carsTemplateData.obstacleCarInfo.Count; j++)
			{
				var info = carsTemplateData.obstacleCarInfo[j];
				ObstacleCarInfo obstacleCar = new ObstacleCarInfo(info.name, info.localPos, info.localRotate);
				// With target "2_50_30", the car whose index is 2 gets distance 50 and time 30;
				// sections without '/' leave every car non-target.
				if (sectionParts.Length == 2)
				{
					string[] strTarget = sectionParts[1].Split('_');
					if (obstacleCar.index == int.Parse(strTarget[0]))
					{
						obstacleCar.isTargetcCar = true;
						obstacleCar.targetDistance = float.Parse(strTarget[1]);
						obstacleCar.targetTime = float.Parse(strTarget[2]);
					}
				}
				else
				{
					obstacleCar.isTargetcCar = false;
					obstacleCar.targetDistance = 0;
					obstacleCar.targetTime = 0;
				}
				missionInfo.carInfo.Add(obstacleCar);

				if (!missionInfo.carInfoDic.ContainsKey(obstacleCar.name))
				{
					missionInfo.carInfoDic.Add(obstacleCar.name, 0);
				}
				missionInfo.carInfoDic[obstacleCar.name]++;
			}
			missionInfoList.Add(missionInfo);
		}

		// Cleared first so a repeated preload recomputes rather than accumulates.
		carMax.Clear();
		mapMax.Clear();
		//查看才出现次数最多的一帧
		for (int i = 0; i < missionInfoList.Count; i++)
		{
			// Keeps the maximum per model, e.g. Bus counts of 2 and 1 in two sections give carMax
			// Bus → 2.
			Dictionary<string, int>.Enumerator iter = missionInfoList[i].carInfoDic.GetEnumerator();
			while (iter.MoveNext())
			{
				if (!carMax.ContainsKey(iter.Current.Key))
				{
					carMax.Add(iter.Current.Key, 0);
				}
				if (iter.Current.Value > carMax[iter.Current.Key])
				{
					carMax[iter.Current.Key] = iter.Current.Value;
				}
			}
		}

		//查看才出现次数最多的地图(按才出现次数最多的一帧)
		Dictionary<string, int> tmpMapMaxDic = new Dictionary<string, int>();
		// Sliding window of mapCount + 1 sections (the shown ones plus the next one being built).
		// With 6 sections and mapCount 3 this checks windows 0-3, 1-4 and 2-5; with mapCount or
		// fewer sections no window runs and mapMax stays empty.
		for (int i = 0; i < missionInfoList.Count - mapCount; i++)
		{
			for (int j = i; j < i + mapCount + 1; j++)
			{
				MapInfo mapInfo = missionInfoList[j].mapInfo;
				if (!tmpMapMaxDic.ContainsKey(mapInfo.name))
				{
					tmpMapMaxDic.Add(mapInfo.name, 0);
				}
				tmpMapMaxDic[mapInfo.name]++;
			}

			// A window holding Map100 twice and Map200 twice raises both entries to at least 2.
			Dictionary<string, int>.Enumerator iter = tmpMapMaxDic.GetEnumerator();
			while (iter.MoveNext())
			{
				if (!mapMax.ContainsKey(iter.Current.Key))
				{
					mapMax.Add(iter.Current.Key, 0);
				}
				if (iter.Current.Value > mapMax[iter.Current.Key])
				{
					mapMax[iter.Current.Key] = iter.Current.Value;
				}
			}
			tmpMapMaxDic.Clear();
		}
	}

	public void NextMission(int count)
	{
		CreateMapAndCarsDelay(count);
	}

	public void MissionPreload()
	{
		// Parse runs on every device, but the pool preload lists are filled only on devices not
		// flagged low.
		Parse();
		if (!AndroidManager.Instance.IsLowPhone())
		{
			PreLoadMaps();
			PreLoadCars();
		}
	}

	public void MissionStart()
	{
		isMissionRun = true;
		// Starting from 0 lets the first mapCount sections be created without deleting any.
		curMapIndex = 0;
		CreateMapAndCars(mapCount);
	}

	public void MissionPause(bool state)
	{
		// Only active children with a Car component are touched; inactive pooled objects under
		// Cars are skipped.
		isMissionRun = !state;
		//碰撞体暂停
		for (int i = 0; i < cars.childCount; i++)
		{
			Transform child = cars.GetChild(i);
			if (child.gameObject.active)
			{
				Car tmpCar = child.GetComponent<Car>();
				if (tmpCar != null)
				{
					tmpCar.isPlay = !state;
				}
			}
		}
	}

	public void MissionStop()
	{
		isMissionRun = false;
		//碰撞体停止
		for (int i = 0; i < cars.childCount; i++)
		{
			Transform child = cars.GetChild(i);
			if (child.gameObject.active)
			{
				Car tmpCar = child.GetComponent<Car>();
				if (tmpCar != null)
				{
					tmpCar.isPlay = false;
				}
			}
		}
	}

	#region Run

    //地图
	private void PreLoadMaps()
	{
		Dictionary<string, int>.Enumerator iter = mapMax.GetEnumerator();
		while (iter.MoveNext())
		{
			// One preload entry per needed instance, e.g. mapMax Map100 → 2 adds "Map/Map100"
			// twice.
			for (int i = 0; i < iter.Current.Value; i++)
			{
				string url = string.Format("{0}/{1}", "Map", iter.Current.Key);
                if (AndroidManager.Instance.IsLowPhone())
                {
                    url = string.Format("{0}/{1}_low", "Map", iter.Current.Key);
                }
				SingletonScript<ObjectPoolProvider>.Instance.preloadGameobjects.Add(url);
			}
		}
	}

	//创建地图和车

	private void CreateMapAndCars(int count)
	{
		// The mapIndex check fails only for an empty list (0 < 0), so nothing is created then.
		for (int i = 0; i < count; i++)
		{
			int mapIndex = 0;
			if (missionInfoList.Count > 0)
			{
				mapIndex = curMapIndex % missionInfoList.Count;
			}

			if (mapIndex < missionInfoList.Count)
			{
				CreateMaps(mapIndex);
				CreateCars();
				curMapIndex++;
			}
		}
	}

	/// <summary>
	/// Runs the same steps as CreateMapAndCars; NextMission calls it with the number of extra
	/// sections.
	/// </summary>
	private void CreateMapAndCarsDelay(int count)
	{
		for (int i = 0; i < count; i++)
		{
			int mapIndex = 0;
			if (missionInfoList.Count > 0)
			{
				mapIndex = curMapIndex % missionInfoList.Count;
			}

			if (mapIndex < missionInfoList.Count)
			{
				CreateMaps(mapIndex);
				CreateCars();
				curMapIndex++;
			}
		}
	}

	private void CreateMaps(int mapIndex)
	{
		//上一个地图的位置, 将下一段地图对齐上一张地图的连接点
		Vector3 position = Vector3.zero;
		Quaternion rotation = Quaternion.identity;

		if (mapItems.Count > 0)
		{
			// The new section takes the previous section's "connect" position and rotation,
			// chaining sections end to end; the first sits at the world origin.
			Transform endConnectTsf = mapItems[mapItems.Count - 1].go.transform.FindChild("connect");
			position = endConnectTsf.position;
			rotation = endConnectTsf.rotation;
		}

		//首次初始化前三个地图，第四个地图开始，删除第一个地图
		if (curMapIndex >= mapCount)
		{
			DeleteMap(0);
		}

		string url = string.Format("{0}/{1}", "Map", missionInfoList[mapIndex].mapInfo.name);
        if (AndroidManager.Instance.IsLowPhone())
        {
            url = string.Format("{0}/{1}_low", "Map", missionInfoList[mapIndex].mapInfo.name);
        }
		GameObject go = SingletonScript<ObjectPoolProvider>.Instance.CreateEx(
            url, maps);

		//设置单双向都有的地图
		var midTransform = go.transform.FindChild("Collider/middle");
		// The middle collider is set explicitly both ways, disabled for "ONE WAY" and enabled
		// otherwise.
		if (TUGlobalSingleton<GameGlobalData>.Singleton.gameWay.Equals("ONE WAY"))
		{
			midTransform.gameObject.SetActiveRecursively(false);
		}
		else
		{
			midTransform.gameObject.SetActiveRecursively(true);
		}

		MonoUtility.AddComponent<MissionCreator>(go.transform.FindChild("connect").gameObject);
		go.transform.position = position;
		go.transform.rotation = rotation;
		go.transform.localScale = Vector3.one;

		//灯光
		PrefabLightmapData lightmapData = go.GetComponent<PrefabLightmapData>();
		// A section without PrefabLightmapData is recorded with index 0; Add is called only when
		// no live section already uses the same lightmap index.
		int tmpLightmapIndex = 0;
		if (lightmapData != null)
		{
			tmpLightmapIndex = lightmapData.lightmapIndex;
			bool isNew = true;
			for (int i = 0; i < mapItems.Count; i++)
			{
				if (mapItems[i].index == tmpLightmapIndex)
				{
					isNew = false;
				}
			}

			if (isNew)
			{
				lightmapData.Add();
			}
		}
		mapItems.Add(new MapData(go, tmpLightmapIndex));
	}

	/// <summary>
	/// Returns the section to the pool and calls Delete on its lightmap data only when no remaining
	/// section shares its lightmap index.
	/// </summary>
	private void DeleteMap(int index)
	{
		GameObject go = mapItems[index].go;
		SingletonScript<ObjectPoolProvider>.Instance.DestroyEx(go);

		int tmpLightmapIndex = mapItems[index].index;
		mapItems.RemoveAt(index);

		//删除掉灯光序列不用的
		for (int i = 0; i < mapItems.Count; i++)
		{
			if (mapItems[i].index == tmpLightmapIndex)
			{
				return;
			}
		}

		PrefabLightmapData lightmapData = go.GetComponent<PrefabLightmapData>();
		if (lightmapData != null)
		{
			lightmapData.Delete();
		}
	}

	//车

	private void PreLoadCars()
	{
		Dictionary<string, int>.Enumerator iter = carMax.GetEnumerator();
		while (iter.MoveNext())
		{
			for (int i = 0; i < iter.Current.Value; i++)
			{
				string url = string.Format("{0}/{1}", "Car", iter.Current.Key);
                if (AndroidManager.Instance.IsLowPhone())
                {
                    // Low phones queue the low Jeep once per counted car, whatever the model.
                    url = string.Format("{0}/{1}_low", "Car", "Jeep");
                }
				SingletonScript<ObjectPoolProvider>.Instance.preloadGameobjects.Add(url);
			}
		}
	}

	private void CreateCars()
	{
		// curMapIndex has not been incremented yet, so this is the same section CreateMaps just
		// built.
		int mapIndex = curMapIndex % missionInfoList.Count;

		for (int i = 0; i < missionInfoList[mapIndex].carInfo.Count; i++)
		{
			CreateOneCar(mapIndex, i);
		}
	}

	private GameObject CreateOneCar(int mapIndex, int carIndex)
	{
		ObstacleCarInfo tmpObstacleCarInfo = missionInfoList[mapIndex].carInfo[carIndex];

		// Throws KeyNotFoundException if the model name is missing from MissionParse's table.
		CarParameter tmpCarParameter = TUSingleton<MissionParse>.Singleton.mCarParameterDic[tmpObstacleCarInfo.name];

		string url = string.Format("{0}/{1}", "Car", tmpCarParameter.name);
        if (AndroidManager.Instance.IsLowPhone())
        {
            url = string.Format("{0}/{1}_low", "Car", "Jeep");
        }
		GameObject car3d = SingletonScript<ObjectPoolProvider>.Instance.CreateEx(
            url, 
            cars);

		Car tmpCar = MonoUtility.AddComponent<Car>(car3d);
		// Parameters are scaled by 0.001, e.g. a width of 1800 becomes 1.8.
		tmpCar.width = tmpCarParameter.width * 0.001f;
		tmpCar.length = tmpCarParameter.length * 0.001f;
		tmpCar.isPlay = true;
		//任务相关
		tmpCar.isTargetCar = tmpObstacleCarInfo.isTargetcCar;
		tmpCar.targetDistance = tmpObstacleCarInfo.targetDistance;
		tmpCar.targetTime = tmpObstacleCarInfo.targetTime;

		tmpCar.iconName = tmpCarParameter.icon;

		// Parented to the newest section so the stored local position and rotation are
		// section-relative, then moved under Cars; the parent setter keeps the world placement,
		// and pause and stop reach the car there.
		car3d.transform.parent = mapItems[mapItems.Count - 1].go.transform;
		car3d.transform.localPosition = tmpObstacleCarInfo.localPos;
		if (TUGlobalSingleton<GameGlobalData>.Singleton.gameWay.Equals("TWO WAY"))
		{
			// E.g. localRotate (0,0,0) with side 1 becomes (0,180,0); side 0 adds nothing.
			car3d.transform.localRotation = Quaternion.Euler(tmpObstacleCarInfo.localRotate +
				tmpObstacleCarInfo.side * Vector3.up * 180);
		}
		else
		{
			car3d.transform.localRotation = Quaternion.Euler(tmpObstacleCarInfo.localRotate);
		}
		car3d.transform.parent = cars;

		return car3d;
	}
	#endregion
}
