/*
 * Shared delegate and enum types for the LordeVia namespaces: general action and function
 * delegates, asset bundle load and build choices, resource server modes, language codes, and SDK
 * platform and payment kinds. Every enum here has a member at 0, and that member is what an unset
 * field of that type holds.
 */
namespace LordeVia
{
    internal struct Link
    {
        public int HashCode;
        public int Next;
    }

    /// <summary>
    /// The MyAction forms take zero to four parameters and return nothing, while the MyFunc forms
    /// take zero to three and return R.
    /// </summary>
    public delegate void MyAction();
    public delegate void MyAction<T1>(T1 t1);
    public delegate void MyAction<T1, T2>(T1 t1, T2 t2);
    public delegate void MyAction<T1, T2, T3>(T1 t1, T2 t2, T3 t3);
    public delegate void MyAction<T1, T2, T3, T4>(T1 t1, T2 t2, T3 t3, T4 t4);
    /// <summary>
    /// R is declared out, so a MyFunc returning a derived reference type can be assigned to one
    /// returning its base. The T parameters carry no in marker and get no such conversion.
    /// </summary>
    public delegate R MyFunc<out R>();
    public delegate R MyFunc<T1, out R>(T1 t1);
    public delegate R MyFunc<T1, T2, out R>(T1 t1, T2 t2);
    public delegate R MyFunc<T1, T2, T3, out R>(T1 t1, T2 t2, T3 t3);
}

namespace LordeVia.AssetBundle
{
    public enum AssetBundleLoadType
    {
        WWW = 0,
        File = 1,
        Memory = 2,
        Stream = 3,
    }

    public enum AssetBundle_BuildRuleType
    {
        None = 0,
        OnlySelf = 1,
        ByConfigSetTrue = 2,
        ByConfigSetFalse = 3,
    }

    public enum ResourceLoadTypeEnum
    {
        Class = 0,
        WWW = 1,
        AssetBundle = 2,
        Scene = 3,
    }

    public delegate void WWWFinishAction(ABDependenciesRuntimeData data, UnityEngine.WWW www);
}

namespace LordeVia.Common
{
    public enum ResourceServerType
    {
        LocalPath = 0,
        AlwaysServer = 1,
        UpdateByServerOnce = 2,
        UpdateByServerByUse = 3,
        NoAssetBundle = 4,
    }
}

namespace LordeVia.Language
{
    /// <summary>
    /// Any method taking one string and returning a string fits this delegate.
    /// </summary>
    public delegate string GetLocalizationValue(string key);

    /// <summary>
    /// None is 0, so an unset language field reads as None rather than EN.
    /// </summary>
    public enum LanguageCodeEnum
    {
        None = 0,
        EN = 1,
        ZH_TW = 2,
        ZH_CN = 3,
        JA = 4,
        KO = 5,
        RU = 6,
        DE = 7,
        FR = 8,
        PL = 9,
        ES = 10,
        VI = 11,
        PT = 12,
        ID = 13,
    }
}

namespace LordeVia.SDK
{
    public enum FaceBookHandleResultEnum
    {
        None = 0,
        Login = 1,
        Me = 2,
        Purchases = 3,
        Buy = 4,
    }

    public enum PayTypeEnum
    {
        None = 0,
        WFT = 1,
        AiBei = 2,
        ZhiFuBao = 3,
        WeiXin = 4,
        Steam = 5,
        GooglePlay = 6,
        FaceBook = 7,
        PayPal = 8,
    }

    public enum UCOrientation
    {
        PORTRAIT = 0,
        LANDSCAPE = 1,
    }

    public enum e_Platform
    {
        None = 0,
        Tencent = 1,
        Baidu = 2,
        AnySdk = 3,
        UC = 4,
        WFT = 5,
        AiBei = 6,
        AggregatePayment = 7,
        PayNow = 8,
        Taptap = 9,
        Steam = 10,
        LordeVia = 11,
        GooglePlay = 12,
        FaceBook = 13,
    }
}
