/*
 * Defines a filter over media elements and a generic base for filters on one metadata value.
 * Satisfy lets every element pass while the filter is inactive, then rejects elements that CanDeal
 * cannot handle, and finally passes the metadata value to the subclass's typed Satisfy. Save and
 * Load keep one in-memory snapshot of the subclass's condition and the Active flag; calling Load
 * before any Save falls back to LoadDefault. Active raises PropertyChanged only when its value
 * actually changes.
 */
using System;
using System.ComponentModel;

namespace Com.Pelvitia.PC.MediaSurfing2.Core
{
    /// <summary>
    /// メディア要素の検索条件
    /// </summary>
    public interface ISearchCondition
    {
        /// <summary>条件が有効かどうか。無効な条件はすべての要素を満たす。</summary>
        bool Active { get; set; }

        /// <summary>要素が条件を満たすかどうか</summary>
        bool Satisfy(MediaObjectBase target);

        /// <summary>保存した条件に戻す</summary>
        void Load();

        /// <summary>今の条件を保存する</summary>
        void Save();

        /// <summary>初期の条件にする</summary>
        void LoadDefault();
    }

    /// <summary>
    /// 一つのメタデータの値に対する検索条件。
    /// TValue はメタデータの値の型、TCondition は保存する条件の型。
    /// </summary>
    public abstract class SearchCondition<TValue, TCondition> : ISearchCondition, INotifyPropertyChanged
    {
        string m_targetMetadataClassName;
        bool m_active;
        TCondition m_savedCondition;
        bool m_savedActive;
        bool m_saved;

        protected SearchCondition(string targetMetadataClassName)
        {
            m_targetMetadataClassName = targetMetadataClassName;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>対象のメタデータのクラス名</summary>
        public string TargetMetadataClassName
        {
            get { return m_targetMetadataClassName; }
        }

        public bool Active
        {
            get { return m_active; }
            set
            {
                if (m_active != value)
                {
                    m_active = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Active"));
                }
            }
        }

        /// <summary>
        /// 無効な条件はすべての要素を満たす。扱えない要素は有効な条件を満たさない。
        /// </summary>
        public virtual bool Satisfy(MediaObjectBase target)
        {
            if (!this.Active)
            {
                return true;
            }
            if (!CanDeal(target))
            {
                return false;
            }
            // The cast cannot fail here, because CanDeal has just checked that the metadata exists
            // and that its value is a TValue.
            return Satisfy((TValue)target.GetMetadata(m_targetMetadataClassName).Value);
        }

        /// <summary>
        /// 要素が対象のメタデータを持ち、条件を判定できるかどうか
        /// </summary>
        public virtual bool CanDeal(MediaObjectBase target)
        {
            IMetadata metadata = target.GetMetadata(m_targetMetadataClassName);
            // A null metadata value fails the is test, so an element with an empty value never
            // satisfies an active condition.
            return metadata != null && metadata.Value is TValue;
        }

        public abstract bool Satisfy(TValue targetValue);

        public abstract void LoadDefault();

        /// <summary>今の条件を、有効かどうかとともに保存する</summary>
        public void Save()
        {
            m_savedCondition = SaveCondition();
            m_savedActive = m_active;
            // Marks the snapshot as valid; until this is set, Load ignores the saved fields, which
            // still hold default values.
            m_saved = true;
        }

        /// <summary>保存した条件と有効かどうかに戻す。保存したことがなければ初期の条件にする。</summary>
        public void Load()
        {
            if (!m_saved)
            {
                LoadDefault();
                return;
            }
            LoadCondition(m_savedCondition);
            // Active is restored after the condition values, so listeners see the restored
            // condition before they get the Active change notice.
            this.Active = m_savedActive;
        }

        protected abstract TCondition SaveCondition();

        protected abstract void LoadCondition(TCondition condition);

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Copied to a local first, so a handler removed between the null check and the call
            // cannot lead to a call on null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
