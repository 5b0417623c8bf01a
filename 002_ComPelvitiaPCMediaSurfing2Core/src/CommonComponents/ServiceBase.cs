using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
    /// <summary>
    /// メディアの種類ごとのサービス (プラグイン) の基底。
    /// 要素の集合、グリッドのビュー、コマンド、プロパティ ウィンドウの内容などを持つ。
    /// </summary>
    public abstract class ServiceBase : Component
    {
        string m_displayName = string.Empty;
        Image m_displayModeImage;
        MediaObjectLibrary m_objectLibrary = new MediaObjectLibrary();
        GridView3DContentsSet m_contentsSet = new GridView3DContentsSet();
        CommandTargets m_commandTargets;
        CommandCollection m_commands = new CommandCollection();
        CommandListItemManager m_commandListItemManager;
        PropertyWindowContentsProvider m_propertyProvider = new PropertyWindowContentsProvider();

        /// <summary>開始したときに発生する</summary>
        public event EventHandler<ServiceEventArgs> Started;

        protected ServiceBase()
        {
            m_commandTargets = new CommandTargets(this);
            m_objectLibrary.SelectedObjectsChanged += delegate { ServiceManager.RaiseSelectedObjectsChanged(this); };
        }

        public string DisplayName
        {
            get { return m_displayName; }
            set { m_displayName = value; }
        }

        /// <summary>モード タブに表示する画像</summary>
        public virtual Image DisplayModeImage
        {
            get { return m_displayModeImage; }
            set { m_displayModeImage = value; }
        }

        /// <summary>サービスが使えるかどうか</summary>
        public virtual bool Installed
        {
            get { return true; }
        }

        public MediaObjectLibrary ObjectLibrary
        {
            get { return m_objectLibrary; }
        }

        /// <summary>グリッドのビューの一覧と、選択されているビュー</summary>
        public GridView3DContentsSet GridView3DContentsSet
        {
            get { return m_contentsSet; }
        }

        /// <summary>コマンド トレイの対象</summary>
        public CommandTargets CommandTargets
        {
            get { return m_commandTargets; }
        }

        public CommandCollection Commands
        {
            get { return m_commands; }
        }

        public CommandListItemManager CommandListItemManager
        {
            get
            {
                if (m_commandListItemManager == null)
                {
                    m_commandListItemManager = CreateCommandListItemManager();
                }
                return m_commandListItemManager;
            }
        }

        public virtual ICommandListWindowSettings CommandListWindowSettings
        {
            get { return null; }
        }

        public PropertyWindowContentsProvider PropertyProvider
        {
            get { return m_propertyProvider; }
        }

        /// <summary>プロパティ ウィンドウに置くコントロール</summary>
        public virtual Control PropertyViewItem
        {
            get { return null; }
        }

        /// <summary>検索条件ウィンドウに置く画面</summary>
        public virtual ISearchConditionViewItem SearchConditionViewItem
        {
            get { return null; }
        }

        public virtual SettingControlManagerBase SettingControlManager
        {
            get { return null; }
        }

        public virtual bool CanCopyMediaObjects
        {
            get { return false; }
        }

        /// <summary>オートサーフィンで要素を拡大表示する窓を持つかどうか</summary>
        public virtual bool HasAutoSurfingPopupWindow
        {
            get { return false; }
        }

        public virtual Size AutoSurfingPopupWindowSize
        {
            get { return Size.Empty; }
        }

        public virtual void ShowAutoSurfingPopupWindow(GridView3DItem item, Size size, Point location, Form owner, double ratio)
        {
        }

        public virtual void CloseAutoSurfingPopupWindow()
        {
        }

        /// <summary>サービスが扱える要素かどうか</summary>
        public virtual bool IsSupportedObjectType(MediaObjectBase target)
        {
            return target != null;
        }

        /// <summary>サービスを開始する</summary>
        public virtual void Start()
        {
            OnStarted(new ServiceEventArgs(this));
        }

        /// <summary>サービスの選択が解除されたときに呼ばれる</summary>
        public virtual void OnDeselect()
        {
        }

        protected abstract CommandListItemManager CreateCommandListItemManager();

        protected virtual void OnStarted(ServiceEventArgs e)
        {
            EventHandler<ServiceEventArgs> handler = Started;
            if (handler != null)
            {
                handler(this, e);
            }
            ServiceManager.RaiseStarted(this);
        }

        internal void OnCommandTargetRegistered(CommandTargetRegistrationEventArgs e)
        {
            ServiceManager.RaiseCommandTargetRegistered(this, e);
        }

        internal void OnCommandTargetUnregistered(CommandTargetRegistrationEventArgs e)
        {
            ServiceManager.RaiseCommandTargetUnregistered(this, e);
        }

        public override string ToString()
        {
            return m_displayName;
        }
    }

    /// <summary>
    /// サービスのコマンドの一覧
    /// </summary>
    public class CommandCollection
    {
        List<CommandBase> m_items = new List<CommandBase>();

        public ReadOnlyCollection<CommandBase> Items
        {
            get { return m_items.AsReadOnly(); }
        }

        public void Add(CommandBase command)
        {
            m_items.Add(command);
        }
    }
}
