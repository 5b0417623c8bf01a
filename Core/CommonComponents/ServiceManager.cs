/*
 * Holds one static service collection and four static events shared by the whole program. Each
 * ServiceManager instance subscribes to those events in its constructor and raises them again as
 * its own instance events. Services report through the internal Raise* methods. Every method
 * except RaiseStarted drops the report unless the caller is the selected service. Dispose removes
 * the subscriptions, because the static events otherwise keep a reference to every instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
    /// <summary>
    /// プログラムのサービスの一覧 (Services) と、サービスのイベントを窓に届けるコンポーネント。
    /// 一覧はプログラムに一つで、どのインスタンスからも同じ一覧が見え、
    /// 各インスタンスはサービスのイベントを自分のイベントとして発生させる。
    /// </summary>
    public class ServiceManager : Component
    {
        /// <summary>
        /// Static, so every ServiceManager instance and every service sees the same list and the
        /// same selection.
        /// </summary>
        static readonly ServiceCollection s_services = new ServiceCollection();

        static event EventHandler<ServiceEventArgs> s_started;
        static event EventHandler<ServiceEventArgs> s_selectedObjectsChanged;
        static event EventHandler<CommandTargetRegistrationEventArgs> s_commandTargetRegistered;
        static event EventHandler<CommandTargetRegistrationEventArgs> s_commandTargetUnregistered;

        /// <summary>サービスが開始したとき、または選択されたサービスが変わったときに発生する</summary>
        public event EventHandler<ServiceEventArgs> Started;

        /// <summary>選択されたサービスの選択要素が変わったときに発生する</summary>
        public event EventHandler<ServiceEventArgs> SelectedObjectsChanged;

        /// <summary>選択されたサービスのコマンド対象が登録されたときに発生する</summary>
        public event EventHandler<CommandTargetRegistrationEventArgs> CommandTargetRegistered;

        /// <summary>選択されたサービスのコマンド対象の登録が解除されたときに発生する</summary>
        public event EventHandler<CommandTargetRegistrationEventArgs> CommandTargetUnregistered;

        public ServiceManager()
        {
            // Each instance subscribes, so one raise reaches the instance events of every live
            // ServiceManager.
            s_started += Forward_Started;
            s_selectedObjectsChanged += Forward_SelectedObjectsChanged;
            s_commandTargetRegistered += Forward_CommandTargetRegistered;
            s_commandTargetUnregistered += Forward_CommandTargetUnregistered;
        }

        public ServiceManager(IContainer container)
            : this()
        {
            // Adding itself to the container makes the container's disposal run Dispose below.
            container.Add(this);
        }

        /// <summary>プログラムのサービスの一覧</summary>
        public static ServiceCollection Services
        {
            get { return s_services; }
        }

        public Image DisplayModeImage { get; set; }

        public string DisplayName { get; set; }

        public ThumbnailSize GridViewItemSize { get; set; }

        internal static void RaiseStarted(ServiceBase service)
        {
            // Sent for any service, selected or not. This includes the selection change made by
            // ServiceCollection.SelectedItem.
            Raise(s_started, service, new ServiceEventArgs(service));
        }

        internal static void RaiseSelectedObjectsChanged(ServiceBase service)
        {
            // Reports from services that are not selected are dropped here.
            if (service == s_services.SelectedItem)
            {
                Raise(s_selectedObjectsChanged, service, new ServiceEventArgs(service));
            }
        }

        internal static void RaiseCommandTargetRegistered(ServiceBase service, CommandTargetRegistrationEventArgs e)
        {
            if (service == s_services.SelectedItem)
            {
                Raise(s_commandTargetRegistered, service, e);
            }
        }

        internal static void RaiseCommandTargetUnregistered(ServiceBase service, CommandTargetRegistrationEventArgs e)
        {
            if (service == s_services.SelectedItem)
            {
                Raise(s_commandTargetUnregistered, service, e);
            }
        }

        static void Raise<T>(EventHandler<T> handler, object sender, T e) where T : EventArgs
        {
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// The sender stays the service that raised the event, not this manager.
        /// </summary>
        void Forward_Started(object sender, ServiceEventArgs e)
        {
            Raise(Started, sender, e);
        }

        void Forward_SelectedObjectsChanged(object sender, ServiceEventArgs e)
        {
            Raise(SelectedObjectsChanged, sender, e);
        }

        void Forward_CommandTargetRegistered(object sender, CommandTargetRegistrationEventArgs e)
        {
            Raise(CommandTargetRegistered, sender, e);
        }

        void Forward_CommandTargetUnregistered(object sender, CommandTargetRegistrationEventArgs e)
        {
            Raise(CommandTargetUnregistered, sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            // Removes exactly the handlers added in the constructor, so this instance no longer
            // receives or forwards events.
            s_started -= Forward_Started;
            s_selectedObjectsChanged -= Forward_SelectedObjectsChanged;
            s_commandTargetRegistered -= Forward_CommandTargetRegistered;
            s_commandTargetUnregistered -= Forward_CommandTargetUnregistered;
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// サービスの一覧と、選択されているサービス
    /// </summary>
    public class ServiceCollection
    {
        List<ServiceBase> m_items = new List<ServiceBase>();
        ServiceBase m_selectedItem;

        /// <summary>選択されたサービスが変わったときに発生する</summary>
        public event EventHandler SelectedItemChanged;

        public ReadOnlyCollection<ServiceBase> Items
        {
            get { return m_items.AsReadOnly(); }
        }

        /// <summary>選択されているサービス。変えると、前のサービスの選択を解除する。</summary>
        public ServiceBase SelectedItem
        {
            get { return m_selectedItem; }
            set
            {
                // Setting the already selected service does nothing: no OnDeselect call and no
                // events.
                if (m_selectedItem == value)
                {
                    return;
                }
                if (m_selectedItem != null)
                {
                    // The old service is deselected before the field changes, so SelectedItem
                    // still returns it while OnDeselect runs.
                    m_selectedItem.OnDeselect();
                }
                m_selectedItem = value;
                EventHandler handler = SelectedItemChanged;
                if (handler != null)
                {
                    // SelectedItemChanged fires even when the new value is null. Started fires
                    // only for a non-null service, and it fires after SelectedItemChanged.
                    handler(this, EventArgs.Empty);
                }
                if (value != null)
                {
                    ServiceManager.RaiseStarted(value);
                }
            }
        }

        /// <summary>サービスを加える。最初に加えたサービスが選択される。</summary>
        public void Add(ServiceBase service)
        {
            // Duplicates are not rejected.
            m_items.Add(service);
            if (m_selectedItem == null)
            {
                // Assigns the field directly, bypassing the setter, so selecting the first service
                // raises no SelectedItemChanged or Started and calls no OnDeselect.
                m_selectedItem = service;
            }
        }

        /// <summary>インストールされているサービスをすべて開始する。</summary>
        public void StartAll()
        {
            foreach (ServiceBase service in m_items)
            {
                // Services that report not Installed are skipped. The base Installed returns true,
                // so a service is started unless it overrides Installed.
                if (service.Installed)
                {
                    service.Start();
                }
            }
        }
    }
}
