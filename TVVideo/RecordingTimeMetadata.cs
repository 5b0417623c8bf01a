/*
 * Declares the recording date-and-time metadata type and a process-wide manager for DateTime
 * values of that kind. RecordingTimeManager has a private constructor and a single instance
 * created when the type is initialised. RecordingTimeMetadata tags its value with its own full
 * type name, which is the name under which the metadata is looked up.
 */
using System;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo
{
    #region 録画日時.

    /// <summary>
    /// RecordingTimeのリソースマネジャです．
    /// </summary>
    /// <remarks>
    /// 本クラスは単一クラスインスタンスパターンに従った設計となっています．
    /// Instanceプロパティを介してRecordingTimeリソースを参照してください．
    /// </remarks>
    public class RecordingTimeManager : MetadataManager<DateTime>
    {
        #region コンストラクタ

        /// <summary>
        /// <see cref="RecordingTimeManager"/>クラスのインスタンスを初期化します．
        /// </summary>
        private RecordingTimeManager()
        {
        }
        #endregion

        #region シングルトンプロパティと参照先フィールド

        /// <summary>
        /// プログラム全体で共有する唯一のインスタンスが格納されているフィールドです．
        /// </summary>
        private static RecordingTimeManager s_instance =
            new RecordingTimeManager();

        /// <summary>
        /// プログラム全体で唯一のインスタンスを取得します．
        /// </summary>
        public static RecordingTimeManager Instance
        {
            // Always the same object, built by the static field initializer, so no lock is needed.
            get { return s_instance; }
        }

        #endregion // シングルトンプロパティと参照先フィールド
    }
    #endregion

    #region メタデータ型.

    /// <summary>
    /// 録画日時のメタデータです．
    /// </summary>
    public class RecordingTimeMetadata
        : Metadata<DateTime>
    {
        /// <summary>
        /// <see cref="RecordingTimeMetadata"/>クラスのインスタンスを初期化します．
        /// </summary>
        /// <param name="time">録画日時．</param>
        public RecordingTimeMetadata(DateTime time)
            : base(MyClassName, time)
        {
        }

        /// <summary>
        /// この<see cref="RecordingTimeMetadata"/>のクラス名を返します．
        /// </summary>
        /// <value>このクラスの<see cref="Type.FullName"/>で返される値．</value>
        public static string MyClassName
        {
            // Computed once from typeof(...).FullName, so renaming the class or moving it to
            // another namespace changes the name under which this metadata is looked up.
            get { return s_myClassName; }
        }
        /// <summary>
        /// MyClassNameプロパティで返されるべき文字列.
        /// </summary>
        private static readonly string s_myClassName =
            typeof(RecordingTimeMetadata).FullName;
    }
    #endregion
}
