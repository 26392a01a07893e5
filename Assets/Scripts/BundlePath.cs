/*
 * Static locations of the asset bundle root inside streaming assets, the persistent cache, and an
 * Android jar URL.
 */
using UnityEngine;

public class BundlePath  {
    // 打资源包：工程名，也是资源包的根目录名
	public static string bundleConfig = "GameAssetBundle";
    // 资源包目录：相对安装包root目录的路径
	public static string packagePath = Application.streamingAssetsPath + "/" + bundleConfig;
    // 资源包目录：相对缓存目录的路径
	public static string cachedPath = Application.persistentDataPath + "/" + bundleConfig;
    // 下载资源包目录：
	public static string downloadPath = "jar:file://"+Application.dataPath+"!/assets/"+bundleConfig+"/";
}
