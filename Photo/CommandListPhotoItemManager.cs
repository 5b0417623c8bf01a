/*
 * Tells the command list window how to show photos: two column headers whose widths come from
 * PhotoSettings, list items whose second column holds the shooting time and whose image is made
 * from the thumbnail, and a comparer that sorts by date. CreateListViewItem appends one image per
 * item and records its index, which UpdateListViewItemImage later overwrites in place.
 * SaveHeaderState writes the current column widths back through PhotoSettings, and the constructor
 * reads them again next time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;


namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	///   コマンドリストウィンドウでの写真の扱い方を制御するのに使用します。
	/// </summary>
	public class CommandListPhotoItemManager : CommandListItemManager
	{
		/// <summary>
		/// 新しいインスタンスを初期化します。
		/// </summary>
		public CommandListPhotoItemManager()
		{
			// Both headers are added in order; SaveHeaderState reads the first two keys as width 1
			// and width 2, so it depends on the dictionary keeping this order.
			using ( PhotoServiceResources localResources = new PhotoServiceResources() )
			{
				PhotoSettings photoSettings = new PhotoSettings();
				ColumnHeader columnHeader_Date = new ColumnHeader();
				columnHeader_Date.Text = PhotoServiceResources.GetStringResource("CommandListHeader1.Text");
				columnHeader_Date.Width = photoSettings.CommandListWindowHeaderWidth1;
				// The first column is never sortable, so Compare returns 0 whenever it is the sort
				// column.
				this.HeaderOrderTypeDictionary.Add(columnHeader_Date,ColumnSortType.NotSortable);
				ColumnHeader item = new ColumnHeader();
				item.Text = PhotoServiceResources.GetStringResource("CommandListHeader2.Text");
				item.Width = photoSettings.CommandListWindowHeaderWidth2;
				// The second column starts as None; Compare orders items only after its sort type
				// changes to another value.
				this.HeaderOrderTypeDictionary.Add(item,ColumnSortType.None);
			}
		}

		/// <summary>
		/// オブジェクト同士の順序を比較します。
		/// </summary>
		/// <param name="x">比較対象のオブジェクト。</param>
		/// <param name="y">比較対象の別のオブジェクト。</param>
		/// <returns>
		/// 次の値のいずれかを返します。
		/// <list type="table">
		/// <item><description>値 意味</description></item>
		/// <item><description>負の数 <paramref name="x"/>が<paramref name="y"/>より小さい。</description></item>
		/// <item><description>零 <paramref name="x"/>が<paramref name="y"/>と同じである。</description></item>
		/// <item><description>正の数 <paramref name="x"/>が<paramref name="y"/>より大きい。</description></item>
		/// </list>
		/// </returns>
		public override int Compare(MediaObjectBase x,MediaObjectBase y)
		{
			// With no sort column, or with a column that is not sortable or has type None, all
			// items compare equal.
			if ( this.CurrentSortColumn == null )
			{
				return 0;
			}
			ColumnSortType columnSortType = base.get_OrderType(this.CurrentSortColumn);
			if ( columnSortType == ColumnSortType.NotSortable || columnSortType == ColumnSortType.None )
			{
				return 0;
			}
			PhotoObject photoObject = x as PhotoObject;
			PhotoObject photoObject2 = y as PhotoObject;
			int num;
			// Non-photo objects order before photos, and two non-photos compare equal; that 0 is
			// returned before the Descent flip.
			if ( photoObject == null )
			{
				if ( photoObject2 == null )
				{
					return 0;
				}
				num = -1;
			}
			else if ( photoObject2 == null )
			{
				num = 1;
			}
			else
			{
				DateTime photographingDateTime = photoObject2.PhotoInfo.PhotographingDateTime;
				// Photos compare by shooting time only, whichever sortable column is selected.
				num = DateTime.Compare(photoObject.PhotoInfo.PhotographingDateTime,photographingDateTime);
			}
			// Descent negates the result: x taken earlier than y gives a negative number, which
			// becomes positive, and non-photos then order after photos.
			if ( columnSortType == ColumnSortType.Descent )
			{
				num = -num;
			}
			return num;
		}

		/// <summary>
		///   指定されたオブジェクトパスを持つ新しい<see cref="T:System.Collections.ListViewItem"/>を作成し、必要に応じてパスに基づいて画像を設定します。
		/// </summary>
		/// <param name="object">
		///   <see cref="T:System.Collections.ListViewItem"/>に設定されているオブジェクト。
		/// </param>
		/// <param name="imageList">
		///   フォルダアイコンを取得する<see cref="T:System.Windows.Forms.ImageList"/>。
		/// </param>
		/// <returns>指定されたオブジェクトパスを持つ<see cref="T:System.Collections.ListViewItem"/>。</returns>
		/// <exception cref="T:System.ArgumentNullException">
		///   <br><paramref name="path"/> が nullです。</br>
		///   <br><paramref name="imageList"/> が nullです。</br>
		/// </exception>
		public override ListViewItem CreateListViewItem(MediaObjectBase @object,ImageList imageList)
		{
			PhotoObject photoObject = @object as PhotoObject;
			ListViewItem result;
			// Non-photo objects get no list item.
			if ( photoObject == null )
			{
				result = null;
			}
			else
			{
				ListViewItem listViewItem = new ListViewItem();
				// Read before the image is added, so it points at the image appended below: with 5
				// images in the list the index is 5, and the new image lands at index 5.
				listViewItem.ImageIndex = imageList.Images.Count;
				listViewItem.Tag = @object;

				ListViewItem.ListViewSubItem listViewSubItem = new ListViewItem.ListViewSubItem();
				DateTime photographingDateTime = photoObject.PhotoInfo.PhotographingDateTime;
				
				
				// The date goes into SubItems[1], which UpdateListViewItemText later rewrites.
				listViewSubItem.Text = photographingDateTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat);
				listViewItem.SubItems.Add(listViewSubItem);
				Size imageSize = imageList.ImageSize;

				// The thumbnail is scaled to the image list's image size.
				Bitmap image = CommandListItemManager.CreateListViewImage(photoObject.ThumbnailImage,imageSize);
				imageList.Images.Add(image);
				result = listViewItem;
			}
			return result;
		}

		/// <summary>
		/// コマンドリストウィンドウに表示するための<see cref="T:System.Collections.ListViewItem"/>の画像を更新します。
		/// </summary>
		/// <param name="object">コマンドリストウィンドウに関連付けられたオブジェクト。</param>
		/// <param name="item">
		/// コマンドリストウィンドウに表示をするための<see cref="T:System.Collections.ListViewItem"/>。
		/// </param>
		public override void UpdateListViewItemImage(MediaObjectBase @object,ListViewItem item,ImageList imageList)
		{
			Size imageSize = imageList.ImageSize;
            Bitmap image = CommandListItemManager.CreateListViewImage(@object.ThumbnailImage,imageSize);
			// Replaces the image in place at the index set by CreateListViewItem, so the indexes
			// of other items stay valid.
			imageList.Images[item.ImageIndex] = image;
		}

		/// <summary>
		/// コマンドリストウィンドウに表示するための<see cref="T:System.Collections.ListViewItem"/>のテキストを更新します。
		/// </summary>
		/// <param name="object">コマンドリストウィンドウに関連付けられたオブジェクト。</param>
		/// <param name="item">コマンドリストウィンドウに表示をするための<see cref="T:System.Collections.ListViewItem"/>。</param>
		public override void UpdateListViewItemText(MediaObjectBase @object,ListViewItem item)
		{
			// Skips items without a second column; non-photo objects keep their text.
			if ( item.SubItems.Count > 1 )
			{
				PhotoObject photoObject = @object as PhotoObject;
				if ( photoObject != null )
				{
					item.SubItems[1].Text = photoObject.PhotoInfo.PhotographingDateTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat);
				}
			}
		}

		/// <summary>
		/// コマンドリストウィンドウのヘッダーの状態を設定ファイルに保存します。
		/// </summary>
		public override void SaveHeaderState()
		{
			PhotoSettings photoSettings = new PhotoSettings();
			// Needs at least two headers; the constructor adds exactly two.
			List<ColumnHeader> list = new List<ColumnHeader>(this.HeaderOrderTypeDictionary.Keys);
			photoSettings.CommandListWindowHeaderWidth1 = list[0].Width;
			photoSettings.CommandListWindowHeaderWidth2 = list[1].Width;

			// Save persists the values through the settings provider declared on PhotoSettings.
			photoSettings.Save();
		}
	}
}
