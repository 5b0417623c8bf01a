/*
 * Maps a distance from the viewpoint to a GDI+ ColorMatrix. Three matrices cover the space in
 * front of the near plane, the near plane and the far plane. GetColorAdjustmentMatrix returns the
 * front or far matrix outside the planes and, between them, blends from near toward far in steps
 * of the attenuation pitch. The setters keep near at most far, the pitch positive and no matrix
 * null, so the band count is always computable. IsSameColorMatrix compares two matrices entry by
 * entry.
 */
using System;
using System.Drawing.Imaging;
using System.Windows.Forms; 


namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// Represents view lights radiated from viewpoint.
    /// </summary>
    public class ViewLight
    {
        private ColorMatrix m_frontOfNearPlaneColorMatrix;
        private ColorMatrix m_nearPlaneColorMatrix;
        private ColorMatrix m_farPlaneColorMatrix;

        private double m_nearPlane;
        private double m_farPlane;
        private double m_attenuationPitch;

        /// <summary>
        /// Identity values: a matrix built from them leaves colors unchanged until its entries are
        /// altered.
        /// </summary>
        private static readonly float[][] s_defaultColorMatrixValue = new float[][]{
			new float[]{1,  0,  0,  0, 0},
			new float[]{0,  1,  0,  0, 0},
			new float[]{0,  0,  1,  0, 0},
			new float[]{0,  0,  0,  1, 0},
			new float[]{0,  0,  0,  0, 1}};

        /// <summary>
        /// Initializes a new instance of the ViewLight class.
        /// </summary>
        /// <remarks>
        /// Initializes a new instance of the ViewLight class with identity color matrices, 
        /// the distance between the nearestPlane and viewpoint = 0,
        /// the distance between the farPlane and viewpoint = 0
        /// and the attenuation pitch = 1.
        /// </remarks>
        internal ViewLight()
        {
            // Each of the three slots gets a fresh ColorMatrix instance.
            this.m_frontOfNearPlaneColorMatrix = new ColorMatrix(s_defaultColorMatrixValue);
            this.m_nearPlaneColorMatrix        = new ColorMatrix(s_defaultColorMatrixValue);
            this.m_farPlaneColorMatrix         = new ColorMatrix(s_defaultColorMatrixValue);
            // Near and far both start at 0, so any distance of 0 or more gets the far matrix and a
            // negative distance gets the front-of-near matrix until the planes are moved.
            this.m_nearPlane       = 0;
            this.m_farPlane        = 0;
            this.m_attenuationPitch= 1;
        }


        public ColorMatrix FrontOfNearPlaneColorMatrix
        {
            get { return this.m_frontOfNearPlaneColorMatrix; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                this.m_frontOfNearPlaneColorMatrix = value;
            }
        }

        public ColorMatrix NearPlaneColorMatrix
        {
            get { return this.m_nearPlaneColorMatrix; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                this.m_nearPlaneColorMatrix = value;
            }
        }

        public ColorMatrix FarPlaneColorMatrix
        {
            get { return this.m_farPlaneColorMatrix; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                this.m_farPlaneColorMatrix = value;
            }
        }

        public double NearPlane
        {
            get { return this.m_nearPlane; }
            set
            {
                // Keeps near no greater than far. Because FarPlane checks the reverse, moving both
                // planes above the current far plane needs FarPlane set first, and moving both
                // below the current near plane needs NearPlane set first.
                if (value > this.m_farPlane)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                this.m_nearPlane = value;
            }
        }

        public double FarPlane
        {
            get { return this.m_farPlane; }
            set
            {
                if (value < this.m_nearPlane)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                this.m_farPlane = value;
            }
        }

        public double AttenuationPitch
        {
            get { return this.m_attenuationPitch; }
            set
            {
                // Zero or a negative pitch is rejected, which keeps the band-count division
                // defined.
                if (value <= (double)0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                this.m_attenuationPitch = value;
            }
        }

        public ColorMatrix GetColorAdjustmentMatrix(double distanceToCamera)
        {
            // Outside the planes the stored matrices themselves are returned, not new ones, so a
            // caller that edits the result edits this light; only the blended case builds a new
            // matrix.
            if (distanceToCamera < this.m_nearPlane)
            {
                return this.m_frontOfNearPlaneColorMatrix;
            }
            else if (distanceToCamera >= this.m_farPlane)
            {
                return this.m_farPlaneColorMatrix;
            }

            // Example: near 0, far 1000, pitch 200 gives numOfCell 5; a distance of 450 gives
            // cellIndex 2, so each entry moves two fifths of the way from the near value to the
            // far value. Truncation makes the result change in steps, once per 200-unit band.
            int numOfCell = (int)((this.m_farPlane - this.m_nearPlane) / this.m_attenuationPitch);
            int cellIndex = (int)((distanceToCamera - this.m_nearPlane) / this.m_attenuationPitch);

            // A span shorter than one pitch, such as near 0, far 150, pitch 200, gives 0 bands, so
            // the near matrix is returned unchanged.
            if (numOfCell <= 0)
            {
                return this.m_nearPlaneColorMatrix;
            }

            ColorMatrix resultMatrix = new ColorMatrix();
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    // The ratio cellIndex / numOfCell is the blend weight; at cellIndex 0 each
                    // entry equals the near matrix's value.
                    resultMatrix[i, j] = (float)(this.m_nearPlaneColorMatrix[i, j] 
						+ (this.m_farPlaneColorMatrix[i, j] 
						- this.m_nearPlaneColorMatrix[i, j]) * cellIndex / numOfCell);
                }
            }

            return resultMatrix;
        }


        /// <summary>
        /// Returns true only when all 25 entries are exactly equal as floats, stopping at the first
        /// difference.
        /// </summary>
        public static bool IsSameColorMatrix(ColorMatrix matrix1, ColorMatrix matrix2)
        {
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    if (matrix1[i, j] != matrix2[i, j])
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
