/*
 * Holds configuration values: two ViewLight instances, one for tables and one for items, plus
 * colors, sizes, ratios and distances. The constructor gives every field its starting value, and
 * each property then reads or writes its field directly. The DefaultValue attributes tell
 * designers and serializers which value counts as the default when they decide whether to reset or
 * persist a property. The two light properties hand out the stored objects themselves, so edits
 * made through them change these settings in place.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// Represents common settings for <see cref="GridView3D"/>.
    /// </summary>
    public class GridView3DSettings
    {
        private ViewLight tableLight;
        private ViewLight itemLight;
        private Color gridLineColor;
        private Color keyCursorFrameColor;
        private int keyCursorFrameSize;
        private int axisLabelVisibleCount;
        private Padding itemAreaPadding;
        private double itemHeightRatio;
        private int axisXLabelHeight;
        private int axisYLabelWidth;
        private double displacementBetweenTables;
        private double emphasizedItemDrawingRatio;
        private double emphasizeItemNearPlane;
        private double emphasizeItemFarPlane;
        private double nearPlaneDistance;
        private double farPlaneDistance;
        private double focalLength;

        /// <summary>
        /// Initializes a new instance of the GridView3DSettings class.
        /// </summary>
        /// <remarks>
        /// Initializes a new instance of the GridView3DSettings class with default settings.
        /// </remarks>
        public GridView3DSettings()
        {
            // Each light starts as its own ViewLight instance, so setting one light's planes or
            // matrix entries here does not touch the other.
            this.tableLight = new ViewLight();
            // The pitch must be positive; 200 is the band width used when blending between the
            // near and far matrices.
            this.tableLight.AttenuationPitch            = 200;
            // FarPlane is set before NearPlane because the NearPlane setter throws when the value
            // exceeds the current far plane, which is still 0 here; swapping the two assignments
            // would throw on 2400 > 0.
            this.tableLight.FarPlane                    = 2400;
            // Scaling the diagonal entries for red, green and blue to 0.5 halves those channels,
            // while alpha keeps its identity value of 1.
            this.tableLight.FarPlaneColorMatrix.Matrix00= 0.5F;
            this.tableLight.FarPlaneColorMatrix.Matrix11= 0.5F;
            this.tableLight.FarPlaneColorMatrix.Matrix22= 0.5F;
            this.tableLight.NearPlaneColorMatrix.Matrix00=0.5F;
            this.tableLight.NearPlaneColorMatrix.Matrix11=0.5F;
            this.tableLight.NearPlaneColorMatrix.Matrix22=0.5F;
            // With near and far both at 2400, GetColorAdjustmentMatrix never blends: distances
            // below 2400 get the identity front-of-near matrix, and 2400 or more get the halved
            // far matrix, so anything at or beyond 2400 is drawn with red, green and blue at half
            // strength.
            this.tableLight.NearPlane                   = 2400;

            // The item light repeats the table light's values on a separate instance, keeping the
            // same far-before-near order for the same reason.
            this.itemLight = new ViewLight();
            this.itemLight.AttenuationPitch             = 200;
            this.itemLight.FarPlane                     = 2400;
            this.itemLight.FarPlaneColorMatrix.Matrix00 = 0.5F;
            this.itemLight.FarPlaneColorMatrix.Matrix11 = 0.5F;
            this.itemLight.FarPlaneColorMatrix.Matrix22 = 0.5F;
            this.itemLight.NearPlaneColorMatrix.Matrix00= 0.5F;
            this.itemLight.NearPlaneColorMatrix.Matrix11= 0.5F;
            this.itemLight.NearPlaneColorMatrix.Matrix22= 0.5F;
            this.itemLight.NearPlane                    = 2400;

            this.gridLineColor              = Color.FromArgb(130, 136, 138);
            this.keyCursorFrameColor        = Color.FromArgb(201, 248, 255);
            this.keyCursorFrameSize         = 2;
            this.axisLabelVisibleCount      = 1;
            // Padding(5) applies 5 to all four sides.
            this.itemAreaPadding            = new Padding(5);
            this.itemHeightRatio            = 1;
            this.axisXLabelHeight           = 30;
            this.axisYLabelWidth            = 30;
            // The constructor starts this at 400; the DistanceBetweenTables property reads and
            // writes it.
            this.displacementBetweenTables  = 400;
            this.emphasizedItemDrawingRatio = 1.5;
			// The emphasis planes start at 0 and 2200; they are plain numbers with no ordering
			// check between them.
			this.emphasizeItemNearPlane     = 0;
			this.emphasizeItemFarPlane      = 2200;
            // Near and far plane distances start at 0 and 40000, and the focal length at 2000;
            // they are stored exactly as given.
            this.nearPlaneDistance          = 0;
            this.farPlaneDistance           = 40000.0D;
			this.focalLength                = 2000.0D;
        }


        /// <summary>
        /// The getter returns the stored instance itself, so callers that change its planes or
        /// matrices change these settings in place; the setter replaces the whole light.
        /// </summary>
        public ViewLight TableLight
        {
            get { return this.tableLight; }
            set { this.tableLight = value; }
        }

        /// <summary>
        /// Works like TableLight: edits made through the returned object affect the stored item
        /// light directly.
        /// </summary>
        public ViewLight ItemLight
        {
            get { return this.itemLight; }
            set { this.itemLight = value; }
        }

        /// <summary>
        /// This attribute only informs designers and serializers; the starting value comes from the
        /// constructor.
        /// </summary>
        [DefaultValue(typeof(Color), "255,255,0,0")]
        public Color GridLineColor
        {
            get { return this.gridLineColor; }
            set { this.gridLineColor = value; }
        }

        [DefaultValue(typeof(Color), "255,0,255,255")]
        public Color KeyCursorFrameColor
        {
            get { return this.keyCursorFrameColor; }
            set { this.keyCursorFrameColor = value; }
        }
	
        [DefaultValue(2)]
        public int KeyCursorFrameSize
        {
            get { return this.keyCursorFrameSize; }
            set { this.keyCursorFrameSize = value; }
        }
	
        [DefaultValue(1)]
        public int AxisLabelVisibleCount
        {
            get { return this.axisLabelVisibleCount; }
            set { this.axisLabelVisibleCount = value; }
        }
	
        [DefaultValue(typeof(Padding), "2, 2, 2, 2")]
        public Padding ItemAreaPadding
        {
            get { return this.itemAreaPadding; }
            set { this.itemAreaPadding = value; }
        }
	
        [DefaultValue(1.0D)]
        public double ItemHeightRatio
        {
            get { return this.itemHeightRatio; }
            set { this.itemHeightRatio = value; }
        }

        [DefaultValue(30)]
        public int AxisXLabelHeight
        {
            get { return this.axisXLabelHeight; }
            set { this.axisXLabelHeight = value; }
        }

        [DefaultValue(30)]
        public int AxisYLabelWidth
        {
            get { return this.axisYLabelWidth; }
            set { this.axisYLabelWidth = value; }
        }
	
        /// <summary>
        /// Exposes the displacementBetweenTables field under a different name.
        /// </summary>
        [DefaultValue(200.0D)]
        public double DistanceBetweenTables
        {
            get { return this.displacementBetweenTables; }
            set { this.displacementBetweenTables= value; }
        }

        [DefaultValue(1.5)]
        public double EmphasizedItemDrawingRatio
        {
            get { return this.emphasizedItemDrawingRatio; }
            set { this.emphasizedItemDrawingRatio = value; }
        }

        [DefaultValue(0.0D)]
        public double EmphasizeItemNearPlane
        {
            get { return this.emphasizeItemNearPlane; }
            set { this.emphasizeItemNearPlane = value; }
        }

        [DefaultValue(2200.0D)]
        public double EmphasizeItemFarPlane
        {
            get { return this.emphasizeItemFarPlane; }
            set { this.emphasizeItemFarPlane = value; }
        }

        [DefaultValue(0.0D)]
        public double NearPlaneDistance
        {
            get { return this.nearPlaneDistance; }
            set { this.nearPlaneDistance = value; }
        }

        [DefaultValue(40000.0D)]
        public double FarPlaneDistance
        {
            get { return this.farPlaneDistance; }
            set { this.farPlaneDistance = value; }
        }

        [DefaultValue(2000.0D)]
        public double FocalLength
        {
            get { return this.focalLength; }
            set { this.focalLength = value; }
        }
    }
}
