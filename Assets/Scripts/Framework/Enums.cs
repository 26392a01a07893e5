/// <summary>
/// The ride's state: None until the ride starts, Waitting while the rider is down, then running,
/// paused or stopped. GameIn is never set.
/// </summary>
public enum GameState
{
    None,
    GameIn,
    Waitting,
    Runing,
    Pause,
    Stop
}

/// <summary>
/// How a ride ended.
/// </summary>
public enum GameResultState
{
    Successful,
    Failed,
    Overtime
}

/// <summary>
/// A mission's weather; a clear sky is Null (the default) or Sun, one value under two names.
/// </summary>
public enum Weather
{
    Null,
    Sun = Null,
    Rain
}

public enum Period
{
    Morning,
    Noon,
    Night
}

/// <summary>
/// Layers by number: cars are 9 (Motorcycle: the traffic, which goes back to the pool when its road
/// section is gone), the rider 10, the road edges 11, the ground 15.
/// </summary>
public enum Layers
{
    Motorcycle = 9
}

public class FacadeAndroidVariable
{
    /// <summary>
    /// Collision layers: PlayerMoto is the rider's.
    /// </summary>
    public enum CarCollisionType
    {
        PlayerMoto = 10
    }
}

/// <summary>
/// Effect step numbers on the in-game page (UI/ingamepanel); both enums index its one effect list.
/// </summary>
public class Enums
{
    public enum eInGameEffect
    {
        DangerTip = 1,
        DangerTipInTime = 2,
        MissionInfo = 3,
        MissionInfoInTime = 4,
        OvertakeTip = 5,
        ComboEnd = 6,
        Combo = 7,
        CarMission = 8
    }

    public enum eTutorialInGame
    {
        BottomTips = 9
    }
}

/// <summary>
/// Particle effects; each name is a prefab under Resources/Particles/.
/// </summary>
public enum EffectType
{
}

/// <summary>
/// A tag on MotorManager; nothing reads it.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Class)]
public class TAG_MECANIM_MONO : System.Attribute
{
}

/// <summary>
/// A ride rule that watches the rider (MotorMonitor and its kinds).
/// </summary>
public interface IMotorMonitor
{
}
