/*
 * Lays media objects out into groups of tables for a 3D grid view and keeps the result for
 * display. LayoutObjects rebuilds the layout parameters and creates the presenters if they don't
 * exist yet. It then hands a new table group list to BuildTableGroups, which computes each
 * object's correlation values and logical positions, orders group and Z positions, and builds one
 * Z layout that every group shares. BuildTableGroup sizes X and Y positions for each group,
 * creates tables and items through the view, and places objects in cells. SetTableGroupList stores
 * the result and rebuilds AllTableInfo, one entry per physical Z position, from the derived
 * class's text methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 3Dグリッドビューに表示する一つのビュー (コンテンツ) の基底クラスです。
	/// メディアオブジェクトを、派生クラスが決める配置パラメータに従ってテーブルに並べます。
	/// </summary>
	/// <remarks>
	/// <para>
	/// 配置は <see cref="LayoutObjects"/> で行います。各オブジェクトの相関値を軸ごとの
	/// <see cref="LogicalSplitParam"/> で論理位置に分け、Z 軸のグループの論理位置ごとにテーブルグループ、
	/// Z 軸の論理位置ごとにテーブルを作ります。論理位置 (X, Y) が同じオブジェクトは一つのセルに入り、
	/// <see cref="SpreadYCellLayoutRule"/> に従って複数の行に並びます。
	/// </para>
	/// <para>
	/// テーブル、アイテム、軸ラベルは <see cref="ContentsView"/> の Create～ メソッドで作り、
	/// プレゼンタは <see cref="PresenterFactory"/> で作ります。
	/// </para>
	/// </remarks>
	public abstract class GridView3DContents : Component
	{
		#region フィールド

		private GridView3DHeaderInfo m_headerInfo;
		private bool m_showOneGroup;
		private int m_maximumVisibleTableCount = 100;
		private bool m_canSelectRow = true;
		private bool m_canSelectColumn = true;
		private bool m_canSelectTable = true;
		private bool m_canSelectDepth = true;
		private bool m_canSearch = true;
		private bool m_canSelect = true;
		private GridView3DPresenterFactory m_presenterFactory;
		private IGridView3DItemPresenter m_itemPresenter;
		private IGridView3DAxisLabelPresenter m_axisLabelPresenter;
		private GridView3DLayoutParam m_layoutParam;
		private GridView3DTableGroupList m_tableGroupList;
		private readonly ObservableCollection<GridView3DTableInfo> m_allTableInfo = new ObservableCollection<GridView3DTableInfo>();
		private IGridView3D m_contentsView;
		private GridViewState m_gridViewState;
		private MediaObjectBase m_focusedObject;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// GridView3DContents クラスの新しいインスタンスを初期化します。
		/// </summary>
		protected GridView3DContents()
		{
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// ビューの名前、説明、画像などの表示用の情報を取得または設定します。
		/// </summary>
		public GridView3DHeaderInfo HeaderInfo
		{
			get { return m_headerInfo; }
			set { m_headerInfo = value; }
		}

		/// <summary>
		/// すべてのテーブルを一つのテーブルグループにまとめるかどうかを取得または設定します。初期値は false です。
		/// </summary>
		/// <remarks>
		/// true の場合、Z 軸のグループの分割方法は使わず、すべてのテーブルが X 軸と Y 軸の配置を共有します。
		/// </remarks>
		public bool ShowOneGroup
		{
			get { return m_showOneGroup; }
			set { m_showOneGroup = value; }
		}

		/// <summary>
		/// 一度に表示するテーブルの最大数を取得または設定します。初期値は 100 です。
		/// </summary>
		public int MaximumVisibleTableCount
		{
			get { return m_maximumVisibleTableCount; }
			set { m_maximumVisibleTableCount = value; }
		}

		/// <summary>
		/// 行単位の選択ができるかどうかを取得または設定します。初期値は true です。
		/// </summary>
		public bool CanSelectRow
		{
			get { return m_canSelectRow; }
			set { m_canSelectRow = value; }
		}

		/// <summary>
		/// 列単位の選択ができるかどうかを取得または設定します。初期値は true です。
		/// </summary>
		public bool CanSelectColumn
		{
			get { return m_canSelectColumn; }
			set { m_canSelectColumn = value; }
		}

		/// <summary>
		/// テーブル単位の選択ができるかどうかを取得または設定します。初期値は true です。
		/// </summary>
		public bool CanSelectTable
		{
			get { return m_canSelectTable; }
			set { m_canSelectTable = value; }
		}

		/// <summary>
		/// 奥行き方向の選択ができるかどうかを取得または設定します。初期値は true です。
		/// </summary>
		public bool CanSelectDepth
		{
			get { return m_canSelectDepth; }
			set { m_canSelectDepth = value; }
		}

		/// <summary>
		/// このビューで検索 (絞り込み) ができるかどうかを取得または設定します。初期値は true です。
		/// </summary>
		public bool CanSearch
		{
			get { return m_canSearch; }
			set { m_canSearch = value; }
		}

		/// <summary>
		/// このビューを選択できるかどうかを取得または設定します。初期値は true です。
		/// </summary>
		public bool CanSelect
		{
			get { return m_canSelect; }
			set { m_canSelect = value; }
		}

		/// <summary>
		/// 深度パネルに日付を表示できるかどうかを取得します。既定では true です。
		/// </summary>
		public virtual bool ShowDateOnDepthPanel
		{
			get { return true; }
		}

		/// <summary>
		/// アイテムと軸ラベルのプレゼンタを作るファクトリを取得または設定します。
		/// </summary>
		/// <remarks>
		/// プレゼンタは最初の配置のときに作り、以後の配置で使い回します。設定し直すと、次の配置で作り直します。
		/// </remarks>
		public GridView3DPresenterFactory PresenterFactory
		{
			get { return m_presenterFactory; }
			set
			{
				m_presenterFactory = value;
				m_itemPresenter = null;
				m_axisLabelPresenter = null;
			}
		}

		/// <summary>
		/// 配置パラメータを取得します。
		/// </summary>
		/// <remarks>
		/// <see cref="LayoutObjects"/> のたびに <see cref="CreateLayoutParam"/> で作り直します。
		/// まだ配置していない場合は、最初に取得したときに作ります。
		/// </remarks>
		public GridView3DLayoutParam LayoutParam
		{
			get
			{
				if (m_layoutParam == null)
				{
					m_layoutParam = this.CreateLayoutParam();
				}
				return m_layoutParam;
			}
		}

		/// <summary>
		/// 配置したテーブルグループ列を取得します。まだ配置していない場合は null です。
		/// </summary>
		public GridView3DTableGroupList TableGroupList
		{
			get { return m_tableGroupList; }
		}

		/// <summary>
		/// すべてのテーブルグループのテーブルを、Z 方向の物理位置の順に取得します。
		/// </summary>
		public IEnumerable<GridView3DTable> AllTables
		{
			get
			{
				// This is an iterator, so the null check runs when enumeration starts, not when
				// the property is read; before any layout it yields nothing.
				if (m_tableGroupList == null)
				{
					yield break;
				}

				foreach (GridView3DTableGroup group in m_tableGroupList.Items)
				{
					foreach (GridView3DTable table in group.Items)
					{
						yield return table;
					}
				}
			}
		}

		/// <summary>
		/// Z 方向の物理位置ごとの表示用の情報を、物理位置の順に取得します。
		/// </summary>
		/// <remarks>
		/// <see cref="SetTableGroupList"/> のたびに中身を作り直します。コレクションのインスタンスは変わりません。
		/// </remarks>
		public ObservableCollection<GridView3DTableInfo> AllTableInfo
		{
			get { return m_allTableInfo; }
		}

		/// <summary>
		/// このコンテンツを表示するビューを取得または設定します。
		/// </summary>
		public IGridView3D ContentsView
		{
			get { return m_contentsView; }
			set { m_contentsView = value; }
		}

		/// <summary>
		/// 次に表示するときに戻すビューの状態を取得または設定します。戻さない場合は null です。
		/// </summary>
		public GridViewState GridViewState
		{
			get { return m_gridViewState; }
			set { m_gridViewState = value; }
		}

		/// <summary>
		/// 次に表示するときにフォーカスを与えるオブジェクトを取得または設定します。
		/// </summary>
		public MediaObjectBase FocusedObject
		{
			get { return m_focusedObject; }
			set { m_focusedObject = value; }
		}

		#endregion

		#region 公開メソッド

		/// <summary>
		/// 指定した Z 方向の物理位置の説明を返します。
		/// </summary>
		/// <param name="realZ">Z 方向の物理位置。</param>
		/// <param name="logicalGroup">その物理位置の Z 軸の論理位置。</param>
		/// <param name="outHasNextGroupBorder">論理位置の境界にかかる場合に true を返すための引数。</param>
		/// <returns>説明。<paramref name="logicalGroup"/> が物理位置の論理位置と一致しない場合は null。</returns>
		public abstract string GetZInfoText(int realZ, int logicalGroup, ref bool outHasNextGroupBorder);

		/// <summary>
		/// 指定した Z 方向の物理位置の月日を表す文字列を返します。既定では空の文字列を返します。
		/// </summary>
		/// <param name="realZ">Z 方向の物理位置。</param>
		/// <param name="logicalGroup">その物理位置の Z 軸の論理位置。</param>
		/// <returns>月日を表す文字列。</returns>
		public virtual string GetZMonthDayText(int realZ, int logicalGroup)
		{
			return string.Empty;
		}

		/// <summary>
		/// 指定したオブジェクトを配置してテーブルグループ列を作り、このコンテンツのテーブルグループ列として
		/// 設定したうえで <see cref="ContentsView"/> に表示させます。
		/// </summary>
		/// <param name="objects">配置するオブジェクト。</param>
		/// <param name="correlation">計算機と要素から相関値を返す関数 (ライブラリの計算済みの値)。</param>
		/// <remarks>
		/// 配置パラメータは <see cref="CreateLayoutParam"/> で作り直します。
		/// ビューの状態 (<see cref="GridViewState"/>、<see cref="FocusedObject"/>) は戻しません。
		/// </remarks>
		public void LayoutObjects(IEnumerable<MediaObjectBase> objects, Func<ICorrelationCalculator, MediaObjectBase, int> correlation)
		{
			// ContentsView and PresenterFactory must be set before this call, because both are
			// dereferenced here.
			IGridView3D view = m_contentsView;
			// The parameters are rebuilt before BuildTableGroups, which reads them from
			// m_layoutParam instead of taking them as an argument.
			m_layoutParam = this.CreateLayoutParam();

			// The presenters are created only when missing, and one instance of each is shared by
			// every item and every table's axis label built below.
			if (m_itemPresenter == null)
			{
				m_itemPresenter = m_presenterFactory.CreateItemPresenter();
			}
			if (m_axisLabelPresenter == null)
			{
				m_axisLabelPresenter = m_presenterFactory.CreateAxisLabelPresenter();
			}

			GridView3DTableGroupList tableGroupList = view.CreateTableGroupList();
			this.BuildTableGroups(view, tableGroupList, objects, correlation);

			// AllTableInfo already reflects the new list by the time the view attaches it.
			this.SetTableGroupList(tableGroupList);
			view.AttachTableGroupList(tableGroupList);
		}

		/// <summary>
		/// このコンテンツのテーブルグループ列を設定し、<see cref="AllTableInfo"/> を作り直します。
		/// ビューへの表示は行いません。
		/// </summary>
		/// <param name="tableGroupList">テーブルグループ列。</param>
		public void SetTableGroupList(GridView3DTableGroupList tableGroupList)
		{
			m_tableGroupList = tableGroupList;
			this.UpdateAllTableInfo();
		}

		#endregion

		#region 派生クラスで実装するメソッド

		/// <summary>
		/// アイテムの数を表す文字列を返します。
		/// </summary>
		/// <param name="count">アイテムの数。</param>
		/// <returns>アイテムの数を表す文字列。</returns>
		protected abstract string GetItemCountText(int count);

		/// <summary>
		/// 配置パラメータを作って返します。
		/// </summary>
		/// <returns>配置パラメータ。</returns>
		protected abstract GridView3DLayoutParam CreateLayoutParam();

		#endregion

		#region Dispose

		/// <summary>
		/// 使用しているリソースを解放します。
		/// </summary>
		/// <param name="disposing">マネージ リソースも解放する場合は true。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Both presenters came from this object's factory calls, so they are disposed here
				// when they implement IDisposable; the factory and the view are left alone.
				IDisposable itemPresenter = m_itemPresenter as IDisposable;
				if (itemPresenter != null)
				{
					itemPresenter.Dispose();
				}
				IDisposable axisLabelPresenter = m_axisLabelPresenter as IDisposable;
				if (axisLabelPresenter != null)
				{
					axisLabelPresenter.Dispose();
				}
				m_itemPresenter = null;
				m_axisLabelPresenter = null;
			}
			base.Dispose(disposing);
		}

		#endregion

		#region 配置

		/// <summary>
		/// 一つのオブジェクトの相関値と論理位置です。
		/// </summary>
		private sealed class Placement
		{
			public MediaObjectBase Target;
			/// <summary>
			/// Input order of the object, used as the last tie-breaker inside a cell.
			/// </summary>
			public int Order;
			/// <summary>
			/// Raw correlation values on X and Y, kept for ordering objects inside a cell; Z and
			/// the group keep only logical positions.
			/// </summary>
			public int XValue;
			public int YValue;
			public int XLogical;
			public int YLogical;
			public int ZLogical;
			/// <summary>
			/// Always 0 when ShowOneGroup is set.
			/// </summary>
			public int GroupLogical;
		}

		/// <summary>
		/// 一つのテーブルグループに入るオブジェクトと、その Z 方向の物理位置です。
		/// </summary>
		private sealed class GroupPlan
		{
			public List<Placement> Members;
			/// <summary>
			/// This group's Z logical positions as returned by ArrangeLogicalPositions; a position
			/// with no objects in this group gets no table.
			/// </summary>
			public List<int> ZPositions;
			/// <summary>
			/// Index in the shared Z axis of this group's first Z position, so the plan's position
			/// i sits at physical Z FirstRealZ + i.
			/// </summary>
			public int FirstRealZ;
		}

		/// <summary>
		/// オブジェクトを配置して、テーブルグループ列にテーブルグループ、テーブル、アイテムを加えます。
		/// </summary>
		private void BuildTableGroups(IGridView3D view, GridView3DTableGroupList tableGroupList, IEnumerable<MediaObjectBase> objects, Func<ICorrelationCalculator, MediaObjectBase, int> correlation)
		{
			GridView3DLayoutParam layoutParam = m_layoutParam;
			LogicalSplitParam xParam = layoutParam.XAxisSplitParam;
			LogicalSplitParam yParam = layoutParam.YAxisSplitParam;
			LogicalSplitParam zParam = layoutParam.ZAxisSplitParam;
			LogicalSplitParam groupParam = layoutParam.ZAxisGroupSplitParam;

			// Correlation values and logical positions of every object.
			Dictionary<int, List<Placement>> membersOfGroup = new Dictionary<int, List<Placement>>();
			// Order numbers follow the enumeration of objects, so they record input order for
			// tie-breaking.
			int order = 0;
			foreach (MediaObjectBase target in objects)
			{
				Placement placement = new Placement();
				placement.Target = target;
				placement.Order = order++;
				// The correlation function is called once per axis per object, each time with that
				// axis's calculator.
				placement.XValue = correlation(xParam.Calculator, target);
				placement.YValue = correlation(yParam.Calculator, target);
				placement.XLogical = xParam.GetLogicalPosition(placement.XValue);
				placement.YLogical = yParam.GetLogicalPosition(placement.YValue);
				placement.ZLogical = zParam.GetLogicalPosition(correlation(zParam.Calculator, target));
				// With ShowOneGroup every object falls in group 0, and the group calculator is
				// never called.
				placement.GroupLogical = m_showOneGroup ? 0 : groupParam.GetLogicalPosition(correlation(groupParam.Calculator, target));

				List<Placement> members;
				if (!membersOfGroup.TryGetValue(placement.GroupLogical, out members))
				{
					members = new List<Placement>();
					membersOfGroup.Add(placement.GroupLogical, members);
				}
				members.Add(placement);
			}

			// In one-group mode the key 0 is used as is, and the list is empty when there are no
			// objects; otherwise the group parameter orders the keys, and the loop below also
			// handles returned positions that have no objects.
			List<int> groupPositions = m_showOneGroup
				? new List<int>(membersOfGroup.Keys)
				: groupParam.ArrangeLogicalPositions(membersOfGroup.Keys);

			// Z positions of the whole list: the tables of each group in Z order, group after group.
			// A group position with no objects keeps one empty Z position.
			List<int> zLogicalPositions = new List<int>();
			List<GroupPlan> plans = new List<GroupPlan>();
			foreach (int groupPosition in groupPositions)
			{
				List<Placement> members;
				// The placeholder Z logical position comes from the lower bound of the group's
				// correlation range; no plan is made for it, so it has no table group.
				if (!membersOfGroup.TryGetValue(groupPosition, out members))
				{
					int firstValue = groupParam.ConvertLogicalToCorrelationValueRange(groupPosition).LowerBound;
					zLogicalPositions.Add(zParam.GetLogicalPosition(firstValue));
					continue;
				}

				GroupPlan plan = new GroupPlan();
				plan.Members = members;
				plan.ZPositions = zParam.ArrangeLogicalPositions(GetLogicals(members, delegate(Placement placement) { return placement.ZLogical; }));
				// FirstRealZ is read before appending, so it is this group's offset in the whole Z
				// list: groups with 3 and 2 Z positions get 0 and 3.
				plan.FirstRealZ = zLogicalPositions.Count;
				zLogicalPositions.AddRange(plan.ZPositions);
				plans.Add(plan);
			}

			// Every Z position is one cell deep, so physical Z equals the index in
			// zLogicalPositions.
			int[] zSizes = new int[zLogicalPositions.Count];
			for (int i = 0; i < zSizes.Length; i++)
			{
				zSizes[i] = 1;
			}
			// One Z layout covers all groups and goes into every group's layout, so physical Z
			// numbers are shared across the whole list.
			AxisLayoutInfo zAxisLayoutInfo = new AxisLayoutInfo(zLogicalPositions, zSizes, zParam.IsAscending);

			foreach (GroupPlan plan in plans)
			{
				// Groups are added in arranged order; placeholder positions add nothing here.
				tableGroupList.Items.Add(this.BuildTableGroup(view, plan, zAxisLayoutInfo));
			}
		}

		/// <summary>
		/// 一つのテーブルグループの X 軸と Y 軸の配置を決め、テーブルとアイテムを作ります。
		/// </summary>
		private GridView3DTableGroup BuildTableGroup(IGridView3D view, GroupPlan plan, AxisLayoutInfo zAxisLayoutInfo)
		{
			GridView3DLayoutParam layoutParam = m_layoutParam;
			LogicalSplitParam xParam = layoutParam.XAxisSplitParam;
			LogicalSplitParam yParam = layoutParam.YAxisSplitParam;
			SpreadYCellLayoutRule rule = layoutParam.CellLayoutRule;

			// X and Y positions come only from this group's members, so groups can differ in
			// columns and rows, while all tables in one group share them.
			List<int> xPositions = xParam.ArrangeLogicalPositions(GetLogicals(plan.Members, delegate(Placement placement) { return placement.XLogical; }));
			List<int> yPositions = yParam.ArrangeLogicalPositions(GetLogicals(plan.Members, delegate(Placement placement) { return placement.YLogical; }));

			// Cells: Z logical -> X logical -> Y logical -> objects.
			Dictionary<int, Dictionary<int, Dictionary<int, List<Placement>>>> cells = new Dictionary<int, Dictionary<int, Dictionary<int, List<Placement>>>>();
			// Objects with equal Z, X and Y logical positions end up in one cell list.
			foreach (Placement placement in plan.Members)
			{
				Dictionary<int, Dictionary<int, List<Placement>>> columns;
				if (!cells.TryGetValue(placement.ZLogical, out columns))
				{
					columns = new Dictionary<int, Dictionary<int, List<Placement>>>();
					cells.Add(placement.ZLogical, columns);
				}
				Dictionary<int, List<Placement>> column;
				if (!columns.TryGetValue(placement.XLogical, out column))
				{
					column = new Dictionary<int, List<Placement>>();
					columns.Add(placement.XLogical, column);
				}
				List<Placement> cell;
				if (!column.TryGetValue(placement.YLogical, out cell))
				{
					cell = new List<Placement>();
					column.Add(placement.YLogical, cell);
				}
				cell.Add(placement);
			}

			// Each X position is as wide as its widest cell, each Y position as tall as its tallest
			// cell, over all tables of the group.
			Dictionary<int, int> widths = new Dictionary<int, int>();
			foreach (int x in xPositions)
			{
				// Each X position starts at the rule's column count for an empty cell, so no
				// column is narrower than that.
				widths[x] = rule.GetColumnCount(0);
			}
			foreach (Dictionary<int, Dictionary<int, List<Placement>>> columns in cells.Values)
			{
				foreach (KeyValuePair<int, Dictionary<int, List<Placement>>> column in columns)
				{
					foreach (List<Placement> cell in column.Value.Values)
					{
						// The widest cell across all tables of the group sets the column width, so
						// one crowded cell widens that column in every table.
						widths[column.Key] = Math.Max(widths[column.Key], rule.GetColumnCount(cell.Count));
					}
				}
			}

			Dictionary<int, int> heights = new Dictionary<int, int>();
			foreach (int y in yPositions)
			{
				// Each Y position starts at 1, so an empty row still takes one cell.
				heights[y] = 1;
			}
			foreach (Dictionary<int, Dictionary<int, List<Placement>>> columns in cells.Values)
			{
				foreach (KeyValuePair<int, Dictionary<int, List<Placement>>> column in columns)
				{
					foreach (KeyValuePair<int, List<Placement>> cell in column.Value)
					{
						// The row count uses the column's final width, not the cell's own column
						// count, which matches the k / width placement below; this is why heights
						// are computed after widths.
						int rowCount = SpreadYCellLayoutRule.GetRowCount(cell.Value.Count, widths[column.Key]);
						heights[cell.Key] = Math.Max(heights[cell.Key], rowCount);
					}
				}
			}

			// Sizes are listed in arranged order so AxisLayoutInfo can turn them into start
			// positions.
			AxisLayoutInfo xAxisLayoutInfo = new AxisLayoutInfo(xPositions, GetSizes(xPositions, widths), xParam.IsAscending);
			AxisLayoutInfo yAxisLayoutInfo = new AxisLayoutInfo(yPositions, GetSizes(yPositions, heights), yParam.IsAscending);
			GridView3DTableGroup group = new GridView3DTableGroup(
				new GridView3DTableGroupLayout(xAxisLayoutInfo, yAxisLayoutInfo, zAxisLayoutInfo));

			// Every table in the group gets the same logical and physical size, even when its own
			// cells are sparse.
			Size logicalSize = new Size(xPositions.Count, yPositions.Count);
			Size physicalSize = new Size(xAxisLayoutInfo.Length, yAxisLayoutInfo.Length);
			Comparison<Placement> comparison = CreateCellOrder(xParam, yParam);

			for (int i = 0; i < plan.ZPositions.Count; i++)
			{
				Dictionary<int, Dictionary<int, List<Placement>>> columns;
				if (!cells.TryGetValue(plan.ZPositions[i], out columns))
				{
					// An empty Z position between tables gets no table.
					continue;
				}

				// Tables get consecutive GroupIndex values, but their physical Z is FirstRealZ +
				// i, so skipped Z positions leave physical Z values with no table.
				GridView3DTable table = view.CreateTable(logicalSize, physicalSize, plan.FirstRealZ + i,
					view.CreateAxisLabel(m_axisLabelPresenter));
				table.Group = group;
				table.GroupIndex = group.Items.Count;
				group.Items.Add(table);

				foreach (int x in xPositions)
				{
					Dictionary<int, List<Placement>> column;
					if (!columns.TryGetValue(x, out column))
					{
						continue;
					}

					// The start and width come from the group's X layout, so items wrap at the
					// width the column shares across tables.
					int firstRealX = xAxisLayoutInfo.GetRealAt(x);
					int width = xAxisLayoutInfo.GetRealSizeAt(x);
					foreach (int y in yPositions)
					{
						List<Placement> cell;
						if (!column.TryGetValue(y, out cell))
						{
							continue;
						}

						int firstRealY = yAxisLayoutInfo.GetRealAt(y);
						// Sorting before numbering decides which object takes which slot in the
						// cell.
						cell.Sort(comparison);
						for (int k = 0; k < cell.Count; k++)
						{
							// Slots fill left to right, then downward: with width 3 and a cell
							// starting at (4, 2), k = 4 goes to (5, 3).
							Point physicalPosition = new Point(firstRealX + k % width, firstRealY + k / width);
							GridView3DItem item = view.CreateItem(cell[k].Target, m_itemPresenter, physicalPosition);
							item.OwnerTable = table;
							table.Items.Add(item);
						}
					}
				}
			}

			return group;
		}

		/// <summary>
		/// セル内のオブジェクトの順序を返します。X 軸、Y 軸の相関値の順 (各軸の並び順)、同じ値なら渡された順です。
		/// </summary>
		private static Comparison<Placement> CreateCellOrder(LogicalSplitParam xParam, LogicalSplitParam yParam)
		{
			bool xAscending = xParam.IsAscending;
			bool yAscending = yParam.IsAscending;
			return delegate(Placement a, Placement b)
			{
				// A descending axis swaps the operands instead of negating the result.
				int result = xAscending ? a.XValue.CompareTo(b.XValue) : b.XValue.CompareTo(a.XValue);
				if (result == 0)
				{
					result = yAscending ? a.YValue.CompareTo(b.YValue) : b.YValue.CompareTo(a.YValue);
				}
				if (result == 0)
				{
					// Order is unique per object, so two different objects never compare equal and
					// the unstable List.Sort still gives a fixed result.
					result = a.Order.CompareTo(b.Order);
				}
				return result;
			};
		}

		/// <summary>
		/// オブジェクトの、指定した軸の論理位置を返します。
		/// </summary>
		private static IEnumerable<int> GetLogicals(List<Placement> placements, Converter<Placement, int> logicalOf)
		{
			// Yields one value per object, duplicates included, and leaves it to
			// ArrangeLogicalPositions to reduce them.
			foreach (Placement placement in placements)
			{
				yield return logicalOf(placement);
			}
		}

		/// <summary>
		/// 論理位置の順に、それぞれが占める物理位置の数を返します。
		/// </summary>
		private static List<int> GetSizes(List<int> positions, Dictionary<int, int> sizeOfPosition)
		{
			List<int> sizes = new List<int>(positions.Count);
			foreach (int position in positions)
			{
				// The widths and heights dictionaries are seeded for every arranged position, so
				// this lookup finds each position.
				sizes.Add(sizeOfPosition[position]);
			}
			return sizes;
		}

		/// <summary>
		/// テーブルグループ列から、Z 方向の物理位置ごとの表示用の情報を作り直します。
		/// </summary>
		private void UpdateAllTableInfo()
		{
			// The list is cleared first, so a null or empty table group list leaves AllTableInfo
			// empty.
			m_allTableInfo.Clear();

			if (m_tableGroupList == null || m_tableGroupList.Items.Count == 0)
			{
				return;
			}

			// Maps each physical Z position to the table there; placeholder Z positions get no
			// entry.
			Dictionary<int, GridView3DTable> tableAtRealZ = new Dictionary<int, GridView3DTable>();
			foreach (GridView3DTable table in this.AllTables)
			{
				tableAtRealZ[table.PhysicalZPosition] = table;
			}

			// Groups built by BuildTableGroups share one Z layout, so the first group's layout is
			// used for all Z positions.
			AxisLayoutInfo zAxisLayoutInfo = m_tableGroupList.Items[0].Layout.ZAxisLayoutInfo;
			for (int realZ = 0; realZ < zAxisLayoutInfo.Length; realZ++)
			{
				GridView3DTable table;
				// TryGetValue leaves table null where no table sits at this Z; the entry is still
				// added, with an item count of 0.
				tableAtRealZ.TryGetValue(realZ, out table);

				int logicalZ = zAxisLayoutInfo.GetLogicalAt(realZ);
				bool hasNextGroupBorder = false;
				// The flag starts false for each position and is only set by the derived class.
				string description = this.GetZInfoText(realZ, logicalZ, ref hasNextGroupBorder);
				string monthDay = this.GetZMonthDayText(realZ, logicalZ);
				string itemCountText = this.GetItemCountText(table == null ? 0 : table.Items.Count);

				m_allTableInfo.Add(new GridView3DTableInfo(table, description, itemCountText, monthDay));
			}
		}

		#endregion
	}
}
