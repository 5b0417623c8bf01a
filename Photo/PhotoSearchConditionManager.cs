/*
 * Keeps three search conditions, the photo-specific one, the deleted-file one and the
 * excluded-file one, inside the inherited SearchConditions collection, and swaps each one in place
 * whenever its property is set. Each setter removes the condition it held before, then stores and
 * adds the new one, so the field and its collection entry change together. The container
 * constructor registers with the container and builds the components container. The parameterless
 * one only sets Active. Both constructors dispose the base if construction is interrupted, and
 * Dispose(true) releases components before the base.
 */
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using System.ComponentModel;
namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// <summary>
    /// 検索条件管理クラスです。
    /// </summary>
    public class PhotoSearchConditionManager : SearchConditionController
    {
        /// <summary>
        /// 必須のデザイナ変数です。
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// 写真固有検索条件。
        /// </summary>
        private ISearchCondition m_photoSearchCondition = null;

        /// <summary>
        /// 削除ファイル検索条件
        /// </summary>
        private DeleteObjectSearchCondition m_deleteObjectCondition = null;

        /// <summary>
        /// 除外ファイル検索条件
        /// </summary>
        private ExcludeObjectSearchCondition m_excludeObjectCondition = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="container"></param>
        public PhotoSearchConditionManager(System.ComponentModel.IContainer container)
        {
            // The flag is set to true only after setup completes; if container.Add or
            // InitializeComponent throws, the finally block sees false and disposes the base
            // before the exception propagates.
            bool disposing = false;
            try
            {
                ///
                /// Windows.Forms クラス コンポーネント デザイナ サポートに必要です。
                ///
                container.Add(this);
                // Creates components, which DisposeComponents releases later during Dispose(true).
                InitializeComponent();
                disposing = true;
            }
            finally
            {
                if (disposing == false)
                {
                    base.Dispose(true);
                }
            }
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PhotoSearchConditionManager()
        {
            bool disposing = false;
            try
            {
                // This path never calls InitializeComponent, so components stays null and
                // DisposeComponents skips it.
                this.Active = true;
                disposing = true;
            }
            finally
            {
                if (disposing == false)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        private void DisposeComponents()
        {
            if (components != null)
            {
                components.Dispose();
            }
        }

        #region コンポーネント デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 写真固有検索条件取得・設定メソッド
        /// </summary>
        public ISearchCondition PhotoSearchCondition
        {
            // The held condition is removed before the new one is added, so the collection does
            // not gather every value assigned here; the value is added without a null check.
            set
            {
                // 写真固有検索条件をコレクションから削除
                this.SearchConditions.Remove(m_photoSearchCondition);
                // 新しい写真固有検索条件を保持
                m_photoSearchCondition = value;
                // 新しい写真固有検索条件をコレクションへ挿入
                this.SearchConditions.Add(value);
            }
            get
            {
                return m_photoSearchCondition;
            }
        }

        /// <summary>
        /// 削除ファイル検索条件取得・設定メソッド
        /// </summary>
        public DeleteObjectSearchCondition DeleteObjectCondition
        {
            // Same replace-in-collection order as PhotoSearchCondition, kept separately for the
            // deleted-file condition.
            set
            {
                // 削除ファイル検索条件をコレクションから削除
                this.SearchConditions.Remove(m_deleteObjectCondition);
                // 新しい削除ファイル検索条件を保持
                m_deleteObjectCondition = value;
                // 新しい削除ファイル検索条件をコレクションへ挿入
                this.SearchConditions.Add(value);
            }
            get
            {
                return m_deleteObjectCondition;
            }
        }

        /// <summary>
        /// 除外ファイル検索条件取得・設定メソッド
        /// </summary>
        public ExcludeObjectSearchCondition ExcludeObjectCondition
        {
            // Same replace-in-collection order, kept separately for the excluded-file condition.
            set
            {
                // 除外ファイル検索条件をコレクションから削除
                this.SearchConditions.Remove(m_excludeObjectCondition);
                // 新しい除外ファイル検索条件を保持
                m_excludeObjectCondition = value;
                // 新しい除外ファイル検索条件をコレクションへ挿入
                this.SearchConditions.Add(value);
            }
            get
            {
                return m_excludeObjectCondition;
            }
        }

        #endregion

        /// <summary>
        /// リソースを破棄します。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は 
        /// true、破棄しない場合は false を指定します。</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // Base disposal sits in finally so it still runs if releasing components throws.
                try
                {
                    DisposeComponents();
                }
                finally
                {
                    base.Dispose( true );
                }
            }
            else
            {
                // With false, components is left untouched and only the base is told not to
                // release managed resources.
                base.Dispose( false );
            }
        }

    }
}
