/*
 * Reads pixel size, resolution, frame count and metadata from a picture file into display-ready
 * strings, and defines the serializable records the program keeps for photos and detected faces.
 * Exif does all its work in its constructor: it opens the file, decodes the first BitmapFrame with
 * WPF imaging, turns numeric tag values into localized text through PhotoResources.GetString, and
 * afterwards only exposes read-only properties. PhotoInfo carries per-photo file data plus a list
 * of PhotoFaceInfo, and identifies a photo through the PhotoInfoID snapshot that GetID builds from
 * four of its fields. FaceSimilarityConditionBase supplies neutral default answers for similarity
 * conditions, and FaceSimilarityAgeCoefficient turns a pair of ages into a weight using a table
 * loaded from a text file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using System.Drawing;
using System.Runtime.InteropServices;
using Com.Pelvitia.PC.MediaSurfing.Collaborators.FaceDetectClassify;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
    /// Exifから取得する情報を提供するクラスです。
    /// </summary>
    public sealed class Exif
    {
		#region フィールド

        /// <summary>
        /// Every text field here holds a value already formatted for display. The constructor sets
        /// each one to string.Empty before touching the file, so a property returns an empty
        /// string, never null, when the file is missing, has no metadata object, or lacks that
        /// particular item.
        /// </summary>
        private string m_width;
        private string m_height;
        private string m_horizontalResolution;
        private string m_verticalResolution;
        private string m_pixelFormatSize;
        private string m_frameCount;
        private string m_title;
        private string m_subject;
        private string m_keywords;
        private string m_comment;
        private string m_author;
        private string m_dateTimeOriginal;
        private string m_make;
        private string m_model;
        private string m_colorSpace;
        private string m_flash;
        private string m_focalLength;
        private string m_fNumber;
        private string m_exposureTime;
        private string m_isoSpeedRatings;
        private string m_meteringMode;
        private string m_lightSource;
        private string m_exposureProgram;
        private string m_exposureBiasValue;
        /// <summary>
        /// Becomes true only when the metadata yields a capture date through DateTaken while a
        /// direct query for the Exif tag under /app1/ifd/exif/{uint=36867} returns null.
        /// </summary>
        private bool m_isDateTimeOriginalEditted;
        /// <summary>
        /// Rotation code taken from the orientation tag, always 0, 1, 2 or 3. It is not preset with
        /// the other fields, so it keeps the default 0 when the file is missing or the frame has no
        /// metadata.
        /// </summary>
        private short m_roll;

		#endregion ~フィールド

		#region コンストラクタ

        /// <summary>
        /// 指定されたファイルパスを対象にExif情報の操作を行うインスタンスを作成します。
        /// </summary>
        /// <param name="filePath">Exif情報を取得したいファイルのパス</param>
        public Exif(string filePath)
        {
            // Defaults are assigned before the existence check so that every early outcome leaves
            // empty strings rather than nulls for callers to handle.
            m_width = string.Empty;
            m_height = string.Empty;
            m_horizontalResolution = string.Empty;
            m_verticalResolution = string.Empty;
            m_frameCount = string.Empty;
            m_pixelFormatSize = string.Empty;
            m_title = string.Empty;
            m_subject = string.Empty;
            m_keywords = string.Empty;
            m_comment = string.Empty;
            m_author = string.Empty;
            m_make = string.Empty;
            m_model = string.Empty;
            m_colorSpace = string.Empty;
            m_flash = string.Empty;
            m_focalLength = string.Empty;
            m_fNumber = string.Empty;
            m_exposureTime = string.Empty;
            m_isoSpeedRatings = string.Empty;
            m_meteringMode = string.Empty;
            m_lightSource = string.Empty;
            m_exposureProgram = string.Empty;
            m_exposureBiasValue = string.Empty;
            m_dateTimeOriginal = string.Empty;
            m_isDateTimeOriginalEditted = false;

            // A path that does not exist is not treated as an error: the instance is still built,
            // with every value empty and the orientation 0.
            if (File.Exists(filePath))
            {
                // Declared outside the try block so the finally block can close it even when
                // BitmapFrame.Create or a metadata read throws; such an exception still propagates
                // out of the constructor.
                FileStream fs = null;

                try
                {
                    // オブジェクトの初期化
                    fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                    // ビットマップフレームを作る
                    BitmapFrame bitmapFrame = BitmapFrame.Create(fs);

                    // Size and resolution come from the decoded frame, not from Exif tags, so they
                    // are filled even for images without metadata. DpiX and DpiY are doubles and
                    // are turned into text with the current culture.
                    m_width = bitmapFrame.PixelWidth.ToString();
                    m_height = bitmapFrame.PixelHeight.ToString();
                    m_horizontalResolution = bitmapFrame.DpiX.ToString();
                    m_verticalResolution = bitmapFrame.DpiY.ToString();
                    // Counts every frame the decoder found in the file, while all other values
                    // describe only the first frame returned by BitmapFrame.Create.
                    m_frameCount = bitmapFrame.Decoder.Frames.Count.ToString();
                    // This is taken from the frame's pixel format.
                    m_pixelFormatSize = bitmapFrame.Format.BitsPerPixel.ToString();

                    // The as-cast yields null when the frame's metadata is missing or is not a
                    // BitmapMetadata; in that case every metadata-derived field stays empty and
                    // the orientation stays 0.
                    BitmapMetadata meta = bitmapFrame.Metadata as BitmapMetadata;

                    // 各種プロパティの取得
                    if (meta != null)
                    {
                        // BitmapMetadata returns null for an absent item, so each of these checks
                        // keeps the empty default instead of storing null.
                        if (meta.Title != null)
                        {
                            m_title = meta.Title;
                        }

                        if (meta.Subject != null)
                        {
                            m_subject = meta.Subject;
                        }

                        // Keywords is a collection; its entries are joined with
                        // Environment.NewLine, so "sea" and "sky" become "sea", a line break, then
                        // "sky". The separator is added only once the accumulated text is
                        // non-empty, so the result never starts with a line break.
                        if (meta.Keywords != null)
                        {
                            foreach (string keyword in meta.Keywords)
                            {
                                if (m_keywords.Length > 0)
                                {
                                    m_keywords += Environment.NewLine;
                                }
                                m_keywords += keyword;
                            }
                        }

                        if (meta.Comment != null)
                        {
                            m_comment = meta.Comment;
                        }

                        // Authors are joined exactly like keywords, one name per line.
                        if (meta.Author != null)
                        {
                            foreach (string author in meta.Author)
                            {
                                if (m_author.Length > 0)
                                {
                                    m_author += Environment.NewLine;
                                }
                                m_author += author;
                            }
                        }

                        // Make and model are copied as given, without trimming or lookup.
                        if (meta.CameraManufacturer != null)
                        {
                            m_make = meta.CameraManufacturer;
                        }

                        if (meta.CameraModel != null)
                        {
                            m_model = meta.CameraModel;
                        }

                        // GetQuery with a /app1/ifd/exif path reads a numeric Exif tag from the
                        // APP1 block and returns null when the tag is absent, which leaves the
                        // field empty. The result is unboxed directly as ushort, so the tag value
                        // must come back as a boxed 16-bit unsigned integer or the cast throws
                        // InvalidCastException.
                        object queryValue1 = meta.GetQuery("/app1/ifd/exif/{uint=40961}");
                        if (queryValue1 != null)
                        {
                            ushort val1 = (ushort)queryValue1;

                            // Only the values 1 and 65535 get their own resource text; any other
                            // value falls through to the Etc text, so the field is non-empty
                            // whenever the tag exists.
                            if (val1 == 1)
                            {
                                m_colorSpace = PhotoResources.GetString("ExifColorSpace0001");
                            }
                            else if (val1 == 65535)
                            {
                                m_colorSpace = PhotoResources.GetString("ExifColorSpaceFFFF");
                            }
                            else
                            {
                                m_colorSpace = PhotoResources.GetString("ExifColorSpaceEtc");
                            }
                        }

                        object queryValue2 = meta.GetQuery("/app1/ifd/exif/{uint=37385}");
                        if (queryValue2 != null)
                        {
                            ushort val2 = (ushort)queryValue2;

                            // Flash values are matched exactly, so only 0, 1, 5 and 7 have their
                            // own texts; any other value, however close, maps to the ExifFlashEtc
                            // string.
                            if (val2 == 0)
                            {
                                m_flash = PhotoResources.GetString("ExifFlash0");
                            }
                            else if (val2 == 1)
                            {
                                m_flash = PhotoResources.GetString("ExifFlash1");
                            }
                            else if (val2 == 5)
                            {
                                m_flash = PhotoResources.GetString("ExifFlash5");
                            }
                            else if (val2 == 7)
                            {
                                m_flash = PhotoResources.GetString("ExifFlash7");
                            }
                            else
                            {
                                m_flash = PhotoResources.GetString("ExifFlashEtc");
                            }
                        }

                        object queryValue3 = meta.GetQuery("/app1/ifd/exif/{uint=37386}");
                        if (queryValue3 != null)
                        {
                            // A rational value comes back packed into a ulong; BitConverter splits
                            // its bytes into two 32-bit halves, the first four taken as numerator
                            // and the next four as denominator. For 35/1 the halves are 35 and 1,
                            // giving the text "35". The float result is formatted with the current
                            // culture.
                            byte[] bytes3 = BitConverter.GetBytes((ulong)queryValue3);
                            uint up3 = BitConverter.ToUInt32(bytes3, 0);
                            uint down3 = BitConverter.ToUInt32(bytes3, 4);
                            float val3 = (float)up3 / (float)down3;
                            m_focalLength = val3.ToString();
                        }

                        // Uses the same rational split as the focal length: 28/10 gives 2.8,
                        // written with the current culture's decimal separator.
                        object queryValue4 = meta.GetQuery("/app1/ifd/exif/{uint=33437}");
                        if (queryValue4 != null)
                        {
                            byte[] bytes4 = BitConverter.GetBytes((ulong)queryValue4);
                            uint up4 = BitConverter.ToUInt32(bytes4, 0);
                            uint down4 = BitConverter.ToUInt32(bytes4, 4);
                            float val4 = (float)up4 / (float)down4;
                            m_fNumber = val4.ToString();
                        }

                        // Exposure time keeps the fraction form instead of dividing, so a value
                        // like 1/125 stays readable.
                        object queryValue5 = meta.GetQuery("/app1/ifd/exif/{uint=33434}");
                        if (queryValue5 != null)
                        {
                            byte[] bytes5 = BitConverter.GetBytes((ulong)queryValue5);
                            uint up5 = BitConverter.ToUInt32(bytes5, 0);
                            uint down5 = BitConverter.ToUInt32(bytes5, 4);
                            // Strips trailing decimal zeros shared by numerator and denominator:
                            // 10/1250 becomes 1/125 after one pass, and the next pass stops
                            // because 1 is not a multiple of 10. The explicit test for 0/0 is
                            // needed because both parts stay 0 after dividing by 10 and the loop
                            // would otherwise never end. A value like 0/10 reduces to 0/1.
                            while (true)
                            {
                                if (up5 == 0 && down5 == 0)
                                {
                                    break;
                                }
                                uint up5work = up5 / 10;
                                if ((up5 - (up5work * 10)) != 0)
                                {
                                    break;
                                }
                                uint down5work = down5 / 10;
                                if ((down5 - (down5work * 10)) != 0)
                                {
                                    break;
                                }
                                up5 = up5work;
                                down5 = down5work;
                            }
                            // The separator comes from the DivideChar resource, so 1/125 appears
                            // as "1", that separator, then "125".
                            m_exposureTime = up5.ToString() + PhotoResources.GetString("DivideChar") + down5.ToString();
                        }

                        object queryValue6 = meta.GetQuery("/app1/ifd/exif/{uint=34855}");
                        if (queryValue6 != null)
                        {
                            // ISO is shown as the raw integer, with no lookup table.
                            ushort val6 = (ushort)queryValue6;
                            m_isoSpeedRatings = val6.ToString();
                        }

                        object queryValue7 = meta.GetQuery("/app1/ifd/exif/{uint=37383}");
                        if (queryValue7 != null)
                        {
                            ushort val7 = (ushort)queryValue7;

                            // Metering mode values 0 through 6 and 255 each have their own
                            // resource key built from the number; anything else gets the Etc text.
                            if (val7 == 0)
                            {
                                m_meteringMode = PhotoResources.GetString("ExifMeteringMode0");
                            }
                            else if (val7 == 1)
                            {
                                m_meteringMode = PhotoResources.GetString("ExifMeteringMode1");
                            }
                            else if (val7 == 2)
                            {
                                m_meteringMode = PhotoResources.GetString("ExifMeteringMode2");
                            }
                            else if (val7 == 3)
                            {
                                m_meteringMode = PhotoResources.GetString("ExifMeteringMode3");
                            }
                            else if (val7 == 4)
                            {
                                m_meteringMode = PhotoResources.GetString("ExifMeteringMode4");
                            }
                            else if (val7 == 5)
                            {
                                m_meteringMode = PhotoResources.GetString("ExifMeteringMode5");
                            }
                            else if (val7 == 6)
                            {
                                m_meteringMode = PhotoResources.GetString("ExifMeteringMode6");
                            }
                            else if (val7 == 255)
                            {
                                m_meteringMode = PhotoResources.GetString("ExifMeteringMode255");
                            }
                            else
                            {
                                m_meteringMode = PhotoResources.GetString("ExifMeteringModeEtc");
                            }
                        }

                        object queryValue8 = meta.GetQuery("/app1/ifd/exif/{uint=37384}");
                        if (queryValue8 != null)
                        {
                            ushort val8 = (ushort)queryValue8;

                            // Light source recognises 0 to 3, 17 to 22 and 255; values 4 to 16 and
                            // every other value fall to the Etc text.
                            if (val8 == 0)
                            {
                                m_lightSource = PhotoResources.GetString("ExifLightSource0");
                            }
                            else if (val8 == 1)
                            {
                                m_lightSource = PhotoResources.GetString("ExifLightSource1");
                            }
                            else if (val8 == 2)
                            {
                                m_lightSource = PhotoResources.GetString("ExifLightSource2");
                            }
                            else if (val8 == 3)
                            {
                                m_lightSource = PhotoResources.GetString("ExifLightSource3");
                            }
                            else if (val8 == 17)
                            {
                                m_lightSource = PhotoResources.GetString("ExifLightSource17");
                            }
                            else if (val8 == 18)
                            {
                                m_lightSource = PhotoResources.GetString("ExifLightSource18");
                            }
                            else if (val8 == 19)
                            {
                                m_lightSource = PhotoResources.GetString("ExifLightSource19");
                            }
                            else if (val8 == 20)
                            {
                                m_lightSource = PhotoResources.GetString("ExifLightSource20");
                            }
                            else if (val8 == 21)
                            {
                                m_lightSource = PhotoResources.GetString("ExifLightSource21");
                            }
                            else if (val8 == 22)
                            {
                                m_lightSource = PhotoResources.GetString("ExifLightSource22");
                            }
                            else if (val8 == 255)
                            {
                                m_lightSource = PhotoResources.GetString("ExifLightSource255");
                            }
                            else
                            {
                                m_lightSource = PhotoResources.GetString("ExifLightSourceEtc");
                            }
                        }

                        object queryValue9 = meta.GetQuery("/app1/ifd/exif/{uint=34850}");
                        if (queryValue9 != null)
                        {
                            ushort val9 = (ushort)queryValue9;

                            // Exposure program values 0 to 8 map one-to-one to resource keys;
                            // larger values fall to the Etc text.
                            if (val9 == 0)
                            {
                                m_exposureProgram = PhotoResources.GetString("ExifExposureProgram0");
                            }
                            else if (val9 == 1)
                            {
                                m_exposureProgram = PhotoResources.GetString("ExifExposureProgram1");
                            }
                            else if (val9 == 2)
                            {
                                m_exposureProgram = PhotoResources.GetString("ExifExposureProgram2");
                            }
                            else if (val9 == 3)
                            {
                                m_exposureProgram = PhotoResources.GetString("ExifExposureProgram3");
                            }
                            else if (val9 == 4)
                            {
                                m_exposureProgram = PhotoResources.GetString("ExifExposureProgram4");
                            }
                            else if (val9 == 5)
                            {
                                m_exposureProgram = PhotoResources.GetString("ExifExposureProgram5");
                            }
                            else if (val9 == 6)
                            {
                                m_exposureProgram = PhotoResources.GetString("ExifExposureProgram6");
                            }
                            else if (val9 == 7)
                            {
                                m_exposureProgram = PhotoResources.GetString("ExifExposureProgram7");
                            }
                            else if (val9 == 8)
                            {
                                m_exposureProgram = PhotoResources.GetString("ExifExposureProgram8");
                            }
                            else
                            {
                                m_exposureProgram = PhotoResources.GetString("ExifExposureProgramEtc");
                            }
                        }

                        object queryValue10 = meta.GetQuery("/app1/ifd/exif/{uint=37380}");
                        if (queryValue10 != null)
                        {
                            // The bias is a signed rational, so the packed value is unboxed as
                            // long and split into two Int32 halves; -1/3 gives about -0.3333333
                            // and 2/3 about 0.6666667.
                            byte[] bytes10 = BitConverter.GetBytes((long)queryValue10);
                            int up10 = BitConverter.ToInt32(bytes10, 0);
                            int down10 = BitConverter.ToInt32(bytes10, 4);
                            float val10 = (float)up10 / (float)down10;
                            m_exposureBiasValue = val10.ToString();
                        }

                        // The orientation tag is read from the main IFD rather than the Exif
                        // sub-IFD, hence the shorter query path.
                        object queryValue11 = meta.GetQuery("/app1/ifd/{uint=274}");
                        if (queryValue11 != null)
                        {
                            ushort val11 = (ushort)queryValue11;

                            // Orientation 6 gives 1, 3 gives 2 and 8 gives 3; every other value,
                            // including ones outside 1 to 8, gives 0, and a missing tag gives 0 as
                            // well.
                            if (val11 == 1)
                            {
                                m_roll = 0;
                            }
                            else if (val11 == 2)
                            {
                                m_roll = 0;
                            }
                            else if (val11 == 3)
                            {
                                m_roll = 2;
                            }
                            else if (val11 == 4)
                            {
                                m_roll = 0;
                            }
                            else if (val11 == 5)
                            {
                                m_roll = 0;
                            }
                            else if (val11 == 6)
                            {
                                m_roll = 1;
                            }
                            else if (val11 == 7)
                            {
                                m_roll = 0;
                            }
                            else if (val11 == 8)
                            {
                                m_roll = 3;
                            }
                            else
                            {
                                m_roll = 0;
                            }
                        }
                        else
                        {
                            m_roll = 0;
                        }

                        // The edited flag is decided before the date text is reshaped, and only
                        // when DateTaken has a value.
                        if (meta.DateTaken != null)
                        {
                            if (meta.GetQuery("/app1/ifd/exif/{uint=36867}") == null)
                            {
                                m_isDateTimeOriginalEditted = true;
                            }

                            // DateTaken's text is normalised to digits only. If it is shorter than
                            // 19 characters a "0" is inserted at index 11, which pads a one-digit
                            // hour: a layout like "yyyy/MM/dd H:mm:ss" (18 characters) becomes
                            // "yyyy/MM/dd 0H:mm:ss", and removing '/', ':' and spaces then gives
                            // "yyyyMMdd0Hmmss". The padding relies on a ten-character date part
                            // followed by one space.
                            string createDate = meta.DateTaken;
                            m_dateTimeOriginal = createDate;
                            if(createDate.Length < 19)
                            {
                                m_dateTimeOriginal = m_dateTimeOriginal.Insert(11, 0.ToString());
                            }
                            string blank = "";
                            m_dateTimeOriginal = m_dateTimeOriginal.Replace("/", blank).Replace(":", blank).Replace(" ", blank);
                        }
                    }
                }
                finally
                {
                    // Runs on success and on failure. Every value has already been copied into a
                    // field by this point, so the properties do not depend on the file staying
                    // open.
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
            }
        }

		#endregion ~コンストラクタ

		#region プロパティ

        /// <summary>
        /// 画素数（横）を取得します。
        /// </summary>
        /// <value>画素数（横）</value>
        public string Width
        {
            // Pixel width as text, for example "1024"; empty when the file was not found.
            get
            {
                return m_width;
            }
        }

        /// <summary>
        /// 画素数（縦）を取得します。
        /// </summary>
        /// <value>画素数（縦）</value>
        public string Height
        {
            get
            {
                return m_height;
            }
        }

        /// <summary>
        /// 水平方向の解像度を取得します。
        /// </summary>
        /// <value>水平方向の解像度</value>
        public string HorizontalResolution
        {
            get
            {
                return m_horizontalResolution;
            }
        }

        /// <summary>
        /// 垂直方向の解像度を取得します。
        /// </summary>
        /// <value>垂直方向の解像度</value>
        public string VerticalResolution
        {
            get
            {
                return m_verticalResolution;
            }
        }

        /// <summary>
        /// ピクセル形式のサイズを取得します。
        /// </summary>
        /// <value>ピクセル形式のサイズ</value>
        public string PixelFormatSize
        {
            get
            {
                return m_pixelFormatSize;
            }
        }

        /// <summary>
        /// フレーム数を取得します。
        /// </summary>
        /// <value>フレーム数</value>
        public string FrameCount
        {
            get
            {
                return m_frameCount;
            }
        }

        /// <summary>
        /// タイトルを取得します。
        /// </summary>
        /// <value>タイトル</value>
        public string Title
        {
            get
            {
                return m_title;
            }
        }

        /// <summary>
        /// 件名を取得します。
        /// </summary>
        /// <value>件名</value>
        public string Subject
        {
            get
            {
                return m_subject;
            }
        }

        /// <summary>
        /// キーワードを取得します。
        /// </summary>
        /// <value>キーワード</value>
        public string Keywords
        {
            get
            {
                // Newline-separated keyword list, or empty when the metadata has none.
                return m_keywords;
            }
        }

        /// <summary>
        /// コメントを取得します。
        /// </summary>
        /// <value>コメント</value>
        public string Comment
        {
            get
            {
                return m_comment;
            }
        }

        /// <summary>
        /// 作者を取得します。
        /// </summary>
        /// <value>作者</value>
        public string Author
        {
            get
            {
                // Newline-separated author list, built like Keywords.
                return m_author;
            }
        }

        /// <summary>
        /// 日時を取得します。
        /// </summary>
        /// <value>日時</value>
        public string DateTimeOriginal
        {
            get
            {
                // Digits-only capture date and time produced by the constructor's reshaping of
                // DateTaken; empty when no date was found.
                return m_dateTimeOriginal;
            }
        }

        /// <summary>
        /// メーカー名を取得します。
        /// </summary>
        /// <value>メーカー名</value>
        public string Make
        {
            get
            {
                return m_make;
            }
        }

        /// <summary>
        /// モデル名を取得します。
        /// </summary>
        /// <value>モデル名</value>
        public string Model
        {
            get
            {
                return m_model;
            }
        }

        /// <summary>
        /// 色空間情報を取得します。
        /// </summary>
        /// <value>色空間情報</value>
        public string ColorSpace
        {
            get
            {
                // Localized text chosen from the color space tag, not the raw number; empty when
                // the tag is absent.
                return m_colorSpace;
            }
        }

        /// <summary>
        /// フラッシュについての情報を取得します。
        /// </summary>
        /// <value>フラッシュについての情報</value>
        public string Flash
        {
            get
            {
                return m_flash;
            }
        }

        /// <summary>
        /// 焦点距離を取得します。
        /// </summary>
        /// <value>焦点距離</value>
        public string FocalLength
        {
            get
            {
                // Focal length as a float string such as "35" or "5.8", formatted with the culture
                // that was current during construction.
                return m_focalLength;
            }
        }

        /// <summary>
        /// Fナンバーを取得します。
        /// </summary>
        /// <value>Fナンバー</value>
        public string FNumber
        {
            get
            {
                return m_fNumber;
            }
        }

        /// <summary>
        /// 露光時間を取得します。
        /// </summary>
        /// <value>露光時間</value>
        public string ExposureTime
        {
            get
            {
                // Reduced fraction text such as "1/125", using the DivideChar resource as
                // separator.
                return m_exposureTime;
            }
        }

        /// <summary>
        /// 感光度を取得します。
        /// </summary>
        /// <value>感光度</value>
        public string ISOSpeedRatings
        {
            get
            {
                return m_isoSpeedRatings;
            }
        }

        /// <summary>
        /// 測光モードを取得します。
        /// </summary>
        /// <value>測光モード</value>
        public string MeteringMode
        {
            get
            {
                return m_meteringMode;
            }
        }

        /// <summary>
        /// 光源色を取得します。
        /// </summary>
        /// <value>光源色</value>
        public string LightSource
        {
            get
            {
                return m_lightSource;
            }
        }

        /// <summary>
        /// 露出プログラムを取得します。
        /// </summary>
        /// <value>露出プログラム</value>
        public string ExposureProgram
        {
            get
            {
                return m_exposureProgram;
            }
        }

        /// <summary>
        /// 露光量補正を取得します。
        /// </summary>
        /// <value>露光量補正</value>
        public string ExposureBiasValue
        {
            get
            {
                // Signed decimal text, for example about "-0.3333333" for -1/3.
                return m_exposureBiasValue;
            }
        }

        /// <summary>
        /// Read-only view of the flag set when DateTaken existed but the direct Exif date tag query
        /// returned null.
        /// </summary>
        public bool IsDateTimeOriginalEditted
        {
            // MarshalAs U1 makes interop callers receive the bool as a single byte instead of the
            // default four-byte form.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_isDateTimeOriginalEditted; }
        }

        /// <summary>
        /// Returns the 0 to 3 rotation code computed in the constructor, not the raw orientation
        /// tag.
        /// </summary>
        public short Orientation
        {
            get { return m_roll; }
        }

		#endregion ~プロパティ
    }

    /// <summary>
    /// 写真のファイル情報(パス、日付時刻、カメラ情報)を格納するクラスです。
    /// </summary>
    [Serializable]
    public class PhotoInfo
    {
        #region ◆フィールド

        /// <summary>
        /// Because the class is [Serializable], these private fields rather than the properties are
        /// what runtime serialization writes, so renaming one changes the serialized form. This
        /// date text, the sequence number, the import time and the path together make up the photo
        /// identity copied by GetID.
        /// </summary>
        private string m_photoDateTime = null;

        private uint m_sequentialNumber = 0;

        /// <summary>
        /// Full file path; it is also the only value PhotoInfoID uses for its hash code.
        /// </summary>
        private string m_path = null;

        private string m_thumbPath = null;

        private string m_cameraInfo = null;

        /// <summary>
        /// Rotation value set by callers; the class itself never derives it.
        /// </summary>
        private short m_roll = 0;

        private bool m_checkFlag = false;

        /// <summary>
        /// The DateTime fields start at DateTime.MinValue and keep it until a caller assigns a
        /// value.
        /// </summary>
        private DateTime m_photographingDateTime = DateTime.MinValue;

        private DateTime m_creationDateTime = DateTime.MinValue;

        private DateTime m_lastWriteDateTime = DateTime.MinValue;

        /// <summary>
        /// Stored as uint, so it holds sizes up to 4,294,967,295 bytes.
        /// </summary>
        private uint m_fileSize = 0;

        private DateTime m_importDateTime = DateTime.MinValue;

        /// <summary>
        /// Flag set by callers to record that face data has been imported; nothing in this class
        /// reads it.
        /// </summary>
        private bool m_importFacesFlag = false;

        /// <summary>
        /// Replaced by the constructor with an empty list; the setter accepts any list, including
        /// null.
        /// </summary>
        private List<PhotoFaceInfo> m_photoFaceInfoList = null;

        #endregion ◇フィールド

        #region ◆ネストクラス

        /// <summary>
        /// 写真を一意に特定するための情報を表すクラスです。
        /// </summary>
        [Serializable]
        public class PhotoInfoID
        {
            #region ◆フィールド
            /// <summary>
            /// 撮影日時文字列項目の実値
            /// </summary>
            private string m_photoDateTime = null;

            /// <summary>
            /// 連続番号
            /// </summary>
            private uint m_sequentialNumber = 0;

            /// <summary>
            /// 取込み日付時刻
            /// </summary>
            private DateTime m_importDateTime = DateTime.MinValue;

            /// <summary>
            /// フルパスの実値
            /// </summary>
            private string m_path = null;

            #endregion ◇フィールド

            #region ◆プロパティ

            /// <summary>
            /// 撮影日時文字列項目の値を取得または設定します。
            /// </summary>
            /// <value>撮影日時文字列項目の値</value>
            public string PhotoDateTime
            {
                set
                {
                    m_photoDateTime = value;
                }
                get
                {
                    return m_photoDateTime;
                }
            }

            /// <summary>
            /// 連続番号を取得または設定します。
            /// </summary>
            /// <value>連続番号</value>
            public uint SequentialNumber
            {
                set
                {
                    m_sequentialNumber = value;
                }
                get
                {
                    return m_sequentialNumber;
                }
            }

            /// <summary>
            /// 取込み日付時刻を取得または設定します。
            /// </summary>
            /// <value>取込み日付時刻</value>
            public DateTime ImportDateTime
            {
                set
                {
                    m_importDateTime = value;
                }
                get
                {
                    return m_importDateTime;
                }
            }

            /// <summary>
            /// フルパスを取得または設定します。
            /// </summary>
            /// <value>フルパス</value>
            public string Path
            {
                set
                {
                    m_path = value;
                }
                get
                {
                    return m_path;
                }
            }

            #endregion ◇プロパティ

            #region ◆メソッド

            /// <summary>
            /// このオブジェクトが、指定した写真と同一の値を持っているかどうかを示す値を返します。
            /// </summary>
            /// <param name="info">PhotoInfo オブジェクト。</param>
            /// <returns>指定した写真情報と等しいと判断された場合は true。それ以外の場合は false。</returns>
            [return: MarshalAs(UnmanagedType.U1)]
            public bool Equals(PhotoInfo info)
            {
                // A null argument is simply unequal rather than an error.
                if (info == null)
                {
                    return false;
                }

                // info.GetID() returns a PhotoInfoID, not a PhotoInfo, so this call binds to
                // Equals(object) below and compares all four identity values.
                return this.Equals(info.GetID());
            }

            /// <summary>
            /// このオブジェクトが、指定した写真と同一の値を持っているかどうかを示す値を返します。
            /// </summary>
            /// <param name="obj">Object オブジェクト。</param>
            /// <returns>指定した写真情報と等しいと判断された場合は true。それ以外の場合は false。</returns>
            [return: MarshalAs(UnmanagedType.U1)]
            public override bool Equals(object obj)
            {
                // Types must match exactly, so an instance of a derived class never equals a plain
                // PhotoInfoID; the exact match also guarantees the following as-cast is non-null.
                if (obj != null && this.GetType().Equals(obj.GetType()))
                {
                    PhotoInfo.PhotoInfoID p = obj as PhotoInfo.PhotoInfoID;

                    // m_photoDateTime
                    if (m_photoDateTime == null)
                    {
                        // A null date equals only a null date; otherwise string.Equals compares
                        // ordinally and case-sensitively.
                        if (p.m_photoDateTime != null)
                            return false;
                    }
                    else if (!m_photoDateTime.Equals(p.m_photoDateTime))
                    {
                        return false;
                    }

                    // m_path
                    if (m_path == null)
                    {
                        // Paths follow the same rule, so the same file reached through paths that
                        // differ only in letter case counts as a different photo.
                        if (p.m_path != null)
                            return false;
                    }
                    else if (!m_path.Equals(p.m_path))
                    {
                        return false;
                    }

                    // m_sequentialNumber, m_importDateTime
                    if ((m_sequentialNumber == p.m_sequentialNumber) && (m_importDateTime == p.m_importDateTime))
                        return true;
                }

                // Reached for a null argument, a different type, or a mismatch in sequence number
                // or import time.
                return false;
            }

            /// <summary>
            /// Hashes only the path, which stays consistent with Equals because equal IDs always
            /// have equal paths. A null path hashes like the empty string, so null and empty paths
            /// share a bucket but still compare unequal.
            /// </summary>
            public override int GetHashCode()
            {
                if (m_path == null)
                {
                    return string.Empty.GetHashCode();
                }

                return m_path.GetHashCode();
            }

            #endregion ◇メソッド

        }

        #endregion ◇ネストクラス

        #region ◆コンストラクタ

        /// <summary>
        /// 初期化
        /// </summary>
        public PhotoInfo()
        {
            // Starts with an empty face list so callers can add faces right away. Binary
            // deserialization does not run this constructor; it restores the list from the
            // serialized field instead.
            m_photoFaceInfoList = new List<PhotoFaceInfo>();
        }
        #endregion ◇コンストラクタ

        #region ◆メソッド

        /// <summary>
        /// 写真の一意情報を取得します。
        /// </summary>
        /// <returns>写真の一意情報</returns>
        public PhotoInfo.PhotoInfoID GetID()
        {
            // Each call builds a new snapshot; later changes to this PhotoInfo do not update an ID
            // taken earlier.
            PhotoInfo.PhotoInfoID id = new PhotoInfo.PhotoInfoID();


            id.PhotoDateTime = this.m_photoDateTime;

            id.SequentialNumber = this.m_sequentialNumber;

            id.ImportDateTime = this.m_importDateTime;

            id.Path = this.m_path;

            return id;
        }

        /// <summary>
        /// 指定されたIDと比較し、同じIDならTRUEを返します。
        /// </summary>
        /// <param name="id">比較対象のID</param>
        /// <returns>同じIDならTRUE、違えばFALSE</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool PhotoInfoIDEquals(PhotoInfo.PhotoInfoID id)
        {
            if (id == null)
            {
                return false;
            }

            // Compares by value through PhotoInfoID.Equals, so two separate PhotoInfo objects with
            // the same date text, sequence number, import time and path match, even though
            // PhotoInfo itself does not override Equals.
            return id.Equals(this.GetID());
        }

        /// <summary>
        /// このオブジェクトが、指定した写真と同一の値を持っているかどうかを示す値を返します。
        /// </summary>
        /// <param name="info">PhotoInfo オブジェクト。</param>
        /// <returns>指定した写真情報と等しいと判断された場合は true。それ以外の場合は false。</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool PhotoInfoIDEquals(PhotoInfo info)
        {
            if (info == null)
            {
                return false;
            }

            // Both sides are fresh snapshots built from current field values, so this gives the
            // same answer as calling the method the other way round.
            PhotoInfo.PhotoInfoID otherId = info.GetID();
            return otherId == null ? false : otherId.Equals(this.GetID());
        }
        #endregion ◇メソッド

        #region ◆プロパティ

        /// <summary>
        /// 撮影日時文字列項目値を取得または設定します。
        /// </summary>
        /// <value>撮影日時文字列項目値</value>
        public string PhotoDateTime
        {
            get
            {
                return m_photoDateTime;
            }
            set
            {
                m_photoDateTime = value;
            }
        }

        /// <summary>
        /// 連続番号を取得または設定します。
        /// </summary>
        /// <value>連続番号</value>
        public uint SequentialNumber
        {
            get
            {
                return m_sequentialNumber;
            }
            set
            {
                m_sequentialNumber = value;
            }
        }

        /// <summary>
        /// ファイルパスを取得または設定します。
        /// </summary>
        /// <value>ファイルパス</value>
        public string Path
        {
            get
            {
                return m_path;
            }
            set
            {
                m_path = value;
            }
        }

        /// <summary>
        /// サムネイルのファイルパスを取得または設定します。
        /// </summary>
        /// <value>サムネイルのファイルパス</value>
        public string ThumbPath
        {
            get
            {
                return m_thumbPath;
            }
            set
            {
                m_thumbPath = value;
            }
        }

        /// <summary>
        /// カメラ情報を取得または設定します。
        /// </summary>
        /// <value>カメラ情報</value>
        public string CameraInfo
        {
            get
            {
                return m_cameraInfo;
            }
            set
            {
                m_cameraInfo = value;
            }
        }

        /// <summary>
        /// サムネイルを回転する度数を取得または設定します。
        /// </summary>
        /// <value>サムネイルを回転する度数</value>
        public short Roll
        {
            get
            {
                return m_roll;
            }
            set
            {
                m_roll = value;
            }
        }

        /// <summary>
        /// ファイルが存在したかどうかを取得または設定します。
        /// </summary>
        /// <value>ファイルが存在したかどうかフラグ</value>
        public bool IsCheck
        {
            // The MarshalAs attributes on the getter and setter make the flag cross interop
            // boundaries as a one-byte bool in both directions.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_checkFlag;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_checkFlag = value;
            }
        }

        /// <summary>
        /// 写真を撮影した日時を取得または設定します。
        /// </summary>
        /// <value>写真を撮影した日時</value>
        public DateTime PhotographingDateTime
        {
            get
            {
                return m_photographingDateTime;
            }
            set
            {
                m_photographingDateTime = value;
            }
        }

        /// <summary>
        /// ファイルの作成日時を取得または設定します。
        /// </summary>
        /// <value>ファイルの作成日時</value>
        public DateTime CreationDateTime
        {
            get
            {
                return m_creationDateTime;
            }
            set
            {
                m_creationDateTime = value;
            }
        }

        /// <summary>
        /// ファイルの最終変更日時を取得または設定します。
        /// </summary>
        /// <value>ファイルの最終変更日時</value>
        public DateTime LastWriteDateTime
        {
            get
            {
                return m_lastWriteDateTime;
            }
            set
            {
                m_lastWriteDateTime = value;
            }
        }

        /// <summary>
        /// ファイルのサイズを取得または設定します。
        /// </summary>
        /// <value>ファイルのサイズ</value>
        public uint FileSize
        {
            get
            {
                return m_fileSize;
            }
            set
            {
                m_fileSize = value;
            }
        }

        /// <summary>
        /// ファイルのインポート日付時刻を取得または設定します。
        /// </summary>
        /// <value>インポート日付時刻</value>
        public DateTime ImportDateTime
        {
            get
            {
                return m_importDateTime;
            }
            set
            {
                m_importDateTime = value;
            }
        }

        /// <summary>
        /// 顔情報取り込み済みフラグを取得または設定します。
        /// </summary>
        /// <value>顔情報取り込み済み</value>
        public bool IsImportFaces
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_importFacesFlag;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_importFacesFlag = value;
            }
        }

        /// <summary>
        /// 顔情報のリストを取得または設定します。
        /// </summary>
        /// <value>顔情報のリスト</value>
        public List<PhotoFaceInfo> PhotoFaceInfoList
        {
            get { return m_photoFaceInfoList; }
            // No copy is made: the caller's list becomes this object's list, so later changes
            // through either reference are shared.
            set { m_photoFaceInfoList = value; }
        }

        #endregion ◇プロパティ

    }

    /// <summary>
    /// 写真の顔情報を格納するクラスです。
    /// </summary>
    [Serializable]
    public class PhotoFaceInfo
    {
        /// <summary>
        /// 顔の種類 (FaceType) の値
        /// </summary>
        public static class FromType
        {
            /// <summary>正面の顔 (顔ベクタモデル 0)</summary>
            public const short Face = 1;
        }

        #region フィールド
        /// <summary>
        /// Date text that, with the photo number and face number, forms the key compared by
        /// KeyDateEquals.
        /// </summary>
        private string m_photoDateTime;

        private uint m_photoNumber = 0;

        private short m_faceNumber = 0;

        /// <summary>
        /// Path of the photo containing the face; Equals and GetHashCode use only this value.
        /// </summary>
        private string m_path;

        private short m_faceType = 0;

        private int m_faceScore = 0;

        private int m_smileScore = 0;

        /// <summary>
        /// System.Drawing.Rectangle is a struct, so the default is an empty rectangle at the origin
        /// rather than null.
        /// </summary>
        private Rectangle m_faceRectangle;

        /// <summary>
        /// Cluster number assigned by callers; 0 until set.
        /// </summary>
        private short m_clusterNo = 0;

        private DateTime m_photoDate = DateTime.MinValue;

        /// <summary>
        /// Face vector whose length comes from FaceDetectResult.ModelSize; the constructor
        /// allocates it zero-filled.
        /// </summary>
        private float[] m_faceModelData;
        #endregion フィールド

        #region コンストラクタ

        /// <summary>
        /// 初期化
        /// </summary>
        public PhotoFaceInfo()
        {
            // Allocating here means FaceModelData is never null for a new instance, only after the
            // setter assigns null.
            this.m_faceModelData = new float[FaceDetectResult.ModelSize];
        }

        #endregion コンストラクタ

        #region ◆メソッド

        /// <summary>
        /// Two faces are equal when their paths are equal, so different faces from the same photo
        /// compare equal; Object.Equals treats two null paths as equal.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object o)
        {
            if ((o != null) && this.GetType().Equals(o.GetType()))
            {
                string tmpPath = (o as PhotoFaceInfo).m_path;
                return Object.Equals(this.m_path, tmpPath);
            }
            return false;
        }

        /// <summary>
        /// Path-only hash, matching Equals; a null path hashes like the empty string.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.m_path == null)
            {
                return String.Empty.GetHashCode();
            }

            return this.m_path.GetHashCode();
        }

        /// <summary>
        /// A stricter match than Equals: date text, photo number and face number must all agree,
        /// and the path is ignored.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool KeyDateEquals(PhotoFaceInfo info)
        {
            if (info == null)
            {
                return false;
            }

            // When this object's date text is null the method returns false, even against another
            // face whose date text is also null.
            if (m_photoDateTime != null)
            {
                if (m_photoDateTime.Equals(info.m_photoDateTime)
                    && m_photoNumber == info.m_photoNumber && m_faceNumber == info.m_faceNumber)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion ◇メソッド

        #region プロパティ

        /// <summary>
        /// 顔ベクタモデルの次元数を取得する
        /// </summary>
        public static int ModelSize
        {
            // Static, so XmlSerializer skips it; it only reports the model dimension fixed by
            // FaceDetectResult.
            get { return FaceDetectResult.ModelSize; }
        }

        /// <summary>
        /// 撮影日付・時刻を取得または設定する
        /// </summary>
        public string PhotoDateTime
        {
            get { return m_photoDateTime; }
            set { m_photoDateTime = value; }
        }

        /// <summary>
        /// 写真インデックスを取得または設定する
        /// </summary>
        public uint PhotoNumber
        {
            get { return m_photoNumber; }
            set { m_photoNumber = value; }
        }

        /// <summary>
        /// 顔インデックスを取得または設定する
        /// </summary>
        public short FaceNumber
        {
            get { return m_faceNumber; }
            set { m_faceNumber = value; }
        }

        /// <summary>
        /// 写真パスを取得または設定する
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string Path
        {
            // Every property from here on carries XmlIgnore, so XmlSerializer writes only
            // PhotoDateTime, PhotoNumber and FaceNumber. After an XML round trip the path, scores,
            // rectangle, cluster and date are defaults, and FaceModelData is the constructor's
            // zero-filled array.
            get { return m_path; }
            set { m_path = value; }
        }

        /// <summary>
        /// 顔の種類を取得または設定する
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public short FaceType
        {
            get { return m_faceType; }
            set { m_faceType = value; }
        }

        /// <summary>
        /// 信頼度[%]を取得または設定する
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int FaceScore
        {
            // Confidence in percent, per the existing documentation; the setter does not check the
            // range.
            get { return m_faceScore; }
            set { m_faceScore = value; }
        }

        /// <summary>
        /// 笑顔度を取得または設定する
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int SmileScore
        {
            get { return m_smileScore; }
            set { m_smileScore = value; }
        }

        /// <summary>
        /// 顔の矩形を取得または設定する
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Rectangle FaceRectangle
        {
            get { return m_faceRectangle; }
            set { m_faceRectangle = value; }
        }

        /// <summary>
        /// PhotoFaceInfo群で一つのクラスタと見られたときのnoを取得または設定する
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public short ClusterNumber
        {
            get { return m_clusterNo; }
            set { m_clusterNo = value; }
        }

        /// <summary>
        /// 撮影日時を取得または設定する
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public DateTime PhotoDate
        {
            get { return m_photoDate; }
            set { m_photoDate = value; }
        }

        /// <summary>
        /// 顔のベクタモデルを取得または設定する
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public float[] FaceModelData
        {
            get { return m_faceModelData; }
            // The array length is not checked, so an array of a size other than ModelSize can be
            // stored.
            set { m_faceModelData = value; }
        }

        #endregion プロパティ

    }

    /// <summary>
    /// 顔の類似度による条件該当を判定するクラスの基底クラスです。
    /// </summary>
    public abstract class FaceSimilarityConditionBase
    {
        #region ◆コンストラクタ

        /// <summary>
        /// 初期化
        /// </summary>
        protected FaceSimilarityConditionBase()
        {    
        }
        #endregion ◇コンストラクタ

        #region ◆メソッド

        /// <summary>
        /// 写真の顔情報リストの類似度を取得します。
        /// </summary>
        /// <param name="compareFaceList">写真の顔情報リスト</param>
        /// <returns>写真の顔情報リストの類似度</returns>
        public virtual int GetSimilarity(List<PhotoFaceInfo> compareFaceList)
        {
            // Default for conditions that do not compute a similarity: always 0, whatever list is
            // passed, including null.
            return 0;
        }

        /// <summary>
        /// 写真の顔情報リストが条件を満たしているかを判定します。
        /// </summary>
        /// <param name="compareFaceList">写真の顔情報リスト</param>
        /// <returns>条件を満たしているときは True, 満たさないときはFalse</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Satisfy(List<PhotoFaceInfo> compareFaceList)
        {
            // Default answer is that no list satisfies the condition; subclasses override it to
            // give a real test.
            return false;
        }

        /// <summary>
        /// 条件の最低人数を取得します。
        /// </summary>
        /// <returns>条件の最低人数</returns>
        public virtual int GetMinimumPersonCount()
        {
            // Default of 0 means the base condition demands no minimum number of people.
            return 0;
        }

        #endregion ◇メソッド

        #region プロパティ
        /// <summary>
        /// 類似度が最も高い写真インデックスを取得または設定します。
        /// </summary>
        /// <value>類似度が最も高い写真のインデックス</value>
        public int HighestSimilarityFaceIndex
        {
            // Plain storage with no logic; both values stay 0 until a subclass or caller writes
            // them.
            get { return this.m_highestSimilarityFaceIndex; }
            set { this.m_highestSimilarityFaceIndex = value; }
        }

        /// <summary>
        /// 最高の類似度を取得または設定します。
        /// </summary>
        /// <value>最高の類似度</value>
        public int HighestSimilarity
        {
            get { return this.m_highestSimilarity; }
            set { this.m_highestSimilarity = value; }
        }
        #endregion ◇プロパティ

        #region ◆フィールド

        /// <summary>
        /// Backing fields for the two properties above; they start at 0.
        /// </summary>
        private int m_highestSimilarityFaceIndex;
        private int m_highestSimilarity;

        #endregion ◇フィールド

    }

    /// <summary>
    /// 年齢の差分に応じた係数を提供するクラスです。
    /// </summary>
    internal class FaceSimilarityAgeCoefficient
    {
        #region ◆コンストラクタ

        /// <summary>
        /// 初期化
        /// </summary>
        public FaceSimilarityAgeCoefficient()
        {
            // The table is loaded once per instance, at construction time.
            this.Initialize();
        }

        #endregion ◇コンストラクタ

        #region ◆メソッド

        /// <summary>
        /// 年齢の差分に割り当てた係数を返します
        /// </summary>
        /// <param name="baseAge">年齢値</param>
        /// <param name="contrastAge">年齢値</param>
        /// <returns>年齢の差分に割り当てた係数</returns>
        public double GetAgeCoefficient(int baseAge, int contrastAge)
        {
            // The table is null when the data file was absent at construction and empty when the
            // file had no lines; in both cases the result is 1.0 whatever the ages.
            if (m_coefficientTable == null || m_coefficientTable.Count == 0)
            {
                return s_defaultCoefficientValue;
            }

            // A negative age in either argument gives 0.0 before any table lookup.
            if (baseAge < 0 || contrastAge < 0)
            {
                return s_negativeAgeCoefficientValue;
            }

            // Ages at or beyond the table length use the last entry, so with three entries any age
            // of 2 or more reads index 2.
            if (baseAge >= m_coefficientTable.Count)
            {
                baseAge = m_coefficientTable.Count - 1;
            }

            if (contrastAge >= m_coefficientTable.Count)
            {
                contrastAge = m_coefficientTable.Count - 1;
            }

            // Weight is 1.0 minus the gap between the two ages' table values. With table 0.0, 0.1,
            // 0.3, base age 1 and contrast age 5, the contrast age clamps to index 2, giving 1.0 -
            // |0.3 - 0.1| = 0.8. The result stays within 0 to 1 only while table entries differ by
            // at most 1.
            return s_defaultCoefficientValue - Math.Abs(m_coefficientTable[contrastAge] - m_coefficientTable[baseAge]);
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Initialize()
        {
            // The file is looked up in the executable's folder, given by the Windows Forms
            // Application.StartupPath.
            string fileName = Path.Combine(System.Windows.Forms.Application.StartupPath, "FaceSimilarityCoefficientData.txt");
            if (File.Exists(fileName))
            {
                string[] lines = File.ReadAllLines(fileName);

                // The table is created only when the file exists, which keeps it null otherwise.
                m_coefficientTable = new List<double>();
                for (int lineIndex = 0; lineIndex < lines.Length; ++lineIndex)
                {
                    string line = lines[lineIndex];
                    // Line i holds the value for age i. Each line must parse as a double under the
                    // current UI culture, so a blank line or a value written with another
                    // culture's decimal separator makes the constructor throw FormatException.
                    m_coefficientTable.Add(double.Parse(line, System.Globalization.CultureInfo.CurrentUICulture));
                }
            }
        }
        #endregion ◇メソッド

        #region ◆フィールド

        /// <summary>
        /// 係数テーブル
        /// </summary>
        private List<double> m_coefficientTable;

        /// <summary>
        /// 係数テーブルが無い場合に返す係数
        /// </summary>
        private static readonly double s_defaultCoefficientValue = 1.0;

        /// <summary>
        /// 年齢値が負の場合に返す係数
        /// </summary>
        private static readonly double s_negativeAgeCoefficientValue = 0.0;

        #endregion ◇フィールド
    }
}
