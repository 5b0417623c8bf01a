/*
 * Gives the photo code localized strings and images through one lazily created instance that wraps
 * a ResourceTypeBase bound to the PhotoResources type; Exif's constructor gets all its label texts
 * through GetString.
 */
namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    internal class PhotoResources
    {

		#region コンストラクタ

        private PhotoResources()
        {
            m_resourceHelper = new Com.Pelvitia.PC.MediaSurfing2.Core.ResourceTypeBase(typeof(PhotoResources));
        }

		#endregion ~コンストラクタ

        #region フィールド
        private Com.Pelvitia.PC.MediaSurfing2.Core.ResourceTypeBase m_resourceHelper;

		#endregion ~フィールド

		#region プロパティ
        private static PhotoResources s_resources = null;
        private static object s_lockObj = new object();
        public static PhotoResources Resources
        {
            get
            {
                // Double-checked creation: the unlocked test skips locking once the instance
                // exists, and the second test under the lock keeps two threads from each creating
                // one.
                if (s_resources == null)
                {
                    try
                    {
                        System.Threading.Monitor.Enter(s_lockObj);
                        if (s_resources == null)
                        {
                            s_resources = new PhotoResources();
                        }
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(s_lockObj);
                    }

                }
                return s_resources;
            }
        }

        public Com.Pelvitia.PC.MediaSurfing2.Core.ResourceTypeBase Helper
        {
            get
            {
                return m_resourceHelper;
            }
        }

        public static string GetString(string name)
        {
            return Resources.m_resourceHelper.GetString(name);
        }

        public static System.Drawing.Image GetImage(string name)
        {
            // The as-cast returns null when the named resource is missing or is not an Image.
            return Resources.m_resourceHelper.GetObject(name) as System.Drawing.Image;
        }
		#endregion ~プロパティ
        
    }
}
