/*
 * Tracks a daily bonus cycle of mLimit slots as the bits of one int stored under bonusKey in the
 * game context key-value store, with the last claim time kept as a millisecond string in
 * GameContext. Check resets the bits when a cycle is over. StatusGet turns the bits plus the whole
 * days since the last claim into a status for each slot. StatusSet sets one slot's bit and stamps
 * the claim time. Router actions wrap these three and unbox their argument from data[0]; all of
 * this state is static, so instances share it.
 */
using jalriNor.Legion.Routers;
using jalriNor.Legion.Routers.Action;
using jalriNor.Cs;
using jalriNor.Devs;
using wh.Utility;

namespace jalriNor.Legion.Routers.Common
{
	public class DailyBonusProvider : AbsProvider
	{
		#region const
		
		public const string PROVIDER_DAILY = "PROVIDER_DAILY";
		public const string ACTION_DAILY_CHECK = "ACTION_DAILY_CHECK";
		public const string ACTION_DAILY_STATUS_CHECK = "ACTION_DAILY_STATUS_CHECK";
		public const string ACTION_DAILY_STATUS_GET = "ACTION_DAILY_STATUS_GET";
		public const string ACTION_DAILY_STATUS_SET = "ACTION_DAILY_STATUS_SET";
		public const string ACTION_DAILY_REGISTER = "ACTION_DAILY_REGISTER";
		public const string ACTION_DAILY_UNREGISTER= "ACTION_DAILY_UNREGISTER";
		
		
		
		#endregion
		
		#region singleton
		

		public DailyBonusProvider()
		{
			RegisterActions();
		}



        /// <summary>
        /// In CONTINUE the slot whose index equals the days since the last claim opens and a missed
        /// day resets progress; in UNCONTINUE the slot after a claimed one opens once a day has
        /// passed, and progress resets after every slot is claimed.
        /// </summary>
        public enum DailyBonusType
        {
            CONTINUE,
            UNCONTINUE,
        }
        public enum DailyBonusStatus
        {
            RECEIVE_ENABEL,
            RECEIVE_DISABEL,
            RECEIVED,
        }

        /// <summary>
        /// Number of slots in a cycle; each slot is one bit of the stored int, which is why Check
        /// rejects a limit above 32.
        /// </summary>
        private static readonly int mLimit = 7;
        private static string bonusKey = "daily_bonus";
        /// <summary>
        /// Chooses the branch taken in Check and StatusGet; it starts as UNCONTINUE.
        /// </summary>
        private static DailyBonusType type = DailyBonusType.UNCONTINUE;


        /// <summary>
        /// Holds one status per slot plus whether any slot can be claimed now.
        /// </summary>
        public class DailyBonusData
        {
            public DailyBonusStatus[] slist;
            public bool haveEnableReceive;

            public DailyBonusData(int limit)
            {
                slist = new DailyBonusStatus[limit];
            }
        }

		#endregion
		
		protected override void RegisterActions() 
		{
			RegisterAction(ACTION_DAILY_CHECK, new CheckAction());
			RegisterAction(ACTION_DAILY_STATUS_CHECK, new StatusCheckAction());
			RegisterAction(ACTION_DAILY_STATUS_GET, new StatusGetAction());
			RegisterAction(ACTION_DAILY_STATUS_SET, new StatusSetAction());
		}


        /// <summary>
        /// Resets the claim bits when a cycle is over and returns true; it returns false only for
        /// the two setting errors or a type outside both enum values.
        /// </summary>
        public static bool Check(double nowMs)
        {
            if (mLimit > 32)
            {
                Logger.E("[Daily Bonus] limit day is out of range, please limit in 32");
                return false;
            }

            if (string.IsNullOrEmpty(bonusKey))
            {
                Logger.E("[Daily Bonus] please set the key first!");
                return false;
            }
            if (type == DailyBonusType.CONTINUE)
            {
                double claimedMs;
                if (double.TryParse(Singleton<GameContext>.Instance.last_daily_bonus_claimed_date, out claimedMs))
                {
                    System.DateTime nowDate = nowMs.MSToDateTime();
                    System.TimeSpan elapsed = nowDate.Subtract(claimedMs.MSToDateTime());
                    // Full cycle test: with mLimit 7, a last claim 7.5 days ago sets the bits back
                    // to 0.
                    if (elapsed.TotalDays >= mLimit)
                    {
                        GameContextProvider.SetKvPref(bonusKey, 0);
                    }

                    int gapDay = GetGapDays(nowMs);
                    int value = GameContextProvider.GetKvPref<int>(bonusKey);
                    // A gap of n days needs bit n-1 set; for example bits 0b011 with a gap of 4
                    // test bit 3, which is 0, so progress resets.
                    if(gapDay > 0 && GetFlagValue(value, gapDay - 1) == 0)
                    {
                        GameContextProvider.SetKvPref(bonusKey, 0);
                    }
                }
                // Also returns true when no claim date parses, leaving the bits unchanged.
                return true;
            }
            else if (type == DailyBonusType.UNCONTINUE)
            {
                int value = GameContextProvider.GetKvPref<int>(bonusKey);
                // GetFlagMax(7) is 127, so the cycle restarts at 0 only after all seven slots are
                // claimed.
                if (value == GetFlagMax(mLimit))
                {
                    GameContextProvider.SetKvPref(bonusKey, 0);
                }
                return true;
            }

            Logger.E(string.Format("[Daily Bonus] server time: {0} is error!", nowMs));
            return false;
        }

