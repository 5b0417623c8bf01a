/*
 * Limits broadcast station metadata to the stations the user has enabled. It checks a value
 * against entries of the shared BroadcastStationManager list. MetadataValueList exposes that list,
 * and Satisfy reads EnabledIndexes as positions in it, so a stored index only means the same
 * station while the manager keeps the list in the same order.
 */
using System;
using System.Collections.Generic;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using System.Collections.ObjectModel;

namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo {
	/// <summary>
	/// BroadcastStationクラスのインスタンスを値とした検索条件クラスです。
	/// </summary>
	public class BroadcastStationSearchCondition : MetadataValueListSearchCondition<BroadcastStation> {
		/// <summary>
		/// 検索条件を満たす値のリストを取得します。
		/// </summary>
		public override ReadOnlyCollection<BroadcastStation> MetadataValueList {
			get {
				return BroadcastStationManager.Instance.ValueList;
			}
		}

		/// <summary>
		/// 指定した値から検索条件を満たしたか判定します。
		/// </summary>
		/// <param name="targetValue">検索条件を満たしたか判断する値</param>
		/// <returns>検索条件を満たしたかを判定します。
		/// trueは検索条件を満たし、falseは満たしません。</returns>
		public override bool Satisfy(BroadcastStation targetValue) {
			// When no index is enabled there is no restriction, so every value passes.
			if (this.EnabledIndexes.Count <= 0) {
				return true;
			}
			foreach (int index in EnabledIndexes) {
				// A match means the manager's Comparer returns 0. For example, with indexes 1 and
				// 3 enabled, a target equal to entry 3 returns true on the second comparison.
				if (BroadcastStationManager.Instance.Comparer.Compare(targetValue, BroadcastStationManager.Instance.ValueList[index])==0) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// BroadcastStationSearchConditionのインスタンスを初期化します。
		/// </summary>
		/// <param name="targetMetadataClassName">検索対象のメタデータのメタデータクラス名</param>
		public BroadcastStationSearchCondition(string targetMetadataClassName)
			: base(targetMetadataClassName) {
		}
	}
}
