/*
 * Supplies thumbnail images for media objects that carry genre metadata by picking a bitmap from
 * this assembly's resources according to the genre's internal code. LoadThumbnailImage reads the
 * TVGenreMetadata value and builds a resource name from a format string in TVVideoResources. It
 * reports the result through OnImageLoaded or OnImageLoadFailed. IsSupportedObject accepts any
 * object holding genre metadata, and CanWork is always true, so no condition holds work back.
 * Disposal releases the components container before passing control to the base class.
 */
using System.ComponentModel;
using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo
{
    using Com.Pelvitia.PC.MediaSurfing2.Core;
    using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

    /// <summary>
    /// 番組ジャンル情報向けのサムネイル画像です．
    /// </summary>
    public class GenreIconImageLoader :
        ThumbnailImageLoaderBase
    {

        #region 構築
        /// <summary>
        /// 指定されたコンテナに追加されるインスタンスを初期化します．
        /// </summary>
        public GenreIconImageLoader(System.ComponentModel.IContainer container)
        {
            // The flag stays false if container.Add throws, so the finally block can tell failure
            // from success without catching the exception.
            bool isSucceeded = false;
            try
            {
                container.Add(this);
                isSucceeded = true;
            }
            finally
            {
                if (!isSucceeded)
                {
                    // On failure the half-registered component disposes itself before the
                    // exception propagates, so nothing is left holding its resources.
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// デフォルトコンストラクタです．
        /// </summary>
        public GenreIconImageLoader()
        {
            return;
        }

        /// <summary>
        /// コンポーネントを初期化します．
        /// </summary>
        private void InitializeComponent()
        {
        }

        #endregion 構築

        #region イメージ生成

        /// <summary>
        /// このクラスの実行に使うスレッドで使う、独自のObjectなどの初期化を行います．
        /// </summary>
        private void InitializeMyMembers()
        {
            return;
        }

        /// <summary>
        /// このクラスの実行に使うスレッドで使う、独自のObjectなどの開放を行います．
        /// </summary>
        private void DisposeMyMembers()
        {
            return;
        }



        /// <summary>
        /// 作業クラス入口
        /// </summary>
        /// <param name="target">イメージ作るデータ</param>
        /// <param name="state">使ってない</param>
        protected override void LoadThumbnailImage(MediaObjectBase target, object state)
        {
            // ターゲットがnullではない 
            if (target != null)
            {
                // ジャンル情報で
                TVGenreMetadata genreData = null;
                // Looks the genre up by the metadata class name. If it is found, the resource name
                // comes from formatting the genre's InternalCode, which string.Format writes as
                // the enum member name; a format of "Genre{0}" with Drama would give "GenreDrama".
                // The bitmap is passed on exactly as GetImage returns it. A null target never
                // reaches this point and raises neither event.
                if (target.GetTypedMetadata<TVGenreMetadata>(
                     TVGenreMetadata.MyClassName, ref genreData))
                {
                    // ジャンルを取得して
                    TVGenre genre = genreData.Value;
                    // リソースからファイル名作成
                    string filename =
                        string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                      TVVideoResources.GetString("GenreIconResourceNameFormat"),
                                      genre.InternalCode);
                    //リソース見つけて
                    Bitmap resource = TVVideoResources.GetImage(filename);
                    // 画像表示
                    OnImageLoaded(
                       new ThumbnailImageLoaderImageLoadedEventArgs(this,
                                    target, new ThumbnailImageData(resource)));
                }
                // 取れない場合
                else
                {
                    // Objects without genre metadata of this type still get an answer, through the
                    // failure event carrying no image.
                    OnImageLoadFailed(
                       new ThumbnailImageLoaderImageLoadedEventArgs(this, target));
                }
            }
        }

        #endregion


        #region 作業時間

        /// <summary>
        /// このクラスが仕事してるか
        /// </summary>
        public override bool CanWork
        {
            // Always true, so this loader never reports itself as unavailable.
            get
            {
                // 無条件でtrue
                return true;
            }
        }


        /// <summary>
        /// このクラスが扱える形か判定
        /// </summary>
        /// <param name="target">イメージ作るデータ</param>
        /// <returns>取り扱えたらtrue</returns>
        public override bool IsSupportedObject(MediaObjectBase target)
        {
            // ジャンル情報を持っていればOK
            return target.ContainsMetadata(TVGenreMetadata.MyClassName);
        }
        #endregion



        #region メモリ開放

        /// <summary>
        /// このクラスで使用されているコンポーネントを解放します．
        /// </summary>
        private void ReleaseMyResources()
        {
            // The null check and reset make a second call harmless, because the container is
            // released at most once.
            if (components != null)
            {
                components.Dispose();
                components = null;
            }
        }

        /// <summary>
        /// コンポーネントにより使用されているリソースに後始末処理を実行します．
        /// </summary>
        /// <param name="disposing">マネージドリソースとアンマネージドリソースの両方を破棄する場合は true．
        /// アンマネージドリソースだけを破棄する場合は false．</param>
        protected override void Dispose(bool disposing)
        {
            // With disposing false only the base class runs, following the dispose pattern in
            // which managed objects such as the container are not touched from a finalizer.
            if (disposing)
            {
               // base.Dispose(true) sits in finally, so the base class still releases its own
               // resources when releasing the container throws.
               try
               {
                   ReleaseMyResources();
               }
               finally
               {
                   base.Dispose(true);
               }
            }
            else
            {
                // ここでは何もしない
                 base.Dispose(false);
            }
        }

        #endregion

        /// <summary>
        /// コンポーネントを保持するコンテナです．
        /// </summary>
        private System.ComponentModel.Container components = null;

    }
}
