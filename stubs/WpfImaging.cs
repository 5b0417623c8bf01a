// Stand-in for the outside WPF library PresentationCore (System.Windows.Media.Imaging): BitmapFrame
// and its decoder and BitmapMetadata, with only the members the program uses. Mono has no
// PresentationCore, so the image is decoded with System.Drawing and the metadata is answered from
// the image's own EXIF property items:
//  - GetQuery("/app1/ifd/{uint=N}") answers tags of the primary IFD and
//    GetQuery("/app1/ifd/exif/{uint=N}") tags of the EXIF sub-IFD ("ushort" works as "uint");
//    values come as WPF gives them: ASCII as string, BYTE as byte, SHORT as ushort, LONG as uint,
//    SLONG as int, RATIONAL as ulong and SRATIONAL as long (numerator in the low 32 bits,
//    denominator in the high 32 bits), arrays when the tag holds more than one value, UNDEFINED
//    as byte[]; null when the tag is absent.
//  - CameraManufacturer and CameraModel are tags 271 and 272; DateTaken is 36867
//    (DateTimeOriginal) written "yyyy/MM/dd H:mm:ss", the Japanese form WPF gives there; Title is
//    XPTitle (40091) or else ImageDescription (270), Subject XPSubject (40095), Comment XPComment
//    (40092) or else UserComment (37510), Keywords XPKeywords (40094) and Author XPAuthor (40093)
//    or else Artist (315), the last two split at ';'.
//  - Format.BitsPerPixel is the bits per pixel of System.Drawing's pixel format for the frame.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;

namespace System.Windows.Media.Imaging
{
    public sealed class BitmapFrame
    {
        private BitmapFrame(int pixelWidth, int pixelHeight, double dpiX, double dpiY, int bitsPerPixel, BitmapMetadata metadata)
        {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            DpiX = dpiX;
            DpiY = dpiY;
            Format = new PixelFormat(bitsPerPixel);
            Metadata = metadata;
        }

        public int PixelWidth { get; private set; }

        public int PixelHeight { get; private set; }

        public double DpiX { get; private set; }

        public double DpiY { get; private set; }

        public PixelFormat Format { get; private set; }

        public BitmapDecoder Decoder { get; private set; }

        public BitmapMetadata Metadata { get; private set; }

        // Reads the whole image at once, so the stream may be closed as soon as this returns.
        public static BitmapFrame Create(Stream bitmapStream)
        {
            if (bitmapStream == null)
            {
                throw new ArgumentNullException("bitmapStream");
            }

            MemoryStream data = new MemoryStream();
            bitmapStream.CopyTo(data);
            byte[] bytes = data.ToArray();
            bool bigEndian = IsBigEndianExif(bytes);

            // System.Drawing on Mono reads property items only from a file, so the image is loaded
            // from the stream's file, or else from a temporary copy.
            FileStream fileStream = bitmapStream as FileStream;
            string path = fileStream != null && File.Exists(fileStream.Name) ? fileStream.Name : null;
            string temporary = null;
            if (path == null)
            {
                temporary = Path.GetTempFileName();
                File.WriteAllBytes(temporary, bytes);
                path = temporary;
            }

            List<BitmapFrame> frames = new List<BitmapFrame>();
            try
            {
                LoadFrames(path, bigEndian, frames);
            }
            finally
            {
                if (temporary != null)
                {
                    File.Delete(temporary);
                }
            }

            BitmapDecoder decoder = new BitmapDecoder(new ReadOnlyCollection<BitmapFrame>(frames));
            foreach (BitmapFrame frame in frames)
            {
                frame.Decoder = decoder;
            }
            return frames[0];
        }

        private static void LoadFrames(string path, bool bigEndian, List<BitmapFrame> frames)
        {
            Image loaded;
            try
            {
                loaded = Image.FromFile(path);
            }
            catch (OutOfMemoryException e)
            {
                // What System.Drawing throws for data it can't decode; WPF says so this way.
                throw new NotSupportedException("No imaging component suitable to complete this operation was found.", e);
            }
            using (Image image = loaded)
            {
                FrameDimension dimension = new FrameDimension(image.FrameDimensionsList[0]);
                int count = image.GetFrameCount(dimension);
                for (int i = 0; i < count; i++)
                {
                    if (count > 1)
                    {
                        image.SelectActiveFrame(dimension, i);
                    }
                    frames.Add(new BitmapFrame(image.Width, image.Height, Dpi(image.HorizontalResolution),
                        Dpi(image.VerticalResolution), Image.GetPixelFormatSize(image.PixelFormat), new BitmapMetadata(image.PropertyItems, bigEndian)));
                }
            }
        }

