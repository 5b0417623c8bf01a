/*
 * Abstract per-service helper that builds the columns and rows of the command tray list. It keeps
 * a sort state for each column header and remembers the column sorted last. It also serves as the
 * comparer that orders tray elements. Derived classes create and refresh list items and save the
 * header state. The static helper makes fitted thumbnails for the list's image list.
 * ICommandListWindowSettings is a separate contract for saving the tray window's position, size,
 * state and splitter distance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
    /// <summary>
    /// コマンド トレイの一覧の列と行を作る、サービスごとの管理者
    /// </summary>
    public abstract class CommandListItemManager : IComparer<MediaObjectBase>
    {
        /// <summary>
        /// The keys of this dictionary are the tray's columns; Headers exposes them directly, so a
        /// column exists only once it has a sort state here.
        /// </summary>
        Dictionary<ColumnHeader, ColumnSortType> m_headerOrderTypeDictionary = new Dictionary<ColumnHeader, ColumnSortType>();

        /// <summary>列ごとの並べ替えの状態 (列の並び順に登録する)</summary>
        protected Dictionary<ColumnHeader, ColumnSortType> HeaderOrderTypeDictionary
        {
            get { return m_headerOrderTypeDictionary; }
        }

        /// <summary>列</summary>
        public IEnumerable<ColumnHeader> Headers
        {
            get { return m_headerOrderTypeDictionary.Keys; }
        }

        /// <summary>最後に並べ替えた列</summary>
        public ColumnHeader CurrentSortColumn { get; private set; }

        public ColumnSortType get_OrderType(ColumnHeader header)
        {
            // Throws KeyNotFoundException for a header that has no sort state yet.
            return m_headerOrderTypeDictionary[header];
        }

        /// <summary>列の並べ替えの状態を設定し、その列を並べ替えの列にする。</summary>
        public void set_OrderType(ColumnHeader header, ColumnSortType orderType)
        {
            // The indexer adds a missing header, so setting the state of an unknown column also
            // registers it as a column.
            m_headerOrderTypeDictionary[header] = orderType;
            this.CurrentSortColumn = header;
        }

        public abstract int Compare(MediaObjectBase x, MediaObjectBase y);

        public abstract ListViewItem CreateListViewItem(MediaObjectBase target, ImageList imageList);

        public abstract void UpdateListViewItemImage(MediaObjectBase target, ListViewItem item, ImageList imageList);

        public abstract void UpdateListViewItemText(MediaObjectBase target, ListViewItem item);

        public abstract void SaveHeaderState();

        /// <summary>
        /// サムネイル画像を一覧の画像の大きさの中央に縦横比を保って描いた画像を作る。
        /// </summary>
        public static Bitmap CreateListViewImage(ThumbnailImageData thumbnail, Size imageSize)
        {
            // The bitmap always has the requested size and stays blank when there is no thumbnail
            // or no actual image; the caller owns it.
            Bitmap image = new Bitmap(imageSize.Width, imageSize.Height);
            if (thumbnail != null && thumbnail.ActualImage != null)
            {
                Size source = thumbnail.ActualImageSize;
                // The smaller of the two ratios fits the thumbnail inside the box and keeps its
                // aspect ratio: a 200x100 thumbnail in a 50x50 box gives scale 0.25, a size of
                // 50x25, and is drawn at (0, 12) after integer halving.
                double scale = Math.Min((double)imageSize.Width / source.Width, (double)imageSize.Height / source.Height);
                Size size = new Size((int)(source.Width * scale), (int)(source.Height * scale));
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.DrawImage(thumbnail.ActualImage, (imageSize.Width - size.Width) / 2, (imageSize.Height - size.Height) / 2, size.Width, size.Height);
                }
            }
            return image;
        }
    }

    /// <summary>
    /// コマンド トレイの窓の配置の設定
    /// </summary>
    public interface ICommandListWindowSettings
    {
        Point CommandListWindowLocation { get; set; }

        Size CommandListWindowSize { get; set; }

        FormWindowState CommandListWindowState { get; set; }

        int CommandListWindowSplitterDistance { get; set; }

        Point CommandListSmallWindowLocation { get; set; }

        Size CommandListSmallWindowSize { get; set; }

        /// <summary>位置が未設定であることを表す値</summary>
        Point InvalidCommandListWindowLocation { get; }

        void Save();
    }
}
