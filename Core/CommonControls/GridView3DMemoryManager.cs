/*
 * Frees item images of 3D grid tables that have left the camera's depth range since the previous
 * call. Each ReleaseNotVisibleItemImage call walks the grid's group list forward from the
 * controller's front table. It collects tables in order until one is hidden or outside the
 * camera's near-to-far Z band. It then releases images of every previously remembered table
 * missing from the new list. The remembered list persists between calls and is cleared when the
 * grid's group list instance changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls {

    public class GridView3DMemoryManager {
        /// <summary>
        /// Tables found visible on the last call; null before the first call, so that call releases
        /// nothing and only stores its list.
        /// </summary>
        private List<GridView3DMiraclesTable> m_visibleTables;
        private GridView3D m_gridView;
        /// <summary>
        /// Group list instance seen last; compared by reference, so a replaced list resets
        /// m_visibleTables even if its contents are equal.
        /// </summary>
        private GridView3DTableGroupList m_tableGroupList;


        public GridView3DMemoryManager(GridView3D gridView) {
            if (gridView == null) {
                throw new ArgumentNullException("gridView");
            }
            this.m_gridView = gridView;
        }

        public void ReleaseNotVisibleItemImage() {
            if (!object.ReferenceEquals(m_tableGroupList, m_gridView.TableGroupList)) {
                if (m_visibleTables != null) {
                    m_visibleTables.Clear();
                }
                m_tableGroupList = m_gridView.TableGroupList;
            }
            List<GridView3DMiraclesTable> currentVisibleTables = GetCurrentVisibleTables();
            ReleaseNotVisibleTableItemsImage(currentVisibleTables);
        }

        private void ReleaseNotVisibleTableItemsImage(List<GridView3DMiraclesTable> currentVisibleTables) {
            if (m_visibleTables != null && currentVisibleTables != null) {
                foreach (GridView3DMiraclesTable visibleTable in m_visibleTables) {
                    if (!currentVisibleTables.Contains(visibleTable)) {
                        foreach (GridView3DMiraclesItem item in visibleTable.Items) {
                            item.ReleaseItemImage();
                            // The thumbnail is cleared only when the grid allows it; otherwise
                            // only the item image is released.
                            if (m_gridView.CanDisposeThumbnailImage) {
                                item.MediaObject.ThumbnailImage = null;
                            }
                        }
                    }
                }
                m_visibleTables = currentVisibleTables;
            } else {
                m_visibleTables = currentVisibleTables;
            }
        }

        /// <summary>
        /// Tables are collected in order and the walk ends at the first invisible table, so tables
        /// past a gap are left out. Example: groups of 3 and 2 tables, front table at group 0 index
        /// 1; if (0,1), (0,2) and (1,0) are visible and (1,1) is not, three tables are returned.
        /// The list is empty when there is no front table or its group is not in the list.
        /// </summary>
        private List<GridView3DMiraclesTable> GetCurrentVisibleTables() {

            var visibleTables = new List<GridView3DMiraclesTable>();

            var gridView = this.m_gridView;
            var list = gridView.TableGroupList;

            if (gridView.Controller.FrontTable != null) {

                int groupIndex = list.Items.IndexOf(gridView.Controller.FrontTable.Group);

                if (groupIndex != -1) {

                    int tableIndex = m_gridView.Controller.FrontTable.GroupIndex;

                    for (; groupIndex < list.Items.Count; groupIndex++) {

                        GridView3DTableGroup group = list.Items[groupIndex];
                        for (; tableIndex < group.Items.Count; tableIndex++) {
                            GridView3DMiraclesTable table = (GridView3DMiraclesTable)group.Items[tableIndex];

                            if (!this.IsTableVisible(table)) {
                                break;
                            }

                            visibleTables.Add(table);
                        }

                        // Reaching the end of a group means every remaining table in it was
                        // visible, so the walk resumes at index 0 of the next group; otherwise a
                        // break occurred and the walk ends.
                        if (tableIndex >= group.Items.Count) {
                            tableIndex = 0;
                            continue;
                        }

                        return visibleTables;
                    }
                }

            }

            return visibleTables;
        }

        /// <summary>
        /// Both plane distances are offset by the camera's Z and the range is inclusive. Example:
        /// camera Z 10, near 1, far 100 gives 11 to 110; a table at Z 50 is visible, one at Z 5 is
        /// not.
        /// </summary>
        private bool IsTableVisible(GridView3DMiraclesTable table) {

            if (!table.Visible) {
                return false;
            }

            Point3D position = this.m_gridView.Camera.Position;
            double nearPlaneDistance = this.m_gridView.Camera.NearPlaneDistance + position.Z;
            position = this.m_gridView.Camera.Position;
            double farPlaneDistance = this.m_gridView.Camera.FarPlaneDistance + position.Z;

            if (table.Position.Z >= nearPlaneDistance && farPlaneDistance >= table.Position.Z) {
                return true;
            }

            return false;
        }

    }
}
