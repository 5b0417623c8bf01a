using System;
using Com.Pelvitia.PC.MediaSurfing.Collaborators.Miracles;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using System.Windows.Media.Media3D;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing.CommonControls;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	/// <summary>
	/// Represents an item on a GridView3D.
	/// </summary>
	/// <remarks>This class uses <see cref="GcMvCommonObject"/>.</remarks>
	internal class GridView3DMiraclesItem : GridView3DItem, IDisposable
	{

		#region Private Fields

		/// <summary>
		/// Manages an item drawn on a GridView3D.
		/// </summary>
		GcMvCommonObject m_actualItem;

		/// <summary>
		/// View containing this instance.
		/// </summary>
		GridView3D m_view;

		/// <summary>
		/// Bitmap containing presented image.
		/// </summary>
		Bitmap m_itemImage;

		/// <summary>
		/// Stores a color-conversion matrix for image presentation.
		/// </summary>
		ColorMatrix m_colorAdjustMatrix;

		#endregion


		#region Private Constant Fields

		static readonly GcMv3DPoint s_defaultPosition = new GcMv3DPoint(0, 0, 0);
		static readonly Boolean s_defaultVisibility = true;

		#endregion



		#region Constructors


		/// <summary>
		/// Initializes a new instance of the <see cref="GridView3DMiraclesItem"/> class.
		/// </summary>
		/// <param name="view">View containing this instance.</param>
		/// <param name="mediaObject">The media item presented by this instance.</param>
		/// <param name="presenter">Provides the method that presents an item content.</param>
		/// <param name="physicalPosition">Original physical position on a grid.</param>
		public GridView3DMiraclesItem(GridView3D view, MediaObjectBase mediaObject, IGridView3DItemPresenter presenter, Point physicalPosition) : base(mediaObject, presenter, physicalPosition)
		{
			m_view = view;
		}

		#endregion



		#region Private Methods

		void DestroyInnerResource()
		{
			if (m_actualItem != null) {
				m_actualItem.Dispose();
				m_actualItem = null;
			}
			ReleaseItemImage();
		}

		#endregion



		#region GridView3DItem Members


		#region Public Properties

		/// <summary>
		/// Gets a <see cref="GridView3D"/> instance containing this instance.
		/// </summary>
		public GridView3D OwnerGridView
		{
			get { return this.m_view; }
		}

		/// <summary>
		/// Sets the position of the item.
		/// </summary>
		public override Point3D Position
		{
			set
			{
				GcMv3DPoint position = MiraclesHelper.ConvertToGcMv3DPoint(value);
				// Position, Size and Visible all forward to the object made by Create, so they
				// must not be used before Create or after Dispose.
				m_actualItem.SetPos(ref position);
				base.Position = value;
			}
		}

		/// <summary>
		/// Sets the size of the item.
		/// </summary>
		public override Size3D Size
		{
			set
			{
				GcMvSize3D size = MiraclesHelper.ConvertToGcMvSize3D(value);
				m_actualItem.SetSize(ref size);
				base.Size = value;
			}
		}

		/// <summary>
		/// Gets or sets a boolean value that indicates whether the item is visible.
		/// </summary>
		public Boolean Visible
		{
			get
			{
				return (Boolean)m_actualItem.GetVisible();
			}
			set
			{
				m_actualItem.SetVisible(value ? 1 : 0);
			}
		}

		/// <summary>
		/// Gets a <see cref="GcMvCommonObject"/> representing a item.
		/// </summary>
		public GcMvCommonObject MiraclesObject
		{
			get { return m_actualItem; }
		}

		/// <summary>
		/// Gets or sets a color-adjustment matrix for this instance. If a color-adjustment matrix is not specified for
		/// this instance, <see cref="ColorMatrix"/> is returned by the <see cref="ColorMatrix"/> property.
		/// </summary>
		public override ColorMatrix ColorMatrix
		{
			get
			{
				// Before the first draw no matrix has been chosen, so the base matrix is reported
				// instead of null.
				return m_colorAdjustMatrix ?? base.ColorMatrix;
			}
		}

		#endregion


		#region Public Methods

		/// <summary>
		/// Creates a <see cref="GcMvCommonObject"/> and some components.
		/// </summary>
		public void Create()
		{
			CreateMiraclesObject();
		}

		/// <summary>
		/// Releases a presentation image of this instance assigned on the heap.
		/// </summary>
		public void ReleaseItemImage()
		{
			if (m_itemImage != null) {
				m_itemImage.Dispose();
				m_itemImage = null;
			}
		}

		#endregion


		#region Protected Methods

		/// <summary>
		/// When overridden in a derived class, this method is called by Miracles and gets the media instance to
		/// be drawn.
		/// </summary>
		/// <param name="callbackArgs">Parameters of a callback method called by Miracles.</param>
		/// <returns>Returns a collection of <see cref="AbstractDrawManager"/> instances. If you don't create any media
		/// elements in Miracle space, this method returns null.</returns>
		protected virtual AbstractDrawManagerCollection PrepareDraw(PrepareDrawCallBackArgs callbackArgs)
		{
			AbstractDrawManagerCollection drawMngCluster = new AbstractDrawManagerCollection();

			// Local color matrix based on the distance-based color matrix.
			ColorMatrix localMatrix = OwnerGridView.ItemLight.GetColorAdjustmentMatrix(callbackArgs.DistanceToCamera);

			// The media object is the lock, so the cache check and the metadata add happen as one
			// step for any code that locks the same object.
			lock (base.MediaObject) {

				Boolean metadataExists = base.MediaObject.ContainsMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);

				// Re-create a presentation bitmap using the distance-based color matrix if the bitmap is not assigned
				// or the color matrix is changed since the last presentation.
				if (m_itemImage == null || m_colorAdjustMatrix == null || !ViewLight.IsSameColorMatrix(m_colorAdjustMatrix, localMatrix) || !metadataExists) {
					// The matrix is stored before the bitmap is built because CreateItemImage
					// reads it for the image attributes.
					m_colorAdjustMatrix = localMatrix;
					CreateItemImage();

					// The metadata is added only once; later rebuilds replace this item's bitmap
					// without touching the metadata entry.
					if (!metadataExists) {
						base.MediaObject.AddMetadata(new Metadata<Image>(InternalMetadataClassNames.GridView3DItemVisualCache, m_itemImage));
					}
				}
			}

			// Temporary rectangle used for drawing
			Rectangle drawRectangle = callbackArgs.DrawRectangle;

			// Enlarging applies only to a focused item whose distance is within the near and far
			// planes, both ends included.
			if (base.Focused && OwnerGridView.EmphasizeItemNearPlane <= callbackArgs.DistanceToCamera && callbackArgs.DistanceToCamera <= OwnerGridView.EmphasizeItemFarPlane) {
				// Pull out the item image in the distance.

				drawRectangle.Width = (Int32)(OwnerGridView.EmphasizedItemDrawingRatio * drawRectangle.Width);
				drawRectangle.Height = (Int32)(OwnerGridView.EmphasizedItemDrawingRatio * drawRectangle.Height);
				// The enlarged rectangle is shifted back by half its growth to stay centred, e.g.
				// width 100 at ratio 1.2 gives 120 and X moves left by 10.
				drawRectangle.X = drawRectangle.X - ((drawRectangle.Width - callbackArgs.DrawRectangle.Width) / 2);
				drawRectangle.Y = drawRectangle.Y - ((drawRectangle.Height - callbackArgs.DrawRectangle.Height) / 2);
			}

			DrawImageManager mngObj = new DrawImageManager();
			mngObj.Image = m_itemImage;
			mngObj.DrawRectangle = drawRectangle;
			drawMngCluster.Add(mngObj);

			return drawMngCluster;
		}

		/// <summary>
		/// When overridden in a derived class, handles an event when mouse cursor is down or up on items, 
		/// and checks the clicked position in 3D space. 
		/// </summary>
		/// <param name="callbackArgs">Parameters of callback method called by Miracles.</param>
		/// <returns>Returns a boolean value indicating whether user clicked a position in 3D space correctly.</returns>
		protected virtual Boolean HitTest(HitTestCallBackArgs callbackArgs)
		{
			Point hitTestPoint = callbackArgs.HitTestPoint;
			Rectangle drawRectangle = callbackArgs.DrawRectangle;

			// The hit test uses the unscaled rectangle, so the enlarged border drawn around a
			// focused item does not count as a hit.
			return drawRectangle.Contains(hitTestPoint);
		}

		#endregion


		#region Private Methods


		void CreateMiraclesObject()
		{
			m_actualItem = new GcMvCommonObject();

			GcMvSize3D itemMvSize = MiraclesHelper.ConvertToGcMvSize3D(OwnerGridView.ItemSize);

			// The current object count in the scene is passed as this item's index, so the order
			// of Create calls sets each index.
			m_actualItem.Init(GridView3D.GcMvControl, s_defaultPosition, itemMvSize, s_defaultVisibility, this, (Int32)(OwnerGridView.GcMvScene.GetObjectList().GetCount()));
			base.Size = OwnerGridView.ItemSize;
			// The delegates are kept on the scene object, which holds this item alive for as long
			// as the scene calls back into it.
			PrepareDrawCallBack PrepareDrawCallBack = new PrepareDrawCallBack(this.PrepareDrawCallBack);
			m_actualItem.PrepareDrawCallBackDelegate = PrepareDrawCallBack;

			HitTestCallBack hitTestCallBack = new HitTestCallBack(this.HitTestCallBack);
			m_actualItem.HitTestCallBackDelegate = hitTestCallBack;

			m_view.GcMvScene.AddObject(m_actualItem);
		}

		AbstractDrawManagerCollection PrepareDrawCallBack(PrepareDrawCallBackArgs callbackArgs)
		{
			return PrepareDraw(callbackArgs);
		}


		Boolean HitTestCallBack(HitTestCallBackArgs callbackArgs)
		{
			return HitTest(callbackArgs);
		}


		void CreateItemImage()
		{
			ImageAttributes imageAttributes = null;

			// Any previous bitmap is disposed first so each rebuild does not leave an undisposed
			// GDI+ bitmap behind.
			ReleaseItemImage();

			m_itemImage = new Bitmap((Int32)(base.Size.X), (Int32)(base.Size.Y));
			// States are refreshed before presenting so the presenter draws the current selection
			// and command-target marks.
			UpdateItemStates();

			using (Graphics imgGraphics = Graphics.FromImage(m_itemImage)) {

				using (imageAttributes = new ImageAttributes()) {

					imageAttributes.SetColorMatrix(m_colorAdjustMatrix);

					var drawRect = new Rectangle(0, 0, m_itemImage.Width, m_itemImage.Height);

					var callbackArgs = new ItemPresentArgs(this, imgGraphics, drawRect, imageAttributes, m_colorAdjustMatrix);

					Presenter.Present(callbackArgs);
				}
			}
		}

		void UpdateItemStates()
		{
			GridView3DItemStates newState = GridView3DItemStates.Normal;

			// Selected is combined with Normal, so a selected item still matches tests for Normal.
			if (ServiceManager.Services.SelectedItem.ObjectLibrary.SelectedObjectSet.Contains(base.MediaObject)) {
				newState = GridView3DItemStates.Selected | GridView3DItemStates.Normal;
			}

			// Command-target is added on top of whatever state came before, so an item can be both
			// selected and a command target.
			if (ServiceManager.Services.SelectedItem.CommandTargets.Targets.Contains(base.MediaObject)) {
				newState = newState | GridView3DItemStates.CommandTarget;
			}

			this.States = newState;
		}

		#endregion


		#region IDisposable Members
		protected virtual void Dispose(Boolean disposing)
		{
			if (disposing) {
				DestroyInnerResource();
			}
		}

		/// <summary>
		/// Sealed so subclasses extend cleanup only through Dispose(Boolean), which releases the
		/// scene object and then the bitmap.
		/// </summary>
		public sealed override void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		#endregion
	}
}
