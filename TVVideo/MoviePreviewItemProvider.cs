/*
 * Decides which media objects get a movie preview in the property window, and creates
 * MoviePreviewItem instances for them. DoCanProvideItem accepts only recordings whose broadcast
 * station metadata says terrestrial analog. It then proves the file can be opened by opening it in
 * a throwaway Player. DoProvideItem simply constructs the preview item, which opens the file
 * again.
 */
using System;
using Com.Pelvitia.PC.MediaSurfing.Collaborators.DirectShow;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo
{
    /// <summary>
    /// 動画メディアデータ向けのプレビュー項目を提供します．
    /// </summary>
    public class MoviePreviewItemProvider :
        PropertyWindowItemProvider<MediaObjectBase, PropertyWindowPreviewItem>
    {
        /// <summary>
        /// デフォルトコンストラクタです．
        /// </summary>
        public MoviePreviewItemProvider()
        {
        }

        /// <summary>
        /// 指定されたメディアデータが動画かどうかを調べます．
        /// </summary>
        /// <param name="target">調べる対象のメディアデータオブジェクト．</param>
        /// <returns>true if <paramref name="target"/> is movie data.</returns>
        protected override bool DoCanProvideItem(MediaObjectBase target)
        {
            // 再生可能なメディアデータ種類の検証
            try
            {
                // 地上アナログ放送の録画データのみを対象とする
                BroadcastStationMetadata bsMetadata =
                    target.GetMetadata(BroadcastStationMetadata.MyClassName) as BroadcastStationMetadata;
                // 対象外の場合は帰る
                if (bsMetadata == null || bsMetadata.Value.Type != BroadcastingType.TerrestrialAnalog)
                {
                    // Missing metadata, metadata of another type (the as cast then gives null) and
                    // any other broadcasting type all end here.
                    return false;
                }
                // プレーヤで開けるか確認する.
                using (Player player = new Player())
                {
                    // The trial player is disposed by the using block as soon as Open returns;
                    // only the fact that Open did not throw is kept.
                    player.Open(target.PathText);
                }
                return true;
            }
            // プレーヤでは再生できない種類のデータだった場合は<c>false</c>が返される
            catch (System.IO.FileNotFoundException)
            {
                // Only these three exception types mean the file cannot be previewed; any other
                // exception propagates to the caller.
                return false;
            }
            catch (NotSupportedException)
            {
                return false;
            }
            catch (DirectShowException)
            {
                return false;
            }
        }

        /// <summary>
        /// メディアデータオブジェクトから，プロパティウィンドウに配置可能な<see cref="MoviePreviewItem"/>
        /// のインスタンスを作成します．
        /// </summary>
        /// <param name="target">プレビュー対象のメディアデータオブジェクト．</param>
        /// <returns>指定されたメディアデータオブジェクトを対象とする<see cref="PropertyWindowPreviewItem"/>．</returns>
        protected override PropertyWindowPreviewItem DoProvideItem(MediaObjectBase target)
        {
            return new MoviePreviewItem(target);
        }
    }
}
