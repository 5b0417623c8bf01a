// Stand-in for the part of GDI+'s JPEG encoder that Mono's libgdiplus lacks: on Windows,
// Image.Save writes the image's property items into the JPEG file as its EXIF (APP1) segment;
// libgdiplus drops them. Save saves the image as Image.Save does, then, for a JPEG, puts an APP1
// segment built from the property items right after the file's SOI marker: the EXIF tags (33434 and up, except
// the XP tags 40091-40095 of IFD0) in the EXIF sub-IFD, the GPS tags (0-31) in the GPS sub-IFD and
// the others in IFD0; the sub-IFD pointers, the thumbnail's tags and GDI+'s own tags
// (0x5000-0x5FFF) are left out. libgdiplus hands the values over in the byte order of the file
// they were read from, so they are written in the byte order of sourcePath's EXIF (little-endian
// when it has none).
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media.Imaging;

namespace System.Drawing.Imaging
{
    public static class JpegPropertyItems
    {
        public static void Save(Image image, string path, string sourcePath)
        {
            image.Save(path);
            if (!ImageFormat.Jpeg.Equals(image.RawFormat))
            {
                return;
            }
            bool bigEndian = BitmapFrame.IsBigEndianExif(File.ReadAllBytes(sourcePath));
            List<PropertyItem> ifd0 = new List<PropertyItem>(), exif = new List<PropertyItem>(), gps = new List<PropertyItem>();
            foreach (PropertyItem item in image.PropertyItems.OrderBy(i => i.Id))
            {
                int id = item.Id;
                if (id == 0x8769 || id == 0x8825 || id == 0xA005 || id == 0x0201 || id == 0x0202 || (id >= 0x5000 && id < 0x6000))
                {
                    continue;
                }
                (id < 0x20 ? gps : id >= 33434 && (id < 40091 || id > 40095) ? exif : ifd0).Add(item);
            }
            if (ifd0.Count + exif.Count + gps.Count == 0)
            {
                return;
            }

            List<byte> tiff = new List<byte>(Encoding.ASCII.GetBytes(bigEndian ? "MM" : "II"));
            Put(tiff, 42, 2, bigEndian);
            Put(tiff, 8, 4, bigEndian);
            int exifOffset = 8 + Size(ifd0, (exif.Count > 0 ? 1 : 0) + (gps.Count > 0 ? 1 : 0));
            int gpsOffset = exifOffset + (exif.Count > 0 ? Size(exif, 0) : 0);
            List<KeyValuePair<int, int>> pointers = new List<KeyValuePair<int, int>>();
            if (exif.Count > 0)
            {
                pointers.Add(new KeyValuePair<int, int>(0x8769, exifOffset));
            }
            if (gps.Count > 0)
            {
                pointers.Add(new KeyValuePair<int, int>(0x8825, gpsOffset));
            }
            WriteIfd(tiff, ifd0, pointers, bigEndian);
            if (exif.Count > 0)
            {
                WriteIfd(tiff, exif, new List<KeyValuePair<int, int>>(), bigEndian);
            }
            if (gps.Count > 0)
            {
                WriteIfd(tiff, gps, new List<KeyValuePair<int, int>>(), bigEndian);
            }

            byte[] jpeg = File.ReadAllBytes(path);
            using (FileStream file = File.Create(path))
            {
                file.Write(jpeg, 0, 2);
                int length = 2 + 6 + tiff.Count;
                file.Write(new byte[] { 0xFF, 0xE1, (byte)(length >> 8), (byte)length }, 0, 4);
                file.Write(Encoding.ASCII.GetBytes("Exif\0\0"), 0, 6);
                file.Write(tiff.ToArray(), 0, tiff.Count);
                file.Write(jpeg, 2, jpeg.Length - 2);
            }
        }

        // An IFD of the items (in tag order, the pointers among them) followed by the values that
        // do not fit in an entry, each padded to an even length.
        private static void WriteIfd(List<byte> tiff, List<PropertyItem> items, List<KeyValuePair<int, int>> pointers, bool bigEndian)
        {
            int count = items.Count + pointers.Count;
            int data = tiff.Count + 2 + 12 * count + 4;
            List<byte> values = new List<byte>();
            Put(tiff, count, 2, bigEndian);
            List<KeyValuePair<int, object>> entries = items.Select(i => new KeyValuePair<int, object>(i.Id, i))
                .Concat(pointers.Select(p => new KeyValuePair<int, object>(p.Key, p.Value))).OrderBy(e => e.Key).ToList();
            foreach (KeyValuePair<int, object> entry in entries)
            {
                PropertyItem item = entry.Value as PropertyItem;
                Put(tiff, entry.Key, 2, bigEndian);
                if (item == null)
                {
                    Put(tiff, 4, 2, bigEndian);
                    Put(tiff, 1, 4, bigEndian);
                    Put(tiff, (int)entry.Value, 4, bigEndian);
                    continue;
                }
                byte[] value = item.Value ?? new byte[0];
                Put(tiff, item.Type, 2, bigEndian);
                Put(tiff, value.Length / UnitSize(item.Type), 4, bigEndian);
                if (value.Length <= 4)
                {
                    tiff.AddRange(value);
                    tiff.AddRange(new byte[4 - value.Length]);
                }
                else
                {
                    Put(tiff, data + values.Count, 4, bigEndian);
                    values.AddRange(value);
                    if (value.Length % 2 == 1)
                    {
                        values.Add(0);
                    }
                }
            }
            Put(tiff, 0, 4, bigEndian);
            tiff.AddRange(values);
        }

        private static int Size(List<PropertyItem> items, int pointerCount)
        {
            int size = 2 + 12 * (items.Count + pointerCount) + 4;
            foreach (PropertyItem item in items)
            {
                int length = item.Value == null ? 0 : item.Value.Length;
                size += length > 4 ? length + length % 2 : 0;
            }
            return size;
        }

        private static int UnitSize(short type)
        {
            switch (type)
            {
                case 3:
                    return 2;
                case 4:
                case 9:
                    return 4;
                case 5:
                case 10:
                    return 8;
                default:
                    return 1;
            }
        }

        private static void Put(List<byte> bytes, int value, int size, bool bigEndian)
        {
            for (int i = 0; i < size; i++)
            {
                int shift = 8 * (bigEndian ? size - 1 - i : i);
                bytes.Add((byte)(value >> shift));
            }
        }
    }
}
