/*
 * Limits program titles to the titles enabled in the shared TitleManager list, where
 * EnabledIndexes are positions in that list. TitleList is a second name for the same list.
 * Satisfy's bool result is marshalled as a single byte when it crosses into unmanaged code.
 */
using System.Collections.Generic;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo {
	/// <summary>
	/// string型の値を扱う検索条件クラスです。
	/// TV番組のタイトルを検索するために使用します。
	/// </summary>
	public class TitleSearchCondition : MetadataValueListSearchCondition<string> {
		/// <summary>
		/// 登録されているタイトルのリストを取得します。
		/// </summary>
		/// <seealso cref="MetadataValueList"/>
		public ReadOnlyCollection<string> TitleList {
			get {
				// This goes through the virtual property, so a subclass that overrides
				// MetadataValueList also changes what this returns.
				return this.MetadataValueList;
			}
		}

		/// <summary>
		/// 登録されているタイトルのリストを取得します。
		/// </summary>
		/// <remarks>チェックされているかどうかにかかわらず、登録されたすべてのタイトルのリストを返します。</remarks>
		public override ReadOnlyCollection<string> MetadataValueList {
			get {
				return TitleManager.Instance.ValueList;
			}
		}

		/// <summary>
		/// 指定した値から検索条件を満たしたか判定します。
		/// </summary>
		/// <param name="targetValue">検索条件を満たしたか判定する値</param>
		/// <returns>検索条件を満たしたかを判定します。
		/// trueは検索条件を満たしたことを示します。falseは検索条件を満たさなかったことを示します。</returns>
		[return:MarshalAs(UnmanagedType.U1)]
		public override bool Satisfy(string targetValue) {
			// An empty selection lets every title through. Otherwise a title must compare equal
			// under TitleManager's Comparer; for example, with indexes 0 and 4 enabled, only
			// titles equal to entry 0 or entry 4 are accepted.
			if (this.EnabledIndexes.Count == 0) {
				return true;
			}
			foreach (int index in EnabledIndexes) {
				if (TitleManager.Instance.Comparer.Compare(
					targetValue, TitleManager.Instance.ValueList[index])==0) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// TitleSearchConditionのインスタンスを初期化します。
		/// </summary>
		/// <param name="targetMetadataClassName">検索対象のメタデータのメタデータクラス名</param>
		public TitleSearchCondition(string targetMetadataClassName) : base(targetMetadataClassName) {
		}
	}
}
