/*
 * Builds a Region outlining the non-background pixels of a bitmap, so a control can take a shaped
 * outline. GetImageRegion locks the bitmap's bits in a 24- or 32-bit layout and scans rows top to
 * bottom for the first pixel whose colour differs from the key. It then walks the outer edge of
 * that shape one neighbour at a time, reading each pixel through GetPixelColor, until the walk
 * returns to the start. The collected edge points become a polygon path, and the bits are unlocked
 * before every return.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Collections;
namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    public class ImageRegion
    {
        /// <summary>
        /// Private so the type is never instantiated; its members are static.
        /// </summary>
        private ImageRegion()
        {
        }

        /// <summary>
        /// Reads one pixel from locked bitmap memory, where channels are stored blue first. A 24bpp
        /// pixel is blue, green and red at offsets 0 to 2 and gets full alpha 255; a 32bpp pixel
        /// adds alpha at offset 3. GetImageRegion locks only in these two formats.
        /// </summary>
        private unsafe static System.Drawing.Color GetPixelColor(byte* colorBits,PixelFormat pixelFormat)
        {
            if (pixelFormat == PixelFormat.Format24bppRgb)
            {
                return System.Drawing.Color.FromArgb(255, *(colorBits + 2), *(colorBits + 1), *colorBits);
            }
            else if (pixelFormat == PixelFormat.Format32bppArgb)
            {
                return System.Drawing.Color.FromArgb(*(colorBits + 3), *(colorBits + 2), *(colorBits + 1), *colorBits);
            }

            // Fallback for any other format; the caller in this class never passes one.
            return System.Drawing.Color.Black;
        }

        /// <summary>
        /// Returns null when every pixel matches colorKey, or a 1x1 region when the first shape
        /// pixel has no shape neighbour. Otherwise it returns a region covering the traced outline
        /// and its interior, so key-coloured holes inside the outline are included. Only the
        /// outline reached from the first non-key pixel in raster order is traced. The caller owns
        /// the returned Region.
        /// </summary>
        public unsafe static Region GetImageRegion(Control control, Image image, Color colorKey)
        {
            Bitmap bitmap;

            bitmap = image as System.Drawing.Bitmap;
            Rectangle rc = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            System.Drawing.Imaging.BitmapData bitmapData;
            System.Drawing.Imaging.PixelFormat pixelFormat;
            int depth;
            // Images with more than 24 bits per pixel are locked as 32bpp ARGB (4 bytes per pixel)
            // so alpha is kept; LockBits converts everything else to 24bpp RGB (3 bytes). depth is
            // the byte step per column in all address arithmetic below. Example: an 8bpp indexed
            // image is read as 24bpp.
            if (Image.GetPixelFormatSize(image.PixelFormat) > 24)
            {
                pixelFormat = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
                bitmapData = bitmap.LockBits(rc, ImageLockMode.ReadOnly, pixelFormat);
                depth = 4;

            }
            else
            {
                pixelFormat = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                bitmapData = bitmap.LockBits(rc, ImageLockMode.ReadOnly, pixelFormat);
                depth = 3;
            }

            System.IntPtr startPt = bitmapData.Scan0; 

            // asd points at the first byte of row 0, and pixel (column x, row y) lives at asd +
            // Stride*y + x*depth. Example: at 24bpp with Stride 12, pixel (2, 1) is at byte 12 + 6
            // = 18. Stride is used rather than width*depth because rows can be padded.
            byte* asd = (byte*)startPt.ToPointer();
            Color a;
            ArrayList pts = new ArrayList();
            a = new Color();
            // width is the current column and j the current row of the walk; m and jj hold the
            // column and row of the next edge point once a neighbour is found.
            int width = 0;
            int m = 0, j;
            int ii = 0, jj = 0;
            // Start point of the trace; reaching it again ends the walk.
            int startCol = 0, startRow = 0;
                //首先查找起始点
            for (  j = 0; j < bitmapData.Height; j++)
                {
                    // Raster scan: the first non-key pixel, leftmost on the topmost such row,
                    // becomes the start. ToArgb comparison includes alpha, so at 24bpp, where
                    // every pixel reads with alpha 255, a key with lower alpha matches nothing.
                    for (  width = 0; width < bitmapData.Width; width++)
                    {
                        a = GetPixelColor(asd + bitmapData.Stride * j + width * depth, pixelFormat);
                        if (a.ToArgb() != colorKey.ToArgb())
                            break;
                    }
                    // width stops short of the row end only when the inner loop broke on a shape
                    // pixel.
                    if (width < bitmapData.Width)
                        break;
                }

                // 加入起始点
                if (j < bitmapData.Height && width < bitmapData.Width)
                {
                    Point pt2 = new Point(width, j);
                    pts.Add(pt2);
                    startCol = width;
                    startRow = j;
                }
                    
                else
                {
                    // No shape pixel anywhere, so the bits are unlocked and null is returned.
                    bitmap.UnlockBits(bitmapData);
                    return null;
                }
                    

                // Directions are numbered clockwise on screen starting from the right: 1 right, 2
                // down-right, 3 down, 4 down-left, 5 left, 6 up-left, 7 up, 8 up-right. The search
                // starts at 1 because the rows above the start pixel and the pixels to its left
                // are all background.
                int dir = 1;
                for (;;)
                {
                    bool found = false;
                    // Checks at most the eight neighbours, advancing dir clockwise after each
                    // miss. A hit moves the current position, records it in m and jj, and ends the
                    // loop. Neighbours outside the bitmap count as misses.
                    for (ii=0; ii < 8 && !found; ii++)
                    {
                        switch (dir)
                        {
                            // After a move in direction d, the next search starts at d+5 modulo 8,
                            // three steps counterclockwise from d. Example: moving right (1)
                            // resumes at up-left (6), and moving down-left (4) resumes at right
                            // (1).
                            case 1:       //判断通过象素点的右方点的颜色为colorKey
                                if (width < bitmapData.Width - 1)
                                {
                                    a = GetPixelColor(asd + bitmapData.Stride * j + (width + 1) * depth, pixelFormat);
                                    if (a.ToArgb() != colorKey.ToArgb())
                                    {
                                        m = width + 1;
                                        jj = j;
                                        width += 1;
                                        dir = 6;
                                        found = true;
                                        break;
                                    }

                                }
                                dir = 2;
                                break;
                            case 2:       //判断通过象素点的右下方点的颜色为colorKey
                                if (j < bitmapData.Height - 1 && width < bitmapData.Width - 1)
                                {
                                    a = GetPixelColor(asd + bitmapData.Stride * (j + 1) + (width + 1) * depth, pixelFormat);
                                    if (a.ToArgb() != colorKey.ToArgb())
                                    {
                                        m = width + 1;
                                        width += 1;
                                        jj = j + 1;
                                        j += 1;
                                        dir = 7;
                                        found = true;
                                        break;
                                    }
                                }
                                dir = 3;
                                break;
                            case 3:       //判断通过象素点的下方点的颜色为colorKey
                                if (j < bitmapData.Height - 1)
                                {
                                    a = GetPixelColor(asd + bitmapData.Stride * (j + 1) + width * depth, pixelFormat);
                                    if (a.ToArgb() != colorKey.ToArgb())
                                    {
                                        jj = j + 1;
                                        m = width;
                                        j += 1;
                                        dir = 8;
                                        found = true;
                                        break;
                                    }
                                }
                                dir = 4;
                                break;
                            case 4:       //判断通过象素点的左下方点的颜色为colorKey
                                if (j < bitmapData.Height - 1 && width > 0)
                                {
                                    a = GetPixelColor(asd + bitmapData.Stride * (j + 1) + (width - 1) * depth, pixelFormat);
                                    if (a.ToArgb() != colorKey.ToArgb())
                                    {
                                        jj = j + 1;
                                        m = width - 1;
                                        width -= 1;
                                        j += 1;
                                        dir = 1;
                                        found = true;
                                        break;
                                    }
                                }
                                dir = 5;
                                break;
                            case 5:       //判断通过象素点的左方点的颜色为colorKey
                                if (width > 0)
                                {
                                    a = GetPixelColor(asd + bitmapData.Stride * j + (width - 1) * depth, pixelFormat);
                                    if (a.ToArgb() != colorKey.ToArgb())
                                    {
                                        m = width - 1;
                                        jj = j;
                                        width -= 1;
                                        dir = 2;
                                        found = true;
                                        break;
                                    }
                                }
                                dir = 6;
                                break;
                            case 6:       //判断通过象素点的左上方点的颜色为colorKey
                                if (j > 0 && width > 0)
                                {
                                    a = GetPixelColor(asd + bitmapData.Stride * (j - 1) + (width - 1) * depth, pixelFormat);
                                    if (a.ToArgb() != colorKey.ToArgb())
                                    {
                                        jj = j - 1;
                                        m = width - 1;
                                        width -= 1;
                                        j = j - 1;
                                        dir = 3;
                                        found = true;
                                        break;
                                    }
                                }
                                dir = 7;
                                break;
                            case 7:       //判断通过象素点的上方点的颜色为colorKey
                                if (j > 0)
                                {
                                    a = GetPixelColor(asd + bitmapData.Stride * (j - 1) + width * depth, pixelFormat);
                                    if (a.ToArgb() != colorKey.ToArgb())
                                    {
                                        jj = j - 1;
                                        m = width;
                                        j -= 1;
                                        dir = 4;
                                        found = true;
                                        break;
                                    }
                                }
                                dir = 8;
                                break;
                            case 8:       //判断通过象素点的右上方点的颜色为colorKey
                                if (j > 0 && width < bitmapData.Width - 1)
                                {
                                    a = GetPixelColor(asd + bitmapData.Stride * (j - 1) + (width + 1) * depth, pixelFormat);
                                    if (a.ToArgb() != colorKey.ToArgb())
                                    {
                                        jj = j - 1;
                                        m = width + 1;
                                        width += 1;
                                        j = j - 1;
                                        dir = 5;
                                        found = true;
                                        break;
                                    }
                                }
                                dir = 1;
                                break;
                            default:
                                break;


                        }


                    }
                    // If none of the 8 neighbors is a shape pixel (a single isolated pixel), the
                    // shape is just that pixel; the bits are unlocked and its 1x1 region returned.
                    if (!found)
                    {
                        bitmap.UnlockBits(bitmapData);
                        return new Region(new Rectangle(startCol, startRow, 1, 1));
                    }

                    // 通过判断是否再次通过起始点来判断是否为整个形状的边界
                    if (jj == startRow && m == startCol)
                        break;

                    // Edge points are appended in walk order; the start point was added before the
                    // loop and is not added again when the walk returns to it.
                    Point pt = new Point(m, jj);
                    pts.Add(pt);
                }

                int numPts = pts.Count;
                Region rgn=null;
                if (numPts != 0)
                {
                   Point[] ptsArray = new Point[numPts];
                   pts.CopyTo(ptsArray);
                   // The points become one polygon whose fill defines the Region; the path is
                   // disposed right after the Region is built.
                   System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                   path.AddPolygon(ptsArray);
                   rgn = new Region(path);
                   path.Dispose();
                   
               } 


                // Bits must be unlocked before the bitmap is used again, which is why each return
                // in this method unlocks first.
                bitmap.UnlockBits(bitmapData);
                return rgn;
            
        }
    }
}
