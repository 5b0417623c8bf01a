/*
 * Wraps a ResourceManager for the resources named after a type's full name. The resources come
 * from the type's own assembly or, when skinResource is true, from the assembly of the skin
 * selected at construction. Dispose releases the resource sets the manager has loaded.
 */
using System;
using System.Reflection;
using System.Resources;

namespace Com.Pelvitia.PC.MediaSurfing2.Core
{
    /// <summary>
    /// 型ごとのリソース (型の完全名 + ".resources") を読むためのヘルパー。
    /// スキン対応のときは選択中のスキンのアセンブリから読む。
    /// </summary>
    public class ResourceTypeBase : IDisposable
    {
        ResourceManager m_manager;

        public ResourceTypeBase(Type resourceType)
            : this(resourceType, false)
        {
        }

        public ResourceTypeBase(Type resourceType, bool skinResource)
        {
            // The skin is read only once, here, so a later change of skin does not affect this
            // instance.
            Assembly assembly = skinResource ? SkinManager.Instance.SelectedSkin.SkinAssembly : resourceType.Assembly;
            m_manager = new ResourceManager(resourceType.FullName, assembly);
        }

        public string GetString(string name)
        {
            return m_manager.GetString(name);
        }

        public object GetObject(string name)
        {
            return m_manager.GetObject(name);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && m_manager != null)
            {
                m_manager.ReleaseAllResources();
            }
        }
    }
}
