/*
 * Shared string constants: message names that match the tweens' StartEffect and StopEffect
 * methods, button messages, dotted property paths, resource folder prefixes and other keys.
 * setPath builds the settings file path under Application.persistentDataPath.
 */
using UnityEngine;

public static class LSString
{
    public const string StartEffect = "StartEffect";
    public const string StopEffect = "StopEffect";
    public const string EnableBtn = "EnableBtn";
    public const string DisableBtn = "DisableBtn";
    /// <summary>
    /// Dotted paths that name one axis of the local position or scale.
    /// </summary>
    public const string LocalPositionX = "localPosition.x";
    public const string LocalPositionY = "localPosition.y";
    public const string LocalPositionZ = "localPosition.z";
    public const string LocalScaleX = "localScale.x";
    public const string LocalScaleY = "localScale.y";
    public const string LocalScaleZ = "localScale.z";
    /// <summary>
    /// Folder prefixes end in a slash, so a resource name can be appended directly.
    /// </summary>
    public const string lsTemplate = "lsTemplate/";
    public const string audioPath = "Audio/";
    public const string itemEffectPath = "ItemEffect/";
    public const string newFunc = "newFunc";
    public const string goodMsg = "goodMsg";
    public const string nullfunc = "nullfunc";

    // 系统设置（音量、关闭动画）的保存文件
    public static string setPath
    {
        get { return Application.persistentDataPath + "/setting.dat"; }
    }
}
