/*
 * Holds the settings of a person view built from sample faces and turns them into a
 * face-similarity search condition. The faces list, AND/OR mode, similarity limit, birth date and
 * age-correction flag are copied into the condition by GetFaceSimilarityCondition. A sentinel
 * birth date shared by the constructor, InvalidBirthDate and GetAge marks "no birth date", and
 * GetAge then returns -1. Equals compares every setting plus the face sets, while GetHashCode
 * hashes only the name. Clone copies all of these into a new instance with its own face list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	/// A person view defined by face samples, with the matching limits used to find photos of that
	/// person.
	/// </summary>
	public class PersonViewFaceData: PersonViewDataBase
	{

		#region 人物ビューフェイスデータのコンストラクタ

		/// <summary>
		/// 人物ビューフェイスデータのデフォルトのコンストラクタです。
		/// </summary>
		public PersonViewFaceData()
		{
            // 初期化
			this.m_faces = new List<PhotoFaceInfo>();
			// The default similarity limit, used until a caller sets another.
			this.m_similarityLimitValue = 5;

			// ビュー名の初期化
			this.Name = s_defaultName;

			// 生年月日の初期化
            DateTime defaultDate = s_defaultBirthDate;
			// Starts at the sentinel date, which GetAge treats as "no birth date" and answers with
			// -1.
			this.m_birthDate = defaultDate;
            this.m_isAgeCoefficientEnabled = true;      // 生年月日が不正でない限り、年齢補正はデフォルトONにする
        }
        #endregion

		// フィールド
		private List<PhotoFaceInfo> m_faces;
		private bool m_isAndOperation;
		private int m_similarityLimitValue;
		private DateTime m_birthDate;
		/// <summary>
		/// Assigned once in the static constructor from the resources, and given to every new
		/// instance as its name.
		/// </summary>
		private static readonly string s_defaultName;
        private static readonly DateTime s_defaultBirthDate;
		/// <summary>
		/// The face whose image file GetIconImage loads; it can be null, and then the view has no
		/// icon.
		/// </summary>
		private PhotoFaceInfo m_representativeFace;
		private bool m_isAgeCoefficientEnabled;

		/// <summary>
		/// 顔データを AND 条件で結合するかどうかを示す値を取得または設定します。
		/// </summary>
		public bool IsAndOperation
		{
			get
			{
				return this.m_isAndOperation;
			}
			set
			{
				this.m_isAndOperation = value;
			}
		}

		/// <summary>
		/// 顔データの集合を取得します。
		/// </summary>
		public virtual List<PhotoFaceInfo> Faces
		{
			get
			{
				// Returns the live list, so items added or removed through it change this view
				// directly.
				return (this.m_faces);
			}
		}

		/// <summary>
		/// 類似度を示す値を取得または設定します。
		/// </summary>
		public int SimilarityLimitValue
		{
			get
			{
				return (this.m_similarityLimitValue);
			}
			set
			{
				this.m_similarityLimitValue = value;
			}
		}

		/// <summary>
		/// 年齢比較に使用する基準日を取得または設定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof(DateTime), "1/1/1")]
		public DateTime BirthDate
		{
			get
			{
				return (this.m_birthDate);
			}
			set
			{
				this.m_birthDate = value;
			}
		}

		/// <summary>
		/// 生年月日の初期値を取得します。
		/// </summary>
		public static DateTime InvalidBirthDate
		{
            get
            {
                // The same sentinel every instance starts with, so callers can test BirthDate
                // against it.
                return s_defaultBirthDate;
            }
		}

		/// <summary>
		/// 代表画像を取得または設定します。
		/// </summary>
		public PhotoFaceInfo RepresentativeFace
		{
			get
			{
				return this.m_representativeFace;
			}
			set
			{
				this.m_representativeFace = value;
			}
		}

		/// <summary>
		/// 読み取り専用の顔データの集合を取得します。
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public virtual ReadOnlyCollection<PhotoFaceInfo> ReadOnlyFaces
		{
			get
			{
				// A new wrapper over the live list is made on each call, so it shows later
				// changes. XmlIgnore keeps it out of XML serialization.
				return (this.Faces.AsReadOnly());
			}
		}

		// 2006/06/01 追加
		/// <summary>
		/// 年齢補正が有効かどうかを示す値を取得または設定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof(bool), "true")]
		public bool AgeCoefficientEnabled
		{
			get
			{
				return this.m_isAgeCoefficientEnabled;
			}
			set
			{
				this.m_isAgeCoefficientEnabled = value;
			}
		}

		/// <summary>
		/// 属性が人物ビューの場合、この人物ビュー自身を検索するのに使用する検索条件を返します。
		/// </summary>
		/// <returns>FaceSimilarityConditionBaseから派生する検索条件。</returns>
		public override FaceSimilarityConditionBase GetFaceSimilarityCondition()
		{
			FaceSimilarityCondition cnd = new FaceSimilarityCondition();

			cnd.BaseFaces.AddRange(this.m_faces);
			cnd.MustContainAllFaces = this.m_isAndOperation;
			cnd.SimilarityLimitValue = this.m_similarityLimitValue;
			cnd.DateTimeLimitValue = this.m_birthDate;
			cnd.AgeCoefficientEnabled = false;				//　年齢補正処理は分けて行います
			// For example, a view with one face always gets age correction off, even when the flag
			// is on; a view with three faces passes the flag through.
			if (this.m_faces.Count >= 2)
			{
				cnd.AgeCoefficientEnabled = this.m_isAgeCoefficientEnabled;		// 人物が２つ以上の時下駄をはかせる
			}

			return (cnd);
		}

		/// <summary>
		/// 同じ型で同じ内容を持つかどうかを比較します。
		/// </summary>
		/// <param name="obj">比較対象。</param>
		/// <returns>同じ内容であれば true。それ以外は false。</returns>
        public override bool Equals(object obj)
		{
			// The exact runtime type must match, so an instance of a derived class is never equal
			// to a plain PersonViewFaceData.
			if ((obj != null) && this.GetType().Equals(obj.GetType()))
			{
				PersonViewFaceData v = obj as PersonViewFaceData;
				if (this.Name.Equals(v.Name) && (this.IsDateOrderAscending == v.IsDateOrderAscending))
				{
					if ((this.m_isAndOperation == v.m_isAndOperation) && (this.m_similarityLimitValue == v.m_similarityLimitValue))
					{
						if ((this.m_birthDate == v.m_birthDate) && (this.m_isAgeCoefficientEnabled == v.m_isAgeCoefficientEnabled) && (this.m_faces.Count == v.Faces.Count))
						{
						    // Faces are compared as sets of membership, not by position or count
						    // of repeats: with equal counts, [A, A] equals [A, B] because each A
						    // is found in the other list.
						    foreach (PhotoFaceInfo face in this.m_faces)
						    {
						        bool contains = false;
						        foreach (PhotoFaceInfo v_face in v.Faces)
						        {
							        if (face.Equals(v_face))
							        {
								        contains = true;
								        break;
							        }
						        }
						        if (!contains)
						        {
							        // 一致するFaceがビュー側に無いので不一致
							        return false;
						        }
						    }
						    // ビューの表示条件を全部照らし合わせて一致した
							return true;
						}
					}
					// 顔データ詳細以外が不一致
					return false;
				}
				// 顔データ詳細以外が不一致
				return false;
			}
			// 派生クラスが違う又はパラメータがNULL
			return false;
		}

		/// <summary>
        /// 現在のオブジェクトのハッシュ値を計算します。
		/// </summary>
		/// <returns>クラス インスタンスのハッシュ コード。</returns>
        public override int GetHashCode()
		{
			// Uses only the name, which Equals also requires to match, so equal objects always
			// share a hash code.
			return this.Name.GetHashCode();
		}

		/// <summary>
		/// 基準となる日時から指定した日時までの経過年を取得します。
		/// </summary>
		/// <param name="birthDate">基準となる日時。</param>
		/// <param name="date">このメソッドで比較する日時。</param>
		/// <returns>経過年。</returns>
		public static int GetAge(DateTime birthDate, DateTime date)
		{
			// For example, birth 1990-05-20 and date 2020-05-19 give 2020 - 1990 = 30. The month
			// is the same and the day is earlier, so the result is 29. The sentinel date, or a
			// date before the birth, returns -1.
			if ((birthDate != s_defaultBirthDate) && (date >= birthDate))
			{
				int age = date.Year - birthDate.Year;

				if ((date.Month < birthDate.Month) || ((date.Month == birthDate.Month) && (date.Day < birthDate.Day)))
				{
					age--;
				}

				return age;
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// 基準日となる生年月日から指定した日時までの年齢を取得します。
		/// </summary>
		/// <param name="date">年齢を求める時刻。</param>
		/// <returns>年齢を示す値。</returns>
		public int GetAge(DateTime date)
		{
			// Uses this view's birth date, so it returns -1 until a real birth date is set.
			return (GetAge(this.m_birthDate, date));
		}

		// 2006/04/22 追加
		/// <summary>
		/// 人物ビューを表現するアイコン画像を取得します。
		/// </summary>
		/// <param name="size">取得する画像のピクセル単位でのサイズ。</param>
		/// <returns>取得した画像。画像が無い場合は null。</returns>
		public override System.Drawing.Bitmap GetIconImage(System.Drawing.Size size)
		{
			// Returns null when there is no representative face, its path is null or the file is
			// missing, or the Bitmap constructor throws ArgumentException.
			if (this.m_representativeFace == null)
			{
				return (null);
			}

			System.Drawing.Bitmap resultBitmap = null;

			try
			{
				if (this.m_representativeFace.Path != null && File.Exists(this.m_representativeFace.Path))
				{
					using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.m_representativeFace.Path))
					{
						// The resized copy outlives the using block that disposes the source
						// image, and the caller owns the returned bitmap.
						resultBitmap = new System.Drawing.Bitmap(bmp, size);
					}
				}
			}
			catch (ArgumentException)
			{
				// 画像を取得できなかったので、resultBitmap は null のまま
			}

			return (resultBitmap);
		}

		/// <summary>
		/// オブジェクトのコピーを作成します。
		/// </summary>
		/// <returns>自身の複製であるオブジェクト。</returns>
		public override PersonViewDataBase Clone()
		{
			// The new instance gets its own face list filled with the same elements, so adding or
			// removing faces on the clone leaves this view unchanged.
			PersonViewFaceData clone = new PersonViewFaceData();

			clone.Name = this.Name;

			clone.IsDateOrderAscending = this.IsDateOrderAscending;
			clone.Manager = this.Manager;

			clone.m_isAndOperation = this.m_isAndOperation;
			clone.m_similarityLimitValue = this.m_similarityLimitValue;
			clone.m_birthDate = this.m_birthDate;
			clone.m_isAgeCoefficientEnabled = this.m_isAgeCoefficientEnabled;
			clone.m_representativeFace = this.m_representativeFace;
			clone.Faces.AddRange(this.m_faces);

			return (clone);
		}

		/// <summary>
		/// Runs once before the type is first used, so s_defaultName and s_defaultBirthDate are set
		/// before any instance constructor reads them.
		/// </summary>
		static PersonViewFaceData()
		{
			using (PhotoServiceResources resources = new PhotoServiceResources())
			{
				s_defaultName = PhotoServiceResources.GetStringResource("PersonViewFaceData.DefaultName");
                s_defaultBirthDate = new DateTime(1, 1, 1);
			}
		}
	}

}
