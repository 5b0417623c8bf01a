// GridView3DState.cs : Implementation of GridView3DState class.

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using System.Windows;
using System.Windows.Media.Media3D;


namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	/// <summary>
	/// Represents the current state of a <see cref="GridView3D"/> including the related <see cref="GridView3DItem"/> instances.
	/// </summary>
	public class GridView3DState
	{
		#region Constructors.

		/// <summary>
		/// Initializes a new instance of the <see cref="GridView3DState"/> class.
		/// </summary>
		/// <param name="tableGroupList"><see cref="GridView3DTableGroupList"/> that represents a collection of <see cref="GridView3DTable"/> objects.</param>
		/// <param name="frontTable">The bottom <see cref="GridView3DTable"/> in the <see cref="GridView3DTableGroupList"/>.</param>
		/// <param name="cameraPosition">Camera coordinates.</param>
		internal GridView3DState(GridView3DTableGroupList tableGroupList, GridView3DMiraclesTable frontTable, Point3D cameraPosition)
		{
			// The state only keeps references to the list and table it is given; later changes to
			// those objects show through this snapshot.
			m_tableGroupList = tableGroupList;
			m_frontTable = frontTable;
			// Point3D is a value type, so the camera position is copied and stays fixed even when
			// the live camera moves.
			m_cameraPosition = cameraPosition;
		}

		#endregion


		#region Associations (wrapping Miracles instances).

		internal GridView3DTableGroupList TableGroupList
		{
			get { return m_tableGroupList; }
		}

		/// <summary>
		/// The front table is the bottom table in the group list.
		/// </summary>
		internal GridView3DMiraclesTable FrontTable
		{
			get { return m_frontTable; }
		}

		internal Point3D CameraPosition
		{
			get { return m_cameraPosition; }
		}

		#endregion


		#region Fields.

		internal GridView3DTableGroupList m_tableGroupList;
		internal GridView3DMiraclesTable m_frontTable;
		internal Point3D m_cameraPosition;

		#endregion
	}
}
