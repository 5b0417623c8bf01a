/*
 * Wraps one PhotoInfo as a media object and builds the text rows that the property window shows
 * for it. ProvideTextItem reads the file size from disk and the image metadata through Exif. It
 * formats each field with a unit or prefix, leaves the cell empty when a value is missing, and
 * adds the rows in the order they appear. TextItemProvider hands that method out as a delegate for
 * the property window to call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Globalization;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;
using System.Security.AccessControl;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// <summary>
    /// Wraps a PhotoInfo for the property window.
    /// </summary>
    public class PhotoObject : MediaObjectBase
    {
        /// <summary>
        /// Set once by the constructor and never null, so PathText and ProvideTextItem dereference
        /// it without checks.
        /// </summary>
        private PhotoInfo m_photoInfo;
        /// <summary>
        /// 思い出ファイルのメタデータを取得する
        /// </summary>
        public PhotoInfo PhotoInfo
        {
            get { return m_photoInfo; }
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="photoInfo">写真情報</param>
        public PhotoObject(PhotoInfo photoInfo)
        {
            // Never null afterwards, so the members below can dereference it.
            if (photoInfo == null)
            {
                throw new ArgumentNullException("photoInfo");
            }

            this.m_photoInfo = photoInfo;
        }

        /// <summary>
        /// このクラスのプロパティウィンドウのプロパティを 
        /// PropertyWindowTextItemCollection に変換するデリゲートを取得する。
        /// </summary>
        /// <returns></returns>
        public static PropertyWindowItemProvider<PhotoObject, PropertyWindowTextItemCollection> TextItemProvider
        {
            get
            {
                // Each get builds a new delegate bound to ProvideTextItem; the provider keeps no
                // state of its own.
                return new PropertyWindowItemProvider<PhotoObject, PropertyWindowTextItemCollection>(ProvideTextItem);
            }
        }
        /// <summary>
        /// pathを返す
        /// </summary>
        public override string PathText
        {
            // The text is the PhotoInfo path, unchanged; ProvideTextItem shows the same string as
            // the file name row.
            get { return m_photoInfo.Path; }
        }
        /// <summary>
        /// 思い出ファイルのプロパティウィンドウのプロパティを返す
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static PropertyWindowTextItemCollection ProvideTextItem(PhotoObject target)
        {
            if (target == null)
            {
                // A null target returns the shared Null collection with no file or metadata
                // access.
                return PropertyWindowTextItemCollection.Null;
            }

            // The order of Add calls below sets the order of the rows in the window.
            List<PropertyWindowTextItem> textItemList = new List<PropertyWindowTextItem>();
            Exif exif;
            // The path is read once and used for the file check, the Exif reader and the file name
            // row.
            string filePath = target.PhotoInfo.Path;

            string fileSize = string.Empty;

            // The size stays empty when the file is missing or cannot be read; any exception while
            // reading is ignored.
            if (File.Exists(filePath))
            {
                try
                {
                    // The file is checked for existence before its length is read; the try still
                    // guards the read in case it fails.
                    long fileSizeValue = new FileInfo(filePath).Length;

                    // Singular for 0 or 1 bytes, plural for 2 to 1023.
                    if (fileSizeValue <= 1)
                    {
                        // Example: 0 gives "0 byte" and 1 gives "1 byte".
                        fileSize = string.Format("{0:#,0}", fileSizeValue) + " byte";
                    }
                    else if (fileSizeValue >= 1024)
                    {
                        // Multiplies by 1/1024 and rounds half up. Example: 1536 bytes gives 1.5 +
                        // 0.5, truncated to 2 KB.
                        int kb = (int)((fileSizeValue * 0.0009765625) + 0.5);
                        // Example: 1,048,576 bytes gives 1024 + 0.5, truncated to 1024, shown as
                        // "1,024 KB". The group separator comes from the current culture because
                        // Format gets no provider.
                        fileSize = string.Format("{0:#,0}", kb) + " KB";                                
                    }
                    else
                    {
                        // Example: 1023 bytes gives "1,023 bytes".
                        fileSize = string.Format("{0:#,0}", fileSizeValue) + " bytes";
                    }
                }
                catch (Exception ex)
                {


                }
			}

            // Exif is constructed even when the file is missing.
            exif = new Exif(filePath);

            DateTime shotDateTimeValue = target.PhotoInfo.PhotographingDateTime;
            // The Japanese literals are fixed text, while "ddd" produces the abbreviated day name
            // of the current culture.
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyPhotoDateTime"), shotDateTimeValue.ToString("yyyy年MM月dd日(ddd) HH時mm分ss秒", CultureInfo.CurrentCulture)));

            string imageSize = string.Empty;
            // Size is shown only when both dimensions are present.
            if (!string.IsNullOrEmpty(exif.Width) && !string.IsNullOrEmpty(exif.Height))
            {
                // Example: width "640" and height "480" give "640 x 480".
                imageSize = exif.Width + " x " + exif.Height;
            }
            // The image size and file size rows are always added, with an empty value when their
            // data is missing.
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyImageSize"), imageSize));
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyFileSize"), fileSize));
            // The full path is shown, not only the file name.
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyFileName"), filePath, false));
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyTitle"), exif.Title));

            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertySubject"), exif.Subject, false));
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyKeywords"), exif.Keywords, false));
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyComment"), exif.Comment, false));
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyAuthor"), exif.Author, false));

            // A missing value shows as an empty cell with no unit attached; the same pattern is
            // used for the fields below.
            string widthText;
            if (string.IsNullOrEmpty(exif.Width))
            {
                widthText = string.Empty;
            }
            else
            {
                // A unit is added only to a non-empty value; the same check protects each unit and
                // prefix below.
                widthText = exif.Width + " ピクセル";
            }
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyWidth"), widthText, false));

            string heightText;
            if (string.IsNullOrEmpty(exif.Height))
            {
                heightText = string.Empty;
            }
            else
            {
                heightText = exif.Height + " ピクセル";
            }
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyHeight"), heightText, false));
                        
            string horizontalResolution;
            if (string.IsNullOrEmpty(exif.HorizontalResolution))
            {
                horizontalResolution = string.Empty;
            }
            else
            {
                horizontalResolution = exif.HorizontalResolution + " dpi";
            }
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyHorizontalResolution"), horizontalResolution, false));

            string verticalResolution;
            if (string.IsNullOrEmpty(exif.VerticalResolution))
            {
                verticalResolution = string.Empty;
            }
            else
            {
                verticalResolution = exif.VerticalResolution + " dpi";
            }
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyVerticalResolution"), verticalResolution, false));

            // Bit depth and frame count are shown as Exif returns them, with no unit added.
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyPixelFormatSize"), exif.PixelFormatSize, false));
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyFrameCount"), exif.FrameCount, false));


            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyMake"), exif.Make, false));
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyModel"), exif.Model, false));
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyColorSpace"), exif.ColorSpace, false));
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyFlash"), exif.Flash, false));


            string focalLength;
            if (string.IsNullOrEmpty(exif.FocalLength))
            {
                focalLength = string.Empty;
            }
            else
            {
                // Unlike the other units, "mm" is joined with no space. Example: "35" gives
                // "35mm".
                focalLength = exif.FocalLength + "mm";
            }
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyFocalLength"), focalLength, false));

            string fNumber;
            if (string.IsNullOrEmpty(exif.FNumber))
            {
                fNumber = string.Empty;
            }
            else
            {
                // Example: "2.8" gives "F/2.8".
                fNumber = "F/" + exif.FNumber;
            }
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyFNumber"), fNumber, false));

            string exposureTime;
            if (string.IsNullOrEmpty(exif.ExposureTime))
            {
                exposureTime = string.Empty;
            }
            else
            {
                exposureTime = exif.ExposureTime + " 秒";
            }
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyExposureTime"), exposureTime, false));

            string iSOSpeedRatings;
            if (string.IsNullOrEmpty(exif.ISOSpeedRatings))
            {
                iSOSpeedRatings = string.Empty;
            }
            else
            {
                // Example: "200" gives "ISO-200".
                iSOSpeedRatings = "ISO-" + exif.ISOSpeedRatings;
            }
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyISOSpeedRatings"), iSOSpeedRatings, false));


            // These three values are passed through exactly as Exif returns them.
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyMeteringMode"), exif.MeteringMode, false));
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyLightSource"), exif.LightSource, false));
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyExposureProgram"), exif.ExposureProgram, false));


            string exposureBiasValue;
            if (string.IsNullOrEmpty(exif.ExposureBiasValue))
            {
                exposureBiasValue = string.Empty;
            }
            else
            {
                // Example: "-0.3" gives "-0.3 ステップ".
                exposureBiasValue = exif.ExposureBiasValue + " ステップ";
            }
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyExposureBiasValue"), exposureBiasValue, false));

            string dateTimeOriginal = string.Empty;
            DateTime dateTime;
            // Expects a compact 14-digit string; anything else leaves the cell empty. Example:
            // "20100315143000" shows as "2010/03/15 14:30".
            if (DateTime.TryParseExact(exif.DateTimeOriginal, "yyyyMMddHHmmss", null, DateTimeStyles.None, out dateTime))
            {
                // With no format provider, "/" and ":" are replaced by the current culture's date
                // and time separators.
                dateTimeOriginal = dateTime.ToString("yyyy/MM/dd HH:mm");
            }
            textItemList.Add(new PropertyWindowTextItem(PhotoResources.GetString("PropertyDateTimeOriginal"), dateTimeOriginal, false));

            // The collection is built from the full row list, including rows with empty values.
            return new PropertyWindowTextItemCollection(textItemList);
        }
    }
}
