/*
 * Names the loading event keys for Notify and defines the Args payload that carries load progress
 * and a description text.
 */
using Notify;

public class AppEvents
{
    public const string Loading = "Loading";
    public const string EndLoad = "EndLoad";
}
public class LoadingArgs : Args
{
    //完成进度,支持断点续传加载例如1024/2048。那么进度为0.5
    public float lodingRate;
    public string loadingDes;

    public LoadingArgs(float lodingRate = 0 , string loadingDes = "")
    {
        this.lodingRate = lodingRate;
        this.loadingDes = loadingDes;
    }
}
