/*
 * Decides whether the property window can show a user-thumbnail slide show for a media object, and
 * creates a UserThumbnailImagePreviewItem for it. The check reads the user data file anew on every
 * call, so it reflects the file's current contents.
 */
using System;
using System.IO;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    /// <summary>
    /// ユーザーが指定したサムネイルのプレビューアイテムのプロバイダです。
    /// </summary>
    public class UserThumbnailPreviewItemProvider : PropertyWindowItemProvider<MediaObjectBase, PropertyWindowPreviewItem>
    {
        /// <summary>
        /// ユーザーが指定したサムネイルのプレビューアイテムのプロバイダのコンストラクタです。
        /// </summary>
        public UserThumbnailPreviewItemProvider()
            : base()
        {
        }

        /// <summary>
        /// アイテムを提供可能かどうらを示す値を取得します。
        /// </summary>
        /// <param name="target"><see cref="Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.MediaObjectBase"/>です。</param>
        /// <returns>アイテムを提供できる場合は true、そうでなければ false です。</returns>
        protected override Boolean DoCanProvideItem(MediaObjectBase target)
        {
            // A missing user data file, or a manager that cannot be created, gives false rather
            // than an error.
            if (File.Exists(UserThumbnailCommandBase.CreateUserDataFilePath()) == false)
            {
                return false;
            }

            UserCustomizedDataManager dataManager = UserCustomizedDataManager.CreateInstance();
            if (dataManager == null)
            {
                return false;
            }

            // 現在保存されてるユーザーサムネイルをロードする
            Stream reader = Stream.Null;
            try
            {
                reader = File.OpenRead(UserThumbnailCommandBase.CreateUserDataFilePath());
                dataManager.Load(reader);
                // The result is true only when the file loads and the target has user-assigned
                // images. The listed exceptions below are swallowed and give false, while other
                // types propagate.
                return dataManager.HasUserCustomizedData(target);
            }
            catch (InvalidOperationException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (IOException)
            {
            }
            catch (NotSupportedException)
            {
            }
            finally
            {
                reader.Close();
            }

            return false;
        }

        /// <summary>
        /// アイテムを提供します。
        /// </summary>
        /// <param name="target"><see cref="Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.MediaObjectBase"/>です。</param>
        /// <returns>アイテムです。</returns>
        protected override PropertyWindowPreviewItem DoProvideItem(MediaObjectBase target)
        {
            // The new item starts loading thumbnails in its constructor, so providing an item
            // begins reading files right away.
            return new UserThumbnailImagePreviewItem(target);
        }
    }
}
