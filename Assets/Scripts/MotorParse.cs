/*
 * Loads every BikeShop row through RouterDefault.ModelIns in Awake and builds a runtime MotorInfo
 * for each one, parsing underscore-separated strings into numeric arrays. motorsList, which holds
 * the persisted rows, and motorInfo, the parsed view, share indices; the selected bike is the one
 * at GameGlobalData.userMotoIndex. The save methods change both lists and write the row back
 * through Update<BikeShop>. Upgrade stats keep [start, end, level, step] arrays, from which the
 * displayed value, the progress and the power rating are derived.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using jalriNor.Excel;
using jalriNor.Legion;
using jalriNor.Legion.Routers;

public class MotorParse : TUSingleton<MotorParse>
{
    /// <summary>
    /// Read from global data on every access; it indexes both lists, so a value outside their range
    /// throws.
    /// </summary>
    private int selectMotorIndex
    {
        get
        {
            return TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex;
        }
    }

    /// <summary>
    /// 计算可用现金购买的摩托车总价
    /// </summary>
    public int allCashMotoPrice
    {
        // Sums the first price entry of each owned bike whose price is above zero, then rounds up;
        // for example, 1200.5 plus 800 gives 2001.
        get
        {
            float allPrice = 0;
            for (int i = 0; i < this.motorInfo.Count; i++)
            {
                if (this.motorInfo[i].got && this.motorInfo[i].priceC[0] > 0)
                {
                    allPrice += this.motorInfo[i].priceC[0];
                }
            }
            return Mathf.CeilToInt(allPrice);
        }
    }

    /// <summary>
    /// 已拥有的摩托车数量
    /// </summary>
    public int ownMotoNum
    {
        get
        {
            int num = 0;
            for (int i = 0; i < this.motorInfo.Count; i++)
            {
                if (this.motorInfo[i].got)
                {
                    num++;
                }
            }
            return num;
        }
    }

    public MotorInfo curMotor
    {
        get
        {
            // The selected bike's parsed data; MotorManager reads its id to choose the prefab.
            return motorInfo[selectMotorIndex];
        }
    }

    public override void Awake()
    {
        base.Awake();
        // Parsing in Awake fills both lists before other code reads curMotor or the totals.
        this.Parse();
    }

    [Serializable]
    public class MotorInfo
    {
        [Serializable]
        public class PR
        {
            UpdateItem power;
            UpdateItem handing;
            UpdateItem braking;

            public int basePR;
            public PR(int initPR, UpdateItem p, UpdateItem h, UpdateItem b)
            {
                this.basePR = initPR;
                this.power = p;
                this.handing = h;
                this.braking = b;
            }

            public int CurrentPR
            {
                get
                {
                    // For example, base 50 with contributions 5, 3 and 0 gives 58.
                    return this.basePR + this.power.CurrentPR + this.handing.CurrentPR + this.braking.CurrentPR;
                }
            }

            public int MaxPR
            {
                get
                {
                    return this.basePR + this.power.MaxPR + this.handing.MaxPR + this.braking.MaxPR;
                }
            }
        }

        [Serializable]
        public class UpdateItem
        {
            private const int LEVEL_MAX = 5;
            public float[] array;
            public int CurrentPR
            {
                get
                {
                    // Level 1 contributes nothing; level 3 with step 2.5 contributes ceil(2 × 2.5)
                    // = 5.
                    return (int)Mathf.Ceil((Level - 1) * this.array[3]);
                }
            }

            public int MaxPR
            {
                get
                {
                    // The max is 5 steps, which CurrentPR reaches at level 6, where IsMax turns
                    // true.
                    return (int)Mathf.Ceil(LEVEL_MAX * this.array[3]);
                }
            }

            public int Level 
            {
                get
                {
                    // The level is stored as a float in slot 2 and rounded up here.
                    return (int)Mathf.Ceil(this.array[2]);
                }
            }

            /// <summary>
            /// 0 起始值， 1 结束值， 2 级别， 3 区间
            /// </summary>
            public int Current
            {
                get
                {
                    // Interpolates from start to end over five levels: [100, 200, 3, x] gives 100
                    // + 100 / 5 × 2 = 140, and level 6 gives 200.
                    return (int)Mathf.Ceil(this.array[0] + (this.array[1] - this.array[0]) / LEVEL_MAX * (this.array[2] - 1));
                }
            }

            public int Step
            {
                get
                {
                    return (int)Mathf.Ceil(this.array[3]);
                }
            }


            public bool IsMax
            {
                get
                {
                    // True once the level passes 5, that is, after five upgrades from level 1.
                    if ((int)Mathf.Ceil(array[2]) > LEVEL_MAX)
                    {
                        return true;
                    }
                    return false;
                }
            }

            public float Progress
            {
                get
                {
                    // Current as a fraction of the end value, for example 140 / 200 = 0.7.
                    return Current / this.array[1];
                }
            }

            public string CurrentMaxString
            {
                get
                {
                    // Formats as "current/end", for example "140/200".
                    return string.Format("{0}/{1}", Current, (int)Mathf.Ceil(this.array[1]));
                }
            }

            /// <summary>
            /// Raises the level by one, rewrites the caller's string field as
            /// "start_end_level_step", and persists the selected bike's row. The row is chosen by
            /// the selected index whatever the item, so the ref argument must be a field of that
            /// same row.
            /// </summary>
            public void Save(ref string updateItem)
            {
                array[2] += 1;
                updateItem = string.Format("{0}_{1}_{2}_{3}",
                    this.array[0],
                    this.array[1],
                    this.array[2],
                    this.array[3]);
                RouterDefault.ModelIns.Update<BikeShop>(TUSingleton<MotorParse>.Singleton.motorsList[TUSingleton<MotorParse>.Singleton.selectMotorIndex]);
            }
        }

        [Serializable]
        public class ColorInfo
        {
            private int curColor;
            public int[] colors;

            public ColorInfo(string content, int curCol)
            {
                this.Parse(content, curCol);
            }

            private void Parse(string content, int curCol)
            {
                string[] arraryString = content.Split(new char[] { '_' });
                this.colors = new int[arraryString.Length];
                for (int i = 0; i < arraryString.Length; i++)
                {
                    // Each owned colour id is parsed as a float and rounded up.
                    colors[i] = Mathf.CeilToInt(float.Parse(arraryString[i]));
                }
                this.curColor = curCol;
            }

            /// <summary>
            /// Buying a colour not yet owned appends it to the owned string, for example "1_3"
            /// becomes "1_3_2". The selected colour is then set, and the row is saved and parsed
            /// again so colors and curColor match what was stored.
            /// </summary>
            public void Save(int index)
            {
                var isExist = false;
                for (int i = 0; i < this.colors.Length; i++)
                {
                    if (this.colors[i] == index)
                    {
                        isExist = true;
                        break;
                    }
                }
                BikeShop curMotor = TUSingleton<MotorParse>.Singleton.motorsList[TUSingleton<MotorParse>.Singleton.selectMotorIndex];
                if(!isExist)
                {
                    curMotor.colorown = string.Format("{0}_{1}", curMotor.colorown, index);
                }
                curMotor.color = index;
                RouterDefault.ModelIns.Update<BikeShop>(curMotor);
                this.Parse(curMotor.colorown, curMotor.color);
            }

            public int Get()
            {
                return this.curColor;
            }
        }

        public string id;
        public int index;
        public string icon;
        public float length;
        public float width;
        /// <summary>
        /// 名字
        /// </summary>
        public string name;
        /// <summary>
        /// 颜色
        /// </summary>
        public ColorInfo color;
        /// <summary>
        /// 购买价格
        /// </summary>
        public float[] priceC;
        /// <summary>
        /// 最大速度 
        /// </summary>
        public float[] speed;

        /// <summary>
        /// 动力      0 起始值， 1 结束值， 2 级别， 3 区间
        /// </summary>
        public UpdateItem power;
        /// <summary>
        /// 操控力    0 起始值， 1 结束值， 2 级别， 3 区间
        /// </summary>
        public UpdateItem handing;
        /// <summary>
        /// 刹车力     0 起始值， 1 结束值， 2 级别， 3 区间
        /// </summary>
        public UpdateItem braking;

        /// <summary>
        /// 战力 力.操控.刹车 基础战力
        /// </summary>
        public PR pr;

        public int upgradeprice;

        /// <summary>
        /// 怠速
        /// </summary>
        public float idle;
        public bool got;

        /// <summary>
        /// 甩尾角度
        /// </summary>
        public float angle;

        /// <summary>
        /// 换挡速度 最大1挡 最大2挡 最大3挡 离合转速
        /// </summary>
        public float[] shiftSpeed;

        /// <summary>
        /// 车速基础值
        /// </summary>
        public float speedBase;

        /// <summary>
        /// The upgrade items are created before PR so that both refer to the same instances; Parse
        /// later fills their arrays in place, and PR then sees the parsed values.
        /// </summary>
        public MotorInfo()
        {
            power = new UpdateItem();
            handing = new UpdateItem();
            braking = new UpdateItem();
            pr = new PR(0, power, handing, braking);
        }
    }

    public List<MotorInfo> motorInfo;
    private List<BikeShop> motorsList;
      void Parse()
    {
        this.motorsList = RouterDefault.ModelIns.SelectAll<BikeShop>();
        this.motorInfo = new List<MotorInfo>();
        for (int i = 0; i < this.motorsList.Count; i++)
        {
            MotorInfo info = new MotorInfo();
            info.id = this.motorsList[i].id;
            info.index = this.motorsList[i].flag;
            info.icon = this.motorsList[i].icon;
            info.name = this.motorsList[i].name;
            // Length and width are scaled down by 1000, for example 1800 becomes 1.8.
            info.length = this.motorsList[i].length * 0.001f;
            info.width = this.motorsList[i].width * 0.001f;
            info.color = new MotorInfo.ColorInfo(this.motorsList[i].colorown, this.motorsList[i].color);
            this.ArrayParse(ref info.priceC, this.motorsList[i].priceC);
            this.ArrayParse(ref info.speed, this.motorsList[i].MaxSpeed);
            this.ArrayParse(ref info.power.array, this.motorsList[i].power);
            this.ArrayParse(ref info.handing.array, this.motorsList[i].handing);
            this.ArrayParse(ref info.braking.array, this.motorsList[i].braking);
            this.ArrayParse(ref info.shiftSpeed, this.motorsList[i].ShiftSpeed);
            // The base rating is set after construction, replacing the 0 passed to the PR
            // constructor.
            info.pr.basePR = this.motorsList[i].PRmin;
            info.upgradeprice = this.motorsList[i].upgradeprice;
            info.idle = this.motorsList[i].Idle;
            info.got = this.motorsList[i].Got;
            info.angle = this.motorsList[i].Angle;
            info.speedBase = this.motorsList[i].SpeedUp;
            this.motorInfo.Add(info);
        }
    }

    private void ArrayParse(ref float[] info ,string content)
    {
        // Splits on '_' and parses each piece, so "100_200_1_2.5" becomes [100, 200, 1, 2.5]; an
        // empty piece makes float.Parse throw a FormatException.
        string[] arraryString = content.Split(new char[]{ '_' });
        info = new float[arraryString.Length];
        for(int i =0;i< arraryString.Length;i++)
        {
            info[i] = float.Parse(arraryString[i]);
        }
    }

    /// <summary>
    /// Marks the bike as owned in both lists and persists its row.
    /// </summary>
    public void SaveMotoGoData(int index)
    {
        this.motorInfo[index].got = true;
        this.motorsList[index].Got = true;
        RouterDefault.ModelIns.Update<BikeShop>(this.motorsList[index]);
    }

    public void SaveCurrentMotoGotData()
    {
        this.SaveMotoGoData(selectMotorIndex);
    }

    public bool SaveCurrentMotoPowerData()
    {
        // Returns IsMax after the level has been raised, so the caller learns whether this upgrade
        // reached the cap.
        this.motorInfo[selectMotorIndex].power.Save(ref this.motorsList[selectMotorIndex].power);
        return this.motorInfo[selectMotorIndex].power.IsMax;
    }

    public bool SaveCurrentMotoHandingData()
    {
        this.motorInfo[selectMotorIndex].handing.Save(ref this.motorsList[selectMotorIndex].handing);
        return this.motorInfo[selectMotorIndex].handing.IsMax;
    }

    public bool SaveCurrentMotoBrakingData()
    {
        this.motorInfo[selectMotorIndex].braking.Save(ref this.motorsList[selectMotorIndex].braking);
        return this.motorInfo[selectMotorIndex].braking.IsMax;
    }
}
