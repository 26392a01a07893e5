/*
 * Loads AchievementInfo rows from the SQLite ORM model into a static cache grouped by group_id.
 * Each row is paired with a GameContextBoolExpression built from its trimmed condition text, and
 * router actions read the achievements or start and stop listening on their conditions. The model
 * and the cache are static, so every provider instance shares them, and the last constructor call
 * or SetModel decides the model. The cache loads on first use from the Get, Start and Stop entry
 * points while hasInit is false. Starting a group attaches a callback that marks each achievement
 * complete and writes it back through the model.
 */
using jalriNor.Legion.Routers;
using jalriNor.Legion.Routers.Action;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Excel;
using jalriNor.Devs;
using System.Collections.Generic;




namespace jalriNor.Legion.Routers.Common
{
    public class AchivementProvider: AbsProvider
    {     
        #region const

        public const string PROVIDER_ACHIVEMENT = "PROVIDER_ACHIVEMENT";
        public const string ACTION_GET_ACHIEVEMENT_INFO = "ACTION_GET_ACHIEVEMENT_INFO";
        public const string ACTION_START_MONITOR_ACHIEVEMENT = "ACTION_START_MONITOR_ACHIEVEMENT";
        public const string ACTION_STOP_MONITOR_ACHIEVEMENT = "ACTION_STOP_MONITOR_ACHIEVEMENT";



        #endregion

        /// <summary>
        /// Shared ORM model, read by InitData and written by completion callbacks; a later
        /// constructor or SetModel call replaces it for all callers but does not reload an already
        /// filled cache.
        /// </summary>
        static SqliteOrmModel mModel;

        #region singleton

        public AchivementProvider(SqliteOrmModel model)
        {
            mModel = model;
            RegisterActions();
        }






        #endregion

        /// <summary>
        /// Pairs one cached achievement row with the expression built from its condition; the start
        /// callback changes this same achievement object.
        /// </summary>
        public class AchievementListerInfo
        {
            public GameContextBoolExpression gameContextBoolExpression;
            public AchievementInfo achievement;
        }


        /// <summary>
        /// Maps group_id to its achievements in the row order returned by SelectAll; only InitData
        /// fills it.
        /// </summary>
        static Dictionary<string,List<AchievementListerInfo>> achievmentsDic
            = new Dictionary<string,List<AchievementListerInfo>>();
        /// <summary>
        /// Set once the cache is loaded. A completion updates the cached row itself, so the cache
        /// stays current and the listeners started on it can still be stopped.
        /// </summary>
        static bool hasInit = false;

        protected override void RegisterActions()
        {
            RegisterAction(ACTION_GET_ACHIEVEMENT_INFO, new GetAchievementInfoAction());
            RegisterAction(ACTION_START_MONITOR_ACHIEVEMENT, new StartMonitorAchievementAction());
            RegisterAction(ACTION_STOP_MONITOR_ACHIEVEMENT, new StopMonitorAchievementAction());
        }


        #region External Api
        static void InitData()
        {
            // Without a model the cache stays empty and hasInit stays false, so the next entry
            // call tries to load again.
            if (mModel == null)
            {
                Logger.E("SqliteOrmModel is null, you must setModel first !");
                return;
            }

            // Clearing first keeps a reload from appending second copies to groups that already
            // exist.
            achievmentsDic.Clear();
            var achievementInfos = mModel.SelectAll<AchievementInfo>();
            for (int i = 0; i < achievementInfos.Count; i++)
            {
                var achievementInfo = achievementInfos[i];
                var group_id = achievementInfo.group_id;
                AchievementListerInfo achievementLister = new AchievementListerInfo();
                achievementLister.gameContextBoolExpression = GameContextBoolExpression.Get(achievementInfo.condition.Trim());
                achievementLister.achievement = achievementInfo;
                // The first row of a group creates its list and later rows append, so rows with
                // group_id "0", "1", "0" give "0" two entries and "1" one.
                if (achievmentsDic.ContainsKey(group_id))
                {
                    achievmentsDic[group_id].Add(achievementLister);
                }
                else
                {
                    achievmentsDic[group_id] = new List<AchievementListerInfo>();
                    achievmentsDic[group_id].Add(achievementLister);
                }
            }
            hasInit = true;
        }



        public static void SetModel(SqliteOrmModel model)
        {
            mModel = model;
        }

