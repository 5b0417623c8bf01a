/*
 * Supplies the 3D grid view with photos arranged by event rather than by calendar date. The
 * constructor fixes which selections are allowed and installs a presenter factory.
 * CreateLayoutParam splits the axes with the three event correlation calculators. The Z-axis label
 * methods turn a logical group into an EventRange and format it as text. The format strings are
 * read once in the static constructor and shared by every instance, and CreateLayoutParam reads
 * the calculators and sort direction at the time it is called.
 */
using System;
using System.Text;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using System.ComponentModel;
using System.Resources;
using System.Globalization;
using Com.Pelvitia.PC.MediaSurfing2.Core;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	/// イベント軸による写真ビューデータです。
	/// </summary>
	public class EventViewContents : GridView3DContents
	{
		#region フィールド

		#region ローカライズされたリソース
		/// <summary>
		/// Localized format strings, assigned only in the static constructor; the date formats
		/// receive DateTime arguments, and the numbered format also receives an int.
		/// </summary>
		private static readonly string s_itemCountFormat;
		private static readonly string s_dateRangeFormat;
		private static readonly string s_dateFormat;
		private static readonly string s_dateNumberFormat;
		private static readonly string s_dateMothDayFormat;
		#endregion
		
		/// <summary>
		/// Sort direction passed to both Z-axis split parameters in CreateLayoutParam; the public
		/// constructor sets it to false.
		/// </summary>
		private bool _isDateOrderAscending = false;
		/// <summary>
		/// Correlation calculators for the X, Y and Z axes; they stay null until assigned through
		/// the properties, and CreateLayoutParam passes them straight into LogicalSplitParam.
		/// </summary>
		private PhotoEventCorrelationCalculator _eventCalcX;
		private PhotoEventCorrelationCalculator _eventCalcY;
		private PhotoEventCorrelationCalculator _eventCalcZ;

		/// <summary>
		/// Only created by InitializeComponent, which the public constructor does not call, so it
		/// is null for normally constructed instances and DisposeResource skips it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		/// <summary>
		/// <see cref="EventViewContents"/> クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="headerInfo"></param>
		public EventViewContents(GridView3DHeaderInfo headerInfo)
		{
			// If any setup step throws, the half-built object is disposed before the exception is
			// rethrown unchanged.
			try
			{
				//初期化
				this.InitializeMyMembers();

				//自クラスでもメンバは初期化
				this.HeaderInfo = headerInfo;
				this.IsDateOrderAscending = false;			//イベントは日付と無関係なので
				this.ShowOneGroup = false;					//イベントは表示をまとめない
				// Limits the view to 10 visible tables at once.
				this.MaximumVisibleTableCount = 10;
				this.CanSelectRow = false;					//イベントは行単位の選択は不可
				this.CanSelectColumn = false;				//イベントは列単位の選択は不可
				this.CanSelectTable = true;					//イベントはテーブル(年)単位の選択は可
				this.CanSelectDepth = false;				//イベントは奥行き(月日)単位の選択は不可
			}
			catch
			{
				//RemotingExceptionはDisposeで握りつぶされるから
				this.Dispose();
				throw;
			}
		}

		/// <summary>
		/// <see cref="EventViewContents"/> クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="container"></param>
		private EventViewContents(System.ComponentModel.IContainer container)
		{
			// Designer-only constructor: registers the instance with the container first so the
			// container can dispose it, then creates components.
			try
			{
				//
				// Windows フォーム デザイナ サポートに必要です。
				//
				container.Add(this);
				InitializeComponent();
			}
			catch
			{
				//RemotingExceptionはDisposeで握りつぶされるから
				this.Dispose();
				throw;
			}
		}

		/// <summary>
		/// 使用されているリソースをすべてクリーンアップします。
		/// </summary>
		private void DisposeResource()
		{
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}

		/// <summary>
		/// 使用されているリソースを解放します。
		/// </summary>
		/// <param name="disposing">マネージ リソースも解放する場合は <c>true</c> 。</param>
		protected override void Dispose(bool disposing)
		{
			// With disposing true, owned components are released first, and the finally block
			// makes sure base.Dispose(true) runs even if that throws; the finalizer path only
			// forwards to the base.
			if (disposing)
			{
				try
				{
					this.DisposeResource();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		#region コンポーネント デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// 日付における並び順が、古→新(昇順)になる場合は <c>true</c> を、
		/// 新→古(降順)になる場合は <c>false</c> を取得または設定します。
		/// </summary>
		public bool IsDateOrderAscending
		{
			get	{ return _isDateOrderAscending; }
			set	{ _isDateOrderAscending = value; }
		}

		/// <summary>
		/// X軸に対応する <see cref="PhotoEventCorrelationCalculator"/> を取得または設定します。
		/// </summary>
		public PhotoEventCorrelationCalculator EventCalcX
		{
			get { return _eventCalcX; }
			set	{ _eventCalcX = value; }
		}

		/// <summary>
		/// Y軸に対応する <see cref="PhotoEventCorrelationCalculator"/> を取得または設定します。
		/// </summary>
		public PhotoEventCorrelationCalculator EventCalcY
		{
			get { return _eventCalcY; }
			set	{ _eventCalcY = value; }
		}

		/// <summary>
		/// Z軸に対応する <see cref="PhotoEventCorrelationCalculator"/> を取得または設定します。
		/// </summary>
		public PhotoEventCorrelationCalculator EventCalcZ
		{
			get { return _eventCalcZ; }
			set	{ _eventCalcZ = value; }
		}

		#endregion

		#region 共通処理

		/// <summary>
		/// 指定した <see cref="GridView3DHeaderInfo.ZInfoFormat">ZInfoFormat</see> に
		/// グループの情報を埋め込んだ文字列を返します。
		/// </summary>
		/// <param name="realZ"><see cref="TableGroupList"/> が保持する <see cref="TableCollectionViewGroup3D"/> に格納されているZ位置です。</param>
		/// <param name="logicalGroup">論理グループ番号です。</param>
		/// <param name="outHasNextGroupBorder">論理グループの境界に現在位置がかかっているとき以外は <c>false</c> です。</param>
		/// <returns>指定した <see cref="GridView3DHeaderInfo.ZInfoFormat">ZInfoFormat</see> にグループの情報を埋め込んだ文字列。
		/// 指定された <paramref name="logicalGroup"/> と現在位置の論理グループが一致していない場合は <c>null</c> 。</returns>
		public override string GetZInfoText(int realZ, int logicalGroup, ref bool outHasNextGroupBorder)
		{
			//グループが1件もないのは未来永却ないことであるため
			if (this.TableGroupList.Items.Count <= 0)
			{
				// Every label lookup maps realZ through the first group's Z layout, so an empty
				// group list cannot be handled and is treated as an invalid state.
				throw new InvalidOperationException();
			}

			//現在のグループとTableGroupList.Itemsの先頭グループにZ軸論理レイアウトが同じであることを確認する
			int firstGroupLogicalZ = this.TableGroupList.Items[0].Layout.ZAxisLayoutInfo.GetLogicalAt(realZ);
			// realZ is converted to a logical group using the first group's Z layout; when that
			// differs from the requested group, this position belongs to another group and no text
			// is produced.
			if (logicalGroup != firstGroupLogicalZ)
			{
				return null;
			}

			//現在のグループを日付として3分割情報を取得する
			int layoutLogicalZ = this.LayoutParam.ZAxisSplitParam.ConvertLogicalToCorrelationValueRange(logicalGroup).LowerBound;
			EventRange eventRange = PhotoEventCorrelationTableCalculator.Instance.GetZEventRange(layoutLogicalZ);

			//テキスト生成
			string text = string.Empty;
			DateTime endDate = eventRange.EndDate;
			// Picks one of three formats. Different start and end dates use the range format with
			// both dates. A single day with SerialNumberInDay above zero uses the numbered format;
			// for example, StartDate equal to EndDate and SerialNumberInDay 2 formats the date
			// together with 2. Otherwise only the start date is formatted.
			if (eventRange.StartDate != endDate)
			{
				//複数日にまたがる範囲である場合
				text = string.Format(CultureInfo.CurrentUICulture, EventViewContents.s_dateRangeFormat, eventRange.StartDate, eventRange.EndDate);
			}
			else if (eventRange.SerialNumberInDay > 0)
			{
				//同日の第N連番である場合
				text = string.Format(CultureInfo.CurrentUICulture, EventViewContents.s_dateNumberFormat, eventRange.StartDate, eventRange.SerialNumberInDay);
			}
			else
			{
				//１日のみである場合
				text = string.Format(CultureInfo.CurrentUICulture, EventViewContents.s_dateFormat, eventRange.StartDate);
			}

			return (text);
		}

		/// <summary>
		/// 指定した <see cref="GridView3DHeaderInfo.ZMonthDayFormat"/> にグループの月日を埋め込んだ文字列を返します。
		/// </summary>
		/// <param name="realZ"><see cref="TableGroupList"/> が保持する <see cref="TableCollectionViewGroup3D"/> に格納されているZ位置です。</param>
		/// <param name="logicalGroup">論理グループ番号です。</param>
		/// <returns>指定した <see cref="GridView3DHeaderInfo.ZMonthDayFormat"/> にグループの月日を埋め込んだ文字列。
		/// 指定された <paramref name="logicalGroup"/> と現在位置の論理グループが一致していない場合は <c>null</c> 。</returns>
		public override string GetZMonthDayText(int realZ, int logicalGroup)
		{
			//グループが1件もないのは未来永却ないことであるため
			if (this.TableGroupList.Items.Count <= 0)
			{
				throw new InvalidOperationException();
			}

			//現在のグループとTableGroupList.Itemsの先頭グループにZ軸論理レイアウトが同じであることを確認する
			int firstGroupLogicalZ = this.TableGroupList.Items[0].Layout.ZAxisLayoutInfo.GetLogicalAt(realZ);
			if (logicalGroup != firstGroupLogicalZ)
			{
				return null;
			}

			//現在のグループを日付として3分割情報を取得する
			int layoutLogicalZ = this.LayoutParam.ZAxisSplitParam.ConvertLogicalToCorrelationValueRange(logicalGroup).LowerBound;
			EventRange eventRange = PhotoEventCorrelationTableCalculator.Instance.GetZEventRange(layoutLogicalZ);

			//テキスト生成
			string text = string.Empty;
			// Only StartDate is formatted, so a multi-day event shows the day it begins.
			text = string.Format(CultureInfo.CurrentUICulture, EventViewContents.s_dateMothDayFormat, eventRange.StartDate);

			return (text);
		}

		/// <summary>
		/// 写真個数表示に使用できます。
		/// </summary>
		/// <param name="count"></param>
		/// <returns></returns>
		protected override string GetItemCountText(int count)
		{
			// The count uses the invariant culture, unlike the date labels, which follow the
			// current UI culture.
			return (string.Format(CultureInfo.InvariantCulture, s_itemCountFormat, count));
		}

		#endregion
		
		#region 2D3Dレイアウト
		/// <summary>
		/// 継承先でオーバーライド。
		/// </summary>
		/// <returns></returns>
		protected override GridView3DLayoutParam CreateLayoutParam()
		{
			// A new settings object is created on each call to obtain the current number of items
			// per row for the Y-cell spread rule.
			PhotoThumbnailSettings photoThumbnailSettings = new PhotoThumbnailSettings();
			// X and Y are split with ascending order and third arguments int.MaxValue and 1. Both
			// Z parameters use EventCalcZ with the configurable sort direction.
			return new GridView3DLayoutParam(
				new LogicalSplitParam(this.EventCalcX, true, int.MaxValue, false),
					new LogicalSplitParam(this.EventCalcY, true, 1, false),
				new LogicalSplitParam(this.EventCalcZ, this.IsDateOrderAscending, 1, false),
					new LogicalSplitParam(this.EventCalcZ, this.IsDateOrderAscending, 1, false),
				new SpreadYCellLayoutRule(photoThumbnailSettings.CurrentItemsCountInRow, true));
		}
		#endregion

		#region プレゼンター関連

		/// <summary>
		/// プレゼンター処理の初期化を行います。
		/// </summary>
		private void InitializeMyMembers()
		{
			// Item presenters are PhotoItemPresenter and axis labels are
			// EventViewAxisLabelPresenter; AdjustAxisLabelPresenter is handed to the factory so
			// the label presenters passed to it are linked back to this view.
			this.PresenterFactory = new GridView3DPresenterFactory<
				PhotoItemPresenter,
				EventViewAxisLabelPresenter>(
					null,
					this.AdjustAxisLabelPresenter);
		}

		/// <summary>
		/// axisLabelPresenter プレゼンターのElementを、このオブジェクトのプロパティを使って調整します。
		/// </summary>
		private void AdjustAxisLabelPresenter(EventViewAxisLabelPresenter axisLabelPresenter)
		{
			// A null presenter is ignored rather than treated as an error.
			if (axisLabelPresenter != null)
			{
				axisLabelPresenter.EventView = this;
			}
		}
		#endregion
		
		#region 初期化
		/// <summary>
		/// <see cref="EventViewContents"/> クラスを初期化する際に呼び出されます。
		/// </summary>
		static EventViewContents()
		{
			// Runs once before first use; the resource object is disposed right after the five
			// strings are cached.
			using (PhotoServiceResources resources = new PhotoServiceResources())
			{
				s_itemCountFormat = resources.GetString("GridVewItemCountFormat");
				s_dateRangeFormat = resources.GetString("EventView.ZInfoFormat.DateRange");
				s_dateFormat = resources.GetString("EventView.ZInfoFormat.Date");
				s_dateNumberFormat = resources.GetString("EventView.ZInfoFormat.Date-Number");
				s_dateMothDayFormat = resources.GetString("ZInfoFormat.MonthDay");
			}
		}
		#endregion
	}
}
