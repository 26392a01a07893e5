/*
 * Declares one part of a Generator subclass with an empty constructor.
 */
using jalriNor.Datas.Sqlites.Orm;
using UnityEngine;

namespace jalriNor.Excel
{
    public partial class TrafficRiderGenerator : Generator
    {
        /// <summary>
        /// Only the base Generator's parameterless constructor runs here.
        /// </summary>
        public TrafficRiderGenerator()
        {
        }
    }
}
