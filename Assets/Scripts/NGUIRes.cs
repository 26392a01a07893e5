/*
 * Resolves icon paths of the form "atlas.sprite" and applies them to NGUI widgets. GetAtlas loads
 * the Resources prefab named by the part before the first dot and returns its UIAtlas.
 * GetSpriteName returns the part after the first dot. The SetIcon overloads apply both parts to a
 * UISprite.
 */
using UnityEngine;

public class NGUIRes
{
    public static string GetSpriteName(string path)
    {
        if (string.IsNullOrEmpty(path) == false)
        {
            string[] tmp = path.Split('.');
            // For "common.btn_ok" this returns "btn_ok"; any third segment is ignored.
            return tmp[1];
        }
        // A null or empty path yields null, as GetAtlas does.
        return null;
    }

    public static UIAtlas GetAtlas(string path)
    {
        if (string.IsNullOrEmpty(path) == false)
        {
            string[] tmp = path.Split('.');
            string atlasName = tmp[0];
            GameObject obj = Resources.Load(atlasName) as GameObject;
            UIAtlas uiAtlas = obj.GetComponent<UIAtlas>();


            return uiAtlas;
        }
        return null;
    }

    public static void SetIcon(UISprite us, string path)
    {
        if (us != null)
        {
            us.atlas = NGUIRes.GetAtlas(path);
            us.spriteName = NGUIRes.GetSpriteName(path);
        }
    }

    public static void SetText(UILabel ul, string text)
    {
        if (ul != null)
        {
            ul.text = text;
        }
    }

    public static void SetIcon(string goName, string path)
    {
        // The lookup is by object name through GameObject.Find.
        GameObject obj = GameObject.Find(goName);

        UISprite us = obj.GetComponent<UISprite>();

        if (us != null)
        {
            us.atlas = NGUIRes.GetAtlas(path);
            us.spriteName = NGUIRes.GetSpriteName(path);
        }
    }
}
