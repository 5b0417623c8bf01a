using System;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// <summary>
    /// 撮影日時を元にイベント間の位置を計算するクラスの基底クラスです
    /// 計算結果はテーブル計算機から取得します
    /// </summary>
    /// <history>
    ///  <create> 2009/02/06 </create>
    ///  <update> 2009/06/10 </update>
    /// </history>
    public abstract class PhotoEventCorrelationCalculator : CorrelationCalculator<DateTime>
    {
        /// <summary>
        /// 撮影日付を利用したイベント関連情報計算機を初期化します
        /// </summary>
        /// <history>
        ///  <create> 2009/11/30 </create>
        /// </history>
        public PhotoEventCorrelationCalculator(string targetMetadataClassName)
            : base(targetMetadataClassName)
        {
        }

        /// <summary>
        /// テーブル計算をを行うインスタンスを取得します。
        /// </summary>
        public PhotoEventCorrelationTableCalculator Table
        {
            // Every calculator reads the same shared table, so Table.Calculate must have been run
            // with the photo set before Calculate is called on any X, Y or Z calculator.
            get 
            { 
                return PhotoEventCorrelationTableCalculator.Instance; 
            }
        }

        /// <summary>
        /// ローデータの復元が可能かどうかを取得します。
        /// </summary>
        /// <remarks>
        /// 使用環境に依存するようなローデータは復元が不可能なので 常にfalseを返します。
        /// </remarks>
        /// <returns>常に false</returns>
        /// <history>
        ///  <create> 2009/11/30 </create>
        /// </history>
        public override bool CanRestoreRawData
        {
            get
            {
                return false;
            }
        }

    }

    /// <summary>
    /// 撮影日時を利用したX軸のイベント関連情報計算機です。
    /// </summary>
    /// <history>
    ///  <create> 2009/11/30 </create>
    /// </history>
    public class PhotoEventCorrelationCalculatorX : PhotoEventCorrelationCalculator
    {
        /// <summary>
        /// 撮影日付を利用したイベント関連情報計算機を初期化します
        /// </summary>
        /// <history>
        ///  <create> 2009/11/30 </create>
        /// </history>
        public PhotoEventCorrelationCalculatorX(string targetMetadataClassName)
            : base(targetMetadataClassName)
        {
        }

        /// <summary>
        /// Xの相関値を算出、設定します
        /// </summary>
        /// <history>
        ///  <create> 2009/11/30 </create>
        /// </history>
        public override int Calculate(System.DateTime metadataValue)
        {
            PhotoEventCorrelationTableCalculator.EventCorrelationValue corValue = null;
            // Throws KeyNotFoundException for a shooting time that was not in the last table
            // input.
            this.Table.GetCorrelationValue(ref corValue, metadataValue);

            // X is the photo's position inside its Y sub-group, because CalculateY2 finishes
            // by ranking each sub-group.
            return corValue.X;
        }
    }

    /// <summary>
    /// 撮影日時を利用したY軸のイベント関連情報計算機です。
    /// </summary>
    /// <history>
    ///  <create> 2009/11/30 </create>
    /// </history>
    public class PhotoEventCorrelationCalculatorY : PhotoEventCorrelationCalculator
    {
        /// <summary>
        /// 撮影日付を利用したイベント関連情報計算機を初期化します
        /// </summary>
        /// <history>
        ///  <create> 2009/11/30 </create>
        /// </history>
        public PhotoEventCorrelationCalculatorY(string targetMetadataClassName)
            : base(targetMetadataClassName)
        {
        }

        /// <summary>
        /// Y軸の相関値を算出、設定します
        /// </summary>
        /// <history>
        ///  <create> 2009/11/30 </create>
        /// </history>
        public override int Calculate(System.DateTime metadataValue)
        {
            PhotoEventCorrelationTableCalculator.EventCorrelationValue corValue = null;
            // Y is the sub-group number, counted from 0 inside the photo's event.
            this.Table.GetCorrelationValue(ref corValue, metadataValue);

            return corValue.Y;
        }
    }

    /// <summary>
    /// 撮影日時を利用したZ軸のイベント関連情報計算機です。
    /// </summary>
    /// <history>
    ///  <create> 2009/11/30 </create>
    /// </history>
    public class PhotoEventCorrelationCalculatorZ : PhotoEventCorrelationCalculator
    {
        /// <summary>
        /// 撮影日付を利用したイベント関連情報計算機を初期化します
        /// </summary>
        /// <history>
        ///  <create> 2009/11/30 </create>
        /// </history>
        public PhotoEventCorrelationCalculatorZ(string targetMetadataClassName)
            : base(targetMetadataClassName)
        {
        }

        /// <summary>
        /// Z軸の相関値を算出、設定します
        /// </summary>
        /// <history>
        ///  <create> 2009/11/30 </create>
        /// </history>
        public override int Calculate(System.DateTime metadataValue)
        {
            PhotoEventCorrelationTableCalculator.EventCorrelationValue corValue = null;
            // Z is the event index; it can be passed to GetZEventRange to get that event's date
            // range.
            this.Table.GetCorrelationValue(ref corValue, metadataValue);

            return corValue.Z;
        }
    }
}
