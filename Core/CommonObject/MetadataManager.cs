/*
 * Keeps a sorted set of metadata values with no duplicates, held as the keys of a SortedList.
 * Register adds a value only if it is absent, Unregister removes one, and UnregisterAll empties
 * the set. ValueList shows the keys in comparer order as a read-only view. Subclasses reach the
 * list itself through InnerList.
 */
namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// メタデータを管理します
    /// </summary>
    public class MetadataManager<TMetadataValue>
    {
        /// <summary>
        /// Register stores null as each payload, so only the keys carry meaning.
        /// </summary>
        private SortedList<TMetadataValue, Object> m_metadataList;
        private IComparer<TMetadataValue> m_comparer;

        /// <summary>
        /// 全てのメタデータを取得します。
        /// </summary>
        public ReadOnlyCollection<TMetadataValue> ValueList
        {
            get
            {
                // Wraps the live Keys collection rather than a snapshot, so later Register or
                // Unregister calls show through a collection returned earlier.
                return new ReadOnlyCollection<TMetadataValue>(
                    this.m_metadataList.Keys

                );
            }
        }

        /// <summary>
        /// 比較に使用するコンパレータを取得します。
        /// </summary>
        public IComparer<TMetadataValue> Comparer
        {
            get
            {
                return this.m_comparer;
            }
        }

        /// <summary>
        /// メタデータをリストで取得します。
        /// </summary>
        protected SortedList<TMetadataValue, Object> InnerList
        {
            get
            {
                return this.m_metadataList;
            }
        }

        /// <summary>
        /// 新しい MetadataManager クラスのインスタンスを初期化します。
        /// </summary>
        public MetadataManager()
        {
            this.m_metadataList = new SortedList<TMetadataValue, Object>();
            // Matches the list, which also sorts by Comparer<T>.Default when it is given no
            // comparer.
            this.m_comparer = Comparer<TMetadataValue>.Default;
        }

        /// <summary>
        /// 新しい MetadataManager クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="comparer">データの比較に使用するコンパレータ。</param>
        /// <exception cref="ArgumentNullException">comparer に null が渡されました。</exception>
        public MetadataManager( IComparer<TMetadataValue> comparer )
        {
            if ( null == comparer )
            {
                throw new ArgumentNullException( "comparer" );
            }

            // The same comparer orders the list and is returned by Comparer, so callers can
            // compare values the way the list does.
            this.m_metadataList = new SortedList<TMetadataValue, Object>( comparer );
            this.m_comparer = comparer;
        }

        /// <summary>
        /// 指定した値を保持する要素を登録します。
        /// </summary>
        /// <param name="value">追加する値。</param>
        /// <exception cref="ArgumentNullException">value に null が渡されました。</exception>
        public virtual void Register( TMetadataValue value )
        {
            if (null == value)
            {
                throw new ArgumentNullException("value");
            }

            // Checking first makes a repeated Register do nothing, because SortedList.Add throws
            // ArgumentException on a duplicate key.
            if ( false == this.m_metadataList.ContainsKey( value ))
            {
                this.m_metadataList.Add( value, null );
            }
        }

        /// <summary>
        /// 指定した値を保持する全ての要素を登録解除します。
        /// </summary>
        /// <param name="value">削除する値。</param>
        /// <exception cref="ArgumentNullException">value に null が渡されました。</exception>
        public virtual void Unregister( TMetadataValue value )
        {
            if (null == value)
            {
                throw new ArgumentNullException("value");
            }

            // Remove returns false and changes nothing when the value is not registered, so an
            // absent value is silently ignored.
            this.m_metadataList.Remove( value );
        }

        /// <summary>
        /// 全ての値を保持する全ての要素を登録解除します。
        /// </summary>
        public virtual void UnregisterAll()
        {
            this.m_metadataList.Clear();
        }
    }
}
