/*
 * Provides one lazily created VersionControl. Its resource check finishes at once by invoking
 * onFinish synchronously, before CheckHasNewResource returns.
 */
namespace LordeVia.AssetBundle
{
    public class VersionControl
    {
        private static VersionControl _instance;

        public static VersionControl Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new VersionControl();
                }
                return _instance;
            }
        }

        // 资源都在本地 (ResourceServerType.LocalPath)，没有要下载的，直接回调
        public void CheckHasNewResource(MyAction onFinish)
        {
            onFinish();
        }
    }
}
