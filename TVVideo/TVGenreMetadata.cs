/*
 * Models programme genres through three pieces: an internal code enum, the TVGenre value holding
 * main and sub category codes and names, and the singleton TVGenreManager, which loads every genre
 * from an XML file beside the module. Genres are keyed by an integer built from both codes.
 * Main-category entries use the Null genre's sub code, short.MaxValue, so a main code alone finds
 * them. Loading also rewrites the Null genre's main code. TVGenreComparer orders by internal code,
 * then main code, and can ignore sub codes. The correlation calculator maps a genre to its main
 * code and back to that main entry, dropping the sub category.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo
{
    #region ジャンル定義.
    /// <summary>
    /// 利用したいジャンルを指定します.
    /// 指定方法はTVGenres.xmlに記載された順番となります。
    /// </summary>
    public enum TVGenreCode
    {
        /// <summary>
        /// ニュース／報道
        /// </summary>
        News,
        /// <summary>
        /// スポーツ
        /// </summary>
        Sports,
        /// <summary>
        /// 情報／ワイドショー
        /// </summary>
        Information,
        /// <summary>
        /// ドラマ
        /// </summary>
        Drama,
        /// <summary>
        /// 音楽
        /// </summary>
        Music,
        /// <summary>
        /// バラエティ
        /// </summary>
        Variety,
        /// <summary>
        /// 映画
        /// </summary>
        Movie,
        /// <summary>
        /// アニメ
        /// </summary>
        Anime,
        /// <summary>
        /// ドキュメンタリー／教養
        /// </summary>
        Documentary,
        /// <summary>
        /// 劇場／公演
        /// </summary>
        LiveEntertainment,
        /// <summary>
        /// 趣味／教育
        /// </summary>
        Hobby,
           /// <summary>
        /// 福祉
        /// </summary>
        Welfare,
        /// <summary>
        /// 予備
        /// </summary>
        Yobi,
        /// <summary>
        /// その他
        /// </summary>
        Other,
    }

    /// <summary>
    ///  番組ジャンルを取扱うデータ型です．
    /// </summary>
    public class TVGenre : IComparable<TVGenre>, IComparable
    {
        /// <summary>
        /// 大分類コードを格納するフィールドです．
        /// </summary>
        private short m_mainCategoryCode;

        /// <summary>
        /// 大分類名を格納するフィールドです．
        /// </summary>
        private string m_mainCategoryName;

        /// <summary>
        /// 中分類コードを格納するフィールドです．
        /// </summary>
        private short m_subCategoryCode;

        /// <summary>
        /// 中分類名を格納するフィールドです．
        /// </summary>
        private string m_subCategoryName;

        /// <summary>
        /// 内部分類コードを格納するフィールドです．
        /// </summary>
        private TVGenreCode m_internalCode;

        /// <summary>
        /// <see cref="TVGenre"/>クラスの新しいインスタンスを初期化します．
        /// </summary>
        /// <param name="mainCategoryCode">大分類コード</param>
        /// <param name="mainCategoryName">大分類名</param>
        /// <param name="subCategoryCode">中分類コード</param>
        /// <param name="subCategoryName">中分類名</param>
        /// <param name="internalCode">内部分類コード</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="mainCategoryName"/>もしくは<paramref name="subCategoryName"/>がnull．
        /// ジャンルが未定義であることを表現するには<see cref="Null"/>を参照してください．
        /// </exception>
        public TVGenre(short mainCategoryCode, string mainCategoryName,
                       short subCategoryCode, string subCategoryName,
                       TVGenreCode internalCode)
        {
            // Only the names are checked. Any short value is accepted for either code, and
            // internalCode is not checked against the defined members.
            if (mainCategoryName == null)
            {
                throw new ArgumentNullException("mainCategoryName");
            }
            if (subCategoryName == null)
            {
                throw new ArgumentNullException("subCategoryName");
            }

            // 新しいオブジェクトの状態をセットする
            m_mainCategoryCode = mainCategoryCode;
            m_mainCategoryName = mainCategoryName;
            m_subCategoryCode = subCategoryCode;
            m_subCategoryName = subCategoryName;
            m_internalCode = internalCode;
        }

        #region メンバの取得

        /// <summary>
        /// ジャンルが未定義であることを表すインスタンスを取得します．
        /// </summary>
        public static TVGenre Null
        {
            // Always the single shared s_null object: both codes start at short.MaxValue, both
            // names are empty and the internal code is Other. Reference comparison against it
            // therefore works, although its main code can change through
            // ReplaceNullMainCategoryCode.
            get { return s_null; }
        }

        /// <summary>
        /// 大分類コードを取得します．
        /// </summary>
        public short MainCategoryCode
        {
            get { return m_mainCategoryCode; }
        }

        /// <summary>
        /// 大分類名を取得します．
        /// </summary>
        public string MainCategoryName
        {
            get { return m_mainCategoryName; }
        }

        /// <summary>
        /// 中分類コードを取得します．
        /// </summary>
        public short SubCategoryCode
        {
            get { return m_subCategoryCode; }
        }

        /// <summary>
        /// 中分類名を取得します．
        /// </summary>
        public string SubCategoryName
        {
            get { return m_subCategoryName; }
        }

        /// <summary>
        /// 内部分類コードを取得します．
        /// </summary>
        public TVGenreCode InternalCode
        {
            get { return m_internalCode; }
        }

        /// <summary>
        /// 内部分類コードに対応する大分類名を取得します．
        /// </summary>
        public string InternalName
        {
            // Looks up the manager's main-category entry whose main code equals the numeric value
            // of the internal code, and returns that entry's main name. If there is no such entry,
            // the manager returns TVGenre.Null, whose main name is an empty string. Reading this
            // property, and so ToString, forces TVGenreManager to initialise, which loads the XML
            // file.
            get { return TVGenreManager.Instance.GetTVGenre(m_internalCode).m_mainCategoryName; }
        }

        /// <summary>
        /// このジャンルを識別するキーを取得します．
        /// </summary>
        public int Key
        {
            // Uses the same key as the manager, so GetTVGenre(MainCategoryCode, SubCategoryCode)
            // finds a loaded genre again.
            get { return CreateGenreKey(m_mainCategoryCode, m_subCategoryCode); }
        }

        #endregion // メンバの取得

        #region 静的メソッド

        /// <summary>
        /// 大分類コードと中分類コードからジャンルのキーを作成します．
        /// </summary>
        /// <param name="mainCategoryCode">大分類コード</param>
        /// <param name="subCategoryCode">中分類コード</param>
        /// <returns>ジャンルのキー．</returns>
        public static int CreateGenreKey(short mainCategoryCode, short subCategoryCode)
        {
            // Each main category gets 32768 keys, one for each sub code 0..short.MaxValue (the
            // main category entry itself), so no two code pairs share a key. Example: main 3 with
            // sub 5 gives 3 * 32768 + 5 = 98309; short.MaxValue for both gives 1073741823.
            return mainCategoryCode * 32768 + subCategoryCode;
        }

        /// <summary>
        /// 未定義を表すインスタンスの大分類コードを置き換えます．
        /// </summary>
        /// <param name="newCode">新しい大分類コード</param>
        internal static void ReplaceNullMainCategoryCode(short newCode)
        {
            // Mutates the shared Null instance in place, so every holder of TVGenre.Null sees the
            // new main code. Its sub code stays short.MaxValue, which the manager relies on for
            // main-category keys.
            s_null.m_mainCategoryCode = newCode;
        }

        #endregion // 静的メソッド

        #region IComparable, IComparable<TVGenre>メンバの実装

        /// <summary>
        /// この<see cref="TVGenre"/>と指定された<see cref="Object"/>を比較し、その相対順序を示す値を返します.
        /// </summary>
        /// <param name="obj">このインスタンスと比較する<c>null</c>，<see cref="TVGenre"/>のインスタンス</param>
        /// <returns><paramref name="obj"/>が<c>null</c>の場合は正の整数．それ以外は<see cref="CompareTo(TVGenre)"/>の結果．</returns>
        /// <exception cref="System.ArgumentException"><paramref name="obj"/>はnullではなく，<see cref="TVGenre"/>でない．</exception>
        public virtual int CompareTo(object obj)
        {
            // nullより大きい
            if (obj == null)
            {
                // Any genre sorts after null.
                return 1;
            }

            try
            {
                return CompareTo((TVGenre)obj);
            }
            // 上位の仕様に従い、ArgumentExceptionとする.
            catch (InvalidCastException e)
            {
                // The cast failure is rethrown as an ArgumentException naming obj, with the
                // original exception kept as the inner exception.
                throw new ArgumentException(e.Message, "obj", e);
            }
        }

        /// <summary>
        /// この<see cref="TVGenre"/>と指定された<see cref="TVGenre"/>を比較し、その相対順序を示す値を返します.
        /// </summary>
        /// <param name="other">比較する<c>null</c>，<see cref="TVGenre"/>のインスタンス</param>
        /// <returns>内部分類コード，大分類コード，中分類コードの順に比較した差．</returns>
        public virtual int CompareTo(TVGenre other)
        {
            // nullより大きい.
            if (other == null)
            {
                return 1;
            }

            // 内部コードの比較
            int result = this.m_internalCode - other.m_internalCode;
            // Subtracting the enums yields the difference of their underlying values, so the
            // internal code decides the order first; for example, News (0) against Drama (3) gives
            // -3.
            if (result != 0)
            {
                return result;
            }

            // 主カテゴリコードの比較
            result = this.m_mainCategoryCode - other.m_mainCategoryCode;
            // Short codes are promoted to int before subtracting, so the difference cannot
            // overflow; for example, main 5 against main 2 gives 3.
            if (result != 0)
            {
                return result;
            }

            // Sub codes decide only when the internal and main codes are equal. Unlike
            // TVGenreComparer, this comparison always includes them.
            return this.m_subCategoryCode - other.m_subCategoryCode;
        }

        #endregion

        #region デバッグ用の関数

        /// <summary>
        /// デバッグ用関数.
        /// </summary>
        public override string ToString()
        {
            // Each line reads as a label and a value followed by a newline; format item {1} is the
            // value and {0} is the newline.
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(CultureInfo.CurrentCulture, "MainCode    : {1}{0}",
                                 Environment.NewLine, m_mainCategoryCode);
            builder.AppendFormat(CultureInfo.CurrentCulture, "MainName    : {1}{0}",
                                 Environment.NewLine, m_mainCategoryName);
            builder.AppendFormat(CultureInfo.CurrentCulture, "SubCode     : {1}{0}",
                                 Environment.NewLine, m_subCategoryCode);
            builder.AppendFormat(CultureInfo.CurrentCulture, "SubName     : {1}{0}",
                                 Environment.NewLine, m_subCategoryName);
            builder.AppendFormat(CultureInfo.CurrentCulture, "InternalCode: {1}{0}",
                                 Environment.NewLine, m_internalCode);
            builder.AppendFormat(CultureInfo.CurrentCulture, "InternalName: {1}{0}",
                                 Environment.NewLine, this.InternalName);
            builder.AppendFormat(CultureInfo.CurrentCulture, "Key         : {1}{0}",
                                 Environment.NewLine, this.Key);
            return builder.ToString();
        }

        #endregion

        /// <summary>
        /// ジャンルが未定義であることを表すインスタンスです．
        /// </summary>
        private static readonly TVGenre s_null =
            new TVGenre(short.MaxValue, string.Empty, short.MaxValue, string.Empty, TVGenreCode.Other);
    }
    #endregion

    #region ジャンル表示情報.

    /// <summary>
    /// TVGenreのお膳立て
    /// </summary>
    /// <remarks>
    /// 本クラスは単一クラスインスタンスパターンに従った設計となっています．
    /// Instanceプロパティを介してTVGenreリソースを参照してください．
    /// </remarks> 
    public class TVGenreManager : MetadataManager<TVGenre>
    {
        #region コンストラクタ

        /// <summary>
        /// <see cref="TVGenreManager"/>クラスのインスタンスを初期化します．
        /// </summary>
        public TVGenreManager() :
            base(new TVGenreComparer(true))
        {
            // The base receives a comparer that orders by internal code, then main code, and
            // treats genres that differ only in sub code as equal. The table is loaded right here,
            // so any file or XML error surfaces from this constructor.
            InitializeMembers();
        }

        #endregion

        #region シングルトンプロパティと参照先フィールド

        /// <summary>
        /// プログラム全体で共有する唯一のインスタンスが格納されているフィールドです．
        /// </summary>
        private static TVGenreManager s_instance =
            new TVGenreManager();

        /// <summary>
        /// プログラム全体で唯一のインスタンスを取得します．
        /// </summary>
        public static TVGenreManager Instance
        {
            // The instance is built by the static field initializer, so if loading the XML throws,
            // the first use of TVGenreManager fails with a TypeInitializationException wrapping
            // that error.
            get { return s_instance; }
        }

        #endregion // シングルトンプロパティと参照先フィールド

        /// <summary>
        /// 有効なジャンルのコレクションを取得します．
        /// </summary>
        /// <value>
        /// <see cref="TVGenre"/>のコレクション．
        /// </value>
        public Dictionary<int, TVGenre>.ValueCollection ValidGenres
        {
            // Holds both main-category and sub-category entries, in dictionary enumeration order,
            // not in the order TVGenreComparer defines.
            get { return GenreTable.Values; }
        }

        #region 静的に解析されたTVGenreを保持するフィールド

        /// <summary>
        /// xmlから解析されたTVGenreを保持するフィールドです．
        /// </summary>
        private Dictionary<int, TVGenre> m_genreTable;
        /// <summary>
        /// xmlから解析されたTVGenreを保持するフィールドです．
        /// </summary>
        /// <value>
        /// キーからジャンルを引く辞書．
        /// </value>
        protected Dictionary<int, TVGenre> GenreTable
        {
            get { return m_genreTable; }
        }

        #endregion


        #region 主要メソッド

        /// <summary>
        /// ジャンルを取得する
        /// </summary>
        /// <param name="mainCategoryCode">大分類コード</param>
        /// <param name="subCategoryCode">中分類コード</param>
        /// <returns>ジャンル．保持していない場合は <see cref="TVGenre.Null"/>．</returns>
        public TVGenre GetTVGenre(short mainCategoryCode,
                                        short subCategoryCode)
        {
            // キーを生成する
            int key = TVGenre.CreateGenreKey(mainCategoryCode, subCategoryCode);
            // 格納されているキーか
            if (!GenreTable.ContainsKey(key))
            {
                // An unknown code pair gives the shared Null genre rather than null or an
                // exception.
                return TVGenre.Null;
            }
            // ジャンルを返す.
            return GenreTable[key];
        }

        /// <summary>
        /// ジャンルを取得する.
        /// </summary>
        /// <param name="internalCode">内部分類コード</param>
        /// <returns>ジャンル．保持していない場合は <see cref="TVGenre.Null"/>．</returns>
        /// <remarks>内部分類コードの値を大分類コードとして大分類のジャンルを取得します．</remarks>
        public TVGenre GetTVGenre(TVGenreCode internalCode)
        {
            // The enum's numeric value is used as a main code, so this finds the main-category
            // entry with that code; for example, Drama (3) looks up main code 3.
            return GetTVGenre((short)internalCode);
        }

        /// <summary>
        /// ジャンルを取得する.
        /// </summary>
        /// <param name="mainCategoryCode">大分類コード</param>
        /// <returns>ジャンル．保持していない場合は <see cref="TVGenre.Null"/>．</returns>
        public TVGenre GetTVGenre(short mainCategoryCode)
        {
            // Main-category entries are stored with Null's sub code, short.MaxValue, so this key
            // selects the main category itself; for example, main 3 gives 3 * 32768 + 32767 =
            // 131071.
            return GetTVGenre(mainCategoryCode, TVGenre.Null.SubCategoryCode);
        }
        #endregion

        #region プライベートメソッド

        /// <summary>
        /// xml解析
        /// </summary>
        private void InitializeMembers()
        {
            m_genreTable = new Dictionary<int, TVGenre>();
            // xmlファイル名作成
            string xmlFileName = this.GetType().Module.FullyQualifiedName
                                 + ".TVGenres.xml";

            // The file name is the module's full path with ".TVGenres.xml" appended, so a module
            // file named X.dll reads X.dll.TVGenres.xml from the same directory. A missing file
            // makes the StreamReader throw here.
            using (System.IO.StreamReader reader = new System.IO.StreamReader(xmlFileName))
            using (System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(reader))
            {
                // 外部リソースは解決しない
                xmlReader.XmlResolver = null;

                // 大分類エレメント取得用
                const string TVGenreElement = "tv-genre-table";
                // 大分類コード属性取得用
                const string TVGenreMain = "main-category";
                // 中分類コード属性取得用
                const string TVGenreSub = "sub-category";
                // コード取得用
                const string Code = "code";
                // 名前取得用
                const string Name = "name";
                // internalコード取得用
                const string InternalCode = "internal-code";
                // nullを表すコード取得用
                const string NullMainCode = "null-main-category";


                // テンポラリー
                short mainCategoryCode;
                // mainCategoryCode and mainCategoryName keep the values of the enclosing
                // main-category element, so every sub-category entry inside it is built with them.
                short subCategoryCode;
                string mainCategoryName;
                string subCategoryName;
                TVGenreCode internalGenreCode;

                // xmlがなくなるまで読み込み
                while (xmlReader.Read())
                {
                    // エレメントで
                    if (xmlReader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        // tv-genre-tableで
                        if (xmlReader.Name.Equals(TVGenreElement))
                        {
                            //nullを表すメインコードを取得し、設定
                            short mainCode = Convert.ToInt16(xmlReader[NullMainCode],
                                NumberFormatInfo.InvariantInfo);
                            // The table element's null-main-category attribute is written into the
                            // shared Null genre before any entry is read, so Null's main code
                            // follows the file. The sub code used for main-category keys is
                            // unaffected.
                            TVGenre.ReplaceNullMainCategoryCode(mainCode);
                            // もうちょいxml読む
                            if (xmlReader.Read())
                            {
                                // Scans every following node to the end of the document; only
                                // main-category elements are acted on, and everything else is
                                // skipped.
                                do
                                {
                                    // 大分類で
                                    if (xmlReader.NodeType == System.Xml.XmlNodeType.Element && xmlReader.Name.Equals(TVGenreMain))
                                    {
                                        // 大分類コード、名称、内部分類コードを取得して
                                        mainCategoryCode =
                                            Convert.ToInt16(xmlReader[Code], NumberFormatInfo.InvariantInfo);
                                        mainCategoryName = xmlReader[Name];
                                        // Enum.Parse here is case-sensitive and throws for any
                                        // name that is not a TVGenreCode member, which aborts the
                                        // whole load.
                                        internalGenreCode =
                                            (TVGenreCode)Enum.Parse(typeof(TVGenreCode), xmlReader[InternalCode]);

                                        // 大分類情報を保存
                                        m_genreTable.Add(
                                            TVGenre.CreateGenreKey(mainCategoryCode,
                                                                   TVGenre.Null.SubCategoryCode),
                                            new TVGenre(mainCategoryCode, mainCategoryName,
                                                        TVGenre.Null.SubCategoryCode,
                                                        TVGenre.Null.SubCategoryName,
                                                        internalGenreCode));
                                        // もっと読む
                                        if (xmlReader.Read())
                                        {
                                            // Reads the children of this main category until its
                                            // end tag. Each sub-category becomes its own entry,
                                            // keyed by the main and sub codes and carrying the
                                            // main name.
                                            do
                                            {
                                                // 終了タグ見つけたら
                                                if (xmlReader. NodeType == System.Xml.XmlNodeType.EndElement && xmlReader.Name.Equals(TVGenreMain))
                                                {
                                                    // 中分類の読み込みを終了
                                                    break;
                                                }
                                                // 中分類見つけたら
                                                if (xmlReader.NodeType == System.Xml.XmlNodeType.Element && xmlReader.Name.Equals(TVGenreSub))
                                                {
                                                    // 中分類コードと名称を見つけて
                                                    subCategoryCode =
                                                        Convert.ToInt16(xmlReader[Code], NumberFormatInfo.InvariantInfo);
                                                    // Dictionary.Add throws on a repeated key. A sub
                                                    // code repeated within one main category aborts
                                                    // loading, and so does a sub code of 32767, which
                                                    // gives the same key as the main-category entry.
                                                    subCategoryName = xmlReader[Name];
                                                    // Each sub category carries its own parsed internal
                                                    // code, so it may differ from that of its main
                                                    // category.
                                                    internalGenreCode =
                                                        (TVGenreCode)Enum.Parse(typeof(TVGenreCode), xmlReader[InternalCode]);

                                                    // 中分類情報を保存
                                                    m_genreTable.Add(
                                                        TVGenre.CreateGenreKey(mainCategoryCode, subCategoryCode),
                                                        new TVGenre(mainCategoryCode, mainCategoryName,
                                                                    subCategoryCode, subCategoryName,
                                                                    internalGenreCode));
                                                }
                                            } while (xmlReader.Read());
                                        }
                                    }
                                } while (xmlReader.Read());
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// TVGenreの並べ替えをするためのComparer
    /// </summary>
    public class TVGenreComparer : Comparer<TVGenre>
    {
        /// <summary>
        /// サブカテゴリコードの比較を無視する場合は<c>true</c>，
        /// 含める場合は<c>false</c>を格納するフィールドです．
        /// </summary>
        private bool m_ignoreSubCategoryCode;

        /// <summary>
        /// <see cref="TVGenreComparer"/>クラスのインスタンスを初期化します．
        /// </summary>
        /// <param name="ignoreSubCategoryCode">サブカテゴリコードの比較を無視する場合は<c>true</c>，
        /// 含める場合は<c>false</c>．</param>
        public TVGenreComparer(bool ignoreSubCategoryCode)
        {
            this.m_ignoreSubCategoryCode = ignoreSubCategoryCode;
        }

        /// <summary>
        /// サブカテゴリコードの比較を無視するかどうかを取得します．
        /// </summary>
        /// <value>サブカテゴリコードの比較を無視する場合は<c>true</c>，
        /// 含める場合は<c>false</c>．</value>
        public bool IgnoreSubCategoryCode
        {
            get { return m_ignoreSubCategoryCode; }
        }

        /// <summary>
        /// xとyを比較し、相対値が返されるように値を返します。
        /// </summary>
        /// <param name="x">比較する第一のオブジェクト</param>
        /// <param name="y">比較する第二のオブジェクト</param>
        /// <returns> 次に示す値のいずれか。
        /// x &lt; y の場合は負の値
        /// x == yの場合は0
        /// x &gt; yの場合は正の値</returns>
        public override int Compare(TVGenre x, TVGenre y)
        {
            // 左が nullなのか
            if (x == null)
            {
                // Starts at 0, which is the answer when both are null. When y is not null, ~0
                // turns it into -1, so null sorts before any genre.
                int result = 0;
                // 右が nullなのか
                if (y != null)
                {
                    // nullのほうが小さい
                    result = ~result;   // bitwise reversal of result
                }
                return result;
            }
            // 右が nullなのか
            if (y == null)
            {
                // nullのほうが小さい
                return 1;
            }

            // 内部コードの比較
            int compareResult = x.InternalCode - y.InternalCode;
            // Takes the same first two steps as TVGenre.CompareTo: internal code, then main code,
            // each as a difference of the underlying values.
            if (compareResult != 0)
            {
                return compareResult;
            }

            // 主カテゴリコードの比較
            compareResult = x.MainCategoryCode - y.MainCategoryCode;
            // With IgnoreSubCategoryCode true, genres that agree on internal and main codes
            // compare as 0 even when their sub codes differ, for example main 3 with sub 1 and
            // main 3 with sub 2.
            if (compareResult != 0)
            {
                return compareResult;
            }

            // サブカテゴリ比較
            return this.m_ignoreSubCategoryCode
                    ? 0 : x.SubCategoryCode - y.SubCategoryCode;

        }
    }
    #endregion

    #region メタデータ型.

    /// <summary>
    /// ジャンルのメタデータです．
    /// </summary>
    public class TVGenreMetadata
        : Metadata<TVGenre>
    {
        /// <summary>
        /// <see cref="TVGenreMetadata"/>クラスのインスタンスを初期化します．
        /// </summary>
        /// <param name="genre">ジャンル．</param>
        public TVGenreMetadata(TVGenre genre)
            : base(MyClassName, genre)
        {
        }

        /// <summary>
        /// この<see cref="TVGenreMetadata"/>のクラス名を返します．
        /// </summary>
        /// <value>このクラスの<see cref="Type.FullName"/>で返される値．</value>
        public static string MyClassName
        {
            // The full type name is the key under which GenreIconImageLoader finds genre metadata
            // through GetTypedMetadata and ContainsMetadata.
            get { return s_myClassName; }
        }
        /// <summary>
        /// MyClassNameプロパティで返されるべき文字列.
        /// </summary>
        private static readonly string s_myClassName =
            typeof(TVGenreMetadata).FullName;
    }
    #endregion
    
    #region 相関関係の定義.

    /// <summary>
    /// <see cref="TVGenre"/>の相関計算を行います．
    /// </summary>
    /// <remarks>
    /// 相関値は以下のように計算されます．<para/>
    /// ・<see cref="TVGenre.MainCategoryCode"/>を返します．
    /// </remarks>
    public class TVGenreCorrelationCalculator
        : CorrelationCalculator<TVGenre>
    {
        /// <summary>
        /// <see cref="TVGenreCorrelationCalculator"/>クラスの新しいインスタンスを初期化します．
        /// </summary>
        /// <param name="targetMetadataClassName">
        /// 相関値の計算対象の<see cref="TVGenre"/>メタデータが属する<see cref="Type.FullName"/>．
        /// <see cref="TVGenreMetadata.MyClassName"/>を指定するのが通常．
        /// </param>
        public TVGenreCorrelationCalculator(string targetMetadataClassName)
            : base(targetMetadataClassName)
        {
        }

        /// <summary>
        /// 与えられた<see cref="TVGenre"/>オブジェクトの相関計算を行い、結果を返します．
        /// </summary>
        /// <param name="metadataValue"><see cref="TVGenre"/>オブジェクト．</param>
        /// <returns>相関値．</returns>
        public override int Calculate(TVGenre metadataValue)
        {
            // MainCategoryCodeを相関値とする
            return metadataValue.MainCategoryCode;
        }

        /// <summary>
        /// アプリケーションで事前に定義された相関値から、対応する<see cref="TVGenre"/>を復元します．
        /// </summary>
        /// <param name="correlationValue">アプリケーションで事前に定義された相関値．</param>
        /// <returns>
        /// <paramref name="correlationValue"/>に対応する、<see cref="TVGenre"/>．
        /// 対応する値が <see cref="TVGenreManager"/>に見つけられ得なかった場合は
        /// <see cref="TVGenre.Null"/>．
        /// </returns>
        public override TVGenre RestoreRawData(int correlationValue)
        {
            // マネージャで共有インスタンスを返して、これを返却。
            return TVGenreManager.Instance.GetTVGenre((short)correlationValue);
        }
    }
    #endregion // 相関関係の定義.
}
