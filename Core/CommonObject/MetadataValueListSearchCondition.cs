/*
 * Base for conditions whose choices come from a fixed list, storing the chosen entries as integers
 * in an observable collection. The condition is active exactly when that collection holds at least
 * one entry. Each change to the collection raises CollectionChanged, which recomputes Active.
 * Subclasses supply the value list and the Satisfy test. SaveCondition and LoadCondition copy the
 * entries to and from a List<int> for callers that do not know the concrete type.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    /// <summary>
    /// メタデータの選択肢が一覧で固定だった場合の検索条件を表すクラス。
    /// </summary>
    public abstract class MetadataValueListSearchCondition<TMetadataValue> : SearchCondition<TMetadataValue, List<int>>
    {
        /// <summary>
        /// Only replaced through the EnabledIndexes setter, which moves the change handler to the
        /// new collection.
        /// </summary>
        ObservableCollection<int> m_enabledIndexes;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected MetadataValueListSearchCondition(string targetMetadataClassName)
            : base(targetMetadataClassName)
        {
            InitializeMember();
        }

        public abstract ReadOnlyCollection<TMetadataValue> MetadataValueList
        {
            get;
        }

        /// <summary>
        /// 選ばれている条件
        /// </summary>
        public ObservableCollection<int> EnabledIndexes
        {
            get
            {
                return ( m_enabledIndexes );
            }
            private set
            {
                // Detaching from the old collection stops its later changes from affecting this
                // condition's Active state.
                if ( m_enabledIndexes != null )
                {
                    m_enabledIndexes.CollectionChanged -= EnabledIndexes_CollectionChanged;
                }

                m_enabledIndexes    = value;
                if ( value != null )
                {
                    m_enabledIndexes.CollectionChanged += EnabledIndexes_CollectionChanged;
                }

                // Recomputed here because swapping the collection raises no CollectionChanged.
                UpdateActiveState ();
            }
        }

        /// <summary>
        /// 指定の値が条件を満たしているかを判定する
        /// </summary>
        public abstract override bool Satisfy(TMetadataValue targetValue);

        /// <summary>
        /// デフォルトの条件にする
        /// </summary>
        public override void LoadDefault()
        {
            // Clear raises a reset change on the collection, so the handler sets Active to false.
            this.EnabledIndexes.Clear();
            
            OnPropertyChanged(new PropertyChangedEventArgs("EnabledIndexes"));
        }

        /// <summary>
        /// SearchConditionCollection のメソッドから呼ばれる。 細かい型を知らない SearchConditionCollection へのデータを渡すために使う
        /// </summary>
        protected override List<int> SaveCondition ()
        {
            // Copied, so later edits to EnabledIndexes leave the saved list unchanged.
            List<int> metadataValues = new List<int> ( this.EnabledIndexes );

            return ( metadataValues );
        }

        /// <summary>
        /// SearchConditionCollection のメソッドから呼ばれる。 細かい型を知らない SearchConditionCollection の機能で、データをロードする
        /// </summary>
        protected override void LoadCondition ( List<int> condition )
        {
            this.EnabledIndexes.Clear();

            // Entries are added in the given order, duplicates included; each Add recomputes
            // Active through the handler.
            foreach(int i in condition)
            {
                this.EnabledIndexes.Add(i);
            }
            OnPropertyChanged(new PropertyChangedEventArgs("EnabledIndexes"));

            return;
        }

        void InitializeMember()
        {
            this.EnabledIndexes = new ObservableCollection<int>();
        }

        private void UpdateActiveState()
        {
            if(this.EnabledIndexes == null )
            {
                Active          = false;
            }
            else
            {
                Active          = this.EnabledIndexes.Count > 0 ? true : false;
            }
        }

        void EnabledIndexes_CollectionChanged ( object sender, NotifyCollectionChangedEventArgs e )
        {
            UpdateActiveState ();
        }
    }
}