        // WPF takes 96 dpi when the file gives none.
        private static double Dpi(float resolution)
        {
            return resolution > 0 ? resolution : 96.0;
        }

        // System.Drawing on Mono hands property values over in the file's own byte order, so the
        // order is read from the TIFF header: at the start of a TIFF file, or in a JPEG's EXIF APP1.
        internal static bool IsBigEndianExif(byte[] bytes)
        {
            if (bytes.Length >= 2 && bytes[0] == 'M' && bytes[1] == 'M')
            {
                return true;
            }
            if (bytes.Length < 4 || bytes[0] != 0xFF || bytes[1] != 0xD8)
            {
                return false;
            }
            int pos = 2;
            while (pos + 4 <= bytes.Length && bytes[pos] == 0xFF)
            {
                int marker = bytes[pos + 1];
                if (marker == 0xDA || marker == 0xD9)
                {
                    break;
                }
                int length = (bytes[pos + 2] << 8) | bytes[pos + 3];
                if (marker == 0xE1 && pos + 12 <= bytes.Length && Encoding.ASCII.GetString(bytes, pos + 4, 6) == "Exif\0\0")
                {
                    return bytes[pos + 10] == 'M' && bytes[pos + 11] == 'M';
                }
                pos += 2 + length;
            }
            return false;
        }
    }

    public sealed class BitmapDecoder
    {
        internal BitmapDecoder(ReadOnlyCollection<BitmapFrame> frames)
        {
            Frames = frames;
        }

        public ReadOnlyCollection<BitmapFrame> Frames { get; private set; }
    }

    public sealed class BitmapMetadata
    {
        private const string IfdPath = "/app1/ifd/";
        private const string ExifPath = "/app1/ifd/exif/";

        private readonly Dictionary<int, PropertyItem> m_items = new Dictionary<int, PropertyItem>();
        private readonly bool m_bigEndian;

        internal BitmapMetadata(PropertyItem[] items, bool bigEndian)
        {
            foreach (PropertyItem item in items)
            {
                m_items[item.Id] = item;
            }
            m_bigEndian = bigEndian;
        }

        public string Title
        {
            get { return XPText(40091) ?? Ascii(270); }
        }

        public string Subject
        {
            get { return XPText(40095); }
        }

        public string Comment
        {
            get { return XPText(40092) ?? UserComment(); }
        }

        public ReadOnlyCollection<string> Keywords
        {
            get { return Split(XPText(40094)); }
        }

        public ReadOnlyCollection<string> Author
        {
            get { return Split(XPText(40093) ?? Ascii(315)); }
        }

        public string CameraManufacturer
        {
            get { return Ascii(271); }
        }

        public string CameraModel
        {
            get { return Ascii(272); }
        }

        public string DateTaken
        {
            get
            {
                DateTime taken;
                string text = Ascii(36867);
                if (text == null || !DateTime.TryParseExact(text.Trim(), "yyyy:MM:dd HH:mm:ss",
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out taken))
                {
                    return null;
                }
                return taken.ToString("yyyy/MM/dd H:mm:ss", CultureInfo.InvariantCulture);
            }
        }

        public object GetQuery(string query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            bool inExif;
            string rest;
            if (query.StartsWith(ExifPath, StringComparison.OrdinalIgnoreCase))
            {
                inExif = true;
                rest = query.Substring(ExifPath.Length);
            }
            else if (query.StartsWith(IfdPath, StringComparison.OrdinalIgnoreCase))
            {
                inExif = false;
                rest = query.Substring(IfdPath.Length);
            }
            else
            {
                return null;
            }

            // "{uint=N}" or "{ushort=N}"
            int equals = rest.IndexOf('=');
            int id;
            if (!rest.StartsWith("{") || !rest.EndsWith("}") || equals < 0 ||
                !int.TryParse(rest.Substring(equals + 1, rest.Length - equals - 2), NumberStyles.None, CultureInfo.InvariantCulture, out id))
            {
                return null;
            }

            PropertyItem item;
            if (IsExifTag(id) != inExif || !m_items.TryGetValue(id, out item))
            {
                return null;
            }
            return Decode(item);
        }

