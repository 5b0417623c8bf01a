/*
 * Defines the photo search pieces: two correlation calculators that score a photo's face list, and
 * search conditions that filter media objects. The face-list calculator and
 * SimilarLevelSearchCondition share one rule. With a FaceSimilarityConditionBase set, a photo with
 * fewer faces than that condition's minimum person count fails outright. Otherwise the condition
 * supplies the similarity or the verdict. The two exclusion conditions hide photos listed in
 * public lists that callers fill. PhotographicObjectSearchCondition filters on whether any faces
 * were found and saves and restores its mode as an int.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	/// 顔リストの相関度を計算する CorrelationCalculator
	/// </summary>
	public class PhotoFaceListCorrelationCalculator : CorrelationCalculator<List<PhotoFaceInfo>>
	{
		/// <summary>
		/// 被写体代表メンバのリスト
		/// </summary>
		private FaceSimilarityConditionBase m_faceSimilarityCondition;
		/// <summary>
		/// 被写体条件の判定に必要な顔の数の最小値
		/// </summary>
		private int m_minimumFaceCount;

		/// <summary>
		/// 対象のメタデータ名を設定する
		/// </summary>
		/// <param name="targetMetadataClassName">対象のメタデータ名</param>
		public PhotoFaceListCorrelationCalculator( string targetMetadataClassName ) : base(targetMetadataClassName) {}

		/// <summary>
		/// 顔テーブルの相関度計算クラスに代表人物配列を渡す
		/// </summary>
		public FaceSimilarityConditionBase FaceSimilarityCondition
		{
			get { return m_faceSimilarityCondition; }
			set
			{
				m_faceSimilarityCondition = value;
				// The minimum is reset before the null check, so clearing the condition also drops
				// it; caching it here spares a query on every Calculate.
				m_minimumFaceCount = 0;
				if ( value != null )
				{
					m_minimumFaceCount = value.GetMinimumPersonCount();
				}
			}
		}

		/// <summary>
		/// 被写体スコア相関度を算出する
		/// </summary>
		/// <param name="metadataValue">顔リスト</param>
		/// <returns>相関度<BR/>値の範囲はMEDIA::CORRELATION_MIN_VALUE～MEDIA::CORRELATION_MAX_VALUEまで</returns>
		public override int Calculate( List<PhotoFaceInfo> metadataValue )
		{
			// With no condition every photo scores 99. With a condition, too few faces gives 0 and
			// thus -1, and a similarity of 80 gives 79.
			int dwSimilarity = 100;
			if ( m_faceSimilarityCondition != null )
			{
				int faceCount = 0;
				if ( metadataValue != null )
				{
					faceCount = metadataValue.Count;
				}
				// A null face list counts as zero faces, so it passes only when the minimum is 0,
				// and it is then handed to GetSimilarity as null.
				if ( faceCount >= m_minimumFaceCount )
				{
					dwSimilarity = m_faceSimilarityCondition.GetSimilarity( metadataValue );
				}
				else
				{
					dwSimilarity = 0;
				}
			}
			return dwSimilarity -1;
		}

		/// <summary>
		/// 生データを復元する
		/// </summary>
		/// <param name="correlationValue">相関度</param>
		/// <returns>生データ</returns>
		/// <exception cref="NotSupportedException">未対応</exception>
		public override List<PhotoFaceInfo> RestoreRawData( int correlationValue )
		{
			// A score cannot be turned back into a face list, so this always throws.
			throw new NotSupportedException("PhotoFaceListCorrelationCalculator::RestoreRawData");
		}
	}
	/// <summary>
	/// 笑顔度合い相関度計算機
	/// </summary>
	public class PhotoSmileScoreCorrelationCalculator : CorrelationCalculator<List<PhotoFaceInfo>>
	{
		/// <summary>
		/// 対象のメタデータ名を設定する
		/// </summary>
		/// <param name="targetMetadataClassName">対象のメタデータ名</param>
		public PhotoSmileScoreCorrelationCalculator( string targetMetadataClassName ) : base( targetMetadataClassName )
		{ }

		/// <summary>
		/// 被写体スコア相関度を算出する
		/// </summary>
		/// <param name="metadataValue">顔リスト</param>
		/// <returns>相関度<BR/>値の範囲は0～5まで</returns>
		public override int Calculate( List<PhotoFaceInfo> metadataValue )
		{
			int maxSmileScore = 0;
			int i = 0;
			// Requires a non-null list; an empty list leaves the maximum at 0, which maps to 0.
			if(0 < metadataValue.Count )
			{
				do
				{
					if( maxSmileScore <= metadataValue[i].SmileScore )
					{
						maxSmileScore = metadataValue[i].SmileScore;
					}
					i++;
				}
				while( i < metadataValue.Count );
			}
			// Maps the highest smile score onto 0 to 5: below 200 is 0, then bands of 400 up to
			// 1800, then up to 2000 inclusive is 5. For example, 150 gives 0, 650 gives 2, 1750
			// gives 4 and 2000 gives 5. A score above 2000 matches no band and stays 0.
			int relative = 0;
			if( maxSmileScore < 200 )
			{
				relative = 0;
			} else if( maxSmileScore < 600 )
			{
				relative = 1;
			} else if( maxSmileScore < 1000 )
			{
				relative = 2;
			} else if( maxSmileScore < 1400 )
			{
				relative = 3;
			} else if( maxSmileScore < 1800 )
			{
				relative = 4;
			} else if( maxSmileScore <= 2000 )
			{
				relative = 5;
			}
			return relative;
		}

		/// <summary>
		/// 生データを復元する
		/// </summary>
		/// <param name="correlationValue">相関度</param>
		/// <returns>生データ</returns>
		/// <exception cref="NotSupportedException">未対応</exception>
		public override List<PhotoFaceInfo> RestoreRawData( int correlationValue )
		{
			throw new NotSupportedException("PhotoSmileScoreCorrelationCalculator::RestoreRawData");
		}
	}

	/// <summary>
	/// カメラ機種検索条件
	/// </summary>
	public class CameraModelSearchCondition : MetadataValueListSearchCondition<string>
	{
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="targetMetadataClassName"></param>
		public CameraModelSearchCondition(string targetMetadataClassName)
			: base(targetMetadataClassName)
		{ }
		/// <summary>
		/// Suite自体がサポートする検索項目の一覧を取得する
		/// </summary>
		public override System.Collections.ObjectModel.ReadOnlyCollection<string> MetadataValueList
		{
			get { return CameraModelManager.Instance.ValueList; }
		}
		/// <summary>
		/// 条件を監視する
		/// </summary>
		/// <param name="targetValue">対象の値</param>
		/// <returns>満たしているかどうか</returns>
		public override bool Satisfy( string targetValue )
		{
			// No enabled index means no camera filter, so every value passes. Otherwise the value
			// must equal, by the manager's comparer, one of the list entries at the enabled
			// indexes.
			if ( EnabledIndexes.Count <= 0 )
			{
				return true;
			}
			foreach ( int index in EnabledIndexes )
			{
				if ( CameraModelManager.Instance.Comparer.Compare(targetValue, CameraModelManager.Instance.ValueList[index]) == 0 )
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// 削除オブジェクトの検索条件
	/// </summary>
	public class DeleteObjectSearchCondition : SearchCondition<object, object>
	{
		/// <summary>
		/// 削除予約リスト
		/// </summary>
		protected List<MediaObjectBase> m_nonDisplayList;

		/// <summary>
		/// 初期化
		/// </summary>
		public DeleteObjectSearchCondition()
			: base("DeleteObjectSearchCondition")
		{
			// Starts active; while NonDisplayList is empty the object overload lets every object
			// through.
			m_nonDisplayList = new List<MediaObjectBase>();
			this.Active = true;
		}
		/// <summary>
		/// 削除予約リストを取得する
		/// </summary>
		public List<MediaObjectBase> NonDisplayList
		{
			get { return m_nonDisplayList; }
		}

		/// <summary>
		/// 対応オブジェクトかどうか判定する
		/// </summary>
		public override bool CanDeal( MediaObjectBase target )
		{
			return target as PhotoObject != null;
		}

		/// <summary>
		/// 条件を監視する
		/// </summary>		
		/// <param name="targetValue">対象の値</param>
		/// <returns>満たしているかどうか</returns>
		public override bool Satisfy( object targetValue )
		{
			// The value test accepts everything; the actual filtering is done by the object
			// overload below.
			return true;
		}

		/// <summary>
		/// 条件を監視する
		/// </summary>
		/// <param name="target">対象のオブジェクト</param>
		/// <returns>満たしているかどうか</returns>
		public override bool Satisfy( MediaObjectBase target)
		{
			// Membership uses List.Contains, so it relies on how MediaObjectBase defines equality.
			return !m_nonDisplayList.Contains(target);
		}


		/// <summary>
		/// デフォルトの条件を適用する
		/// </summary>
		public override void LoadDefault()
		{
		}


		/// <summary>
		/// 条件を保存する
		/// </summary>
		/// <returns>保存したサーチコンディション</returns>
		protected override object SaveCondition()
		{
			// Nothing is persisted for this condition: a new object is returned, and LoadCondition
			// ignores whatever it is given.
			return new object();
		}
		/// <summary>
		/// 条件を読み込む
		/// </summary>
		/// <param name="condition">ロードするサーチコンディション</param>
		protected override void LoadCondition( object condition )
		{
		}
	}

	/// <summary>
	/// Faceコンポジットから除外するオブジェクトの検索条件
	/// </summary>
	public class ExcludeObjectSearchCondition : SearchCondition<object, object>
	{
		/// <summary>
		/// Face合成から除外するPhotoInfoリスト
		/// </summary>
		protected List<PhotoInfo.PhotoInfoID> m_excludePhotoInfoIDList;

		/// <summary>
		/// 初期化
		/// </summary>
		public ExcludeObjectSearchCondition()
			: base("ExcludeObjectSearchCondition")
		{
			m_excludePhotoInfoIDList = new List<PhotoInfo.PhotoInfoID>();
			this.Active = true;
		}
		/// <summary>
		/// Faceコンポジットから除外するリストを取得する
		/// </summary>
		public List<PhotoInfo.PhotoInfoID> ExcludePhotoInfoIDList
		{
			get { return m_excludePhotoInfoIDList; }
		}

		/// <summary>
		/// 対応オブジェクトかどうか判定する
		/// </summary>
		public override bool CanDeal(MediaObjectBase target)
		{
			return target as PhotoObject != null;
		}

		/// <summary>
		/// 条件を監視する
		/// </summary>		
		/// <param name="targetValue">対象の値</param>
		/// <returns>満たしているかどうか</returns>
		public override bool Satisfy(object targetValue)
		{
			return true;
		}

		/// <summary>
		/// 条件を監視する
		/// </summary>
		/// <param name="target">対象のオブジェクト</param>
		/// <returns>満たしているかどうか</returns>
		public override bool Satisfy(MediaObjectBase target)
		{
			// Objects that are not photos are never excluded here.
			PhotoObject photoObject = target as PhotoObject;
			if ( photoObject == null )
			{
				return true;
			}

			// The list is matched by PhotoInfoID as its equality defines it, not by photo object
			// instance.
			return !m_excludePhotoInfoIDList.Contains( photoObject.PhotoInfo.GetID() );
		}


		/// <summary>
		/// デフォルトの条件を適用する
		/// </summary>
		public override void LoadDefault()
		{
		}


		/// <summary>
		/// 条件を保存する
		/// </summary>
		/// <returns>保存したサーチコンディション</returns>
		protected override object SaveCondition()
		{
			return new object();
		}
		/// <summary>
		/// 条件を読み込む
		/// </summary>
		/// <param name="condition">ロードするサーチコンディション</param>
		protected override void LoadCondition(object condition)
		{
		}
	}

	/// <summary>
	/// 写真の被写体について、検索条件
	/// </summary>
	public class PhotographicObjectSearchCondition : SearchCondition<List<PhotoFaceInfo>, int>
	{
		/// <summary>
		/// 被写体指定のデフォルト値
		/// </summary>
		private int m_defaultSearchingObject;
		/// <summary>
		/// 検索対象の被写体指定のモード
		/// </summary>
		private int m_searchingObject;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="targetMetadataClassName">対象メタデータクラス名</param>
		/// <param name="defaultSearchingObject">検索対象のデフォルト</param>
		public PhotographicObjectSearchCondition(string targetMetadataClassName, int defaultSearchingObject)
			: base(targetMetadataClassName)
		{
			// The default is kept separately so LoadDefault can restore it after the mode is
			// changed.
			m_defaultSearchingObject = defaultSearchingObject;
			m_searchingObject = defaultSearchingObject;
			this.Active = true;
		}

		/// <summary>
		/// 検索対象のデフォルト値を取得する
		/// </summary>
		public int DefaultSearchingObject
		{
			get { return m_defaultSearchingObject; }
		}

		/// <summary>
		/// 検索対象の被写体指定のモードを取得・設定する
		/// </summary>
		public int SearchingObject
		{
			get { return m_searchingObject; }
			set
			{
				m_searchingObject = value;
				// Only this setter raises PropertyChanged; the three boolean setters below write
				// the field directly and raise nothing.
				OnPropertyChanged(new PropertyChangedEventArgs("SearchingObject"));
			}
		}
		/// <summary>
		/// 検索対象として自撮＋他撮を選択しているかどうかを取得・設定する
		/// </summary>
		public bool SearchingObjectPandL
		{
			get { return (m_searchingObject == 0); }
			// The assigned value is ignored: setting it to false still selects mode 0, and the
			// same holds for the other two boolean properties.
			set { m_searchingObject = 0; }
		}
		/// <summary>
		/// 検索対象として自撮影を選択しているかどうかを取得・設定する
		/// </summary>
		public bool SearchingObjectPerson
		{
			get { return (m_searchingObject == 1); }
			set { m_searchingObject = 1; }
		}
		/// <summary>
		/// 検索対象として他撮影を選択しているかどうかを取得・設定する
		/// </summary>
		public bool SearchingObjectLandscape
		{
			get { return (m_searchingObject == 2); }
			set { m_searchingObject = 2; }
		}

		/// <summary>
		/// 顔の検索条件
		/// </summary>
		/// <param name="targetValue">対象の値</param>
		/// <returns>満たしているかどうか</returns>
		public override bool Satisfy(List<PhotoFaceInfo> targetValue)
		{
			// Mode 0 accepts every photo, 1 needs at least one face and 2 needs none; any other
			// mode rejects every photo. Modes 1 and 2 need a non-null list.
			if (SearchingObject == 0)
			{
				return true;
			}
			if ((SearchingObject == 1)
				&& (targetValue.Count > 0))
			{
				return true;
			}
			if ((SearchingObject == 2)
				&& (targetValue.Count == 0))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// デフォルトの条件を適用する
		/// </summary>
		public override void LoadDefault()
		{
			// Goes through the property so listeners are told of the reset.
			SearchingObject = DefaultSearchingObject;
		}


		/// <summary>
		/// 条件を保存する
		/// </summary>
		/// <returns>保存したサーチコンディション</returns>
		protected override int SaveCondition()
		{
			return SearchingObject;
		}
		/// <summary>
		/// 条件を読み込む
		/// </summary>
		/// <param name="condition">ロードするサーチコンディション</param>
		protected override void LoadCondition(int condition)
		{
			SearchingObject = condition;
		}
	}

	/// <summary>
	/// 似ている人を探す条件
	/// </summary>
	public class SimilarLevelSearchCondition : SearchCondition<List<PhotoFaceInfo>, FaceSimilarityConditionBase>
	{
		/// <summary>
		/// 被写体代表メンバのリスト
		/// </summary>
		private FaceSimilarityConditionBase m_faceSimilarityCondition;
		/// <summary>
		/// 被写体条件の判定に必要な顔の数の最小値
		/// </summary>
		private int m_minimumFaceCount;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="targetMetadataClassName">対象のメタデータクラス名</param>
		public SimilarLevelSearchCondition(string targetMetadataClassName) : base(targetMetadataClassName) {}

		/// <summary>
		/// 検索比較用の代表人物オブジェクトのリストを設定する
		/// </summary>
		public FaceSimilarityConditionBase FaceSimilarityCondition
		{
			get { return m_faceSimilarityCondition; }
			set
			{
				m_faceSimilarityCondition = value;
				m_minimumFaceCount = 0;
				if ( value != null )
				{
					m_minimumFaceCount = value.GetMinimumPersonCount();
				}
			}
		}

		/// <summary>
		/// 顔の検索条件
		/// </summary>
		/// <param name="targetValue">対象の値</param>
		/// <returns>満たしているかどうか</returns>
		public override bool Satisfy(List<PhotoFaceInfo> targetValue)
		{
			bool result = true;
			if (m_faceSimilarityCondition != null)
			{
				int faceCount = 0;
				if (targetValue != null)
				{
					faceCount = targetValue.Count;
				}
				// Same cached-minimum gate as the face-list calculator: if the condition needs two
				// people, a one-face photo fails without the condition's Satisfy being called.
				if (faceCount >= m_minimumFaceCount)
				{
					result = m_faceSimilarityCondition.Satisfy(targetValue);
				}
				else
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// 条件を監視する
		/// </summary>		
		/// <param name="target">対象のオブジェクト</param>
		/// <returns>満たしているかどうか</returns>
		public override bool Satisfy(MediaObjectBase target)
		{
			// An inactive condition lets every object through.
			if (!this.Active)
			{
				return true;
			}
			// Objects that CanDeal rejects fail. With a similarity condition set, any non-photo
			// fails too; without one, a non-photo that CanDeal accepts still reaches the metadata
			// lookup.
			if (!this.CanDeal(target))
			{
				return false;
			}
			if ((m_faceSimilarityCondition != null)
				&& (target as PhotoObject == null))
			{
				return false;
			}
			// The metadata value stored under TargetMetadataClassName is cast to a face list and
			// tested by the list overload above.
			return Satisfy((List<PhotoFaceInfo>)target.GetMetadata(base.TargetMetadataClassName).Value);
		}


		/// <summary>
		/// デフォルトの条件を適用する
		/// </summary>
		public override void LoadDefault()
		{
			// Going through the setter also resets the cached minimum, so afterwards every face
			// list passes the list test.
			this.FaceSimilarityCondition = null;
		}


		/// <summary>
		/// 条件を保存する
		/// </summary>
		/// <returns>保存したサーチコンディション</returns>
		protected override FaceSimilarityConditionBase SaveCondition()
		{
			// Returns the same instance held by this condition, not a copy.
			return m_faceSimilarityCondition;
		}
		/// <summary>
		/// 条件を読み込む
		/// </summary>
		/// <param name="condition">ロードするサーチコンディション</param>
		protected override void LoadCondition(FaceSimilarityConditionBase condition)
		{
			// Going through the setter recomputes the minimum face count for the restored
			// condition.
			this.FaceSimilarityCondition = condition;
		}

		/// <summary>
		/// Activeプロパティを更新する
		/// </summary>
		private void UpdateActiveState()
		{
		}
	}
}
