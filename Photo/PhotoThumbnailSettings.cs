/*
 * Stores thumbnail display settings through ApplicationSettingsBase with a
 * RegistrySettingsProvider: a user-scoped thumbnail size and three application-scoped per-row
 * counts. The indexer maps a size to its matching count. CurrentItemsCountInRow applies that
 * indexer to the stored Size, so changing Size changes the count it reports.
 */
using System.Configuration;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo {
  /// <summary>
  /// 写真検索結果画面に表示するサムネイルアイテムの設定情報との間で相互変換を行います。
  /// </summary>
  [SettingsProvider(typeof(RegistrySettingsProvider))]
  [SettingsGroupName("PhotoThumbnailSettings")]
  public class PhotoThumbnailSettings : ApplicationSettingsBase {
    /// <summary>
    /// サムネイルアイテムのサイズ
    /// </summary>
    [UserScopedSetting]
    [DefaultSettingValue("Medium")]
    public ThumbnailSize Size {
      // The settings base converts the default string into the enum value, so the cast sees a
      // ThumbnailSize.
      get { return (ThumbnailSize)this["Size"]; }
      set { this["Size"] = value; }
    }
    /// <summary>
    /// 1行に表示されるサムネイルの個数（サイズLの場合）
    /// </summary>
    [ApplicationScopedSetting]
    [DefaultSettingValue("4")]
    public int LargeItemsCountInRow {
      get { return (int)this["LargeItemsCountInRow"]; }
      set { this["LargeItemsCountInRow"] = value; }
    }
    /// <summary>
    /// 1行に表示されるサムネイルの個数（サイズMの場合）
    /// </summary>
    [ApplicationScopedSetting]
    [DefaultSettingValue("8")]
    public int MediumItemsCountInRow {
      get { return (int)this["MediumItemsCountInRow"]; }
      set { this["MediumItemsCountInRow"] = value; }
    }
    /// <summary>
    /// 1行に表示されるサムネイルの個数（サイズSの場合）
    /// </summary>
    [ApplicationScopedSetting]
    [DefaultSettingValue("12")]
    public int SmallItemsCountInRow {
      get { return (int)this["SmallItemsCountInRow"]; }
      set { this["SmallItemsCountInRow"] = value; }
    }
    /// <summary>
    /// 現在の設定に従って１行に表示するアイテムの数
    /// </summary>
    public int CurrentItemsCountInRow {
      // With the defaults, Size is Medium, so this returns MediumItemsCountInRow, which is 8.
      get { return this[this.Size]; }
    }
    /// <summary>
    /// サイズに従って１行に表示するアイテムの数
    /// </summary>
    /// <param name="size"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.IndexerName("ItemsCountInRow")]
    public int this[ThumbnailSize size] {
      get {
        switch (size) {
          case ThumbnailSize.Large:
            return LargeItemsCountInRow;
          case ThumbnailSize.Medium:
            return MediumItemsCountInRow;
          // Any size other than Large or Medium, including an undefined enum value, falls through
          // to the small count, 12 by default.
          default:
            return SmallItemsCountInRow;
        }
      }
    }
  }
}
