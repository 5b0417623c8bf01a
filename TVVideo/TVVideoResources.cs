/*
 * Gives the assembly one shared access point to its resources. A lazily created singleton wraps a
 * ResourceTypeBase built for this type, and the static GetString and GetImage shortcuts go through
 * it. BroadcastStation reads its format and type-name strings this way, and GenreIconImageLoader
 * reads its format string and bitmaps.
 */
using System.Drawing;
using System.Resources;


namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo
{
    /// <summary>
    /// 本アセンブリで扱われるリソースを簡易に扱うクラスです.
    /// </summary>
    public class TVVideoResources
    {
        #region リソースの取得.

        /// <summary>
        /// データの取得に使用するResourceManagerです.
        /// </summary>
        private Com.Pelvitia.PC.MediaSurfing2.Core.ResourceTypeBase m_resourceHelper;

        /// <summary>
        /// TVVideoResourcesクラスのデフォルトインスタンスを生成します.
        /// </summary>
        private TVVideoResources()
        {
            this.m_resourceHelper =
                new Com.Pelvitia.PC.MediaSurfing2.Core.ResourceTypeBase(typeof(TVVideoResources));
        }

        /// <summary>
        /// TVVideoResources型のデフォルトインスタンスを保持するフィールドです.
        /// </summary>
        private static TVVideoResources s_resources = null;

        /// <summary>
        /// s_resourcesフィールドとそのプロパティに使うロックオブジェクトです.
        /// </summary>
        private static object s_lockObj = new object();

        /// <summary>
        /// TVVideoResources型のデフォルトインスタンスを返します.
        /// </summary>
        public static TVVideoResources Resources
        {
            get
            {
                // The first check skips the lock once the instance exists. The second check,
                // inside the lock, stops two threads that both saw null from creating two
                // instances.
                if (s_resources == null)
                {
                    try
                    {
                        System.Threading.Monitor.Enter(s_lockObj);
                        if (s_resources == null)
                        {
                            // 存在しない場合はデフォルトインスタンスを生成.
                            s_resources = new TVVideoResources();
                        }
                    }
                    finally
                    {
                        // Exit runs in finally, so the lock is released even if the constructor
                        // throws. s_resources then stays null, and the next call tries again.
                        System.Threading.Monitor.Exit(s_lockObj);
                    }
                }
                return s_resources;
            }
        }

        /// <summary>
        /// 現在のインスタンスのHelperインスタンスを取得します.
        /// </summary>
        public Com.Pelvitia.PC.MediaSurfing2.Core.ResourceTypeBase Helper
        {
            get { return this.m_resourceHelper; }
        }
        #endregion // リソースの取得.

        #region ショートカット用静的メソッド.
        /// <summary>
        /// 文字列型のリソースを取得します.
        /// </summary>
        /// <param name="name">リソース名</param>
        /// <returns>指定されたリソースが見つからない場合は<c>null</c></returns>
        public static string GetString(string name)
        {
            return Resources.m_resourceHelper.GetString(name);
        }


        /// <summary>
        /// ビットマップ型のリソースを取得します.
        /// </summary>
        /// <param name="name">リソース名</param>
        /// <returns>指定されたリソースが見つからない場合は<c>null</c></returns>
        public static Bitmap GetImage(string name)
        {
            // The object is cast to Bitmap, so a resource of another type throws
            // InvalidCastException here.
            return (Bitmap)Resources.m_resourceHelper.GetObject(name);
        }
        #endregion // ショートカット用メソッド.
    }
}
