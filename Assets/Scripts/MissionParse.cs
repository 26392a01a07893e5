/*
 * Loads mission configuration tables once and turns their delimited text columns into typed
 * per-mode records, then answers queries about the mission being played. Awake runs Parse a single
 * time, which pulls car parameters and the career, police chase, endless and time-trial tables
 * through RouterDefault.ModelIns and hands each table to its own parse routine. The current
 * mission comes from the private missionIndex, which picks either the player's career level or one
 * of two random indices fixed in Awake, depending on GameGlobalData.Singleton.gameMode. Most
 * getters branch on that same mode string, and the endless, time-trial and police star, bonus and
 * price getters read only the first parsed row. A new career best score is written back to its
 * source row and passed to ModelIns.Update.
 */
using UnityEngine;


 
 
public class MissionParse:TUSingleton<MissionParse>
{
	/// <summary>
	/// Guards Awake so the tables are parsed and the random indices chosen only once per instance.
	/// </summary>
	private bool isParse = false;
	
	/// <summary>
	/// Index into mMissionParseInfo that missionIndex uses for any mode other than CAREER and
	/// POLICE CHASE; chosen once in Awake.
	/// </summary>
	private int randomMissionIndex = 0;
	
	/// <summary>
	/// Index into mPoliceMissionParseInfo that missionIndex uses in POLICE CHASE mode; chosen once
	/// in Awake.
	/// </summary>
	private int policeRandomMissionIndex = 0;
	
	/// <summary>
	/// Car rows keyed by their name column and filled by Parse, where a repeated name makes
	/// Dictionary.Add throw.
	/// </summary>
	public System.Collections.Generic.Dictionary<string,jalriNor.Excel.CarParameter> mCarParameterDic = new System.Collections.Generic.Dictionary<string,jalriNor.Excel.CarParameter>();
	public System.Collections.Generic.List<jalriNor.Excel.CarParameter> mCarParameter = null;
	/// <summary>
	/// Raw career rows are kept after parsing so SetCurrentMissionBestScore can update the matching
	/// row; entry i corresponds to mMissionParseInfo[i].
	/// </summary>
	private System.Collections.Generic.List<jalriNor.Excel.MissionInfo> missionInfo = null;
	private System.Collections.Generic.List<jalriNor.Excel.PolicemodeInfo> mPoliceMissionInfo = null;
	private System.Collections.Generic.List<jalriNor.Excel.EndlessmodeInfo> mEndlessMissionInfo = null;
	private System.Collections.Generic.List<jalriNor.Excel.TimemodeInfo> mTimeTrialMissionInfo = null;
	 
	/// <summary>
	/// Parsed career missions, one per MissionInfo row in table order, indexed by missionIndex.
	/// </summary>
	public System.Collections.Generic.List<MissionParseInfo> mMissionParseInfo = new System.Collections.Generic.List<MissionParse.MissionParseInfo>();
	 
	public System.Collections.Generic.List<PoliceMissionParseInfo> mPoliceMissionParseInfo = new System.Collections.Generic.List<MissionParse.PoliceMissionParseInfo>();
	
	public System.Collections.Generic.List<EndlessMissionParseInfo> mEndlessMissionParseInfo = new System.Collections.Generic.List<MissionParse.EndlessMissionParseInfo>();
	
	public System.Collections.Generic.List<TimeTrailMissionParseInfo> mTimetrialMissionParseInfo = new System.Collections.Generic.List<MissionParse.TimeTrailMissionParseInfo>();
	
	[System.Serializable]
	public class weatherData
	{
		/// <summary>
		/// Set only when the weather column starts with Sun or Rain; any other text leaves the enum
		/// default.
		/// </summary>
		public Weather weather;
		public float intensity = 0f;

		public string icon = string.Empty;
	}
	 
	[System.Serializable]
	public class PeriodData
	{
		/// <summary>
		/// Stays Noon unless the period column reads morning, moon or night.
		/// </summary>
		public Period period = Period.Noon;
	}
	
