/*
 * Builds and draws one grid table of a 3D grid view as a native scene object. Create must run
 * first: it makes that object through CreateMiraclesObject, then places each item and the optional
 * separator just in front of the table plane. Resize recomputes the same geometry later. The
 * Position, Size and Visible setters push changes to the native object and pass them on to items
 * and the separator. When the scene is drawn, PrepareDrawCallBack asks for grid lines and axis
 * label bitmaps, each placed from the on-screen rectangle and the camera distance. Dispose
 * releases the native object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Media.Media3D;
using Com.Pelvitia.PC.MediaSurfing.Collaborators.Miracles;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using GcMv3DPoint = Com.Pelvitia.PC.MediaSurfing.Collaborators.Miracles.GcMv3DPoint;
using GcMvSize3D = Com.Pelvitia.PC.MediaSurfing.Collaborators.Miracles.GcMvSize3D;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// Holds a native table object alongside the scene-space size and position kept by the base
    /// class. Most members read or write m_actualTable, so they only work between Create and
    /// Dispose.
    /// </summary>
    internal class GridView3DMiraclesTable : GridView3DTable, IDisposable
    {
        /// <summary>
        /// Passed to Init as the native table's starting visibility.
        /// </summary>
        private static readonly bool s_defaultVisibility = true;
        /// <summary>
        /// Z offset added to the table's Z for every item. Items are placed at table Z + 0.1.
        /// </summary>
        private static readonly double s_distanceToItem = 0.1;
        /// <summary>
        /// Z offset added to the table's Z for the separator, so it sits at table Z + 0.2, beyond
        /// the items' offset.
        /// </summary>
        private static readonly double s_distanceToSeparator = 0.2;

        /// <summary>
        /// Stays null until CreateMiraclesObject runs, and is set back to null by
        /// DestroyActualTable.
        /// </summary>
        private GcMvCommonObject m_actualTable = null;
        private GridView3D m_view;

        public GridView3DMiraclesTable(GridView3D view, System.Drawing.Size logicalSize, System.Drawing.Size physicalSize, int physicalZPositon, GridView3DAxisLabel axisLabel)
            : base(logicalSize, physicalSize, physicalZPositon, axisLabel)
        {
            // The owner view supplies every size, label measure, camera and scene used below, so a
            // null view is rejected at once.
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            m_view = view;
        }

        /// <summary>
        /// Copies the field to a local, disposes it through IDisposable and clears the field. A
        /// second call then finds null and does nothing.
        /// </summary>
        private void DestroyActualTable()
        {
            var actualTable = m_actualTable;
            if (actualTable != null)
            {
                ((IDisposable) actualTable).Dispose();
                m_actualTable = null;
            }
        }

        public GridView3D OwnerGridView
        {
            get { return m_view; }
        }

        /// <summary>
        /// Moves the whole table by the offset between the new and old position. Because
        /// base.Position is updated last, the offset is still measured from the old position.
        /// Example: old (0,0,5), new (10,0,5) gives (10,0,0), and every item and the separator
        /// shift by that same offset.
        /// </summary>
        public override Point3D Position
        {
            set
            {
                // Move relative distance
                var relativeDistance = value - base.Position;

                GcMv3DPoint SetPos = MiraclesHelper.ConvertToGcMv3DPoint(value);
                // Needs m_actualTable, so Create must have run before Position is set.
                m_actualTable.SetPos(ref SetPos);

                foreach (var item in Items)
                {
                    // Items keep their place relative to the table because each one is shifted
                    // rather than recomputed.
                    var newItemPosition = ((GridView3DMiraclesItem) item).Position + relativeDistance;
                    ((GridView3DMiraclesItem) item).Position = newItemPosition;
                }

                if (Separator != null)
                {
                    var object1 = (GridView3DMiraclesGroupSeparator) Separator;
                    // A separator whose native object is null is left where it is.
                    if (object1.MiraclesObject != null)
                    {
                        var newObjectPosition = object1.Position + relativeDistance;
                        object1.Position = newObjectPosition;
                    }
                }
                base.Position = value;
            }
        }

        /// <summary>
        /// Pushes the new size to the native object and the base class. A separator that has a
        /// native object is given the same size as the table.
        /// </summary>
        public override Size3D Size
        {
            set
            {
                GcMvSize3D SetSize = MiraclesHelper.ConvertToGcMvSize3D(value);
                m_actualTable.SetSize(ref SetSize);
                base.Size = value;
                if (Separator != null)
                {
                    var object1 = (GridView3DMiraclesGroupSeparator) Separator;
                    if (object1.MiraclesObject != null)
                    {
                        object1.Size = value;
                    }
                }
            }
        }

        public override bool Visible
        {
            get
            {
                // Visibility is read from the native object, not from a field, so reading it
                // before Create fails.
                return m_actualTable.GetVisible();
            }
            set
            {
                // The native call takes an int, so true becomes 1 and false 0. All items, and a
                // separator with a native object, follow the table's visibility.
                m_actualTable.SetVisible(value ? 1 : 0);
                foreach (var item in Items)
                {
                    ((GridView3DMiraclesItem) item).Visible = value;
                }
                if (Separator != null)
                {
                    var object1 = (GridView3DMiraclesGroupSeparator) Separator;
                    if (object1.MiraclesObject != null)
                    {
                        object1.Visible = value;
                    }
                }
            }
        }

        public GcMvCommonObject MiraclesObject
        {
            get { return m_actualTable; }
        }

        /// <summary>
        /// The cast throws if a separator of another kind is given. A null value skips the
        /// placement and just clears the base separator.
        /// </summary>
        public override GridView3DGroupSeparator Separator
        {
            set
            {
                // When set a separator, set its position also
                if (value != null)
                {
                    // It must be a GridView3DMiraclesGroupSeparator
                    var object1 = (GridView3DMiraclesGroupSeparator) value;
                    if (object1.MiraclesObject != null)
                    {
                        // Its position is the same as the table plus a little distance to the camera
                        var pos = base.Position;
                        pos.Z += s_distanceToSeparator;
                        object1.Position = pos;
                        // And the size
                        object1.Size = base.Size;
                        // And the visibility
                        object1.Visible = Visible;
                    }
                }
                base.Separator = value;
            }
        }

        public static double Thickness
        {
            // With the current offsets this is max(0.1, 0.2) = 0.2, the depth taken by the items
            // and the separator in front of the table plane.
            get { return Math.Max(s_distanceToItem, s_distanceToSeparator); }
        }

        public static double DistanceToItem
        {
            get { return s_distanceToItem; }
        }

        /// <summary>
        /// Order matters: CreateMiraclesObject sets base.Size and base.Position first, because the
        /// item Z and the separator placement below read them.
        /// </summary>
        public void Create()
        {
            CreateMiraclesObject();

            foreach (GridView3DMiraclesItem item in Items)
            {
                item.Create();

                // Calculate Item's position.
                {
                    var tablePosition = base.Position;
                    // Centres the item in its cell, with Y negated so rows run downward. Example:
                    // cell 100×80 at physical (2,1) gives X = 200+50 = 250 and Y = −(80+40) =
                    // −120. Only Z depends on the table's position; X and Y come from the cell
                    // grid alone.
                    var itemPosition = new Point3D(
                                            (OwnerGridView.ItemAreaSize.Width*item.PhysicalPosition.X) + (OwnerGridView.ItemAreaSize.Width*0.5),
                                            -( (OwnerGridView.ItemAreaSize.Height*item.PhysicalPosition.Y) + (OwnerGridView.ItemAreaSize.Height*0.5)),
                                            tablePosition.Z + s_distanceToItem
                                         );
                    item.Position = itemPosition;
                }
            }

            // A null Separator gives null here and is skipped. A separator of another kind makes
            // the cast throw.
            var object1 = (GridView3DMiraclesGroupSeparator) Separator;
            if (object1 != null)
            {
                object1.Create();
                var position = base.Position;
                position.Z += s_distanceToSeparator;
                object1.Position = position;
                var size = base.Size;
                object1.Size = size;
                object1.Visible = Visible;
            }
        }

        /// <summary>
        /// Recomputes size and position from the owner view's current measures, applies them to the
        /// native object and the base class, then lays out the items and the separator again.
        /// Unlike the Size setter, it does not pass the separator's visibility.
        /// </summary>
        public void Resize()
        {
            GcMvSize3D size3d = CalculateSize();
            m_actualTable.SetSize(ref size3d);
            GcMv3DPoint position3d = CalculatePosition();
            m_actualTable.SetPos(ref position3d);
            base.Size = MiraclesHelper.ConvertToSize3D(size3d);
            base.Position = MiraclesHelper.ConvertToPoint3D(position3d);

            // Calculate Item's position.
            {
                var tablePosition = base.Position;

                foreach (GridView3DMiraclesItem item in Items)
                {
                    // Resizing are the same with the main view
                    item.Size = OwnerGridView.ItemSize;
                    
                    var itemPosition = new Point3D(
                                            (OwnerGridView.ItemAreaSize.Width*item.PhysicalPosition.X) + (OwnerGridView.ItemAreaSize.Width*0.5),
                                            -( (OwnerGridView.ItemAreaSize.Height*item.PhysicalPosition.Y) + (OwnerGridView.ItemAreaSize.Height*0.5)),
                                            tablePosition.Z + s_distanceToItem
                                         );
                    // Uses the same formula as Create and GetItemPosition, so the three must be
                    // changed together.
                    item.Position = itemPosition;

                    // Clean the visual cache.
                    item.MediaObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
                }
            }

            var object1 = (GridView3DMiraclesGroupSeparator)Separator;
            if (object1 != null)
            {
                var pos = base.Position;
                pos.Z += s_distanceToSeparator;
                object1.Position = pos;
                var size = base.Size;
                object1.Size = size;
            }
        }

        /// <summary>
        /// Gives where an item would be placed, with the same cell-centre formula as Create and
        /// Resize, without moving anything.
        /// </summary>
        internal Point3D GetItemPosition(GridView3DItem item)
        {
            // Calculate Item's position.
            var tablePosition = base.Position;

            var itemPosition = new Point3D(
                OwnerGridView.ItemAreaSize.Width * item.PhysicalPosition.X + OwnerGridView.ItemAreaSize.Width * 0.5,
                -( OwnerGridView.ItemAreaSize.Height * item.PhysicalPosition.Y + OwnerGridView.ItemAreaSize.Height * 0.5),
                tablePosition.Z + s_distanceToItem
            );

            return itemPosition;
        }

        /// <summary>
        /// Callbacks are attached before AddObject, so the scene never holds the table without its
        /// draw and hit-test handlers.
        /// </summary>
        private void CreateMiraclesObject()
        {
            m_actualTable = new GcMvCommonObject();

            GcMvSize3D size3 = CalculateSize();
            GcMv3DPoint point = CalculatePosition();
            base.Size = MiraclesHelper.ConvertToSize3D(size3);
            base.Position = MiraclesHelper.ConvertToPoint3D(point);

            // The last argument is the scene's object count, read before this table is added to
            // the scene.
            m_actualTable.Init(GridView3D.GcMvControl, point, size3, s_defaultVisibility, this, OwnerGridView.GcMvScene.GetObjectList().GetCount());

            PrepareDrawCallBack call = PrepareDrawCallBack;
            m_actualTable.PrepareDrawCallBackDelegate = call;
            m_actualTable.HitTestCallBackDelegate = HitTestCallBack;

            OwnerGridView.GcMvScene.AddObject(m_actualTable);
        }

        /// <summary>
        /// Width is the cell width times the number of physical columns plus the Y-axis label
        /// strip, and height is built the same way. Example: cell 100×80 with 4×3 physical cells
        /// and labels 60 wide and 30 high gives 460×270.
        /// </summary>
        private GcMvSize3D CalculateSize()
        {
            GcMvSize3D size3 = new GcMvSize3D((OwnerGridView.ItemAreaSize.Width*base.PhysicalSize.Width) + OwnerGridView.AxisYLabelWidth, (OwnerGridView.ItemAreaSize.Height*base.PhysicalSize.Height) + OwnerGridView.AxisXLabelHeight);
            return size3;
        }

        /// <summary>
        /// Places the centre so the item area starts at the origin and grows right and down, with
        /// the label strips to its left and above. With the 460×270 example: X = 230−60 = 170 (left
        /// edge −60) and Y = 30−135 = −105 (top edge +30). Z is the table's physical depth index
        /// times the spacing between tables.
        /// </summary>
        private GcMv3DPoint CalculatePosition()
        {
            GcMvSize3D size3 = CalculateSize();
            double axisXLabelHeight = OwnerGridView.AxisXLabelHeight;
            GcMv3DPoint point = new GcMv3DPoint((size3.m_dWidth*0.5) - OwnerGridView.AxisYLabelWidth, axisXLabelHeight - (size3.m_dHeight*0.5), OwnerGridView.DistanceBetweenTables*PhysicalZPosition);
            return point;
        }

        /// <summary>
        /// Called by the native object at draw time. Grid line managers are added to the collection
        /// before axis label managers.
        /// </summary>
        private AbstractDrawManagerCollection PrepareDrawCallBack(PrepareDrawCallBackArgs callbackArgs)
        {
            AbstractDrawManagerCollection collection = new AbstractDrawManagerCollection();
            collection.AddRange(DrawGridLine(callbackArgs));
            collection.AddRange(DrawAxisLabel(callbackArgs));
            return collection;
        }

        private bool HitTestCallBack(HitTestCallBackArgs callbackArgs)
        {
            // Always reports a miss, so hits never stop at the table itself.
            return false;
        }

        private AbstractDrawManagerCollection DrawGridLine(PrepareDrawCallBackArgs callbackArgs)
        {
            var result = new AbstractDrawManagerCollection();

            // Work out zoom factor between video and display
            Rectangle physicalSize = callbackArgs.DrawRectangle;
            Size3D video = base.Size;
            // Screen pixels per scene unit across the table's width. Every scene length below is
            // multiplied by it.
            var zoomFactor = physicalSize.Width / (double)video.X;

            double axisYLabelWidth = OwnerGridView.AxisYLabelWidth;
            double axisXLabelHeight = OwnerGridView.AxisXLabelHeight;

            // Draw one pixel lines to correct positions at unzoomed video size
            var points = new[]
                             {
                                 (int)(axisYLabelWidth * zoomFactor) + callbackArgs.DrawRectangle.Left, 
                                 (int)(axisXLabelHeight * zoomFactor) + callbackArgs.DrawRectangle.Top, 
                                 callbackArgs.DrawRectangle.Right - 1,
                                 callbackArgs.DrawRectangle.Bottom - 1
                             };

            // Get the line colour from the UI
            System.Drawing.Color lineColour = OwnerGridView.GridLineColor;
            System.Drawing.Imaging.ColorMatrix lightColourMatrix = OwnerGridView.TableLight.GetColorAdjustmentMatrix(callbackArgs.DistanceToCamera);

            // Adjust colour of line based on light colour
            var a =
                Convert.ToSingle((lightColourMatrix[4, 0] * 255) + (
                                      (lineColour.R * lightColourMatrix[0, 0]) +
                                      (lineColour.G * lightColourMatrix[1, 0]) +
                                      (lineColour.B * lightColourMatrix[2, 0]) +
                                      (lineColour.A * lightColourMatrix[3, 0])
                                  ));
            var r =
                Convert.ToSingle((lightColourMatrix[4, 1] * 255) + (
                                      (lineColour.R * lightColourMatrix[0, 1]) +
                                      (lineColour.G * lightColourMatrix[1, 1]) +
                                      (lineColour.B * lightColourMatrix[2, 1]) +
                                      (lineColour.A * lightColourMatrix[3, 1])
                                  ));
            var g =
                Convert.ToSingle((lightColourMatrix[4, 2] * 255) + (
                                      (lineColour.R * lightColourMatrix[0, 2]) +
                                      (lineColour.G * lightColourMatrix[1, 2]) +
                                      (lineColour.B * lightColourMatrix[2, 2]) +
                                      (lineColour.A * lightColourMatrix[3, 2])
                                  ));
            var b =
                Convert.ToSingle((lightColourMatrix[4, 3] * 255) + (
                                      (lineColour.R * lightColourMatrix[0, 3]) +
                                      (lineColour.G * lightColourMatrix[1, 3]) +
                                      (lineColour.B * lightColourMatrix[2, 3]) +
                                      (lineColour.A * lightColourMatrix[3, 3])
                                  ));


            // Color.FromArgb throws on values outside 0–255, and the light matrix can push the
            // sums past either end.
            a = Math.Max(0, Math.Min(a, 255));
            r = Math.Max(0, Math.Min(r, 255));
            g = Math.Max(0, Math.Min(g, 255));
            b = Math.Max(0, Math.Min(b, 255));

            // Given the column mapping above, this passes alpha, red, green, blue in the order
            // FromArgb expects.
            lineColour = System.Drawing.Color.FromArgb((int)b, (int)a, (int)r, (int)g);

            // Check minimum positions
            int ymin = points[1];
            int ymax = points[3];
            // The vertical lines are clamped to the screen rows, and the +1 below stretches the
            // end point one pixel further down.
            if (points[1] < 0)
            {
                ymin = 0;
            }
            if (points[3] >= callbackArgs.ScreenSize.Height)
            {
                ymax = callbackArgs.ScreenSize.Height - 1;
            }

            ymax = ymax + 1;

            // Draw lines between column cells
            var xAxisInfo = Group.Layout.XAxisLayoutInfo;
            int logicalPos = 0;

            // Runs one step past the last column so the table's right edge is also drawn. Columns
            // that share a logical index with the previous one are skipped, so merged cells get no
            // inner line. Example: logical 0,0,1 draws at i = 0, 2 and the edge 3.
            for (int i = 0; i <= PhysicalSize.Width; i++)
            {
                int pos;
                if (i >= PhysicalSize.Width)
                {
                    pos = points[2];
                }
                else
                {
                    var workingLogicalPos = xAxisInfo.GetLogicalAt(i);
                    if (logicalPos == workingLogicalPos && i > 0)
                    {
                        continue;
                    }
                    logicalPos = workingLogicalPos;
                    pos = (int)(OwnerGridView.ItemAreaSize.Width*i*zoomFactor) + points[0];
                }
                // A line left of the screen is skipped, and the first one past the right edge ends
                // the loop, since later positions only grow.
                if (pos < 0)
                {
                    continue;
                }
                if (pos >= callbackArgs.ScreenSize.Width)
                {
                    break;
                }
                var drawManager = new DrawLineManager();
                drawManager.Color = lineColour;
                drawManager.StartPoint = new System.Drawing.Point(pos, ymin);
                drawManager.EndPoint = new System.Drawing.Point(pos, ymax);
                result.Add(drawManager);
            }

            // Check minimum positions
            int xmin = points[0];
            int xmax = points[2];
            // Same clamping as for the vertical lines, this time for the horizontal lines' X
            // range.
            if (points[0] < 0)
            {
                xmin = 0;
            }
            if (points[2] >= callbackArgs.ScreenSize.Width)
            {
                xmax = callbackArgs.ScreenSize.Width - 1;
            }
            xmax = xmax + 1;

            // Draw lines between row cells
            var yAxisInfo = Group.Layout.YAxisLayoutInfo;
            logicalPos = 0;

            // Mirrors the column loop for rows, including the merged-row skip and the bottom edge
            // at the last step.
            for (int i = 0; i <= PhysicalSize.Height; i++)
            {
                int pos;
                if (i >= PhysicalSize.Height)
                {
                    pos = points[3];
                }
                else
                {
                    int workingLogicalPos = yAxisInfo.GetLogicalAt(i);
                    if (logicalPos == workingLogicalPos && i > 0)
                    {
                        continue;
                    }
                    logicalPos = workingLogicalPos;
                    pos = (int)(OwnerGridView.ItemAreaSize.Height * i * zoomFactor) + points[1];
                }

                if (pos < 0)
                {
                    continue;
                }
                if (pos >= callbackArgs.ScreenSize.Height)
                {
                    break;
                }
                // Each horizontal line is drawn one pixel lower than its computed row position.
                pos = pos + 1;
                var drawManager = new DrawLineManager();
                drawManager.Color = lineColour;
                drawManager .StartPoint = new System.Drawing.Point(xmin, pos);
                drawManager.EndPoint = new System.Drawing.Point(xmax, pos);
                result.Add(drawManager);
            }

            return result;
        }

        private AbstractDrawManagerCollection DrawAxisLabel(PrepareDrawCallBackArgs callbackArgs)
        {
            // A table at or behind the camera gets no labels. This also keeps the later divisions
            // by DistanceToCamera above zero.
            if (callbackArgs.DistanceToCamera <= 0)
            {
                return AbstractDrawManagerCollection.Empty;
            }
            // Labels show only for tables nearer than this. Example: focal length 10, 3 visible
            // tables spaced 5 apart gives 25, so a table at distance 25 or more gets none.
            var distance = OwnerGridView.Camera.FocalLength +
                           OwnerGridView.AxisLabelVisibleCount*OwnerGridView.DistanceBetweenTables;

            if (distance <= callbackArgs.DistanceToCamera)
            {
                return AbstractDrawManagerCollection.Empty;
            }

            // Scale factor
            Rectangle physicalSize = callbackArgs.DrawRectangle;
            Size3D video = base.Size;
            var zoomFactor = physicalSize.Width / (double)video.X;

            System.Windows.Size cellSize =
                new System.Windows.Size(
                    OwnerGridView.ItemAreaSize.Width*zoomFactor, 
                    OwnerGridView.ItemAreaSize.Height*zoomFactor);

            // Calculate the size of X and Y Label
            int xLabelWidth = (int)(OwnerGridView.AxisYLabelWidth*zoomFactor);
            int xLabelHeight = (int)(OwnerGridView.AxisXLabelHeight*zoomFactor);

            var objAxisLabel = (GridView3DMiraclesAxisLabel) AxisLabel;

            AbstractDrawManagerCollection result = new AbstractDrawManagerCollection();
            
            // X Axis
            {
                Rectangle screenRectangle = new Rectangle(0, 0, callbackArgs.ScreenSize.Width, callbackArgs.ScreenSize.Height);

                ColorMatrix colorMatrix = OwnerGridView.TableLight.GetColorAdjustmentMatrix(callbackArgs.DistanceToCamera);

                // The X label strip starts right of the Y label column, spans the rest of the
                // drawn width and takes its top from the camera projection.
                Rectangle xAxisArea = new Rectangle(callbackArgs.DrawRectangle.X + xLabelWidth, GetAxisXLabelTopPosition(callbackArgs, xLabelHeight), callbackArgs.DrawRectangle.Width - xLabelWidth, xLabelHeight);
                // Clip to where it ought to be drawn
                Rectangle xAxisAreaClipped = Rectangle.Intersect(xAxisArea, screenRectangle);

                // Reduce workload: check there is something to draw and we're not spending all our time doing nothing	
                if (xAxisAreaClipped.Width > 0 && xAxisAreaClipped.Height > 0 && PhysicalSize.Width > 0)
                {
                    // Prepare to draw on a bitmap
                    Bitmap bitmap = new Bitmap(xAxisAreaClipped.Width, xAxisAreaClipped.Height, PixelFormat.Format32bppArgb);
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        // Translate so we don't have to worry about clipping, just drawing at the correct position on the bitmap.
                        graphics.TranslateTransform(Math.Min(-xAxisArea.X, 0), Math.Min(-xAxisArea.Y, 0));

                        var xAxisInfo = Group.Layout.XAxisLayoutInfo;
                        int lastLogicalX = 0;
                        int lastX = xAxisInfo.GetLogicalAt(0);

                        // Each label spans a run of physical columns with the same logical index.
                        // lastLogicalX holds the run's first physical column and lastX its logical
                        // value. When the index changes, or at the final step, the finished run is
                        // emitted. Example: logical 0,0,1 with 50-pixel cells from X 100 labels 0
                        // over 100–199 and 1 over 200–249.
                        for (int i = 0; i <= PhysicalSize.Width; i++)
                        {
                            int logicalX = 0;
                            if (i < PhysicalSize.Width)
                            {
                                logicalX = xAxisInfo.GetLogicalAt(i);

                                if (lastX == logicalX)
                                {
                                    continue;
                                }
                            }

                            int xEnd = (int)(cellSize.Width * i) - 1 + xAxisArea.X;
                            int xStart = (int)(cellSize.Width * lastLogicalX) + xAxisArea.X;

                            int logicalXDisk = lastX;
                            lastX = logicalX;
                            lastLogicalX = i;

                            if (xEnd < 0)
                            {
                                continue;
                            }
                            if (xStart > callbackArgs.ScreenSize.Width)
                            {
                                break;
                            }

                            Rectangle labelRectXDiskIsh = new Rectangle(xStart, xAxisArea.Y, xEnd - xStart + 1, xLabelHeight);
                            // A label reaching the strip's right edge is cut so it ends one pixel
                            // short of it. Example: left 200 with the area's right at 250 gives
                            // width 49.
                            if (labelRectXDiskIsh.Right >= xAxisArea.Right)
                            {
                                int shift = -1 - labelRectXDiskIsh.Left;
                                labelRectXDiskIsh.Width = xAxisArea.Right + shift;
                            }

                            objAxisLabel.PresentX(new AxisLabelPresentArgs(graphics, labelRectXDiskIsh, cellSize, Group.Layout, logicalXDisk, logicalXDisk, PhysicalZPosition, GroupIndex, this, colorMatrix, OwnerGridView.GridLineColor));
                        }
                    }

                    // The bitmap is not disposed here; it is handed to the draw manager, placed at
                    // the clipped area's screen position.
                    DrawImageManager iManager = new DrawImageManager();
                    iManager.Image = bitmap;
                    Rectangle imageRectangle = new Rectangle(xAxisAreaClipped.X, xAxisAreaClipped.Y, bitmap.Width, bitmap.Height);
                    iManager.DrawRectangle = imageRectangle;
                    result.Add(iManager);
                }

            }

            // Y Axis
            {
                Rectangle screenRectangle = new Rectangle(0, 0, callbackArgs.ScreenSize.Width, callbackArgs.ScreenSize.Height);

                ColorMatrix colorMatrix = OwnerGridView.TableLight.GetColorAdjustmentMatrix(callbackArgs.DistanceToCamera);

                // The Y label column sits left of the item area from the projected X and spans the
                // rest of the drawn height, the mirror of the X strip.
                Rectangle yAxisArea = new Rectangle(GetAxisYLabelLeftPosition(callbackArgs, xLabelWidth), callbackArgs.DrawRectangle.Y + xLabelHeight, xLabelWidth, callbackArgs.DrawRectangle.Height - xLabelHeight);
                // Clip to where it ought to be drawn
                Rectangle yAxisAreaClipped = Rectangle.Intersect(yAxisArea, screenRectangle);

                // Reduce workload: check there is something to draw and we're not spending all our time doing nothing	
                if (yAxisAreaClipped.Width > 0 && yAxisAreaClipped.Height > 0 && PhysicalSize.Height > 0)
                {
                    // Prepare to draw on a bitmap
                    Bitmap bitmap = new Bitmap(yAxisAreaClipped.Width, yAxisAreaClipped.Height, PixelFormat.Format32bppArgb);
                    using (Graphics graphics =Graphics.FromImage(bitmap))
                    {
                        // Translate so we don't have to worry about clipping, just drawing at the correct position on the bitmap.
                        graphics.TranslateTransform(Math.Min(-yAxisArea.X, 0), Math.Min(-yAxisArea.Y, 0));

                        var yAxisInfo = Group.Layout.YAxisLayoutInfo;
                        int lastLogicalY = 0;
                        int lastY = yAxisInfo.GetLogicalAt(0);

                        // Same run grouping as the X loop, applied to physical rows and the Y
                        // layout.
                        for (int i = 0; i <= PhysicalSize.Height; i++)
                        {
                            int logicalY = 0;
                            if (i < PhysicalSize.Height)
                            {
                                logicalY = yAxisInfo.GetLogicalAt(i);

                                if (lastY == logicalY)
                                {
                                    continue;
                                }
                            }

                            int yEnd = (int)(cellSize.Height * i) - 1 + yAxisArea.Y;
                            int yStart = (int)(cellSize.Height * lastLogicalY) + yAxisArea.Y;

                            int logicalYDisk = lastY;
                            lastY = logicalY;
                            lastLogicalY = i;

                            if (yEnd < 0)
                            {
                                continue;
                            }
                            if (yStart > callbackArgs.ScreenSize.Height)
                            {
                                break;
                            }

                            Rectangle labelRectXDiskIsh = new Rectangle(yAxisArea.X, yStart, xLabelWidth, yEnd - yStart + 1);
                            // A label reaching the column's bottom edge is cut so it ends one
                            // pixel short of it.
                            if (labelRectXDiskIsh.Bottom >= yAxisArea.Bottom)
                            {
                                int shift = -1 - labelRectXDiskIsh.Top;
                                labelRectXDiskIsh.Height = yAxisArea.Bottom + shift;
                            }

                            objAxisLabel.PresentY(new AxisLabelPresentArgs(graphics, labelRectXDiskIsh, cellSize, Group.Layout, logicalYDisk, logicalYDisk, PhysicalZPosition, GroupIndex, this, colorMatrix, OwnerGridView.GridLineColor));
                        }
                    }

                    DrawImageManager iManager = new DrawImageManager();
                    iManager.Image = bitmap;
                    Rectangle imageRectangle = new Rectangle(yAxisAreaClipped.X, yAxisAreaClipped.Y, bitmap.Width, bitmap.Height);
                    iManager.DrawRectangle = imageRectangle;
                    result.Add(iManager);
                }
            }

            return result;
        }

        private int GetAxisXLabelTopPosition(PrepareDrawCallBackArgs callbackArgs, int labelHeight)
        {
            var focalLength = OwnerGridView.Camera.FocalLength;
            var distanceToCamera = callbackArgs.DistanceToCamera;

            // Projects the table's top onto the screen: half the height minus half the height
            // scaled by focal length over distance. Example: height 600, focal 10, distance 20
            // gives 300−150 = 150. Nearer tables move toward 0, farther ones toward the middle.
            // The result is then kept inside the drawn rectangle, with room for the label height.
            int labelBottom = callbackArgs.ScreenSize.Height/2 - (int)(callbackArgs.ScreenSize.Height*0.5*focalLength/distanceToCamera);
            if (labelBottom <= callbackArgs.DrawRectangle.Top)
            {
                labelBottom = callbackArgs.DrawRectangle.Top;
            }
            if (labelBottom + labelHeight > callbackArgs.DrawRectangle.Bottom)
            {
                labelBottom = callbackArgs.DrawRectangle.Bottom - labelHeight;
            }
            return labelBottom;
        }

        private int GetAxisYLabelLeftPosition(PrepareDrawCallBackArgs callbackArgs, int labelWidth)
        {
            var focalLength = OwnerGridView.Camera.FocalLength;
            var distanceToCamera = callbackArgs.DistanceToCamera;

            // The same projection across the width, used as the Y label column's left edge. It is
            // then held within the drawn rectangle so the label width fits.
            int labelLeft = callbackArgs.ScreenSize.Width / 2 - (int)(callbackArgs.ScreenSize.Width * 0.5 * focalLength / distanceToCamera);
            if (labelLeft <= callbackArgs.DrawRectangle.Left)
            {
                labelLeft = callbackArgs.DrawRectangle.Left;
            }
            if (labelLeft + labelWidth > callbackArgs.DrawRectangle.Right)
            {
                labelLeft = callbackArgs.DrawRectangle.Right - labelWidth;
            }
            return labelLeft;
        }
        
        /// <summary>
        /// Only the managed path releases the native table; a call with false does nothing here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DestroyActualTable();
            }
        }

        /// <summary>
        /// Sealed so derived classes extend cleanup through Dispose(bool). SuppressFinalize is
        /// still called even though this class declares no finalizer.
        /// </summary>
        public sealed override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