        // System.Drawing flattens the primary IFD and the EXIF sub-IFD into one list; the EXIF
        // sub-IFD holds the tags from ExposureTime (33434) on, except the IFD pointers and the
        // Windows XP text tags, which sit in the primary IFD.
        private static bool IsExifTag(int id)
        {
            if (id == 34665 || id == 34853 || (id >= 40091 && id <= 40095))
            {
                return false;
            }
            return id >= 33434 && id < 43000;
        }

        private object Decode(PropertyItem item)
        {
            byte[] value = item.Value ?? new byte[0];
            switch (item.Type)
            {
                case 1:
                    return value.Length == 1 ? (object)value[0] : value;
                case 2:
                    return AsciiText(value);
                case 3:
                    return Values(value, 2, i => (ushort)ReadUInt(value, i, 2));
                case 4:
                    return Values(value, 4, i => ReadUInt(value, i, 4));
                case 5:
                    return Values(value, 8, i => (ulong)ReadUInt(value, i, 4) | ((ulong)ReadUInt(value, i + 4, 4) << 32));
                case 9:
                    return Values(value, 4, i => (int)ReadUInt(value, i, 4));
                case 10:
                    return Values(value, 8, i => (long)((ulong)ReadUInt(value, i, 4) | ((ulong)ReadUInt(value, i + 4, 4) << 32)));
                default:
                    return value;
            }
        }

        private static object Values<T>(byte[] value, int size, Func<int, T> read)
        {
            int count = value.Length / size;
            if (count == 1)
            {
                return read(0);
            }
            T[] values = new T[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = read(i * size);
            }
            return values;
        }

        private uint ReadUInt(byte[] value, int offset, int size)
        {
            uint result = 0;
            for (int i = 0; i < size; i++)
            {
                int index = m_bigEndian ? offset + i : offset + size - 1 - i;
                result = (result << 8) | value[index];
            }
            return result;
        }

        private string Ascii(int id)
        {
            PropertyItem item;
            if (!m_items.TryGetValue(id, out item) || item.Type != 2 || item.Value == null)
            {
                return null;
            }
            return AsciiText(item.Value);
        }

        private static string AsciiText(byte[] value)
        {
            int length = Array.IndexOf(value, (byte)0);
            return Encoding.UTF8.GetString(value, 0, length < 0 ? value.Length : length);
        }

        // The Windows XP tags hold UTF-16LE text ending in a null character.
        private string XPText(int id)
        {
            PropertyItem item;
            if (!m_items.TryGetValue(id, out item) || item.Value == null)
            {
                return null;
            }
            return Encoding.Unicode.GetString(item.Value, 0, item.Value.Length & ~1).TrimEnd('\0');
        }

        // UserComment: an 8-byte character code, then the text.
        private string UserComment()
        {
            PropertyItem item;
            if (!m_items.TryGetValue(37510, out item) || item.Value == null || item.Value.Length < 8)
            {
                return null;
            }
            string code = Encoding.ASCII.GetString(item.Value, 0, 8).TrimEnd('\0', ' ');
            Encoding encoding;
            if (code == "UNICODE")
            {
                encoding = m_bigEndian ? Encoding.BigEndianUnicode : Encoding.Unicode;
            }
            else if (code == "ASCII" || code.Length == 0)
            {
                encoding = Encoding.UTF8;
            }
            else
            {
                return null;
            }
            string text = encoding.GetString(item.Value, 8, item.Value.Length - 8).TrimEnd('\0', ' ');
            return text.Length == 0 ? null : text;
        }

        private static ReadOnlyCollection<string> Split(string text)
        {
            if (text == null)
            {
                return null;
            }
            List<string> parts = new List<string>();
            foreach (string part in text.Split(';'))
            {
                if (part.Trim().Length > 0)
                {
                    parts.Add(part.Trim());
                }
            }
            return new ReadOnlyCollection<string>(parts);
        }
    }
}

namespace System.Windows.Media
{
    public struct PixelFormat
    {
        internal PixelFormat(int bitsPerPixel)
        {
            BitsPerPixel = bitsPerPixel;
        }

        public int BitsPerPixel { get; private set; }
    }
}
