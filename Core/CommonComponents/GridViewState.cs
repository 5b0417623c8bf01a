/*
 * Plain snapshot of grid view display state: the focused objects, table sequence numbers for focus
 * and the front table, the camera position and the selected objects. No field has an initializer,
 * so an unset FrontTableIndex reads 0 rather than -1, and whoever saves a state with no front
 * table must store -1 explicitly.
 */
using System.Collections.Generic;
using System.Windows.Media.Media3D;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 3Dグリッドビューの表示状態 (前面のテーブル、フォーカス、選択、カメラ位置) を保存したものです。
	/// </summary>
	/// <remarks>
	/// <see cref="IGridView3D.SaveState"/> で作られ、<see cref="IGridView3D.RestoreState"/> で戻します。
	/// </remarks>
	public class GridViewState
	{
		private MediaObjectBase m_focusedObject;
		private MediaObjectBase m_focusedObjectAtFrontTable;
		private int m_focusedObjectZPosition;
		private int m_frontTableIndex;
		private Point3D m_cameraPosition;
		/// <summary>
		/// Readonly with no setter, so callers fill this list through SelectedObjects instead of
		/// replacing it. It starts empty and accepts duplicates and nulls.
		/// </summary>
		private readonly List<MediaObjectBase> m_selectedObjects = new List<MediaObjectBase>();

		/// <summary>
		/// GridViewState クラスの新しいインスタンスを初期化します。選択されたオブジェクトの一覧は空です。
		/// </summary>
		public GridViewState()
		{
		}

		/// <summary>
		/// キーカーソルの位置にあったオブジェクトを取得または設定します。
		/// </summary>
		public MediaObjectBase FocusedObject
		{
			get { return m_focusedObject; }
			set { m_focusedObject = value; }
		}

		/// <summary>
		/// 前面のテーブルで、キーカーソルを最後に置いた位置にあったオブジェクトを取得または設定します。
		/// </summary>
		public MediaObjectBase FocusedObjectAtFrontTable
		{
			get { return m_focusedObjectAtFrontTable; }
			set { m_focusedObjectAtFrontTable = value; }
		}

		/// <summary>
		/// キーカーソルのあったテーブルの通し番号を取得または設定します。
		/// </summary>
		public int FocusedObjectZPosition
		{
			get { return m_focusedObjectZPosition; }
			set { m_focusedObjectZPosition = value; }
		}

		/// <summary>
		/// 前面のテーブルの通し番号を取得または設定します。前面のテーブルがない場合は -1 です。
		/// </summary>
		public int FrontTableIndex
		{
			get { return m_frontTableIndex; }
			set { m_frontTableIndex = value; }
		}

		/// <summary>
		/// カメラの位置を取得または設定します。
		/// </summary>
		public Point3D CameraPosition
		{
			// Point3D is a struct, so this getter hands out a copy. Changing one coordinate of the
			// stored position takes a whole new assignment.
			get { return m_cameraPosition; }
			set { m_cameraPosition = value; }
		}

		/// <summary>
		/// 選択されていたオブジェクトの一覧を取得します。
		/// </summary>
		public List<MediaObjectBase> SelectedObjects
		{
			get { return m_selectedObjects; }
		}
	}
}
