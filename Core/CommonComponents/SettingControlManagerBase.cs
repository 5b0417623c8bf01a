/*
 * Groups a service's setting pages and saves or cancels them together. A subclass fills
 * ControlList with ISettingControl pages, each giving a display name and a control to show. Save
 * and Cancel pass the call to every page in list order and then raise Saved or Canceled.
 * ISearchConditionViewItem is the separate contract for the control that edits a service's search
 * condition.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Com.Pelvitia.PC.MediaSurfing2.Core
{
    /// <summary>
    /// 設定ウィンドウの一ページ
    /// </summary>
    public interface ISettingControl
    {
        string DisplayName { get; }

        Control Control { get; }

        void Save();

        void Cancel();
    }

    /// <summary>
    /// 検索条件ウィンドウに置く、サービスの検索条件の画面
    /// </summary>
    public interface ISearchConditionViewItem
    {
        Control ViewItem { get; }

        ISearchCondition SearchCondition { get; set; }

        Form OwnerForm { get; set; }

        bool VerifyCondition();
    }
}

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
    /// <summary>
    /// サービスの設定ページをまとめ、保存と取り消しを行う
    /// </summary>
    public abstract class SettingControlManagerBase
    {
        /// <summary>
        /// Pages in the order they are saved, cancelled and, by default, offered first; the list is
        /// exposed directly, so callers add pages to it.
        /// </summary>
        List<ISettingControl> m_controlList = new List<ISettingControl>();

        /// <summary>保存したときに発生する</summary>
        public event EventHandler Saved;

        /// <summary>取り消したときに発生する</summary>
        public event EventHandler Canceled;

        /// <summary>設定ページ</summary>
        public List<ISettingControl> ControlList
        {
            get { return m_controlList; }
        }

        /// <summary>設定ウィンドウを開いたときに選ぶページ</summary>
        public virtual ISettingControl ActiveSettingControl
        {
            // The first page, or null when no page has been added.
            get { return m_controlList.Count > 0 ? m_controlList[0] : null; }
        }

        /// <summary>
        /// Nothing is checked by default; a subclass overrides this to refuse input before saving.
        /// </summary>
        public virtual bool VerifyInputData()
        {
            return true;
        }

        /// <summary>
        /// Pages are saved one by one in list order; if one throws, the rest are not saved and
        /// Saved is not raised.
        /// </summary>
        public virtual void Save()
        {
            foreach (ISettingControl control in m_controlList)
            {
                control.Save();
            }
            OnSaved(EventArgs.Empty);
        }

        public virtual void Cancel()
        {
            foreach (ISettingControl control in m_controlList)
            {
                control.Cancel();
            }
            OnCanceled(EventArgs.Empty);
        }

        protected virtual void OnSaved(EventArgs e)
        {
            // The handler is copied first so that an unsubscribe between the null check and the
            // call cannot leave a null delegate to invoke.
            EventHandler handler = Saved;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnCanceled(EventArgs e)
        {
            EventHandler handler = Canceled;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