	[System.Serializable]
	public class BonusData
	{//奖励数目，奖励类型
		public int num = 0;
		public string currency = string.Empty;
	}
	
	[System.Serializable]
	public class EntrancePrice
	{
		/// <summary>
		/// Three price values, sized in the constructor and filled in order by
		/// EntrancePrice(string).
		/// </summary>
		public int[] num;
		public string currency = string.Empty;

		public EntrancePrice()
		{
			num=new int[3];
		}
	}
	 
	[System.Serializable]
	public class MissionParseInfo
	{
		public int level;
		public string levelname;
		public bool direction;
		 
		public string missionType;
		
		public string missionIntroduce;
		
		public float requirement = 0;
		
		public string scene;
		
		public weatherData weather;
		
		public PeriodData period;
		
		public float[] limitTime;
		
		public int rewardCash;
		
		public int bestScore;
		
		public float[] overtakeReward;

		public int powerNeeded;
		
		public int star3;
		
		public int star2;
		
		public int star1;

		/// <summary>
		/// The array lengths come from how many '_'-separated values the time and stage bonus
		/// columns hold, so missions may carry different counts.
		/// </summary>
		public MissionParseInfo(int limitTimeLen, int overtakeRewardLen)
		{
			limitTime=new float[limitTimeLen];
			weather=new weatherData();
			period=new PeriodData();
			overtakeReward=new float[overtakeRewardLen];
		}
	}
	[System.Serializable]
	public class PoliceMissionParseInfo
	{
		public int level;
		public string levelname;
		public bool direction;
		public string scene;
		public weatherData weather;
		public PeriodData period;
		
		
		
		
		public int star3;
		
		public int star2;
		
		public int star1;
		/// <summary>
		/// Three slots filled by SetBonus: index 0 holds the 3-star bonus, 1 the 2-star bonus and 2
		/// the 1-star bonus.
		/// </summary>
		public BonusData[] bonus;
		public EntrancePrice price;
		public int freeTime;

		public PoliceMissionParseInfo()
		{
			weather = new weatherData();
			period = new PeriodData();
			bonus = new BonusData[3];
			price = new EntrancePrice();
		}
		
		/// <summary>
		/// Parses "&lt;currency&gt;_&lt;amount&gt;" into bonus[index] and rounds the amount up, so
		/// an amount of 2.5 is stored as 3. The index must be 0 to 2.
		/// </summary>
		public void SetBonus(string content,int index)
		{
			string[] temp = content.Split('_');
			bonus[index] = new BonusData();
			bonus[index].currency = temp[0];
			bonus[index].num = Mathf.CeilToInt(float.Parse(temp[1]));
		}

		/// <summary>
		/// Parses "&lt;currency&gt;,&lt;v1&gt;_&lt;v2&gt;_&lt;v3&gt;": the text before the first
		/// comma is the currency, and exactly three '_'-separated values are read after it, each
		/// rounded up. For example, "coin,1.2_5_9.5" gives currency coin and num {2, 5, 10}. Fewer
		/// than three values throws, and any extra values are ignored.
		/// </summary>
		public void EntrancePrice(string content)
		{
			string[] allStr = content.Split(',');
			price.currency = allStr[0];
			string[] array = allStr[1].Split('_');
			for(int i=0;i<price.num.Length;i++)
			{
				price.num[i] = Mathf.CeilToInt(float.Parse(array[i]));
			}
		}
	}
	
	/// <summary>
	/// Endless mode record with the same bonus and price layout as the police record, but without
	/// scene, weather or period.
	/// </summary>
	[System.Serializable]
	public class EndlessMissionParseInfo
	{
		
		
		
		
		
		public int star3;
		
		public int star2;
		
		public int star1;
		public BonusData[] bonus;
		public EntrancePrice price;
		public int freeTime;

		public EndlessMissionParseInfo()
		{
			bonus = new BonusData[3];
			price = new EntrancePrice();
		}

