using System.Collections.Generic;
using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// <see cref="GridView3DContents"/> が表示先として使う3Dグリッドビューを表します。
	/// </summary>
	/// <remarks>
	/// コンテンツはビューの Create～ メソッドでテーブルグループ列、テーブル、アイテム、軸ラベルを作り、
	/// <see cref="AttachTableGroupList"/> でビューに表示させます。
	/// </remarks>
	public interface IGridView3D
	{
		/// <summary>
		/// アイテムを持たないテーブルグループ列を作って返します。
		/// </summary>
		/// <returns>テーブルグループ列。</returns>
		GridView3DTableGroupList CreateTableGroupList();

		/// <summary>
		/// このビューに表示するテーブルグループ列を設定します。
		/// </summary>
		/// <param name="tableGroupList">テーブルグループ列。</param>
		void AttachTableGroupList(GridView3DTableGroupList tableGroupList);

		/// <summary>
		/// アイテムを作って返します。
		/// </summary>
		/// <param name="mediaObject">アイテムが表すメディアオブジェクト。</param>
		/// <param name="presenter">アイテムの内容を描画するプレゼンタ。</param>
		/// <param name="physicalPosition">テーブル内の物理位置。</param>
		/// <returns>アイテム。</returns>
		GridView3DItem CreateItem(MediaObjectBase mediaObject, IGridView3DItemPresenter presenter, Point physicalPosition);

		/// <summary>
		/// テーブルを作って返します。
		/// </summary>
		/// <param name="logicalSize">テーブルの論理サイズ。</param>
		/// <param name="physicalSize">テーブルの物理サイズ。</param>
		/// <param name="physicalZPosition">テーブルの Z 方向の物理位置 (0 基準)。</param>
		/// <param name="axisLabel">軸ラベル。</param>
		/// <returns>テーブル。</returns>
		GridView3DTable CreateTable(Size logicalSize, Size physicalSize, int physicalZPosition, GridView3DAxisLabel axisLabel);

		/// <summary>
		/// 軸ラベルを作って返します。
		/// </summary>
		/// <param name="presenter">軸ラベルの内容を描画するプレゼンタ。</param>
		/// <returns>軸ラベル。</returns>
		GridView3DAxisLabel CreateAxisLabel(IGridView3DAxisLabelPresenter presenter);

		/// <summary>
		/// ビューの状態 (前面のテーブル、フォーカス、選択、カメラ位置) を保存して返します。
		/// </summary>
		/// <returns>保存した状態。</returns>
		GridViewState SaveState();

		/// <summary>
		/// 保存した状態をビューに戻します。
		/// </summary>
		/// <param name="state">保存した状態。null の場合は選択を解除します。</param>
		void RestoreState(GridViewState state);

		/// <summary>
		/// 指定したオブジェクトを除いて、次にフォーカスを与えるオブジェクトを探して返します。
		/// </summary>
		/// <param name="excludeObjects">除外するオブジェクト。</param>
		/// <returns>次にフォーカスを与えるオブジェクト。見つからない場合は null。</returns>
		MediaObjectBase GetFocusedObjectExcludeObjects(List<MediaObjectBase> excludeObjects);
	}
}
