/*
 * Limits TV genre metadata to the genres the user has enabled in the shared TVGenreManager list.
 * EnabledIndexes are read as positions in that list, so the manager's ordering decides which genre
 * each index stands for.
 */
using System;
using System.Collections.Generic;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using System.Collections.ObjectModel;

namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo {
	/// <summary>
	/// TVGenreクラスのインスタンスを値として扱う検索条件のクラスです。
	/// テレビ番組のジャンルを検索する際に使用します。
	/// </summary>
	public class TVGenreSearchCondition : MetadataValueListSearchCondition<TVGenre> {
		/// <summary>
		/// 検索のために使用できるTVGenreクラスのインスタンスのリストを取得します。
		/// </summary>
		public override ReadOnlyCollection<TVGenre> MetadataValueList {
			get {
				return TVGenreManager.Instance.ValueList;
			}
		}

		/// <summary>
		/// 指定した値から検索条件を満たしたか判定します。
		/// </summary>
		/// <param name="targetValue">検索条件を満たしたか判定する値</param>
		/// <returns>検索条件を満たしたかを判定します。
		/// trueは検索条件を満たしたことを示します。falseは検索条件が満たされなかったことを示します。</returns>
		public override bool Satisfy(TVGenre targetValue) {
			// With no index enabled, every genre passes.
			if (this.EnabledIndexes.Count <= 0) {
				return true;
			}
			foreach (int index in EnabledIndexes) {
				// The search stops at the first enabled entry the manager's Comparer reports as
				// equal (0). For example, with indexes 2 and 5 enabled, a target equal to entry 2
				// returns true after one comparison.
				if (TVGenreManager.Instance.Comparer.Compare(
					targetValue, TVGenreManager.Instance.ValueList[index])==0) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// TVGenreSearchConditionのインスタンスを初期化します。
		/// </summary>
		/// <param name="targetMetadataClassName">検索対象のメタデータのメタデータクラス名</param>
		public TVGenreSearchCondition(string targetMetadataClassName)
			: base(targetMetadataClassName) {
		}
	}
}
