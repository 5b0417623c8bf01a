/*
 * Moves the camera of a 3D grid view over tables that stand one behind another along Z, with the
 * items of each table laid out in cells on its XY plane. The controller keeps the current front
 * table and a clamp rectangle for the camera. Scroll and jump methods work out a target position,
 * clamp it with AdjustCameraPosition, then set it directly or animate it with a blocking loop that
 * calls Camera.Update. Afterwards they recompute the scrollable-direction flags and raise the
 * view's scroll event. When the front table changes, UpdateCameraMovableArea must run before
 * clamping, and OnFrontTableChanged frees images and hands the key cursor the new table.
 */
#region Using Directives

using System;
using System.Runtime.InteropServices;
using System.Windows.Media.Media3D;
using System.Drawing;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

#endregion

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls {
	public class GridView3DController {

		#region Fields

		/// <summary>
		/// Owning view, non-null from the constructor on; every camera, size, cursor and table-list
		/// value is read from it.
		/// </summary>
		private GridView3D m_view;
		/// <summary>
		/// Table the camera currently faces. It is null when there is no table list, when a
		/// requested index is not found, or before any table has been brought forward; most scroll
		/// methods do nothing while it is null.
		/// </summary>
		private GridView3DMiraclesTable m_frontTable;
		/// <summary>
		/// Allowed camera X/Y range, used upside down for Y: X runs from Left to Right, while Y
		/// runs from Top down to Top - Height. It stays (0,0,0,0) when there is no front table,
		/// which pins the camera to the origin in X and Y.
		/// </summary>
		private System.Windows.Rect m_movableAreaOfCamera;
		/// <summary>
		/// Cached flags reported by ScrollableDirections; only UpdateScrollableDirections writes
		/// them, so they are stale until it runs after a move.
		/// </summary>
		private Direction3D m_scrollableDirections;

		private bool m_changingKeyCursorTable;
		/// <summary>
		/// True only while JumpToInitialPosition runs. It suppresses some Camera.Update calls and
		/// makes JumpToKeyCursorPosition set the camera without animation.
		/// </summary>
		private bool m_initializingPosition;

		#endregion

		#region Constructors
		
		internal GridView3DController(GridView3D view) {

			if (view == null) {
				throw new ArgumentNullException("view");
			}

			m_view = view;
		}

		#endregion

		#region Properties
		
		/// <summary>
		/// Must be set before any animated camera, table or item move that covers a non-zero
		/// distance, because the animation loops read Duration from it.
		/// </summary>
		private GridView3DAnimationSettings m_animationSettings;
		public GridView3DAnimationSettings AnimationSettings {
			get { return m_animationSettings; }
			set { m_animationSettings = value; }
		}

		public Direction3D ScrollableDirections {
			get { return m_scrollableDirections; }
		}

		public GridView3DTable FrontTable {
			get { return m_frontTable; }
		}

		public GridView3DItem FocusedItem {
			get { return m_view.GetItemOnKeyCursor(); }
			// Only an item of the front table is accepted. The cursor is moved to the front table
			// first, so that the physical position that follows is read against that table.
			set {

				if (value == null) {
					throw new ArgumentNullException("value");
				}

				if (!value.OwnerTable.Equals(m_frontTable)) {
					throw new ArgumentOutOfRangeException("value", "最前面のテーブルに含まれるアイテムしか設定できません。");
				}
				
				if (!m_view.KeyCursor.Table.Equals(m_frontTable)) {
					m_view.KeyCursor.Table = m_frontTable;
				}

				Point physicalPosition = value.PhysicalPosition;
				m_view.KeyCursor.PhysicalPosition = physicalPosition;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Moves the camera sideways one view width per page, positive to the right and negative to
		/// the left. Each page is snapped to a cell boundary, stopped at the home X if it would
		/// jump past it, clamped, and then animated. With pages == 0 nothing moves, but the
		/// direction flags and the scroll event are still updated.
		/// </summary>
		public void ScrollX(int pages) {

			if (m_frontTable != null) {

				Size viewSize = m_view.Size;

				// sign is the opposite of the direction of pages: adding it to pages counts toward
				// zero, and subtracting width*sign moves right for positive pages.
				int sign = -1;

				if (pages < 0) {
					sign = +1;
				}

				// Home X, the same value GetInitialCameraPositionAt uses; a page that would jump
				// across it stops there instead.
				double tableCenterX = viewSize.Width * 0.5 - m_view.AxisYLabelWidth;

				while (pages != 0) {

					Point3D cameraPosition = m_view.Camera.Position;
					double positionX = cameraPosition.X;

					cameraPosition.X -= viewSize.Width * sign;

					if (sign < 0) {	// 後戻り
						var logicalWidth = m_view.ItemAreaSize.Width;
						// Snaps down to a cell boundary. Example: view 800, cell 100, label 40,
						// camera 360 moved to 1160: (1160-400)/100 truncates to 7, giving
						// 400+700-40 = 1060.
						cameraPosition.X = viewSize.Width / 2 + logicalWidth * (int)((cameraPosition.X - viewSize.Width / 2) / logicalWidth) - (double)m_view.AxisYLabelWidth;
					}
					else {
						var logicalWidth = m_view.ItemAreaSize.Width;
						// Snaps up to the next cell boundary by adding cell-1 before the
						// truncating division, then shifts back by half the view.
						cameraPosition.X = logicalWidth * (int)(((double)m_view.AxisYLabelWidth + (cameraPosition.X + viewSize.Width / 2 + logicalWidth - 1)) / logicalWidth) - viewSize.Width / 2;
					}

					if (positionX < tableCenterX && tableCenterX < cameraPosition.X) {
						cameraPosition.X = tableCenterX;
					}
					if (positionX > tableCenterX && tableCenterX > cameraPosition.X) {
						cameraPosition.X = tableCenterX;
					}

					AdjustCameraPosition(ref cameraPosition);
					MoveCameraWithAnimation(cameraPosition);

					pages = sign + pages;
					if (pages == 0) {
						break;
					}

					// Lets the UI handle pending messages between pages; no pending state in this
					// method is guarded against re-entry.
					System.Windows.Forms.Application.DoEvents();
				}

				Point3D cameraPosition2 = m_view.Camera.Position;

				UpdateScrollableDirections(cameraPosition2);

				m_view.RaiseScrollEvent();
			}
		}

		/// <summary>
		/// Vertical version of ScrollX. Rows run toward negative Y, so a positive page count lowers
		/// camera Y by one view height per page, snapped to a cell boundary and stopped at the home
		/// Y if it would jump past it.
		/// </summary>
		public void ScrollY(int pages) {
			if (m_frontTable != null) {

				Size viewSize = m_view.Size;

				int sign = -1;

				if (pages < 0) {
					sign = +1;
				}

				double axisXLabelHeight = m_view.AxisXLabelHeight;
				// Home Y, the same value as in GetInitialCameraPositionAt: the top row sits just
				// below the X-axis label strip.
				double tableCenterY = (double)axisXLabelHeight - (double)viewSize.Height * 0.5;

				while (pages != 0) {

					Point3D cameraPosition = m_view.Camera.Position;
					double positionY = cameraPosition.Y;

					double deltaY = (double)viewSize.Height * sign;
					cameraPosition.Y += deltaY;

					if (sign < 0) {	// 後戻り
						var logicalHeight = m_view.ItemAreaSize.Height;
						// Snaps to a row boundary by truncating (half height + Y)/cell, which
						// truncates toward zero, then re-adds the label height.
						cameraPosition.Y = logicalHeight * (int)((viewSize.Height / 2 + cameraPosition.Y) / logicalHeight) - viewSize.Height / 2 + (double)axisXLabelHeight;
					}
					else {
						// Snaps the other way; the "- cell + 1" term makes the truncating division
						// round outward for negative Y.
						cameraPosition.Y = viewSize.Height / 2 + m_view.ItemAreaSize.Height * (int)((cameraPosition.Y - viewSize.Height / 2 - m_view.ItemAreaSize.Height + 1 - (double)m_view.AxisXLabelHeight) / m_view.ItemAreaSize.Height);
					}

					if (positionY > tableCenterY && tableCenterY > cameraPosition.Y) {
						cameraPosition.Y = tableCenterY;
					}
					if (positionY < tableCenterY && tableCenterY < cameraPosition.Y) {
						cameraPosition.Y = tableCenterY;
					}

					AdjustCameraPosition(ref cameraPosition);
					MoveCameraWithAnimation(cameraPosition);

					pages = sign + pages;
					if (pages == 0) {
						break;
					}

					System.Windows.Forms.Application.DoEvents();
				}

				Point3D cameraPosition2 = m_view.Camera.Position;

				UpdateScrollableDirections(cameraPosition2);

				m_view.RaiseScrollEvent();
			}
		}


		/// <summary>
		/// Moves the front table forward by whole tables, positive toward later tables and negative
		/// toward earlier ones, crossing group boundaries. Zero moves nothing but still refreshes
		/// the flags and the event. It does nothing while there is no table list or front table.
		/// </summary>
		public void ScrollZ(int indexes) {

			if ((m_view.TableGroupList != null) && (m_frontTable != null)) {

				if (indexes > 0) {
					ScrollForward(indexes);
				}
				else if (indexes < 0) {
					ScrollBackward(indexes);
				}

				Point3D cameraPosition = m_view.Camera.Position;

				UpdateScrollableDirections(cameraPosition);

				m_view.RaiseScrollEvent();
			}
		}

		public void JumpToStartTable() {
			BringTableToFront(0);
		}

		/// <summary>
		/// Brings the last table of the last group forward. With no table list, index 0 is passed,
		/// and BringTableToFront then only clears the front table.
		/// </summary>
		public void JumpToEndTable() {
			int tableIndex = 0;

			GridView3D view;
			view = m_view;
			if (view.TableGroupList != null) {
				GridView3DTableGroup lastGroup = m_view.TableGroupList.Items[m_view.TableGroupList.Items.Count - 1];
				tableIndex = lastGroup.Items[lastGroup.Items.Count - 1].GroupListIndex;
			}

			BringTableToFront(tableIndex);
		}

		/// <summary>
		/// Puts the table whose GroupListIndex matches at the front without animation. Every table
		/// is placed back at DistanceBetweenTables * PhysicalZPosition, and tables earlier than the
		/// target are pushed back in Z by FocalLength + Thickness. The camera is then placed
		/// FocalLength in front of the target. A negative index or a missing list clears the front
		/// table.
		/// </summary>
		public void BringTableToFront(int tableIndex) {

			GridView3D view;
			view = m_view;
			if (view.TableGroupList != null && tableIndex >= 0) {

				bool containsTargetTable = false;

				foreach (GridView3DTableGroup tableGroup in view.TableGroupList.Items) {
					bool containsTargetTableInGroup = false;

					foreach (GridView3DMiraclesTable table in tableGroup.Items) {

						Point3D tablePosition = table.Position;
						tablePosition.Z = m_view.DistanceBetweenTables * table.PhysicalZPosition;
						if (table.GroupListIndex < tableIndex) {
							// Only earlier tables are pushed. Later tables keep their natural Z,
							// so they stay behind the target in view.
							tablePosition.Z -= m_view.Camera.FocalLength + GridView3DMiraclesTable.Thickness;
						}
						table.Position = tablePosition;

						if (table.GroupListIndex == tableIndex) {
							m_frontTable = table;
							containsTargetTableInGroup = true;
							containsTargetTable = true;

							// The clamp area has to be rebuilt for this table before
							// AdjustCameraPosition below reads it.
							UpdateCameraMovableArea(table);

							Point3D cameraPosition = m_view.Camera.Position;
							cameraPosition.Z = tablePosition.Z - m_view.Camera.FocalLength;
							AdjustCameraPosition(ref cameraPosition);
							m_view.Camera.Position = cameraPosition;
						}
					}

					// When group separators are ignored, a group is shown whenever m_frontTable
					// holds a table at the end of that group. Otherwise only the group that holds
					// the target is visible.
					if (m_view.IgnoreTableGroupSeparator) {
						SetTableGroupVisibility(tableGroup, m_frontTable != null);
					}
					else {
						SetTableGroupVisibility(tableGroup, containsTargetTableInGroup);
					}
				}

				// A non-negative index that no table has leaves no front table rather than keeping
				// the previous one.
				if (containsTargetTable == false) {
					m_frontTable = null;
				}

				OnFrontTableChanged();

				// The camera is not refreshed during initial positioning or state restore, because
				// those callers set the final position and update afterwards.
				if (!m_initializingPosition && !m_view.RestoringState) {
					view.Camera.Update();
				}

				Point3D cameraPosition2 = m_view.Camera.Position;

				UpdateScrollableDirections(cameraPosition2);

				m_view.RaiseScrollEvent();
			}
			else {
				m_frontTable = null;
				OnFrontTableChanged();
			}
		}

		public void BringTableToFront(GridView3DTable table) {
			BringTableToFront(table.GroupListIndex);
		}

		/// <summary>
		/// Sets the start position for focusedObject. If it has an item, its table comes to the
		/// front and the key cursor moves to it. Otherwise table 0 comes forward, the cursor is
		/// initialized, and the camera goes to the home position adjusted to show the cursor cell.
		/// The flag suppresses intermediate camera updates until the end.
		/// </summary>
		public void JumpToInitialPosition(MediaObjectBase focusedObject) {

			m_initializingPosition = true;

			GridView3DItem targetItem = m_view.GetItem(focusedObject);

			if (targetItem == null) {
				BringTableToFront(0);
				m_view.KeyCursorController.InitializeCursor();
			}
			else {
				GridView3DTable ownerTable = targetItem.OwnerTable;
				BringTableToFront(ownerTable.GroupListIndex);
				Point physicalPosition = targetItem.PhysicalPosition;
				m_view.KeyCursorController.MoveToPhysicalPosition(physicalPosition);
			}

			if (m_frontTable != null) {

				Point3D cameraPosition;

				cameraPosition = m_view.Camera.Position;
				// With a found item, the position left by the cursor move is kept; only the
				// fallback case recomputes it.
				if (targetItem == null) {
					cameraPosition = GetInitialCameraPositionAt(m_frontTable);
				}

				AdjustCameraPosition(ref cameraPosition);

				m_view.Camera.Position = cameraPosition;

				m_view.Camera.Update();

				Point3D currentPosition = m_view.Camera.Position;

				UpdateScrollableDirections(currentPosition);

				m_view.RaiseScrollEvent();
			}
			else {
				// No front table: the clamp area is reset to zero, so later clamps pin X/Y to 0.
				m_view.Camera.Update();
				UpdateCameraMovableArea(m_frontTable);

				Point3D currentPosition = m_view.Camera.Position;

				UpdateScrollableDirections(currentPosition);

				m_view.RaiseScrollEvent();
			}

			m_initializingPosition = false;
		}

		/// <summary>
		/// Captures the table list, front table and camera position; Restore only accepts the state
		/// back for the same list instance.
		/// </summary>
		public GridView3DState Save() {

			Point3D cameraPosition = m_view.Camera.Position;

			return new GridView3DState(m_view.TableGroupList, m_frontTable, cameraPosition);
		}

		public void Restore(GridView3DState state) {

			GridView3DTableGroupList tableGroupList = state.m_tableGroupList;

			// Reference equality is required, because the stored front table must belong to this
			// very list for its GroupListIndex to mean the same table.
			if (!object.ReferenceEquals(m_view.TableGroupList, tableGroupList)) {
				throw new InvalidOperationException("TableGroupListが一致しないと復元できない。");
			}

			GridView3DMiraclesTable frontTable = state.m_frontTable;

			if (frontTable != null) {

				GridView3DMiraclesTable frontTable2 = frontTable;

				this.BringTableToFront(frontTable2.GroupListIndex);
			}

			// The saved camera position overwrites the one BringTableToFront chose and is applied
			// without clamping or a refresh of the direction flags.
			Point3D cameraPosition = state.m_cameraPosition;

			m_view.Camera.Position = cameraPosition;
			
			m_view.Camera.Update();
		}

		/// <summary>
		/// Converts a target table into a relative step count for ScrollZ. Example: front index 2,
		/// target 5 gives +3. With no front table, ScrollZ ignores the call.
		/// </summary>
		public void ScrollToTable(GridView3DTable targetTable) {

			int indexes = targetTable.GroupListIndex;

			GridView3DMiraclesTable frontTable = m_frontTable;
			if (frontTable != null) {
				indexes -= frontTable.GroupListIndex;
			}

			ScrollZ(indexes);
		}

		/// <summary>
		/// Scrolls by the smallest X/Y shift that brings the item's cell fully into the visible
		/// area outside the axis label strips, then animates. The target is not clamped, and no
		/// scroll event is raised.
		/// </summary>
		public void ScrollToItem(GridView3DItem targetItem) {

			GridView3DMiraclesItem miraclesItem = (GridView3DMiraclesItem)targetItem;

			GridView3D view = m_view;

			System.Windows.Size thumbnailSize = view.ItemAreaSize;

			// World rectangle of the cell: rows go toward negative Y, so row y covers Y from
			// -(y+1)*height up to -y*height.
			Rectangle itemBounds = new Rectangle(
				(int)((view.ItemAreaSize.Width) * targetItem.PhysicalPosition.X),
				(int) ((view.ItemAreaSize.Height) * (-1 - targetItem.PhysicalPosition.Y)),
				(int)thumbnailSize.Width,
				(int)thumbnailSize.Height);

			Size viewSize = m_view.Size;

			Point3D cameraPosition = m_view.Camera.Position;
			Rectangle viewBounds = new Rectangle(
				(int)(cameraPosition.X - viewSize.Width / 2 + (double)m_view.AxisYLabelWidth),
				(int)(cameraPosition.Y - viewSize.Height / 2),
				viewSize.Width - m_view.AxisYLabelWidth,
				viewSize.Height - m_view.AxisXLabelHeight);

			// A cell at least as wide as the visible area cannot fit, so the camera is offset by
			// the item's own X instead of by an edge.
			if (itemBounds.Width >= viewBounds.Width) {
				cameraPosition.X = miraclesItem.Position.X + cameraPosition.X;
			}
			else if (viewBounds.Left > itemBounds.Left) {
				cameraPosition.X += (itemBounds.Left - viewBounds.Left);
			}
			else if (viewBounds.Right < itemBounds.Right) {
				cameraPosition.X += (itemBounds.Right - viewBounds.Right);
			}

			if (itemBounds.Height >= viewBounds.Height) {
				cameraPosition.Y = miraclesItem.Position.Y + cameraPosition.Y;
			}
			else if (viewBounds.Top > itemBounds.Top) {
				cameraPosition.Y += (itemBounds.Top - viewBounds.Top);
			}
			else if (viewBounds.Bottom < itemBounds.Bottom) {
				cameraPosition.Y += (itemBounds.Bottom - viewBounds.Bottom);
			}

			MoveCameraWithAnimation(cameraPosition);
		}

		/// <summary>
		/// Flies the camera to the item's X/Y at a Z distance of FocalLength/sizeRatio in front of
		/// it. Example: sizeRatio 2 places the camera at half the table viewing distance.
		/// </summary>
		public void ZoomToItem(GridView3DItem targetItem, double sizeRatio) {

			GridView3DMiraclesItem miraclesItem = (GridView3DMiraclesItem)targetItem;

			Point3D cameraPosition = miraclesItem.Position;
			cameraPosition = new Point3D(cameraPosition.X, miraclesItem.Position.Y, cameraPosition.Z - m_view.Camera.FocalLength / sizeRatio);

			MoveCameraWithAnimation(cameraPosition);
		}

		/// <summary>
		/// Returns the camera from an item close-up to the normal table viewing distance, centered
		/// on the item as far as the clamp area allows.
		/// </summary>
		public void ZoomOutFromItem(GridView3DItem targetItem) {

			GridView3DMiraclesTable miraclesTable = (GridView3DMiraclesTable)targetItem.OwnerTable;
			GridView3DMiraclesItem miraclesItem = (GridView3DMiraclesItem)targetItem;

			Point3D cameraPosition = new Point3D();

			cameraPosition.X = miraclesItem.Position.X;
			cameraPosition.Y = miraclesItem.Position.Y;
			cameraPosition.Z = miraclesTable.Position.Z - m_view.Camera.FocalLength;

			AdjustCameraPosition(ref cameraPosition);

			MoveCameraWithAnimation(cameraPosition);
		}

		/// <summary>
		/// Moves the item itself, not the camera, to a point FocalLength/sizeRatio in front of the
		/// camera. Its Y is offset so that the thumbnail part, not the whole item, lines up with
		/// the camera.
		/// </summary>
		public void MagnifyItem(GridView3DItem targetItem, double sizeRatio) {

			GridView3D view = m_view;
			GridView3DMiraclesItem miraclesItem = (GridView3DMiraclesItem)targetItem;

			if (miraclesItem != null) {
				Point3D moveTo = new Point3D();

				moveTo.X = view.Camera.Position.X;

				Size3D itemSize = view.ItemSize;

				Rectangle itemBounds = view.ItemThumbnailBounds;

				// Offset of the thumbnail centre from half the item height. Example: thumbnail Top
				// 10, Bottom 90, item height 120 gives (100-120)/2 = -10.
				double miraclesItemDecentering = ((double)itemBounds.Bottom + itemBounds.Top - itemSize.Y) * 0.5;

				moveTo.Y = m_view.Camera.Position.Y + miraclesItemDecentering;
				moveTo.Z = m_view.Camera.Position.Z + m_view.Camera.FocalLength / sizeRatio;

				MoveItemWithAnimation(miraclesItem, moveTo);
			}
		}

		/// <summary>
		/// Animates an item back to the slot its owner table computes for it, undoing MagnifyItem.
		/// </summary>
		public void ResetItemMagnification(GridView3DItem targetItem) {

			GridView3DMiraclesItem miraclesItem = (GridView3DMiraclesItem)targetItem;
			if (miraclesItem != null) {

				GridView3DMiraclesTable miraclesTable = (GridView3DMiraclesTable)miraclesItem.OwnerTable;

				if (miraclesTable != null) {
					Point3D moveTo = miraclesTable.GetItemPosition(miraclesItem);
					MoveItemWithAnimation(miraclesItem, moveTo);
				}
			}
		}

		/// <summary>
		/// Projects the item's centre to screen pixels using only its X/Y offset from the camera,
		/// ignoring perspective. World Y grows upward while view Y grows downward, hence the
		/// reversed subtraction for Y.
		/// </summary>
		public Point GetItemInfo(GridView3DItem item) {

			Size viewSize = m_view.Size;

			Point3D cameraPosition = m_view.Camera.Position;

			GridView3DMiraclesItem miraclesItem = (GridView3DMiraclesItem)item;

			Point3D itemPosition = miraclesItem.Position;

			double itemDecentering = cameraPosition.Y - itemPosition.Y;
			double itemCentering = itemPosition.X - cameraPosition.X;

			Point viewSpacePosition = new Point(
				(int)(viewSize.Width / 2 + itemCentering),
				(int)(viewSize.Height / 2 + itemDecentering));

			return m_view.PointToScreen(viewSpacePosition);
		}

		/// <summary>
		/// Brings the key cursor cell into view. During initial positioning the camera is set
		/// directly, with no animation, flags, event or update, since JumpToInitialPosition
		/// finishes those itself.
		/// </summary>
		public void JumpToKeyCursorPosition() {

			if (m_initializingPosition == false) {
				Point keyCursorPhysicalPosition = m_view.KeyCursor.PhysicalPosition;

				Point3D targetCameraPosition = GetCameraPositionContainPhysicalPosition(keyCursorPhysicalPosition);

				MoveCameraWithAnimation(targetCameraPosition);

				Point3D cameraPosition = m_view.Camera.Position;

				UpdateScrollableDirections(cameraPosition);

				m_view.RaiseScrollEvent();

				m_view.Camera.Update();
			} else {
				Point keyCursorPhysicalPosition = m_view.KeyCursor.PhysicalPosition;

				Point3D targetCameraPosition = GetCameraPositionContainPhysicalPosition(keyCursorPhysicalPosition);

				m_view.Camera.Position = targetCameraPosition;
			}
		}

		/// <summary>
		/// Returns the range of cell columns and rows the view currently spans, in physical cell
		/// units. Example: view 800x600, cell 100x100, camera (360,-260) gives X 0, Y 0, Width 8,
		/// Height 6. It returns an empty rectangle while the cell size is zero.
		/// </summary>
		public System.Drawing.Rectangle GetVisibilityPhysicalArea() {

			Rectangle area = Rectangle.Empty;

			Size viewSize = m_view.Size;
			System.Windows.Size ItemAreaSize = m_view.ItemAreaSize;

			if (ItemAreaSize.Width != 0 && ItemAreaSize.Height != 0) {
				Point3D camera = m_view.Camera.Position;

				area.X = (int)((double)(camera.X - viewSize.Width / 2) / ItemAreaSize.Width);
				area.Y = -(int)((double)(viewSize.Height / 2 + camera.Y) / ItemAreaSize.Height);
				area.Width = ((int)((double)(camera.X + viewSize.Width / 2 + ItemAreaSize.Width - 1) / ItemAreaSize.Width)) - area.X;
				area.Height = -(area.Y + ((int)((double)(camera.Y - viewSize.Height / 2 - ItemAreaSize.Height + 1) / ItemAreaSize.Height)));

				return area;
			}

			return area;
		}

		#endregion

		#region KeyCursor系メソッド

		public bool CanSelectRow {
			get {
				// True only when the cursor item's row index lies inside its table's physical
				// height.
				if (m_view.GetItemOnKeyCursor() != null && m_view.GetItemOnKeyCursor().OwnerTable != null && 0 <= m_view.GetItemOnKeyCursor().PhysicalPosition.Y && m_view.GetItemOnKeyCursor().PhysicalPosition.Y < m_view.GetItemOnKeyCursor().OwnerTable.PhysicalSize.Height) {
					return true;
				}
				return false;
			}
		}
		public bool CanSelectColumn {
			get {
				if (m_view.GetItemOnKeyCursor() != null && m_view.GetItemOnKeyCursor().OwnerTable != null && 0 <= m_view.GetItemOnKeyCursor().PhysicalPosition.X && m_view.GetItemOnKeyCursor().PhysicalPosition.X < m_view.GetItemOnKeyCursor().OwnerTable.PhysicalSize.Width) {
					return true;
				}
				return false;
			}
		}
		public bool CanSelectTable {
			get {
				if (m_view.GetItemOnKeyCursor() != null && m_view.GetItemOnKeyCursor().OwnerTable != null) {
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// Requires the cursor item to lie inside its table in both X and Y, since SelectDepth
		/// matches on both coordinates.
		/// </summary>
		public bool CanSelectDepth {
			get {
				if (m_view.GetItemOnKeyCursor() != null && m_view.GetItemOnKeyCursor().OwnerTable != null && 0 <= m_view.GetItemOnKeyCursor().PhysicalPosition.X && m_view.GetItemOnKeyCursor().PhysicalPosition.X < m_view.GetItemOnKeyCursor().OwnerTable.PhysicalSize.Width && 0 <= m_view.GetItemOnKeyCursor().PhysicalPosition.Y && m_view.GetItemOnKeyCursor().PhysicalPosition.Y < m_view.GetItemOnKeyCursor().OwnerTable.PhysicalSize.Height) {
					return true;
				}
				return false;
			}
		}
		public bool CanSelectAll {
			get {
				if (m_view.GetItemOnKeyCursor() != null && m_view.GetItemOnKeyCursor().OwnerTable != null) {
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// Selects, in the shared object library, every item in the cursor item's row of its table.
		/// The camera is refreshed once after all of them.
		/// </summary>
		public void SelectRow() {
			if (CanSelectRow) {
				MediaObjectLibrary MediaObjectLibrary = ServiceManager.Services.SelectedItem.ObjectLibrary;
				foreach (GridView3DItem item in m_view.GetItemOnKeyCursor().OwnerTable.FindItemsAtLogicalYByPhysical(m_view.GetItemOnKeyCursor().PhysicalPosition.Y)) {
					//キャッシュを消す
					item.MediaObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
					MediaObjectLibrary.Select(item.MediaObject);
				}
				m_view.Camera.Update();
			}
		}
		public void SelectColumn() {
			if (CanSelectColumn) {
				MediaObjectLibrary MediaObjectLibrary = ServiceManager.Services.SelectedItem.ObjectLibrary;
				foreach (GridView3DItem item in m_view.GetItemOnKeyCursor().OwnerTable.FindItemsAtLogicalXByPhysical(m_view.GetItemOnKeyCursor().PhysicalPosition.X)) {
					//キャッシュを消す
					item.MediaObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
					MediaObjectLibrary.Select(item.MediaObject);
				}
				m_view.Camera.Update();
			}
		}

		public void SelectTable() {
			if (m_view.GetItemOnKeyCursor() != null && m_view.GetItemOnKeyCursor().OwnerTable != null) {
				MediaObjectLibrary MediaObjectLibrary = ServiceManager.Services.SelectedItem.ObjectLibrary;
				foreach (GridView3DItem item in m_view.GetItemOnKeyCursor().OwnerTable.Items) {
					//キャッシュを消す
					item.MediaObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
					MediaObjectLibrary.Select(item.MediaObject);
				}
				m_view.Camera.Update();
			}
		}
		/// <summary>
		/// Selects the items at the cursor's X/Y in the tables of the same group that
		/// FindTablesRearOfLogicalZByPhysical returns for the current table's Z.
		/// </summary>
		public void SelectDepth() {
			if (CanSelectDepth) {
				MediaObjectLibrary MediaObjectLibrary = ServiceManager.Services.SelectedItem.ObjectLibrary;
				GridView3DItem item = m_view.GetItemOnKeyCursor();
				foreach (GridView3DTable nextItem in m_view.GetItemOnKeyCursor().OwnerTable.Group.FindTablesRearOfLogicalZByPhysical(item.OwnerTable.PhysicalZPosition)) {
					foreach (GridView3DItem item2 in nextItem.FindItemsAtLogicalXYByPhysical(m_view.GetItemOnKeyCursor().PhysicalPosition)) {
						//キャッシュを消す
						item2.MediaObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
						MediaObjectLibrary.Select(item2.MediaObject);
					}
				}
				m_view.Camera.Update();
			}
		}
		/// <summary>
		/// Selects every item of every table in every group. It still requires a cursor item with
		/// an owner table before it runs.
		/// </summary>
		public void SelectAll() {
			if (m_view.GetItemOnKeyCursor() != null && m_view.GetItemOnKeyCursor().OwnerTable != null) {
				MediaObjectLibrary MediaObjectLibrary = ServiceManager.Services.SelectedItem.ObjectLibrary;
				foreach (GridView3DTableGroup group in m_view.TableGroupList.Items) {
					foreach (GridView3DTable table in group.Items) {
						foreach (GridView3DItem item in table.Items) {
							//キャッシュを消す
							item.MediaObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
							MediaObjectLibrary.Select(item.MediaObject);
						}
					}
				}
				m_view.Camera.Update();
			}
		}
		#endregion

		#region Internalメソッド

		/// <summary>
		/// Immediate, unanimated counterpart of the scroll methods: clamp, set, update, refresh
		/// flags, and raise the event.
		/// </summary>
		internal void MoveCameraTo(Point3D moveTo) {

			AdjustCameraPosition(ref moveTo);

			m_view.Camera.Position = moveTo;

			m_view.Camera.Update();

			Point3D cameraPosition = m_view.Camera.Position;

			UpdateScrollableDirections(cameraPosition);

			m_view.RaiseScrollEvent();
		}

		/// <summary>
		/// After a resize the clamp area depends on the new view size, so it is rebuilt and the
		/// current camera is re-clamped to it. The scroll event is raised only when a table list
		/// exists.
		/// </summary>
		internal void OnGridViewSizeChanged() {

			if (m_frontTable != null) {
				UpdateCameraMovableArea(m_frontTable);
			}

			Point3D cameraPosition;

			cameraPosition = m_view.Camera.Position;
			AdjustCameraPosition(ref cameraPosition);
			m_view.Camera.Position = cameraPosition;
			m_view.Camera.Update();
			cameraPosition = m_view.Camera.Position;
			UpdateScrollableDirections(cameraPosition);

			GridView3D view;
			view = m_view;
			if (view.TableGroupList != null) {
				view.RaiseScrollEvent();
			}
		}

		/// <summary>
		/// Scrolls by whole cells; GetCameraPositionAfterMovingCells also snaps so that the cell on
		/// the leading edge is fully visible.
		/// </summary>
		internal void ScrollCells(int cellsX, int cellsY) {

			Size physicalMovingSize = new Size(cellsX, cellsY);

			Point3D moveTo = GetCameraPositionAfterMovingCells(physicalMovingSize);

			AdjustCameraPosition(ref moveTo);

			MoveCameraWithAnimation(moveTo);

			Point3D cameraPosition = m_view.Camera.Position;

			UpdateScrollableDirections(cameraPosition);

			m_view.RaiseScrollEvent();
		}

		/// <summary>
		/// Re-clamps to the current front table without animation and without Camera.Update, then
		/// refreshes the flags and raises the event.
		/// </summary>
		internal void UpdateState() {
			UpdateCameraMovableArea(m_frontTable);
			Point3D cameraPosition = m_view.Camera.Position;
			AdjustCameraPosition(ref cameraPosition);
			m_view.Camera.Position = cameraPosition;
			Point3D currentPosition = m_view.Camera.Position;
			UpdateScrollableDirections(currentPosition);

			m_view.RaiseScrollEvent();
		}
		#endregion

		#region Privaeteメソッド

		private static void SetTableGroupVisibility(GridView3DTableGroup tableGroup, [MarshalAs(UnmanagedType.U1)]bool visibility) {

			foreach (GridView3DMiraclesTable table in tableGroup.Items) {
				table.Visible = visibility;
			}
		}

		/// <summary>
		/// Steps forward table by table, across groups, until indexes reaches zero or the last
		/// table is passed. Each step animates the camera to FocalLength in front of the next
		/// table, then moves the old front table to just behind the new camera Z.
		/// </summary>
		private void ScrollForward(int indexes) {

			int groupIndex = m_view.TableGroupList.Items.IndexOf(m_frontTable.Group);
			int tableIndex = m_frontTable.GroupIndex + 1;

			while (groupIndex < m_view.TableGroupList.Items.Count) {
				GridView3DTableGroup tableGroup = m_view.TableGroupList.Items[groupIndex];
				while (tableIndex < tableGroup.Items.Count) {
					GridView3DMiraclesTable nextTable = (GridView3DMiraclesTable)tableGroup.Items[tableIndex];
					GridView3DMiraclesTable previousTable = m_frontTable;

					UpdateCameraMovableArea(nextTable);

					Point3D cameraPosition;

					cameraPosition = m_view.Camera.Position;
					cameraPosition.Z = nextTable.Position.Z - m_view.Camera.FocalLength;

					AdjustCameraPosition(ref cameraPosition);
					MoveCameraWithAnimation(cameraPosition);

					GridView3D view;
					view = m_view;
					if (view.KeyCursor != null) {
						m_changingKeyCursorTable = true;
						// At this point m_frontTable still holds the previous table;
						// OnFrontTableChanged below hands the cursor the new one.
						view.KeyCursorController.Table = m_frontTable;
						m_view.UpdateCursorVisibility();
						m_changingKeyCursorTable = false;
					}

					Point3D position = previousTable.Position;
					// Parks the old table Thickness behind the camera, so it leaves the view as
					// the camera moves past it.
					position.Z = cameraPosition.Z - GridView3DMiraclesTable.Thickness;
					MoveTableWithAnimation(previousTable, position);

					m_frontTable = nextTable;
					OnFrontTableChanged();

					// Crossing into a new group shows it, unless separators are ignored, and
					// always hides the group being left.
					if (!previousTable.Group.Equals(nextTable.Group)) {
						if (!m_view.IgnoreTableGroupSeparator) {
							SetTableGroupVisibility(nextTable.Group, true);
						}

						SetTableGroupVisibility(previousTable.Group, false);
						m_view.Camera.Update();
					}
					--indexes;
					if (indexes <= 0) {
						return;
					}

					System.Windows.Forms.Application.DoEvents();

					++tableIndex;
				}
				if (indexes <= 0) {
					break;
				}
				tableIndex = 0;
				++groupIndex;
			}
		}

		/// <summary>
		/// Mirror of ScrollForward. indexes is negative and counts up to zero. Each earlier table
		/// is animated back to its natural Z before the camera moves FocalLength in front of it.
		/// </summary>
		private void ScrollBackward(int indexes) {
			int groupIndex = m_view.TableGroupList.Items.IndexOf(this.m_frontTable.Group);
			int tableIndex = this.m_frontTable.GroupIndex - 1;
			while (groupIndex >= 0) {
				GridView3DTableGroup tableGroup = this.m_view.TableGroupList.Items[groupIndex];
				while (tableIndex >= 0) {
					GridView3DMiraclesTable table = (GridView3DMiraclesTable)tableGroup.Items[tableIndex];
					if (!this.m_frontTable.Group.Equals(table.Group)) {
						if (!this.m_view.IgnoreTableGroupSeparator)
							SetTableGroupVisibility(this.m_frontTable.Group, false);
						SetTableGroupVisibility(table.Group, true);
					}

					Point3D position = table.Position;
					// Undoes the push that BringTableToFront or ScrollForward applied to earlier
					// tables.
					position.Z = this.m_view.DistanceBetweenTables * (double)table.PhysicalZPosition;
					this.MoveTableWithAnimation(table, position);
					this.UpdateCameraMovableArea(table);

					Point3D cameraPosition = m_view.Camera.Position;
					cameraPosition.Z = table.Position.Z - (double)m_view.Camera.FocalLength;
					AdjustCameraPosition(ref cameraPosition);
					MoveCameraWithAnimation(cameraPosition);

					m_frontTable = table;
					OnFrontTableChanged();

					indexes = indexes + 1;
					if (indexes >= 0) {
						return;
					}

					System.Windows.Forms.Application.DoEvents();

					tableIndex = tableIndex - 1;
				}
				if (indexes >= 0) {
					break;
				}
				if (groupIndex > 0) {
					// Continues with the last table of the previous group; at group 0 the outer
					// loop ends, and the camera stays on the first table.
					tableIndex = this.m_view.TableGroupList.Items[groupIndex - 1].Items.Count - 1;
				}
				groupIndex = groupIndex - 1;
			}
		}

		/// <summary>
		/// Linear, time-based camera animation that blocks the caller and calls Camera.Update each
		/// pass, then snaps exactly to the target. A zero distance returns at once without any
		/// update.
		/// </summary>
		private void MoveCameraWithAnimation(Point3D moveTo) {
			Point3D start = m_view.Camera.Position;
			Point3D current = start;
			Vector3D distance = moveTo - start;
			if (distance.Length != 0d) {
				DateTime calcStartTime = System.DateTime.Now;
				// Half of AnimationSettings.Duration, converted to ticks (10,000 per millisecond).
				// Example: 400 ms gives a 200 ms camera move.
				System.TimeSpan animationDuration = new System.TimeSpan((int)(((double)(m_animationSettings.Duration.TotalMilliseconds * 10000)) * 0.5));
				System.TimeSpan elapsed = System.DateTime.Now - calcStartTime;
				while (elapsed.TotalMilliseconds < animationDuration.TotalMilliseconds) {
					double deltaX = (moveTo.X - start.X) * elapsed.TotalMilliseconds;
					current.X = start.X + (deltaX / animationDuration.TotalMilliseconds);
					double deltaY = (moveTo.Y - start.Y) * elapsed.TotalMilliseconds;
					current.Y = start.Y + (deltaY / animationDuration.TotalMilliseconds);
					double deltaZ = (moveTo.Z - start.Z) * elapsed.TotalMilliseconds;
					current.Z = start.Z + (deltaZ / animationDuration.TotalMilliseconds);

					m_view.Camera.Position = current;
					m_view.Camera.Update();

					elapsed = System.DateTime.Now - calcStartTime;
				}
				m_view.Camera.Position = moveTo;
				m_view.Camera.Update();
			}
		}

		/// <summary>
		/// Same interpolation as MoveCameraWithAnimation, applied to a table's position and also
		/// over half the duration.
		/// </summary>
		private void MoveTableWithAnimation(GridView3DMiraclesTable table, Point3D moveTo) {
			Point3D start = table.Position;
			Point3D current = start;
			Vector3D distance = moveTo - start;
			if (distance.Length != 0d) {
				DateTime calcStartTime = System.DateTime.Now;
				System.TimeSpan animationDuration = new System.TimeSpan((int)(((double)(m_animationSettings.Duration.TotalMilliseconds * 10000)) * 0.5));
				System.TimeSpan elapsed = System.DateTime.Now - calcStartTime;
				while (elapsed.TotalMilliseconds < animationDuration.TotalMilliseconds) {
					double deltaX = (moveTo.X - start.X) * elapsed.TotalMilliseconds;
					current.X = start.X + (deltaX / animationDuration.TotalMilliseconds);
					double deltaY = (moveTo.Y - start.Y) * elapsed.TotalMilliseconds;
					current.Y = start.Y + (deltaY / animationDuration.TotalMilliseconds);
					double deltaZ = (moveTo.Z - start.Z) * elapsed.TotalMilliseconds;
					current.Z = start.Z + (deltaZ / animationDuration.TotalMilliseconds);

					table.Position = current;
					m_view.Camera.Update();

					elapsed = System.DateTime.Now - calcStartTime;
				}
				table.Position = moveTo;
				m_view.Camera.Update();
			}
		}

		private void MoveItemWithAnimation(GridView3DMiraclesItem item, Point3D moveTo) {
			Point3D start = item.Position;
			Point3D current = start;
			Vector3D distance = moveTo - start;
			if (distance.Length != 0d) {
				DateTime calcStartTime = System.DateTime.Now;
				// Unlike the camera and table loops, item moves take the full configured duration.
				System.TimeSpan animationDuration = new System.TimeSpan((int)(((double)m_animationSettings.Duration.TotalMilliseconds * 10000)));
				System.TimeSpan elapsed = System.DateTime.Now - calcStartTime;
				while (elapsed.TotalMilliseconds < animationDuration.TotalMilliseconds) {
					double deltaX = (moveTo.X - start.X) * elapsed.TotalMilliseconds;
					current.X = start.X + (deltaX / animationDuration.TotalMilliseconds);
					double deltaY = (moveTo.Y - start.Y) * elapsed.TotalMilliseconds;
					current.Y = start.Y + (deltaY / animationDuration.TotalMilliseconds);
					double deltaZ = (moveTo.Z - start.Z) * elapsed.TotalMilliseconds;
					current.Z = start.Z + (deltaZ / animationDuration.TotalMilliseconds);

					item.Position = current;
					m_view.Camera.Update();

					elapsed = System.DateTime.Now - calcStartTime;
				}
				item.Position = moveTo;
				m_view.Camera.Update();
			}
		}
		
		/// <summary>
		/// Rebuilds the camera clamp rectangle for a table from the view size, cell size, axis
		/// label sizes and table size. The Math.Max calls keep widths non-negative, since a
		/// negative Width or Height on System.Windows.Rect throws. Example: view width 800, cell
		/// 100, label 40, table width 1000 gives X -300 and Width 1520.
		/// </summary>
		private void UpdateCameraMovableArea(GridView3DMiraclesTable frontTable) {

			if (frontTable == null) {
				System.Windows.Rect rect = new System.Windows.Rect(0, 0, 0, 0);
				m_movableAreaOfCamera = rect;
			}
			else {
				var viewSize = m_view.Size;
				var tableSize = frontTable.Size;

				m_movableAreaOfCamera.X = m_view.ItemAreaSize.Width - viewSize.Width / 2;
				m_movableAreaOfCamera.Width = System.Math.Max(0, viewSize.Width / 2 + (tableSize.X - (double)(m_view.AxisYLabelWidth<<1) - m_view.ItemAreaSize.Width) - m_movableAreaOfCamera.X);

				// viewSize is an integer System.Drawing.Size, so >>1 halves it with integer
				// rounding.
				m_movableAreaOfCamera.Y = (viewSize.Height >> 1) - m_view.ItemAreaSize.Height;
				m_movableAreaOfCamera.Height = System.Math.Max(0, m_movableAreaOfCamera.Y - (m_view.ItemAreaSize.Height - (tableSize.Y - m_view.AxisXLabelHeight) + m_view.AxisXLabelHeight - (viewSize.Height >> 1)));
			}
		}

		/// <summary>
		/// Sets an X/Y flag for each side where the camera is not yet at its clamp limit. ZMinus is
		/// set while the front table is past physical Z 0, and ZPlus while it is before the last
		/// table of the last group.
		/// </summary>
		private void UpdateScrollableDirections(Point3D cameraPosition) {
			Direction3D direction3D = Direction3D.None;

			if (m_frontTable != null) {
				if (cameraPosition.X > m_movableAreaOfCamera.Left) {
					direction3D = Direction3D.XMinus;
				}
				if (cameraPosition.X < m_movableAreaOfCamera.Right) {
					direction3D |= Direction3D.XPlus;
				}
				if (cameraPosition.Y < m_movableAreaOfCamera.Top) {
					direction3D |= Direction3D.YMinus;
				}
				if (cameraPosition.Y > m_movableAreaOfCamera.Top - m_movableAreaOfCamera.Height) {
					direction3D |= Direction3D.YPlus;
				}
			}

			GridView3D view;
			view = m_view;
			if (view.TableGroupList != null && view.TableGroupList.Items.Count > 0) {
				GridView3DMiraclesTable frontTable;
				frontTable = m_frontTable;
				if (frontTable != null) {
					if (frontTable.PhysicalZPosition > 0) {
						direction3D |= Direction3D.ZMinus;
					}

					GridView3DTableGroup lastGroup = m_view.TableGroupList.Items[m_view.TableGroupList.Items.Count - 1];
					GridView3DTable lastTable = lastGroup.Items[lastGroup.Items.Count - 1];
					if (m_frontTable.PhysicalZPosition < lastTable.PhysicalZPosition) {
						direction3D |= Direction3D.ZPlus;
					}
				}
			}

			m_scrollableDirections = direction3D;
		}

		private void UpdateScrollableDirections() {
			Point3D cameraPosition = m_view.Camera.Position;
			UpdateScrollableDirections(cameraPosition);
		}

		/// <summary>
		/// Clamps X to [Left, Right] and Y to [Top - Height, Top]; Z is left unchanged.
		/// </summary>
		private void AdjustCameraPosition(ref Point3D cameraPosition) {
			if (cameraPosition.X < m_movableAreaOfCamera.Left) {
				cameraPosition.X = m_movableAreaOfCamera.Left;
			}
			if (cameraPosition.X > m_movableAreaOfCamera.Right) {
				cameraPosition.X = m_movableAreaOfCamera.Right;
			}
			if (cameraPosition.Y > m_movableAreaOfCamera.Top) {
				cameraPosition.Y = m_movableAreaOfCamera.Top;
			}
			if (cameraPosition.Y < m_movableAreaOfCamera.Top - m_movableAreaOfCamera.Height) {
				cameraPosition.Y = m_movableAreaOfCamera.Top - m_movableAreaOfCamera.Height;
			}
		}

		/// <summary>
		/// Places the camera at the home position in front of frontTable as a side effect, then
		/// returns a position adjusted to show the key cursor cell, or cell (0,0) when there is no
		/// cursor.
		/// </summary>
		private Point3D GetInitialCameraPositionAt(GridView3DMiraclesTable frontTable) {
			Point physicalPosition = Point.Empty;

			GridView3D view;
			view = m_view;
			if (view.KeyCursor != null) {
				physicalPosition = view.KeyCursor.PhysicalPosition;
			}

			Size viewSize = m_view.Size;

			Point3D cameraPosition;

			cameraPosition = default(Point3D);
			cameraPosition.X = viewSize.Width * 0.5 - m_view.AxisYLabelWidth;
			double axisXLabelHeight = m_view.AxisXLabelHeight;
			cameraPosition.Y = (double)axisXLabelHeight - (double)viewSize.Height * 0.5;
			cameraPosition.Z = frontTable.Position.Z - m_view.Camera.FocalLength;
			m_view.Camera.Position = cameraPosition;

			return GetCameraPositionContainPhysicalPosition(physicalPosition);
		}

		/// <summary>
		/// Returns the camera position moved by the least X/Y needed to show the given cell fully
		/// inside the area outside the label strips. A cell too large to fit aligns the camera with
		/// the cell's X or Y origin.
		/// </summary>
		private Point3D GetCameraPositionContainPhysicalPosition(Point physicalPosition) {

			GridView3D view = m_view;

			System.Windows.Size thumbnailSize = view.ItemAreaSize;

			Rectangle itemBounds = new Rectangle(
				(int)(thumbnailSize.Width * physicalPosition.X),
				(int)(thumbnailSize.Height * (-1 - physicalPosition.Y)),
				(int)thumbnailSize.Width,
				(int)thumbnailSize.Height);

			Size viewSize = m_view.Size;

			Point3D cameraPosition = m_view.Camera.Position;

			Rectangle viewBounds = new Rectangle(
				(int)(cameraPosition.X - viewSize.Width / 2 + m_view.AxisYLabelWidth),
				(int)(cameraPosition.Y - viewSize.Height / 2),
				viewSize.Width - m_view.AxisYLabelWidth,
				viewSize.Height - m_view.AxisXLabelHeight);

			if (itemBounds.Width >= viewBounds.Width) {
				cameraPosition.X = (double)itemBounds.X;
			}
			else if (viewBounds.Left > itemBounds.Left) {
				cameraPosition.X += (itemBounds.Left - viewBounds.Left);
			}
			else if (viewBounds.Right < itemBounds.Right) {
				cameraPosition.X += (itemBounds.Right - viewBounds.Right);
			}

			if (itemBounds.Height >= viewBounds.Height) {
				cameraPosition.Y = (double)itemBounds.Y;
			}
			else if (viewBounds.Top > itemBounds.Top) {
				cameraPosition.Y += (itemBounds.Top - viewBounds.Top);
			}
			else if (viewBounds.Bottom < itemBounds.Bottom) {
				cameraPosition.Y += (itemBounds.Bottom - viewBounds.Bottom);
			}

			return cameraPosition;
		}

		/// <summary>
		/// Moves the camera by whole cells, right for positive width and down for positive height,
		/// then snaps to a cell boundary. Example: cell 100, view 800, label 40, X 360 moved +1
		/// gives 400, and moved -1 gives 260. It is unchanged while the cell size is zero.
		/// </summary>
		private Point3D GetCameraPositionAfterMovingCells(Size physicalMovingSize) {

			Size viewSize = m_view.Size;
			System.Windows.Size areaSize = m_view.ItemAreaSize;

			Point3D cameraPosition = m_view.Camera.Position;

			if (0 != areaSize.Width && 0 != areaSize.Height) {
				cameraPosition.X += areaSize.Width * physicalMovingSize.Width;
				
				if (physicalMovingSize.Width > 0) {
					cameraPosition.X = FloorToCellBoundary(cameraPosition.X + viewSize.Width / 2, areaSize.Width) - viewSize.Width / 2;
				}
				else if (physicalMovingSize.Width < 0) {
					var val = cameraPosition.X - viewSize.Width / 2 + m_view.AxisYLabelWidth;
					cameraPosition.X = FloorToCellBoundary(areaSize.Width + val - 1, areaSize.Width) - (m_view.AxisYLabelWidth - viewSize.Width / 2);
				}
				
				cameraPosition.Y -= areaSize.Height * physicalMovingSize.Height;
				
				if (physicalMovingSize.Height > 0) {
					cameraPosition.Y = viewSize.Height / 2 + CeilingToCellBoundary(cameraPosition.Y - viewSize.Height / 2, areaSize.Height);
				}
				else if (physicalMovingSize.Height < 0) {
					var val = cameraPosition.Y + viewSize.Height / 2 - m_view.AxisXLabelHeight;
					cameraPosition.Y = CeilingToCellBoundary(val - areaSize.Height + 1, areaSize.Height) - (viewSize.Height / 2 - m_view.AxisXLabelHeight);
				}

				return cameraPosition;
			}
			else {
				return cameraPosition;
			}

		}

		/// <summary>
		/// Integer-style floor to a multiple of cellSize; subtracting cellSize-1 turns the
		/// truncating cast into a floor for negative integral values. Example: -150 with cell 100
		/// gives -200.
		/// </summary>
		private static double FloorToCellBoundary(double value, double cellSize) {
			if (value >= 0) {
				return cellSize * (int)(value / cellSize);
			}
			else {
				return cellSize * (int)((value - (cellSize - 1)) / cellSize);
			}
		}

		/// <summary>
		/// Ceiling counterpart: truncation toward zero already rounds negatives up, and positives
		/// add cellSize-1 first. Example: 150 with cell 100 gives 200, and -150 gives -100.
		/// </summary>
		private static double CeilingToCellBoundary(double value, double cellSize) {
			if (value <= 0) {
				return cellSize * (int)(value / cellSize);
			}
			else {
				return cellSize * (int)((cellSize + value - 1) / cellSize);
			}
		}

		/// <summary>
		/// Runs after every front-table change. It releases images of items that are not visible
		/// and gives the key cursor the new front table. The camera is redrawn only if the cursor's
		/// visibility actually changed and initial positioning is not in progress.
		/// </summary>
		private void OnFrontTableChanged() {

			m_view.MemoryManager.ReleaseNotVisibleItemImage();

			GridView3D view;
			view = m_view;
			if (view.KeyCursor != null) {
				m_changingKeyCursorTable = true;
				bool lastVisibility = view.KeyCursor.Visible;
				m_view.KeyCursorController.Table = m_frontTable;
				m_view.UpdateCursorVisibility();
				if (lastVisibility != m_view.KeyCursor.Visible) {
					if (!m_initializingPosition) {
						m_view.Camera.Update();
					}
				}
				m_changingKeyCursorTable = false;
			}
		}
		#endregion

	}
}