        /// <summary>
        /// Returns null when no claim date can be parsed or it lies a day or more after nowMs
        /// (gap below 0), so callers that read its fields throw.
        /// </summary>
        public static DailyBonusData StatusGet(double nowMs)
        {
            int value = GameContextProvider.GetKvPref<int>(bonusKey);
            int gap = GetGapDays(nowMs);

            if(gap < 0)
            {
                return null;
            }
            // The gap is non-negative only when the claim date parsed, so double.Parse reads a
            // string known to parse.
            Debugger.Log("gap_day: " + gap + ", " +
                (double.Parse(Singleton<GameContext>.Instance.last_daily_bonus_claimed_date)).MSToDateTime());
            DailyBonusData data = new DailyBonusData(mLimit);
            data.haveEnableReceive = false;
            for (int i = 0; i < mLimit; i++)
            {
                if (type == DailyBonusType.CONTINUE)
                {
                    // Example: bits 0b011 and a gap of 2 give slots 0 and 1 RECEIVED, slot 2
                    // RECEIVE_ENABEL and slots 3 to 6 RECEIVE_DISABEL.
                    if (GetFlagValue(value, i) == 1)
                    {
                        data.slist[i] = DailyBonusStatus.RECEIVED;
                    }
                    else if (i == gap)
                    {
                        data.slist[i] = DailyBonusStatus.RECEIVE_ENABEL;
                        data.haveEnableReceive = true;
                    }
                    else
                    {
                        data.slist[i] = DailyBonusStatus.RECEIVE_DISABEL;
                    }
                }
                else if (type == DailyBonusType.UNCONTINUE)
                {
                    if (GetFlagValue(value, i) == 1)
                    {
                        data.slist[i] = DailyBonusStatus.RECEIVED;
                    }
                    else if ((gap > 0 && i == 0)
                        || (i > 0 && GetFlagValue(value, i - 1) == 1) && gap > 0)
                    {
                        data.slist[i] = DailyBonusStatus.RECEIVE_ENABEL;
                        data.haveEnableReceive = true;
                    }
                    else
                    {
                        data.slist[i] = DailyBonusStatus.RECEIVE_DISABEL;
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Always returns false. The index is masked to 5 bits; claiming a day again leaves its bit
        /// set.
        /// </summary>
        public static bool StatusSet(int index)
        {
            // Reads the bits from GameContext.daily_bonus rather than from the value under
            // bonusKey, sets the chosen bit and stores the result under bonusKey; daily_bonus 3
            // with index 2 stores 7. Negative indexes also pass this test.
            if(index < 32)
            {
                GameContextProvider.SetKvPref(bonusKey
                    , SetFlagValue(Singleton<GameContext>.Instance.daily_bonus, index));
                // Stamps the claim with GameGlobalData's current millisecond time, the string
                // GetGapDays parses later.
                Singleton<GameContext>.Instance.last_daily_bonus_claimed_date = 
                    GameGlobalData.Singleton.nowMS.ToString();
            }
            return false;
        }

        /// <summary>
        /// Returns -1 when the claim date does not parse; otherwise whole elapsed days truncated
        /// toward zero, so 36 hours gives 1 and a claim 12 hours in the future gives 0.
        /// </summary>
        private static int GetGapDays(double nowMs)
        {
            double claimedMs;
            if (double.TryParse(Singleton<GameContext>.Instance.last_daily_bonus_claimed_date, out claimedMs))
            {
                System.DateTime claimedDate = claimedMs.MSToDateTime();
                System.DateTime nowDate = nowMs.MSToDateTime();
                System.TimeSpan elapsed = nowDate.Subtract(claimedDate);
                return (int)elapsed.TotalDays;
            }
            return -1;
        }

        private static int SetFlagValue(int value, int index)
        {
            return value | (1 << (index & 0x1F));
        }
        /// <summary>
        /// Returns the bit at index as 0 or 1; C# uses only the low five bits of an int shift
        /// count.
        /// </summary>
        private static int GetFlagValue(int value, int index)
        {
            return ((value >> index) & 0x01);
        }
        /// <summary>
        /// Builds a mask of the low max bits, which is 2^max - 1 for max up to 31; 7 gives 127.
        /// </summary>
        private static int GetFlagMax(int max)
        {
            int temp = 0;
            for (int i = 0; i < max; i++)
            {
                temp += (1 << (i & 0x1F));
            }
            return temp;
        }
        #region Action
		
		
		/// <summary>
		/// Base class of this provider's actions.
		/// </summary>
		public abstract class AbsDailyBonusAction
		{
			protected AbsDailyBonusAction()
			{
			}
		}
		
		public class CheckAction : AbsDailyBonusAction , IAction, IAction_Result, IAction_Result_0
		{
			public object ActWithResult(params object[] data)
			{
                // data[0] must be a boxed double; a boxed int fails the unboxing cast.
                return Check((double)data[0]);
			}

		}
		
		public class StatusCheckAction : AbsDailyBonusAction , IAction, IAction_Result, IAction_Result_0
		{
			public object ActWithResult(params object[] data)
			{
                return StatusGet((double)data[0]).haveEnableReceive;
			}

		}

		public class StatusGetAction : AbsDailyBonusAction , IAction, IAction_Result, IAction_Result_0
		{
			public object ActWithResult(params object[] data)
			{
                return StatusGet((double)data[0]).slist;
            }

		}
		
		public class StatusSetAction : AbsDailyBonusAction , IAction, IAction_Result, IAction_Result_0
		{
			public object ActWithResult(params object[] data)
			{
                // data[0] must be a boxed int, since unboxing needs the exact type.
                return StatusSet((int)data[0]);
			}
			
		}
		
		#endregion
	}
}
