using System;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
    /// <summary>
    /// A bike. The underscore fields hold numbers: priceC "cash_coin", MaxSpeed "base_perLevel",
    /// power/handing/braking "start_end_level_step", ShiftSpeed one top speed per gear; colorown the
    /// owned colour indexes.
    /// </summary>
    [Serializable]
    public class BikeShop
    {
        [Column(IsPrimaryKey = true)] public string id;
        public int flag;
        public string icon;
        public string name;
        public int length;
        public int width;
        public string colorown;
        public int color;
        public string priceC;
        public string MaxSpeed;
        public string power;
        public string handing;
        public string braking;
        public string ShiftSpeed;
        public int PRmin;
        public int upgradeprice;
        public float Idle;
        public bool Got;
        public float Angle;
        public float SpeedUp;
    }

    /// <summary>
    /// A traffic car; name is its prefab under Car/, sizes in mm.
    /// </summary>
    [Serializable]
    public class CarParameter
    {
        [Column(IsPrimaryKey = true)] public string name;
        public int width;
        public int length;
        public string icon;
    }

    /// <summary>
    /// A career mission. Scene lists the road sections "map[/carIndex_distance_time]" by commas;
    /// time the limit seconds per stage, StageBonus "base_max_step" of the overtake reward.
    /// </summary>
    [Serializable]
    public class MissionInfo
    {
        [Column(IsPrimaryKey = true)] public int Level;
        public string Levelname;
        public bool Direction;
        public string MissionType;
        public string Describe;
        public float Requirement;
        public string Scene;
        public int PowerNeeded;
        public int Star3;
        public int Star2;
        public int Star1;
        public string Weather;
        public string WeatherIcon;
        public string Period;
        public string time;
        public string StageBonus;
        public int Cash;
        public int HighScore;
    }

    /// <summary>
    /// A police chase mission; bonuses "currency_amount", price "currency,p0_p1_p2".
    /// </summary>
    [Serializable]
    public class PolicemodeInfo
    {
        [Column(IsPrimaryKey = true)] public int Level;
        public string Levelname;
        public bool Direction;
        public string Scene;
        public int Star3;
        public int Star2;
        public int Star1;
        public int freetime;
        public string Weather;
        public string Period;
        public string Star3bonus;
        public string Star2bonus;
        public string Star1bonus;
        public string price;
    }

    [Serializable]
    public class EndlessmodeInfo
    {
        [Column(IsPrimaryKey = true)] public int id;
        public int Star3;
        public int Star2;
        public int Star1;
        public int freetime;
        public string Star3bonus;
        public string Star2bonus;
        public string Star1bonus;
        public string price;
    }

    [Serializable]
    public class TimemodeInfo
    {
        [Column(IsPrimaryKey = true)] public int id;
        public int Star3;
        public int Star2;
        public int Star1;
        public int freetime;
        public string Bonus3;
        public string Bonus2;
        public string Bonus1;
        public string price;
    }

    /// <summary>
    /// The experience that takes the player from level-1 to level, with its bonus; prompt 1-3
    /// unlocks a mode, prompt 11+ offers bike prompt-11.
    /// </summary>
    [Serializable]
    public class LevelUpInfo
    {
        [Column(IsPrimaryKey = true)] public int level;
        public int exp;
        public int prompt;
        public int cash;
        public int coin;
    }

    /// <summary>
    /// A daily quest; condition is a GameContextBoolExpression text.
    /// </summary>
    [Serializable]
    public class QuestInfo
    {
        [Column(IsPrimaryKey = true)] public int id;
        public string name;
        public string description;
        public string icon;
        public string condition;
        public int cashprice;
        public int coinprice;
    }

    [Serializable]
    public class AchievementInfo
    {
        [Column(IsPrimaryKey = true)] public int id;
        public string group_id;
        public string name;
        public string condition;
        public bool isComplete;
    }

    /// <summary>
    /// A shop pack: rows 0-5 sell cash, 6-11 coins.
    /// </summary>
    [Serializable]
    public class CashShop
    {
        [Column(IsPrimaryKey = true)] public int id;
        public int num;
        public float price;
    }

    /// <summary>
    /// A flash-sale offer lasting time hours; good_id/good_count list "icon_buck6", "icon_gold6" or
    /// a bike index with their counts.
    /// </summary>
    [Serializable]
    public class LTOInfo
    {
        [Column(IsPrimaryKey = true)] public int id;
        public string good_id;
        public string good_count;
        public float Original_price;
        public float price;
        public bool loop;
        public double time;
        public bool finish;
    }

    /// <summary>
    /// The reward of one day of the seven-day login bonus; reward_id "cash" or "coin".
    /// </summary>
    [Serializable]
    public class DailyRewardInfo
    {
        [Column(IsPrimaryKey = true)] public int day;
        public string reward_id;
        public int reward_num;
        public string icon;
    }
}
