/*
 * Holds the photo module's window and behaviour settings through ApplicationSettingsBase, stored
 * by RegistrySettingsProvider. Each property reads or writes the indexer under its own name and
 * casts the boxed value back, so each key string must match its property, and defaults are parsed
 * from the DefaultSettingValue text. Locations default to (-1000,-1000), the InvalidLocation
 * value, which AdjustSubWindowDesktopLocation replaces with a centred position before it clamps a
 * window inside its screen's working area.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;


namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	///   ソリューションエクスプローラ上の各種項目設定を操作する<see cref="T:System.Configuration.ApplicationSettingsBase"/>クラスの派生クラスです。
	/// </summary>
	[SettingsGroupName("PhotoSettings")]
	[DefaultMember("Item")]
	[SettingsProvider(typeof(RegistrySettingsProvider))]
	public class PhotoSettings : ApplicationSettingsBase,ICommandListWindowSettings
	{
		/// <summary>
		/// 機能制限のある、いわゆるＭＭ３Ｄ　Ｌｉｔｅが表示可能なオブジェクトの最大数を保持します。
		/// </summary>
		[ApplicationScopedSetting]
		[DefaultSettingValue("20")]
		public int MaximumCountOfPersonView
		{
			get
			{
				// The indexer returns object, so every getter casts to the property type, and a
				// stored value of another type makes the cast throw.
				return (int)this[ "MaximumCountOfPersonView" ];
			}
			set
			{
				this[ "MaximumCountOfPersonView" ] = value;
			}
		}

		/// <summary>
		///   プロパティウィンドウを表示するかどうかの設定を保持します。
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("false")]
		public bool ShowPropertyWindow
		{
			get
			{
				return (bool)this[ "ShowPropertyWindow" ];
			}
			set
			{
				this[ "ShowPropertyWindow" ] = value;
			}
		}

		/// <summary>
		/// プロパティウィンドウの表示位置を取得・設定します。
		/// </summary>
		[DefaultSettingValue("-1000,-1000")]
		[UserScopedSetting]
		public Point PropertyWindowLocation
		{
			get
			{
				// The default equals InvalidLocation, which AdjustSubWindowDesktopLocation turns
				// into a centred position.
				return (Point)this[ "PropertyWindowLocation" ];
			}
			set
			{
				this[ "PropertyWindowLocation" ] = value;
			}
		}

		/// <summary>
		///   プレビューウィンドウを表示するかどうかの設定を保持します。
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("false")]
		public bool ShowPreviewWindow
		{
			get
			{
				return ( bool )this[ "ShowPreviewWindow" ];
			}
			set
			{
				this[ "ShowPreviewWindow" ] = value;
			}
		}

		/// <summary>
		/// プレビューウィンドウの表示位置を取得・設定します。
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("-1000,-1000")]
		public Point PreviewWindowLocation
		{
			get
			{
				return ( Point )this[ "PreviewWindowLocation" ];
			}
			set
			{
				this[ "PreviewWindowLocation" ] = value;
			}
		}

		/// <summary>
		/// プレビューウィンドウのサイズを取得・設定します。
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("778, 558")]
		public Size PreviewWindowSize
		{
			get
			{
				return ( Size )this[ "PreviewWindowSize" ];
			}
			set
			{
				this[ "PreviewWindowSize" ] = value;
			}
		}

		/// <summary>
		/// プレビューウィンドウの見え方を設定します。
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("0")]
		public Byte PreviewWindowViewMode
		{
			get
			{
				// Stored as a byte, with a default of 0.
				return ( Byte )this[ "PreviewWindowViewMode" ];
			}
			set
			{
				this[ "PreviewWindowViewMode" ] = value;
			}
		}

		/// <summary>
		///   フォルダ人物ウィンドウを表示するかどうかの設定を保持します。
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("false")]
		public bool ShowPersonWindow
		{
			get
			{
				return ( bool )this[ "ShowPersonWindow" ];
			}
			set
			{
				this[ "ShowPersonWindow" ] = value;
			}
		}

		/// <summary>
		/// 人物ウィンドウの表示位置を取得・設定します。
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("-1000,-1000")]
		public Point PersonWindowLocation
		{
			get
			{
				return ( Point )this[ "PersonWindowLocation" ];
			}
			set
			{
				this[ "PersonWindowLocation" ] = value;
			}
		}

		/// <summary>
		/// 人物ウィンドウのサイズを取得・設定します。
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("0,0")]
		public Size PersonWindowSize
		{
			get
			{
				return ( Size )this[ "PersonWindowSize" ];
			}
			set
			{
				this[ "PersonWindowSize" ] = value;
			}
		}

		/// <summary>
		///   スライダーウィンドウを表示するかどうかの設定を保持します。
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("false")]
		public bool ShowSliderWindow
		{
			get
			{
				return ( bool )this[ "ShowSliderWindow" ];
			}
			set
			{
				this[ "ShowSliderWindow" ] = value;
			}
		}

		/// <summary>
		/// スライダーウィンドウの表示位置を取得・設定します。
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("-1000,-1000")]
		public Point SliderWindowLocation
		{
			get
			{
				return ( Point )this[ "SliderWindowLocation" ];
			}
			set
			{
				this[ "SliderWindowLocation" ] = value;
			}
		}

		/// <summary>
		///   新規フォルダ登録時に、処理を確認するかどうかの設定を保持します。
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("true")]
		public bool ConfirmNewFolderAtStarting
		{
			get
			{
				return ( bool )this[ "ConfirmNewFolderAtStarting" ];
			}
			set
			{
				this[ "ConfirmNewFolderAtStarting" ] = value;
			}
		}

		/// <summary>
		///   顔分類を行うかどうかの設定値を保持します。
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("true")]
		public bool ClassifyFaces
		{
			get
			{
				return ( bool )this[ "ClassifyFaces" ];
			}
			set
			{
				this[ "ClassifyFaces" ] = value;
			}
		}
		
		/// <summary>
		/// 前回表示時のビュー名を取得・設定します。
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string SelectedViewName
		{
			get
			{
				return ( string )this[ "SelectedViewName" ];
			}
			set
			{
				this[ "SelectedViewName" ] = value;
			}
		}

		/// <summary>
		///   プレビューウィンドウをポップアップ表示するかどうかの設定値を保持します。
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("true")]
		public bool ShowPopupPreviewWindow
		{
			get
			{
				return ( bool )this[ "ShowPopupPreviewWindow" ];
			}
			set
			{
				this[ "ShowPopupPreviewWindow" ] = value;
			}
		}

		/// <summary>
		/// The command list window settings below are virtual, so a derived class can override
		/// them.
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue( "-1000,-1000" )]
		public virtual Point CommandListWindowLocation
		{
			get { return (Point)this["CommandListWindowLocation"]; }
			set { this["CommandListWindowLocation"] = value; }
		}

		public virtual Point InvalidCommandListWindowLocation
		{
			// Not a stored setting; it always returns the shared (-1000,-1000) point.
			get { return PhotoSettings.InvalidLocation; }
		}

		[UserScopedSetting]
		[DefaultSettingValue( "710,460" )]
		public virtual Size CommandListWindowSize
		{
			get { return (Size)this["CommandListWindowSize"]; }
			set { this["CommandListWindowSize"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue( "Normal" )]
		public virtual FormWindowState CommandListWindowState
		{
			// The default text "Normal" converts to FormWindowState.Normal.
			get { return (FormWindowState)this["CommandListWindowState"]; }
			set { this["CommandListWindowState"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue( "-1000,-1000" )]
		public virtual Point CommandListSmallWindowLocation
		{
			get { return (Point)this["CommandListSmallWindowLocation"]; }
			set { this["CommandListSmallWindowLocation"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue( "200,200" )]
		public virtual Size CommandListSmallWindowSize
		{
			get { return (Size)this["CommandListSmallWindowSize"]; }
			set { this["CommandListSmallWindowSize"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue( "278" )]
		public virtual int CommandListWindowSplitterDistance
		{
			get { return (int)this["CommandListWindowSplitterDistance"]; }
			set { this["CommandListWindowSplitterDistance"] = value; }
		}

		/// <summary>
		/// Read by CommandListPhotoItemManager as the first column width and written back by its
		/// SaveHeaderState, as is the next width.
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue( "90" )]
		public virtual int CommandListWindowHeaderWidth1
		{
			get { return (int)this["CommandListWindowHeaderWidth1"]; }
			set { this["CommandListWindowHeaderWidth1"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue( "166" )]
		public virtual int CommandListWindowHeaderWidth2
		{
			get { return (int)this["CommandListWindowHeaderWidth2"]; }
			set { this["CommandListWindowHeaderWidth2"] = value; }
		}

		/// <summary>
		/// Static readonly point shared by all instances and compared against saved locations.
		/// </summary>
		private static readonly Point s_invalidLocation = new Point( -1000 , -1000 );
		public static Point InvalidLocation { get { return s_invalidLocation; } }

		public Point AdjustSubWindowDesktopLocation(Form subWindow, Point desktopLocation)
		{
			// A null window returns the location unchanged.
			if ( subWindow == null ) { return desktopLocation; }

			Screen screen = Screen.FromControl( subWindow );
			// Working area of the screen holding the largest part of the window.
			Rectangle availableRectangle = screen.WorkingArea;

			// 無効な値が渡された時
			if ( desktopLocation == PhotoSettings.InvalidLocation )
			{
				// screenの中央
				desktopLocation.X = ( availableRectangle.Width - subWindow.Width ) / 2;
				// Example: with a working area of 1920×1040 and a 400×300 window, the centre is
				// (760, 370).
				desktopLocation.Y = ( availableRectangle.Height - subWindow.Height ) / 2;
			}

			// Each axis is clamped into 0..(area size − window size), measured from 0 rather than
			// from the working area's Left/Top; for example, X 1700 with width 400 in a 1920-wide
			// area becomes 1520.
			if ( desktopLocation.X < 0 )
			{
				desktopLocation.X = 0;
			}
			// When the window is wider than the area, this bound is negative and overrides the
			// earlier 0: an area 800 wide and a window 1000 wide give X = −200.
			if ( desktopLocation.X > ( availableRectangle.Width - subWindow.Width ) )
			{
				desktopLocation.X = ( availableRectangle.Width - subWindow.Width );
			}
			if ( desktopLocation.Y < 0 )
			{
				desktopLocation.Y = 0;
			}
			if ( desktopLocation.Y > ( availableRectangle.Height - subWindow.Height ) )
			{
				desktopLocation.Y = ( availableRectangle.Height - subWindow.Height );
			}

			return desktopLocation;
		}
	}
}