		/// <summary>
		/// Same "&lt;currency&gt;_&lt;amount&gt;" format and rounding as the police version.
		/// </summary>
		public void SetBonus(string content,int index)
		{
			string[] temp = content.Split('_');
			bonus[index] = new BonusData();
			bonus[index].currency = temp[0];
			bonus[index].num = Mathf.CeilToInt(float.Parse(temp[1]));
		}

		/// <summary>
		/// Same "&lt;currency&gt;,&lt;v1&gt;_&lt;v2&gt;_&lt;v3&gt;" format as the police version;
		/// only the first three values are read.
		/// </summary>
		public void EntrancePrice(string content)
		{
			string[] allStr = content.Split(',');
			price.currency = allStr[0];
			string[] array = allStr[1].Split('_');
			for(int i=0;i<price.num.Length;i++)
			{
				price.num[i] = Mathf.CeilToInt(float.Parse(array[i]));
			}
		}
	}
	
	/// <summary>
	/// Time-trial record with the same star, bonus and price layout as the endless one.
	/// </summary>
	[System.Serializable]
	public class TimeTrailMissionParseInfo
	{
		
		
		
		
		
		public int star3;
		
		public int star2;
		
		public int star1;
		public BonusData[] bonus;
		public EntrancePrice price;
		public int freeTime;

		public TimeTrailMissionParseInfo()
		{
			bonus = new BonusData[3];
			price = new EntrancePrice();

		}
		
		public void SetBonus(string content,int index)
		{
			string[] temp = content.Split('_');
			bonus[index] = new BonusData();
			bonus[index].currency = temp[0];
			bonus[index].num = Mathf.CeilToInt(float.Parse(temp[1]));
		}
		
		public void EntrancePrice(string content)
		{
			string[] allStr = content.Split(',');
			price.currency = allStr[0];
			string[] array = allStr[1].Split('_');
			for(int i=0;i<price.num.Length;i++)
			{
				price.num[i] = Mathf.CeilToInt(float.Parse(array[i]));
			}
		}
	}
	
	/// <summary>
	/// Resolves which parsed mission is current. In CAREER it is the player's level, clamped to the
	/// last career mission and written back to GameGlobalData when too large: level 12 with 10
	/// missions becomes 9. In POLICE CHASE it is the police random index, and in any other mode it
	/// is the random index into the career list.
	/// </summary>
	private int missionIndex
	{
		get
		{
			if(GameGlobalData.Singleton.gameMode.Equals("CAREER"))
			{
				if(GameGlobalData.Singleton.userMissionLevel >= mMissionParseInfo.Count)
				{
					GameGlobalData.Singleton.userMissionLevel = mMissionParseInfo.Count-1;
					
				}
				return GameGlobalData.Singleton.userMissionLevel;
			}
			else if(GameGlobalData.Singleton.gameMode.Equals("POLICE CHASE"))
			{
				return policeRandomMissionIndex;
			}
			else
			{
				return randomMissionIndex;
			}
		}
	}
	 
