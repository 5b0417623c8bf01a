/*
 * Defines the broadcast station value and the metadata types kept for a recorded TV video:
 * station, watched flag and recording end time. BroadcastStation cannot be changed after
 * construction and validates its type against the BroadcastingType enum. It builds its display
 * name from resource format strings and orders stations by broadcasting type, then channel number.
 * BroadcastStationManager is a process-wide singleton over station values. Each metadata class
 * passes its own full type name to the base. That name is the key under which code such as
 * MoviePreviewItemProvider fetches the metadata.
 */
using System;
using System.Text;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo
{
    #region 放送局情報.
    /// <summary>
    /// 放送局情報部の値を表すクラスです.
    /// </summary>
    /// <remarks>
    /// <para>本クラスのインスタンスはイミュータブルであり，作成後の各プロパティの値を変更することはできません．</para>
    /// <para>このクラスの<see cref="CompareTo(object)"/>は2つの引数が共に<see cref="BroadcastStation"/>のインスタンスであることを前提とします．
    /// もしそうでない場合は<see cref="ArgumentException"/>がスローされます．</para>
    /// </remarks>
    public class BroadcastStation : IComparable<BroadcastStation>, IComparable
    {
        /// <summary>
        /// 放送局名を格納するフィールドです．
        /// </summary>
        private string m_stationName;

        /// <summary>
        /// チャンネル番号を格納するフィールドです．
        /// </summary>
        private int m_channelNumber;

        /// <summary>
        /// 放送種別を格納するフィールドです．
        /// </summary>
        private BroadcastingType m_type;

        /// <summary>
        /// <see cref="BroadcastStation"/>クラスのインスタンスを初期化します．
        /// </summary>
        /// <param name="stationName">放送局名．nullは不可．</param>
        /// <param name="channelNumber">チャンネル番号</param>
        /// <param name="type">放送種別</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="stationName"/>がnull.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <paramref name="type"/>が未定義の値．
        /// </exception>
        public BroadcastStation(string stationName, int channelNumber, BroadcastingType type)
        {
            // Only the name is null-checked; any channel number, including zero or a negative
            // value, is accepted.
            if (stationName == null)
            {
                throw new ArgumentNullException("stationName");
            }
            // 事前条件の検証
            if (!Enum.IsDefined(typeof(BroadcastingType), type))
            {
                // Enum.IsDefined rejects numeric values cast to BroadcastingType that match no
                // member. m_type is therefore always a defined member, which Name relies on when
                // it looks up the type's display name.
                throw new ArgumentOutOfRangeException("type");
            }

            // 状態の代入
            m_stationName = stationName;
            m_channelNumber = channelNumber;
            m_type = type;
        }

        #region メンバの取得

        /// <summary>
        /// 名前を取得します．
        /// </summary>
        public string Name
        {
            get
            {
                // The resource string and the type name are fetched on every call and formatted
                // with the current culture. Argument 0 is the friendly type name, 1 is the station
                // name and 2 is the channel number.
                return string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                     TVVideoResources.GetString("BrodacastStationNameFormat"),
                                     GetBroadCastingTypeName(m_type),
                                     m_stationName,
                                     m_channelNumber);
            }
        }

        /// <summary>
        /// 放送局名を取得します．
        /// </summary>
        public string StationName
        {
            get { return m_stationName; }
        }

        /// <summary>
        /// チャンネル番号を取得します．
        /// </summary>
        public int ChannelNumber
        {
            get { return m_channelNumber; }
        }

        /// <summary>
        /// 放送種別を取得します．
        /// </summary>
        public BroadcastingType Type
        {
            get { return m_type; }
        }

        #endregion // メンバの取得

        #region メンバ定数

        /// <summary>
        /// <see cref="BroadcastingType"/>のそれぞれの値が示す名前のリストです．
        /// </summary>
        private static readonly string[] s_broadcastingTypeName =
            new string[] {
                TVVideoResources.GetString("BroadcastingTypeFriendlyNameTerrestrialDigital"),
                TVVideoResources.GetString("BroadcastingTypeFriendlyNameBSDigital"),
                TVVideoResources.GetString("BroadcastingTypeFriendlyNameCSDigital"),
                TVVideoResources.GetString("BroadcastingTypeFriendlyNameTerrestrialAnalog"),
                TVVideoResources.GetString("BroadcastingTypeFriendlyNameExternal1"),
                TVVideoResources.GetString("BroadcastingTypeFriendlyNameExternal2"),
            };

        #endregion // メンバ定数

        #region 静的メソッド

        /// <summary>
        /// 放送種別に対応する名前を取得します．
        /// </summary>
        /// <param name="type">放送種別</param>
        /// <returns><paramref name="type"/>に対応する名前．</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="type"/>が未定義の値．
        /// </exception>
        public static string GetBroadCastingTypeName(BroadcastingType type)
        {
            // 事前条件の検証
            if (!Enum.IsDefined(typeof(BroadcastingType), type))
            {
                // Checked first, so an undefined value gives ArgumentOutOfRangeException instead
                // of an IndexOutOfRangeException from the array.
                throw new ArgumentOutOfRangeException("type");
            }
            // The table is filled once, when the type is initialised, and is indexed by the enum's
            // numeric value. Its entries must therefore follow BroadcastingType's numeric order,
            // starting from 0, with one entry for every member.
            return s_broadcastingTypeName[(int)type];
        }

        #endregion // メソッド

        #region IComparable, IComparable<BroadcastStation>メンバの実装
        /// <summary>
        /// この<see cref="BroadcastStation"/>と指定された<see cref="Object"/>を比較し、その相対順序を示す値を返します.
        /// </summary>
        /// <param name="obj">このインスタンスと比較する<c>null</c>，<see cref="BroadcastStation"/>のインスタンス</param>
        /// <returns>このインスタンスが<c>null</c>より大きい場合の正の整数．または，<see cref="CompareTo(BroadcastStation)"/>の結果．</returns>
        /// <exception cref="System.ArgumentException">与えられた<see cref="Object"/>はnullではなく，<see cref="BroadcastStation"/>の予期される型でない．</exception>
        public virtual int CompareTo(object obj)
        {
            // nullより大きい
            if (obj == null)
            {
                // Any station sorts after null.
                return 1;
            }

            try
            {
                return CompareTo((BroadcastStation)obj);
            }
            // 上位の仕様に従い、ArgumentExceptionとする.
            catch (InvalidCastException e)
            {
                // A non-station argument surfaces as an ArgumentException with the cast failure as
                // the inner exception.
                throw new ArgumentException(e.Message, "obj", e);
            }
        }

        /// <summary>
        /// この<see cref="BroadcastStation"/>と指定された<see cref="BroadcastStation"/>を比較し、その相対順序を示す値を返します.
        /// </summary>
        /// <param name="other">比較する<c>null</c>，<see cref="BroadcastStation"/>のインスタンス</param>
        /// <returns>放送種別が異なっている場合はその差．放送種別が等しい場合はチャンネル番号の差．</returns>
        public virtual int CompareTo(BroadcastStation other)
        {
            // nullより大きい.
            if (other == null)
            {
                return 1;
            }

            // 放送種別の比較
            int result = this.m_type - other.m_type;
            // The broadcasting type decides first: stations whose types have values 0 and 3 give
            // -3 whatever their channels.
            if (result != 0)
            {
                return result;
            }

            // The channel number decides within one broadcasting type; for example, channel 8
            // against channel 4 gives 4.
            return this.m_channelNumber - other.m_channelNumber;
        }
        #endregion

        #region デバッグ用の関数

        /// <summary>
        /// デバッグ用関数.
        /// </summary>
        public override string ToString()
        {
            // Name already contains the type name and channel, and the raw channel number and enum
            // value are passed again after it as arguments 1 and 2.
            return string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                 TVVideoResources.GetString("BroadcastStationDiagnosisInfoFormat"),
                                 this.Name,
                                 m_channelNumber,
                                 m_type);
        }
            #endregion

    }

    /// <summary>
    /// BroadcastStationのリソースマネジャです．
    /// </summary>
    /// <remarks>
    /// 本クラスは単一クラスインスタンスパターンに従った設計となっています．
    /// Instanceプロパティを介してBroadcastStationリソースを参照してください．
    /// </remarks>
    public class BroadcastStationManager : MetadataManager<BroadcastStation>
    {
        #region コンストラクタ

        /// <summary>
        /// <see cref="BroadcastStationManager"/>クラスのインスタンスを初期化します．
        /// </summary>
        private BroadcastStationManager()
        {
            return;
        }
        #endregion

        #region シングルトンプロパティと参照先フィールド

        /// <summary>
        /// プログラム全体で共有する唯一のインスタンスが格納されているフィールドです．
        /// </summary>
        private static BroadcastStationManager s_instance =
            new BroadcastStationManager();

        /// <summary>
        /// プログラム全体で唯一のインスタンスを取得します．
        /// </summary>
        public static BroadcastStationManager Instance
        {
            // Created by the static field initializer, so every caller gets the same instance
            // without locking.
            get { return s_instance; }
        }

        #endregion // シングルトンプロパティと参照先フィールド
    }
    #endregion


    #region メタデータ型.

    /// <summary>
    /// 放送局のメタデータです．
    /// </summary>
    public class BroadcastStationMetadata : Metadata<BroadcastStation>
    {
        /// <summary>
        /// <see cref="BroadcastStationMetadata"/>クラスのインスタンスを初期化します．
        /// </summary>
        /// <param name="broadcastStation">放送局．</param>
        public BroadcastStationMetadata(BroadcastStation broadcastStation)
            : base(MyClassName, broadcastStation)
        {
        }

        /// <summary>
        /// この<see cref="BroadcastStationMetadata"/>のクラス名を返します．
        /// </summary>
        /// <value>このクラスの<see cref="Type.FullName"/>で返される値．</value>
        public static string MyClassName
        {
            // MoviePreviewItemProvider fetches station metadata by this name and casts the result
            // with as. Metadata of another type stored under this name therefore yields null
            // there, and no preview is offered.
            get { return s_myClassName; }
        }
        /// <summary>
        /// MyClassNameプロパティで返されるべき文字列.
        /// </summary>
        private static readonly string s_myClassName =
            typeof(BroadcastStationMetadata).FullName;
    }
    #endregion


    #region 視聴済みの真偽値.
    /// <summary>
    /// TV ビデオ録画データが視聴済みかどうかを表現するメタデータ型．
    /// </summary>
    public class HasWatchedMetadata
        : Metadata<bool> 
    {
        /// <summary>
        /// <see cref="HasWatchedMetadata"/>クラスの新しいインスタンスを初期化します．
        /// </summary>
        /// <param name="hasWatched">視聴済みかどうか．</param>
        public HasWatchedMetadata(bool hasWatched)
            : base(MyClassName, hasWatched)
        {
        }
        /// <summary>
        /// <see cref="HasWatchedMetadata"/>クラスのクラス名を返します．
        /// </summary>
        /// <value>この型の<see cref="Type.FullName"/>プロパティの値</value>
        public static string MyClassName
        {
            // Computed once, so every HasWatchedMetadata shares one name string.
            get { return s_myClassName; }
        }
        /// <summary>
        /// <see cref="MyClassName"/>プロパティで返される<see cref="System.String"/>オブジェクトを保持するフィールドです．
        /// </summary>
        private static readonly string s_myClassName =
            typeof(HasWatchedMetadata).FullName;
    }
    #endregion // 視聴済みの真偽値.


    #region 録画終了時刻を表すメタデータ.

    /// <summary>
    /// TV ビデオ録画データの終了時刻を表現するメタデータ型．
    /// </summary>
    public class RecordingEndTimeMetadata
        : Metadata<DateTime> 
    {
        /// <summary>
        /// <see cref="RecordingEndTimeMetadata"/>クラスの新しいインスタンスを初期化します．
        /// </summary>
        /// <param name="time">終了時刻．</param>
        /// <remarks>終了時刻は録画終了時刻を示す．
        /// 録画開始時刻からの「番組時間」ではない.</remarks>
        public RecordingEndTimeMetadata(DateTime time)
            : base(MyClassName, time)
        {
        }
        /// <summary>
        /// <see cref="RecordingEndTimeMetadata"/>クラスのクラス名を返します．
        /// </summary>
        /// <value>この型の<see cref="Type.FullName"/>プロパティの値</value>
        public static string MyClassName
        {
            // Like the recording start, the end time is a DateTime. It is kept under its own class
            // name so that the two are looked up separately.
            get { return s_myClassName; }
        }
        /// <summary>
        /// <see cref="MyClassName"/>プロパティで返される<see cref="System.String"/>オブジェクトを保持するフィールドです．
        /// </summary>
        private static readonly string s_myClassName =
            typeof(RecordingEndTimeMetadata).FullName;
    }
    #endregion // 録画終了時刻を表すメタデータ.
}
