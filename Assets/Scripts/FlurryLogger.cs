/*
 * Writes analytics events to the Unity log. Every public method forwards its argument to Log,
 * which takes the event name from the calling method's name, so the name in the log is always the
 * method's own.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// The analytics events; each is written to the log.
/// </summary>
public class FlurryLogger
{
    public void First_LTO(int value) { Log(value); }
    public void Second_LTO(int value) { Log(value); }
    public void Third_LTO(int value) { Log(value); }
    public void Fourth_LTO(int value) { Log(value); }
    public void Fifth_LTO(int value) { Log(value); }
    public void Sixth_LTO(int value) { Log(value); }
    public void Get_Bike2(int value) { Log(value); }
    public void Get_Bike3(int value) { Log(value); }
    public void Get_Bike4(int value) { Log(value); }
    public void Get_Bike5(int value) { Log(value); }
    public void Get_Bike6(int value) { Log(value); }
    public void Get_Bike7(int value) { Log(value); }
    public void Get_Bike8(int value) { Log(value); }
    public void Tutorial01_Start() { Log(null); }
    public void Tutorial02_Start() { Log(null); }
    public void TutorialStage_Complete() { Log(null); }
    public void Endless_statistics() { Log(null); }
    public void TimeTrial_statistics() { Log(null); }
    public void PoliceChase_statistics() { Log(null); }
    public void Level_Play_First(string level) { Log(level); }
    public void Level_Complete_First(string level) { Log(level); }
    public void Level_Failed(string level) { Log(level); }
    /// <summary>
    /// The two arguments become one value: Cash_Consume("shop", 50) logs "[Flurry] Cash_Consume
    /// shop: 50".
    /// </summary>
    public void Cash_Consume(string type, int cash) { Log(type + ": " + cash); }
    public void Coin_Consume(string type, int coin) { Log(type + ": " + coin); }

    /// <summary>
    /// The compiler fills in name, so callers pass only the value.
    /// </summary>
    private static void Log(object value, [CallerMemberName] string name = null)
    {
        // A null value logs the name alone, so Level_Failed(null) writes the same line as an event
        // that takes no value.
        Debug.Log(value == null ? "[Flurry] " + name : string.Format("[Flurry] {0} {1}", name, value));
    }
}