        /// <summary>
        /// With no arguments returns every cached achievement group by group; otherwise each
        /// argument's ToString() names a group, so 0 reads group "0", a repeated id adds that group
        /// twice, and an unknown id makes the indexer throw KeyNotFoundException.
        /// </summary>
        public static List<AchievementInfo> AchievementInfoGet(params object[] data)
        {
            if (!hasInit)
            {
                InitData();
            }

            List<AchievementInfo> infos = new List<AchievementInfo>();

            if (data.Length == 0)
            {
                foreach (var item in achievmentsDic.Values)
                {
                    for (int i = 0; i < item.Count; i++)
                    {
                        infos.Add(item[i].achievement);
                    }
                }
            }
            else
            {
                for (int i = 0; i < data.Length; i++)
                {
                    var groupId = data[i].ToString();
                    for (int j = 0; j < achievmentsDic[groupId].Count; j++)
                    {
                        infos.Add(achievmentsDic[groupId][j].achievement);
                    }
                }
            }

            return infos;
        }

        /// <summary>
        /// Does not load the cache itself; group_id must already be a key, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public static void AchievementGroupCheckStart(string group_id)
        {
            Logger.D("Achievement Listener Start!");
            var infos = achievmentsDic[group_id];

            for (int i = 0; i < infos.Count; i++)
            {
                var info = infos[i];
                // The callback ignores key and message and completes the achievement only on its
                // first firing; later firings just log.
                info.gameContextBoolExpression.StartListening((key, message) =>
                {
                    Logger.D(string.Format("Achievement Name: {0},is Complete： {1}", info.achievement.name, info.achievement.isComplete));
                    if (!info.achievement.isComplete)
                    {
                        info.achievement.isComplete = true;
                        // Updates the same object that sits in the cache, so the cached rows match
                        // the database without a reload.
                        mModel.Update<AchievementInfo>(info.achievement);
                    }
                });
            }
        }

        //group_id为空代表检查所有成就，如果group_id为0,则代表只检查0类型的成就，依次类推
        public static void AchievementGroupsCheckStart(params object[] data)
        {
            // Loading here lets a start come before any Get call and still find the groups.
            if (!hasInit)
            {
                InitData();
            }

            if (data.Length == 0)
            {
                foreach (var key in achievmentsDic.Keys)
                {
                    AchievementGroupCheckStart(key);
                }
            }
            else
            {
                for (int i = 0; i < data.Length; i++)
                {
                    var groupId = data[i].ToString();
                    AchievementGroupCheckStart(groupId);
                }
            }

        }






        /// <summary>
        /// Calls StopListening(null) on every expression of the group; like the start method it
        /// expects a loaded cache and throws on an unknown id.
        /// </summary>
        public static void AchievementGroupCheckEnd(string  group_id)
        {
            Logger.D("Achievement Listener Stop!");
            var infos = achievmentsDic[group_id];

            for (int i = 0; i < infos.Count; i++)
            {
                var info = infos[i];
                info.gameContextBoolExpression.StopListening(null);

            }
        }

        //group_id为空代表检查所有成就，如果group_id为0,则代表只检查0类型的成就，依次类推
        public static void AchievementGroupsCheckEnd(params object[] data)
        {
            // Loads the cache if needed, so stop works on the same expression objects that start
            // listened on.
            if (!hasInit)
            {
                InitData();
            }

            if (data.Length == 0)
            {
                foreach (var key in achievmentsDic.Keys)
                {
                    AchievementGroupCheckEnd(key);
                }
            }
            else
            {
                for (int i = 0; i < data.Length; i++)
                {
                    var groupId = data[i].ToString();
                    AchievementGroupCheckEnd(groupId);
                }
            }
        }

        #endregion  

        #region Internal Action

        /// <summary>
        /// Empty base shared by the three actions below; it holds no state.
        /// </summary>
        public class AbsAchievementAction
        {

        }

        public class GetAchievementInfoAction : AbsAchievementAction, IAction, IAction_Result, IAction_Result_0
        {
            public object ActWithResult(params object[] data)
            {
                // Passes the router arguments through as group ids and returns the
                // List<AchievementInfo> boxed as object.
                return AchievementInfoGet(data);

            }
        }

        public class StartMonitorAchievementAction : AbsAchievementAction, IAction, IAction_Void_0
        {
            public void Act(params object[] data)
            {
                // Forwards the arguments as group ids; an empty data array starts every group.
                AchievementGroupsCheckStart(data);
            }
        }


        public class StopMonitorAchievementAction : AbsAchievementAction, IAction, IAction_Void_0
        {
            public void Act(params object[] data)
            {
                // Forwards the arguments as group ids; an empty data array stops every group.
                AchievementGroupsCheckEnd(data);
            }
        }
        #endregion


    }
}