	/// <summary>
	/// Parses once, then fixes both random indices. Random.Range with int bounds excludes the
	/// maximum, so each index lands in 0..Count-1, or 0 for an empty list.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		if(!isParse)
		{
			Parse();
			isParse = true;
			
			randomMissionIndex = Random.Range(0,mMissionParseInfo.Count);
			
			policeRandomMissionIndex = Random.Range(0,mPoliceMissionInfo.Count);
		}
	}


	/// <summary>
	/// Appends to the lists and dictionary without clearing them, so it must run only once; Awake
	/// guards this with isParse. Each table is loaded before the parse routine that reads it.
	/// </summary>
	public void Parse()
	{
		mCarParameter = jalriNor.Legion.Routers.RouterDefault.ModelIns.SelectAll<jalriNor.Excel.CarParameter>();
		for(int i = 0;i < mCarParameter.Count;i++)
		{
			mCarParameterDic.Add( mCarParameter[i].name,mCarParameter[i]);
		}
		
		missionInfo = jalriNor.Legion.Routers.RouterDefault.ModelIns.SelectAll<jalriNor.Excel.MissionInfo>();
		mPoliceMissionInfo = jalriNor.Legion.Routers.RouterDefault.ModelIns.SelectAll<jalriNor.Excel.PolicemodeInfo>();
		mEndlessMissionInfo = jalriNor.Legion.Routers.RouterDefault.ModelIns.SelectAll<jalriNor.Excel.EndlessmodeInfo>();
		mTimeTrialMissionInfo = jalriNor.Legion.Routers.RouterDefault.ModelIns.SelectAll<jalriNor.Excel.TimemodeInfo>();
		
		ParseMissionInfo();
		
		ParsePoliceMissionInfo();
		
		ParseEndlessMissionInfo();
		
		ParseTimeTrialMissionInfo();
	}
	 
	/// <summary>
	/// Converts each MissionInfo row into a MissionParseInfo and appends it in table order, which
	/// keeps indices aligned with missionInfo for the score write-back.
	/// </summary>
	private void ParseMissionInfo()
	{
		 
		MissionParseInfo info = null;
		string[] loadString;
		string[] temp;
		for (int i = 0; i < missionInfo.Count; i++)
		{
			 
			// The time column holds '_'-separated floats, so "30_28.5" gives limitTime {30, 28.5}.
			// A non-numeric part makes float.Parse throw.
			loadString = missionInfo[i].time.Split('_');
			 
			temp = missionInfo[i].StageBonus.Split('_');
			 
			info = new MissionParse.MissionParseInfo(loadString.Length,temp.Length);
			 
			for (int j = 0; j < loadString.Length; j++)
			{
				info.limitTime[j] = float.Parse(loadString[j]);
			}
			 
			for (int j = 0; j < temp.Length; j++)
			{
				info.overtakeReward[j] = float.Parse(temp[j]);
			}
			info.level = missionInfo[i].Level;
			info.levelname = missionInfo[i].Levelname;
			info.direction = missionInfo[i].Direction;
			info.missionType = missionInfo[i].MissionType;
			info.missionIntroduce = missionInfo[i].Describe;
			info.requirement = missionInfo[i].Requirement;
			info.scene = missionInfo[i].Scene;
			info.powerNeeded = missionInfo[i].PowerNeeded;

			info.star3 = missionInfo[i].Star3;
			info.star2 = missionInfo[i].Star2;
			info.star1 = missionInfo[i].Star1;
			
			// Weather text is "<kind>_<intensity>", so "Rain_0.7" gives Rain at 0.7. A value
			// without '_' has no second part, and indexing temp[1] throws.
			temp = missionInfo[i].Weather.Split('_');
			MissionParse.weatherData tempWeatherData = new MissionParse.weatherData();
			if(temp[0].Equals("Sun"))
			{
				tempWeatherData.weather = Weather.Sun;
			}
			else if(temp[0].Equals("Rain"))
			{
				tempWeatherData.weather = Weather.Rain;
			}
			tempWeatherData.intensity = float.Parse(temp[1]);
			tempWeatherData.icon = missionInfo[i].WeatherIcon;
			info.weather = tempWeatherData;

			temp.Initialize();
			// The string "moon" maps to Noon, and unmatched text keeps the Noon default from
			// PeriodData.
			if(missionInfo[i].Period.Equals("morning"))
			{
				info.period.period = Period.Morning;
			}
			else if(missionInfo[i].Period.Equals("moon"))
			{
				info.period.period = Period.Noon;
			}
			else if(missionInfo[i].Period.Equals("night"))
			{
				info.period.period = Period.Night;
			}
			
			info.rewardCash = missionInfo[i].Cash;
			info.bestScore = missionInfo[i].HighScore;
			loadString.Initialize();
			temp.Initialize();
			mMissionParseInfo.Add(info);
		}
		
	}
	
	/// <summary>
	/// Builds one police record per row. Unlike career missions, the weather icon is left empty,
	/// and the star bonuses and entrance price are parsed from their text columns.
	/// </summary>
	private void ParsePoliceMissionInfo()
	{
		PoliceMissionParseInfo infoPolice = null;
		string[] temp;
		for (int i = 0; i < mPoliceMissionInfo.Count; i++)
		{
			infoPolice = new MissionParse.PoliceMissionParseInfo();
			
			infoPolice.level = mPoliceMissionInfo[i].Level;
			infoPolice.levelname = mPoliceMissionInfo[i].Levelname;
			infoPolice.direction = mPoliceMissionInfo[i].Direction;
			infoPolice.scene = mPoliceMissionInfo[i].Scene;
			 
			infoPolice.star3 = mPoliceMissionInfo[i].Star3;
			infoPolice.star2 = mPoliceMissionInfo[i].Star2;
			infoPolice.star1 = mPoliceMissionInfo[i].Star1;
			infoPolice.freeTime = mPoliceMissionInfo[i].freetime;
			temp = mPoliceMissionInfo[i].Weather.Split('_');
			MissionParse.weatherData tempWeatherData = new MissionParse.weatherData();
			if(temp[0].Equals("Sun"))
			{
				tempWeatherData.weather = Weather.Sun;
			}
			else if(temp[0].Equals("Rain"))
			{
				tempWeatherData.weather = Weather.Rain;
			}
			tempWeatherData.intensity = float.Parse(temp[1]);
			tempWeatherData.icon = string.Empty;
			infoPolice.weather = tempWeatherData;
			
			if(mPoliceMissionInfo[i].Period.Equals("morning"))
			{
				infoPolice.period.period = Period.Morning;
			}
			else if(mPoliceMissionInfo[i].Period.Equals("moon"))
			{
				infoPolice.period.period = Period.Noon;
			}
			else if(mPoliceMissionInfo[i].Period.Equals("night"))
			{
				infoPolice.period.period = Period.Night;
			}
			
			//奖励
			infoPolice.SetBonus(mPoliceMissionInfo[i].Star3bonus,0);
			// Bonus columns are stored in star3, star2, star1 order so that bonus[3 - starLevel]
			// finds the right one later.
			infoPolice.SetBonus(mPoliceMissionInfo[i].Star2bonus,1);
			infoPolice.SetBonus(mPoliceMissionInfo[i].Star1bonus,2);
			infoPolice.EntrancePrice(mPoliceMissionInfo[i].price);
			
			mPoliceMissionParseInfo.Add(infoPolice);
		}
	}
	
	/// <summary>
	/// Endless rows carry only star thresholds, the free count, bonuses and the price.
	/// </summary>
	private void ParseEndlessMissionInfo()
	{
		for(int i=0;i<mEndlessMissionInfo.Count;i++)
		{
			EndlessMissionParseInfo info = new EndlessMissionParseInfo();
			info.star3 = mEndlessMissionInfo[i].Star3;
			info.star2 = mEndlessMissionInfo[i].Star2;
			info.star1 = mEndlessMissionInfo[i].Star1;
			info.freeTime = mEndlessMissionInfo[i].freetime;
			//奖励
			info.SetBonus(mEndlessMissionInfo[i].Star3bonus,0);
			info.SetBonus(mEndlessMissionInfo[i].Star2bonus,1);
			info.SetBonus(mEndlessMissionInfo[i].Star1bonus,2);
			info.EntrancePrice(mEndlessMissionInfo[i].price);
			
			mEndlessMissionParseInfo.Add(info);
		}
	}
	
	/// <summary>
	/// Time-trial rows use the Bonus3, Bonus2 and Bonus1 columns, stored in slots 0, 1 and 2 like
	/// the other modes.
	/// </summary>
	private void ParseTimeTrialMissionInfo()
	{
		for(int i=0;i<mTimeTrialMissionInfo.Count;i++)
		{
			TimeTrailMissionParseInfo info = new TimeTrailMissionParseInfo();
			info.star3 = mTimeTrialMissionInfo[i].Star3;
			info.star2 = mTimeTrialMissionInfo[i].Star2;
			info.star1 = mTimeTrialMissionInfo[i].Star1;
			info.freeTime = mTimeTrialMissionInfo[i].freetime;
			info.SetBonus(mTimeTrialMissionInfo[i].Bonus3,0);
			info.SetBonus(mTimeTrialMissionInfo[i].Bonus2,1);
			info.SetBonus(mTimeTrialMissionInfo[i].Bonus1,2);
			info.EntrancePrice(mTimeTrialMissionInfo[i].price);
			mTimetrialMissionParseInfo.Add(info);
		}
	}
	 

	/// <summary>
	/// Returns the first car row; throws if the car table is empty.
	/// </summary>
	public jalriNor.Excel.CarParameter GetCarParameter()
	{
		return mCarParameter[0];
	}

	/// <summary>
	/// POLICE CHASE reads the police list and every other mode reads the career list, both at
	/// missionIndex.
	/// </summary>
	public weatherData GetCurrentMissionWeather()
	{
		if(GameGlobalData.Singleton.gameMode.Equals("POLICE CHASE"))
			return mPoliceMissionParseInfo[missionIndex].weather;
		return mMissionParseInfo[missionIndex].weather;
	}

	 
	/// <summary>
	/// The index is used directly, with no range check, in the list chosen by the current mode.
	/// </summary>
	public weatherData GetMissionWeather(int index)
	{
		if(GameGlobalData.Singleton.gameMode.Equals("POLICE CHASE"))
			return mPoliceMissionParseInfo[index].weather;
		return mMissionParseInfo[index].weather;
	}

	  
	public PeriodData GetCurrentMissionDayTime()
	{
		if(GameGlobalData.Singleton.gameMode.Equals("POLICE CHASE"))
			return mPoliceMissionParseInfo[missionIndex].period;
		return mMissionParseInfo[missionIndex].period;
	}
	public bool GetCurrentMissionDirection()
	{
		if(GameGlobalData.Singleton.gameMode.Equals("POLICE CHASE"))
			return mPoliceMissionParseInfo[missionIndex].direction;
		return mMissionParseInfo[missionIndex].direction;
	}
	public string GetCurrentMissionScene()
	{
		if(GameGlobalData.Singleton.gameMode.Equals("POLICE CHASE"))
			return mPoliceMissionParseInfo[missionIndex].scene;
		return mMissionParseInfo[missionIndex].scene;
	}
	
	public string GetCurrentMissionName()
	{
		if(GameGlobalData.Singleton.gameMode.Equals("POLICE CHASE"))
			return mPoliceMissionParseInfo[missionIndex].levelname;
		return mMissionParseInfo[missionIndex].levelname;
	}
	 
	public string GetCurrentMissionType()
	{
		return mMissionParseInfo[missionIndex].missionType;
	}
	 
	public float GetCurrentMissionRequirement()
	{
		return mMissionParseInfo[missionIndex].requirement;
	}
   
	/// <summary>
	/// Counts the limit times parsed from the current career mission's time column.
	/// </summary>
	public int GetOneKilometerLimitTimeLength()
	{
		return mMissionParseInfo[missionIndex].limitTime.Length;
	}
	  
	/// <summary>
	/// Indices past the end yield 0 rather than throwing; with limitTime {30, 28.5}, index 2
	/// returns 0.
	/// </summary>
	public float GetOneKilometerLimitTime(int index)
	{
		float[] temp = mMissionParseInfo[missionIndex].limitTime;
		if(index > temp.Length - 1)
		{
			return 0.0f;
		}
		return temp[index];
	}
	  
	public string GetCurrentMissionIntroduce()
	{
		return mMissionParseInfo[missionIndex].missionIntroduce;
  	}
	 
	/// <summary>
	/// Returns the highest bestScore among the first userMissionLevelMax career missions, or 0 if
	/// none is positive. userMissionLevelMax must not exceed the list count.
	/// </summary>
	public int GetMostHighScoce()
	{
        int mostHighScore = 0;
        for (int i = 0; i < GameGlobalData.Singleton.userMissionLevelMax; i++)
        {
            if (mMissionParseInfo[i].bestScore > mostHighScore)
            {
                mostHighScore = mMissionParseInfo[i].bestScore;
            }
        }
        return mostHighScore;
	}
	
	public int GetCurrentMissionBestScore()
	{
		// Only career missions keep a best score.
		if(!GameGlobalData.Singleton.gameMode.Equals("CAREER"))
			return 0;
		return mMissionParseInfo[missionIndex].bestScore;
	}

	public int GetMissionBestScore(int index)
	{
		return mMissionParseInfo[index].bestScore;
	}

	
	/// <summary>
	/// Stores only a strictly higher score. Both the parsed copy and the raw row change, then the
	/// row goes to ModelIns.Update. Returns whether anything was written.
	/// </summary>
	public bool SetCurrentMissionBestScore(int score)
	{
		if(score > mMissionParseInfo[missionIndex].bestScore)
		{
			mMissionParseInfo[missionIndex].bestScore = score;
			missionInfo[missionIndex].HighScore = score;
			jalriNor.Legion.Routers.RouterDefault.ModelIns.Update<jalriNor.Excel.MissionInfo>(missionInfo[missionIndex]);
			return true;
		}
		return false;
	}
	 
	public int GetCurrentMissionRewardCash()
	{
		return mMissionParseInfo[missionIndex].rewardCash;
	}
    
	public float[] GetCurrentMisiionOvertakeReward()
	{
		return mMissionParseInfo[missionIndex].overtakeReward;
	}
	
	public int GetCurrentMissionPR()
	{
		return mMissionParseInfo[missionIndex].powerNeeded;
	}

	
	//3星 2星 1星
	public int[] GetCurrentMissionStarCondition()
	{
		// Thresholds come back as {star3, star2, star1}. CAREER uses the current mission, while
		// the other three modes use their first parsed row. Any other mode returns null.
		if(GameGlobalData.Singleton.gameMode.Equals("CAREER"))
		{
			return new int[3]{mMissionParseInfo[missionIndex].star3,mMissionParseInfo[missionIndex].star2,mMissionParseInfo[missionIndex].star1};
		}else if(GameGlobalData.Singleton.gameMode.Equals("POLICE CHASE"))
		{
			return new int[3]{mPoliceMissionParseInfo[0].star3,mPoliceMissionParseInfo[0].star2,mPoliceMissionParseInfo[0].star1};
		}else if(GameGlobalData.Singleton.gameMode.Equals("ENDLESS"))
		{
			return new int[3]{mEndlessMissionParseInfo[0].star3,mEndlessMissionParseInfo[0].star2,mEndlessMissionParseInfo[0].star1};
		}else if(GameGlobalData.Singleton.gameMode.Equals("TIME TRAIL"))
		{
			return new int[3]{mTimetrialMissionParseInfo[0].star3,mTimetrialMissionParseInfo[0].star2,mTimetrialMissionParseInfo[0].star1};
		}
		return null;
	}

	/// <summary>
	/// Returns thresholds in the same {star3, star2, star1} order for the career mission chosen by
	/// index.
	/// </summary>
	public int[] GetMissionStarCondition(int index)
	{
		return new int[3]{mMissionParseInfo[index].star3,mMissionParseInfo[index].star2,mMissionParseInfo[index].star1};
	}
	  
	/// <summary>
	/// Walks the thresholds from the 3-star one down and returns 3 - i at the first one the score
	/// strictly exceeds. With {300, 200, 100}, a score of 250 passes 200 at i = 1 and gets 2 stars.
	/// A score of exactly 200 gets 1 star, and 100 or less gets 0.
	/// </summary>
	public int GetMissionStarLevelByScore(int score)
	{
		int[] array = GetCurrentMissionStarCondition();
		for(int i=0;i<array.Length;i++)
		{
			if(score > array[i])
			{
				return array.Length-i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Same rule as GetMissionStarLevelByScore, applied to a career mission's stored best score.
	/// </summary>
	public int GetMissionStarLevelByMissionIndex(int index)
	{
		int[] array = GetMissionStarCondition(index);
		int score = GetMissionBestScore(index);
		for(int i=0;i<array.Length;i++)
		{
			if(score > array[i])
			{
				return array.Length-i;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Outside CAREER the best score is 0, so the result there is 0 unless a threshold is negative.
	/// </summary>
	public int GetCurrentMissionStarLevel()
	{
		int[] array = GetCurrentMissionStarCondition();
		int score = GetCurrentMissionBestScore();
		for(int i=0;i<array.Length;i++)
		{
			if(score > array[i])
			{
				return array.Length-i;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Returns an empty BonusData when the score earns no star or the mode is CAREER; otherwise
	/// returns the bonus from the first row of the matching mode.
	/// </summary>
	public BonusData GetMissionStarBounusByScore(int score)
	{
		BonusData temp = new BonusData();
		int starLevel = GetMissionStarLevelByScore(score);
		if(starLevel > 0)
		{
			if(GameGlobalData.Singleton.gameMode.Equals("POLICE CHASE"))
			{
				// The bonus array is filled star3 first, so stars map to index 3-starLevel: 3
				// stars gives index 0 and 1 star gives index 2. The star level is at most 3 here
				// because the condition array always has three entries.
				temp = mPoliceMissionParseInfo[0].bonus[3-starLevel];
			}else if(GameGlobalData.Singleton.gameMode.Equals("ENDLESS"))
			{
				temp = mEndlessMissionParseInfo[0].bonus[3-starLevel];
			}else if(GameGlobalData.Singleton.gameMode.Equals("TIME TRAIL"))
			{
				temp = mTimetrialMissionParseInfo[0].bonus[3-starLevel];
			}
		}
		return temp;
	}

	/// <summary>
	/// Returns the three bonuses in star3, star2, star1 order, or null for CAREER or an unknown
	/// mode.
	/// </summary>
	public BonusData[] GetMissionStarBounus()
	{
		if(GameGlobalData.Singleton.gameMode.Equals("POLICE CHASE"))
		{
			return mPoliceMissionParseInfo[0].bonus;
		}else if(GameGlobalData.Singleton.gameMode.Equals("ENDLESS"))
		{
			return mEndlessMissionParseInfo[0].bonus;
		}else if(GameGlobalData.Singleton.gameMode.Equals("TIME TRAIL"))
		{
			return mTimetrialMissionParseInfo[0].bonus;
		}
		return null;
	}

	/// <summary>
	/// Returns null for CAREER or any unknown mode, so callers must check the result.
	/// </summary>
	public EntrancePrice GetEntrancePrice()
	{
		if(GameGlobalData.Singleton.gameMode.Equals("POLICE CHASE"))
		{
			return mPoliceMissionParseInfo[0].price;
		}else if(GameGlobalData.Singleton.gameMode.Equals("ENDLESS"))
		{
			return mEndlessMissionParseInfo[0].price;
		}else if(GameGlobalData.Singleton.gameMode.Equals("TIME TRAIL"))
		{
			return mTimetrialMissionParseInfo[0].price;
		}
		return null;
	}

	/// <summary>
	/// Takes the mode as a parameter instead of reading gameMode; unknown modes return 0.
	/// </summary>
	public int GetFreeTime(string mode)
	{
		if(mode.Equals("POLICE CHASE"))
		{
			return mPoliceMissionParseInfo[0].freeTime;
		}else if(mode.Equals("ENDLESS"))
		{
			return mEndlessMissionParseInfo[0].freeTime;
		}else if(mode.Equals("TIME TRAIL"))
		{
			return mTimetrialMissionParseInfo[0].freeTime;
		}
		return 0;
	}
}
