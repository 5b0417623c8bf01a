/*
 * Builds the property window's text items and preview for one media object from lists of
 * registered providers. For each kind of content, providers are asked in list order, and the first
 * whose CanProvideItem returns true supplies the item. Setting SourceObject rebuilds both
 * contents, disposes the previous preview after the new one exists, then raises PropertyChanged
 * for the object, the text items and the preview, in that order. PropertyWindowItemProvider
 * accepts only targets of its TTarget type and builds items either with a converter delegate or
 * through overrides in a derived class. PropertyWindowTextItemCollection.Null serves as the shared
 * empty result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
    /// <summary>
    /// プロパティ ウィンドウに表示する内容 (文字の項目とプレビュー)
    /// </summary>
    public interface IPropertyWindowContentsProvider : INotifyPropertyChanged
    {
        MediaObjectBase SourceObject { get; set; }

        PropertyWindowTextItemCollection TextItems { get; }

        PropertyWindowPreviewItem PreviewItem { get; }
    }

    /// <summary>
    /// 表示対象の要素から、登録された提供者を使ってプロパティ ウィンドウの内容を作る。
    /// </summary>
    public class PropertyWindowContentsProvider : IPropertyWindowContentsProvider
    {
        MediaObjectBase m_sourceObject;
        /// <summary>
        /// Starting from the shared empty collection means TextItems is not null even before any
        /// object is set.
        /// </summary>
        PropertyWindowTextItemCollection m_textItems = PropertyWindowTextItemCollection.Null;
        PropertyWindowPreviewItem m_previewItem;
        /// <summary>
        /// Order matters in both provider lists, because the first provider that accepts the target
        /// wins.
        /// </summary>
        List<IPropertyWindowItemProvider<PropertyWindowTextItemCollection>> m_textItemProviders = new List<IPropertyWindowItemProvider<PropertyWindowTextItemCollection>>();
        List<IPropertyWindowItemProvider<PropertyWindowPreviewItem>> m_previewItemProviders = new List<IPropertyWindowItemProvider<PropertyWindowPreviewItem>>();

        public event PropertyChangedEventHandler PropertyChanged;

        public List<IPropertyWindowItemProvider<PropertyWindowTextItemCollection>> TextItemProviders
        {
            get { return m_textItemProviders; }
        }

        public List<IPropertyWindowItemProvider<PropertyWindowPreviewItem>> PreviewItemProviders
        {
            get { return m_previewItemProviders; }
        }

        /// <summary>
        /// 表示対象の要素。設定すると文字の項目とプレビューを作り直す (前のプレビューは破棄する)。
        /// </summary>
        public MediaObjectBase SourceObject
        {
            get { return m_sourceObject; }
            set
            {
                m_sourceObject = value;
                // All three fields are updated before any event is raised, so a handler reading
                // any property sees the new values. For a null value, the text items become Null
                // and the preview becomes null.
                m_textItems = GetTextItems(value);
                PropertyWindowPreviewItem old = m_previewItem;
                // A null target asks no provider. A provider returning null also leaves the
                // preview null.
                m_previewItem = value == null ? null : Provide(m_previewItemProviders, value);
                // The old preview is disposed only after its replacement is built, so it stays
                // usable while the providers run.
                if (old != null)
                {
                    old.Dispose();
                }
                OnPropertyChanged("SourceObject");
                OnPropertyChanged("TextItems");
                OnPropertyChanged("PreviewItem");
            }
        }

        public PropertyWindowTextItemCollection TextItems
        {
            get { return m_textItems; }
        }

        public PropertyWindowPreviewItem PreviewItem
        {
            get { return m_previewItem; }
        }

        /// <summary>要素の文字の項目。提供者がいなければ空。</summary>
        public PropertyWindowTextItemCollection GetTextItems(MediaObjectBase target)
        {
            if (target == null)
            {
                return PropertyWindowTextItemCollection.Null;
            }
            // A null result from a provider is replaced by Null, so this method always returns a
            // collection.
            return Provide(m_textItemProviders, target) ?? PropertyWindowTextItemCollection.Null;
        }

        /// <summary>
        /// Returns the first accepting provider's item, even if that item is null, and later
        /// providers are not consulted. Returns null when no provider accepts.
        /// </summary>
        static TItem Provide<TItem>(List<IPropertyWindowItemProvider<TItem>> providers, MediaObjectBase target) where TItem : class
        {
            foreach (IPropertyWindowItemProvider<TItem> provider in providers)
            {
                if (provider.CanProvideItem(target))
                {
                    return provider.ProvideItem(target);
                }
            }
            return null;
        }

        void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// 要素からプロパティ ウィンドウの項目を作る提供者
    /// </summary>
    public interface IPropertyWindowItemProvider<TItem>
    {
        bool CanProvideItem(MediaObjectBase target);

        TItem ProvideItem(MediaObjectBase target);
    }

    /// <summary>
    /// TTarget 型の要素から TItem を作る提供者。変換のデリゲートを渡すか、派生して作る。
    /// </summary>
    public class PropertyWindowItemProvider<TTarget, TItem> : IPropertyWindowItemProvider<TItem>
        where TTarget : MediaObjectBase
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used. DoCanProvideItem then reports
        /// false unless a derived class overrides it.
        /// </summary>
        Converter<TTarget, TItem> m_converter;

        public PropertyWindowItemProvider()
        {
        }

        public PropertyWindowItemProvider(Converter<TTarget, TItem> converter)
        {
            m_converter = converter;
        }

        public bool CanProvideItem(MediaObjectBase target)
        {
            // The as-cast turns a null target or one of another type into false, without calling
            // DoCanProvideItem.
            TTarget typed = target as TTarget;
            return typed != null && DoCanProvideItem(typed);
        }

        public TItem ProvideItem(MediaObjectBase target)
        {
            // Assumes CanProvideItem returned true for the same target; a target that is not a
            // TTarget makes this cast throw InvalidCastException.
            return DoProvideItem((TTarget)target);
        }

        /// <summary>
        /// A derived class built without a converter overrides this method and DoProvideItem to
        /// accept targets and build items.
        /// </summary>
        protected virtual bool DoCanProvideItem(TTarget target)
        {
            return m_converter != null;
        }

        protected virtual TItem DoProvideItem(TTarget target)
        {
            return m_converter(target);
        }
    }

    /// <summary>
    /// プロパティ ウィンドウの文字の項目
    /// </summary>
    public class PropertyWindowTextItem
    {
        /// <summary>
        /// Items made with this constructor are marked important.
        /// </summary>
        public PropertyWindowTextItem(string name, string description)
            : this(name, description, true)
        {
        }

        public PropertyWindowTextItem(string name, string description, bool isImportant)
        {
            this.Name = name;
            this.Description = description;
            this.IsImportant = isImportant;
        }

        /// <summary>項目名</summary>
        public string Name { get; private set; }

        /// <summary>値の説明</summary>
        public string Description { get; private set; }

        /// <summary>ポップアップにも出す重要な項目かどうか</summary>
        public bool IsImportant { get; private set; }
    }

    /// <summary>
    /// プロパティ ウィンドウの文字の項目の並び
    /// </summary>
    public class PropertyWindowTextItemCollection : ReadOnlyCollection<PropertyWindowTextItem>
    {
        /// <summary>項目の無い並び</summary>
        public static readonly PropertyWindowTextItemCollection Null = new PropertyWindowTextItemCollection(new List<PropertyWindowTextItem>());

        /// <summary>
        /// ReadOnlyCollection wraps the given list instead of copying it, so changes made to that
        /// list later show through this collection.
        /// </summary>
        public PropertyWindowTextItemCollection(IList<PropertyWindowTextItem> items)
            : base(items)
        {
        }
    }

    /// <summary>
    /// プロパティ ウィンドウのプレビュー。Owner のコントロールの上に描く。
    /// </summary>
    public abstract class PropertyWindowPreviewItem : IDisposable
    {
        /// <summary>
        /// The control the preview draws on. Location and DisplaySize are measured inside it.
        /// </summary>
        Control m_owner;
        Size m_displaySize;
        short m_rotate;

        public virtual Control Owner
        {
            get { return m_owner; }
            set { m_owner = value; }
        }

        /// <summary>Owner の中の描く位置</summary>
        public Point Location { get; set; }

        public virtual Size DisplaySize
        {
            get { return m_displaySize; }
            set { m_displaySize = value; }
        }

        /// <summary>回転 (Exif の向きの値)</summary>
        public virtual short Rotate
        {
            get { return m_rotate; }
            set { m_rotate = value; }
        }

        public abstract void Play();

        /// <summary>
        /// The default does nothing, so previews with nothing to stop need not override it.
        /// </summary>
        public virtual void Stop()
        {
        }

        /// <summary>
        /// PropertyWindowContentsProvider calls this on the previous preview whenever SourceObject
        /// is set.
        /// </summary>
        public abstract void Dispose();
    }
}
