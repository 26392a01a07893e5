/*
 * Empty singleton type, marked obsolete by its attribute.
 */
using UnityEngine;

[System.Obsolete("Realization in MissionInfoManager.cs")]
public class CarCreator : TUSingleton<CarCreator>
{
}
