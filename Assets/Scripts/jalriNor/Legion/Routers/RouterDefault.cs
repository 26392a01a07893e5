using System.IO;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Excel;
using UnityEngine;

namespace jalriNor.Legion.Routers
{
    public static class RouterDefault
    {
        private static SqliteOrmModel model;

        /// <summary>
        /// The game's database in persistentDataPath, made from the shipped data on first start.
        /// Setting it to null opens it afresh on next use, as a new start of the game would.
        /// </summary>
        public static SqliteOrmModel ModelIns
        {
            get
            {
                if (model == null)
                {
                    string path = Path.Combine(Application.persistentDataPath, "game.db");
                    if (!File.Exists(path))
                    {
                        new TrafficRiderGenerator().Generate(path);
                    }
                    model = new SqliteOrmModel(path);
                }
                return model;
            }
            set { model = value; }
        }
    }
}
