/*
 * Declares the title metadata, a string tagged with TitleMetadata's full type name, and
 * TitleManager, a process-wide singleton over title strings whose base is given a
 * culture-sensitive comparer.
 */
using System;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo
{
    #region タイトル.

    /// <summary>
    /// タイトルのリソースマネジャです．.
    /// </summary>
    /// <remarks>
    /// 本クラスは単一クラスインスタンスパターンに従った設計となっています．
    /// Instanceプロパティを介してTitleリソースを参照してください．
    /// </remarks>
    public class TitleManager : MetadataManager<string>
    {
        #region コンストラクタ

        /// <summary>
        /// StringComparer.CurrentCulture uses the culture that is current when the singleton is
        /// created during type initialisation. It is case-sensitive, so titles that differ only in
        /// case do not compare equal.
        /// </summary>
        private TitleManager() : base(StringComparer.CurrentCulture) { }

        #endregion // コンストラクタ

        #region シングルトンプロパティと参照先フィールド

        /// <summary>
        /// プログラム全体で共有する唯一のインスタンスが格納されているフィールドです．
        /// </summary>
        private static TitleManager s_instance = new TitleManager();

        /// <summary>
        /// プログラム全体で唯一のインスタンスを取得します．
        /// </summary>
        public static TitleManager Instance { get { return s_instance; } }

        #endregion // シングルトンプロパティと参照先フィールド
    }
    #endregion // タイトル.

    #region メタデータ型.

    /// <summary>
    /// タイトルのメタデータです．
    /// </summary>
    public class TitleMetadata
        : Metadata<string>
    {
        /// <summary>
        /// <see cref="TitleMetadata"/>クラスのインスタンスを初期化します．
        /// </summary>
        /// <param name="title">タイトル．</param>
        public TitleMetadata(string title)
            : base(MyClassName, title)
        {
        }

        /// <summary>
        /// この<see cref="TitleMetadata"/>のクラス名を返します．
        /// </summary>
        /// <value>このクラスの<see cref="Type.FullName"/>で返される値．</value>
        public static string MyClassName
        {
            // The cached full type name is the key under which a title is stored and looked up as
            // metadata.
            get { return s_myClassName; }
        }
        /// <summary>
        /// MyClassNameプロパティで返されるべき文字列.
        /// </summary>
        private static readonly string s_myClassName =
            typeof(TitleMetadata).FullName;
    }
    #endregion // メタデータ型.
}
