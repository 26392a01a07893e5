/*
 * Serialized list of obstacle cars, each with a name, local position and rotation, kept on a
 * component so the data can move between scenes. Add builds an entry and appends it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Obstacle car data transfer
/// 障碍车数据跨场景传递
/// </summary>
public class PrefabCarsTemplateData : MonoBehaviour
{
    [Serializable]
    public class ObstacleCarInfo
    {
        public string name;
        public Vector3 localPos;
        public Vector3 localRotate;

        /// <summary>
        /// The rotation parameter is a Vector4, so a Vector3 from Add is widened with w = 0, and
        /// that w is dropped again when it is assigned to the Vector3 field.
        /// </summary>
        public ObstacleCarInfo(string _name, Vector3 _pos, Vector4 _rotate)
        {
            name = _name;
            localPos = _pos;
            localRotate = _rotate;
        }
    }

    [SerializeField]
    public List<ObstacleCarInfo> obstacleCarInfo = new List<ObstacleCarInfo>();

    public void Add(string _name, Vector3 _pos, Vector3 _rotate)
    {
        ObstacleCarInfo info = new ObstacleCarInfo(_name, _pos, _rotate);
        this.obstacleCarInfo.Add(info);
    }
}
