/*
 * Provides the grid view that places photos on a time-of-day X axis, a date Y axis and a
 * similarity axis, and it is configured by one PersonViewDataBase and three calculator objects.
 * The public constructor rejects a null view data, installs a presenter factory that gives axis
 * label presenters a back-reference to this view, and allows only table selection.
 * CreateLayoutParam reads the three calculator properties and ViewData to build the layout, so
 * those should be assigned before the layout is requested. The static constructor loads the two
 * format strings used for the similarity-axis label and the item count text once per process.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

using CommonObject = Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using System.ComponentModel;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/**
	 * このクラスは、人物類似軸グリッドビューをC#のみのクラスで実装したコンポーネントです。
	 * 
	 * 
	 */
	public class PersonSimilarityViewContents : GridView3DContents
	{
		/// <summary>
		/// テキスト表示用リソース
		/// </summary>
		private static readonly string s_zInfoFormat;
        /// <summary>
        /// Filled by the static constructor from the "GridVewItemCountFormat" resource and used
        /// only by GetItemCountText.
        /// </summary>
        private static readonly string s_itemCountFormat;
        #region 初期化
        /// <summary>
        /// If any step throws, the half-built component disposes itself and rethrows, so the caller
        /// never receives an instance.
        /// </summary>
        public PersonSimilarityViewContents(Core.GridView3DHeaderInfo headerInfo,
			PersonViewDataBase viewData)
		{
			try
			{
				if (viewData == null)
					throw new ArgumentNullException("viewData");

				InitializeMyMembers();
				this.HeaderInfo = headerInfo;
				this.m_viewData = viewData;

				this.ShowOneGroup = false;
				this.CanSearch = false;
				this.CanSelectRow = false;
				this.CanSelectColumn = false;
				this.CanSelectTable = true;
				this.CanSelectDepth = false;
			}
			// どこかで例外が発生したら、自分自身をDisposeしてから再スローする
			catch
			{
				// Calls the base Dispose directly rather than the override, so the designer
				// components container is not touched on this path.
				base.Dispose(true);
				throw;
			}
		}

		// デザイナ用のコンストラクタ
		private PersonSimilarityViewContents(IContainer container)
		{
			try
			{
				// The component is registered with the designer container before its own
				// components container is created.
				container.Add( this );
				InitializeComponent();
			}
			catch
			{
				base.Dispose( true );
				throw;
			}

		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}


		// <summary>
		// 必要なデザイナ変数です。
		// </summary>
		private System.ComponentModel.Container components = null;

        #endregion
        #region 定義

        private CommonObject.TimeOfDayCorrelationCalculator m_timeOfDayCalc;
		private CommonObject.DateCorrelationCalculator m_dateCalc;
		private PhotoFaceListCorrelationCalculator m_probabilityCalc;
		/// <summary>
		/// Non-null after the public constructor, and the ViewData setter keeps it that way; the
		/// designer constructor leaves it null.
		/// </summary>
		private PersonViewDataBase m_viewData;

		#endregion


		#region プロパティ
		// プロパティの定義

		/// <summary>
		/// 人物類似ビュー（キャラクター・出演者）の設定データを格納するオブジェクト
		/// </summary>
		public PersonViewDataBase ViewData
		{
			set
			{
				// Rejecting null protects IsSameViewComtents and CreateLayoutParam, which read
				// members of ViewData without checking.
				if (value == null)
					throw new ArgumentNullException("value");

				m_viewData = value;
			}
			get { return m_viewData; }
		}

		/// <summary>
		/// X軸の分割ロジック
		/// </summary>
		public CommonObject.TimeOfDayCorrelationCalculator TimeOfDayCalc
		{
			set { m_timeOfDayCalc = value; }
			get { return m_timeOfDayCalc; }
		}

		/// <summary>
		/// Y軸の分割ロジック
		/// </summary>
		public CommonObject.DateCorrelationCalculator DateCalc
		{
			set { m_dateCalc = value; }
			get { return m_dateCalc; }
		}


		/// <summary>
		/// 人物類似度軸の分割ロジック
		/// </summary>
		public PhotoFaceListCorrelationCalculator ProbabilityCalc
		{
			set
			{
				m_probabilityCalc = value;
			}
			get
			{
				return m_probabilityCalc;
			}
		}

		public override bool ShowDateOnDepthPanel
		{
			get
			{
				// Always false for this view, whatever the base class would show on the depth
				// panel.
				return false;
			}
		}

		#endregion


		#region パブリック メソッド
		// メソッドの定義


		/// <summary>
		/// 同種のビューであるかをチェックするメソッド
		/// 派生クラスごとにチェック項目をチューニング可能
		/// </summary>
		/// <param name="viewContents">比較する対象</param>
		/// <returns>
		/// 同種のビューならtrue
		/// </returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsSameViewComtents(GridView3DContents viewContents)
		{
			// The as-cast turns both a null argument and an unrelated type into false.
			PersonSimilarityViewContents comp = viewContents as PersonSimilarityViewContents;

			if (comp == null)
			{
				return false;
			}

			// クラスが同種で，ビューのデータの名前がすべてが一致した場合に trueを返す。
			if (this.GetType().Equals(comp.GetType()) && this.ViewData.Name.Equals(comp.ViewData.Name))
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// 軸のテキスト表示を返す
		/// </summary>
		/// <param name="realZ"></param>
		/// <param name="logicalGroup"></param>
		/// <param name="outHasNextGroupBorder"></param>
		/// <returns></returns>
		public override string GetZInfoText( int realZ, int logicalGroup, ref bool outHasNextGroupBorder)
		{
			// Needs at least one table group, because the first group's Z layout is used to map
			// realZ to a logical group.
			if (this.TableGroupList.Items.Count <= 0)
				throw new InvalidOperationException();

			// 現在のグループではない時は処理を行わない。
			int realGroup = this.TableGroupList.Items[0].Layout.ZAxisLayoutInfo.GetLogicalAt( realZ );

			// Returning null for any other group means only the requested group gets a label.
			if (logicalGroup != realGroup)
				return null;

			// 最低値から最高値を表示する
			Range1D range = this.LayoutParam.ZAxisSplitParam.ConvertLogicalToCorrelationValueRange( realGroup );

			// Shows the correlation range one-based with the upper bound first, e.g. a range 0 to
			// 9 fills the format with 10 and 1.
			return string.Format(CultureInfo.InvariantCulture, s_zInfoFormat, range.UpperBound + 1, range.LowerBound + 1);
		}

        protected override string GetItemCountText(int count)
        {
            return String.Format(CultureInfo.InvariantCulture, s_itemCountFormat, count);
        }

        protected override GridView3DLayoutParam CreateLayoutParam()
		{
			// A fresh settings object is read on each call, so the cell spread follows the current
			// items-per-row setting, e.g. 20 per row gives 5.
			PhotoThumbnailSettings settings = new PhotoThumbnailSettings();
			// The X axis spans 1440 values from 0 to 1439, and with a split step of 360 it forms
			// four bands.
			Range1D xAxisValueRange = new Range1D( 0, 1439, true);
			// Y splits dates in steps of 1 in the view data's chosen order, and both
			// similarity-axis parameters use ProbabilityCalc with steps of 10.
			return new GridView3DLayoutParam(
				new LogicalSplitParam( this.TimeOfDayCalc, true, 360, true, xAxisValueRange, true),
				new LogicalSplitParam( this.DateCalc, this.ViewData.IsDateOrderAscending, 1, false),
				new LogicalSplitParam(this.ProbabilityCalc, false, 10, true),
				new LogicalSplitParam(this.ProbabilityCalc, false, 10, true),
				// 出演者類似度軸では最新の設定情報で動作してほしい
				new SpreadYCellLayoutRule( settings.CurrentItemsCountInRow / 4, true)
				);
		}

		/// <summary>
		/// 呼ぶと、派生したクラス固有のPresenterを使用するように切り替えます
		/// </summary>
		protected void InitializePresenterFactory()
		{
			// Presenterの作成
			this.PresenterFactory = new GridView3DPresenterFactory<PhotoItemPresenter, PersonViewAxisLabelPresenter>(
				null,
				this.AdjustAxisLabelPresenter
				);

		}

        #endregion
        #region メッセージ定義

        static PersonSimilarityViewContents()
        {
            // The finally block disposes the resource object even when a lookup throws.
            PhotoServiceResources temp = new PhotoServiceResources();
            try
            {
                s_zInfoFormat = temp.GetString("PersonSimilarityView.ZInfoFormat");
                s_itemCountFormat = temp.GetString("GridVewItemCountFormat");
            }
            finally
            {
                temp.Dispose();
            }
        }

        /// <summary>
        /// メンバを初期化します。
        /// </summary>
        private void InitializeMyMembers()
		{
			// プレゼンターファクトリの初期化
			this.InitializePresenterFactory();
		}
		/// <summary>
		///  軸ラベル表示用Presenterへの追加設定です。
		/// </summary>
		/// <param name="axisLabelPresenter"></param>
		private void AdjustAxisLabelPresenter(PersonViewAxisLabelPresenter axisLabelPresenter)
		{
			// The factory may pass null, so the back-reference is set only on a real presenter.
			if (axisLabelPresenter != null)
			{
				axisLabelPresenter.PersonView = this;
			}
		}

        #endregion

        #region BL関連
        // <summary>
        // 使用されているリソースに後始末をします。
        // </summary>
        // <param name="disposing">マネージ リソースを破棄する場合は true を破棄しない場合は false</param>
        protected override void Dispose(bool disposing)
		{
			// Base disposal runs in finally, so it still happens if disposing the components
			// container throws.
			if (disposing)
			{
				try
				{
					if (components != null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
        #endregion
    }
}
