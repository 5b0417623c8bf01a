using System.Diagnostics.CodeAnalysis;
using System.Configuration;


namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// An application scoped settings supporting 
	/// user operations of saving and retrieving application settings
	/// for a set of media content presentation components.
	/// </summary>
	[SettingsGroupName( "Settings" ), SettingsProvider( typeof(MediaSurfing2.Core.RegistrySettingsProvider) )]
	public class CommonSettings : ApplicationSettingsBase
	{
		#region static Field

		/// <summary>
		/// Lazy creation is not locked, so two threads reaching Instance first may each create an
		/// instance.
		/// </summary>
		static CommonSettings s_Instance;

		#endregion

		#region Constructor

		/// <summary>
		/// Creates a new instance of CommonSettings class.
		/// </summary>
		private CommonSettings()
		{
		}

		#endregion

		#region Public property
		#region static property

		/// <summary>
		/// Gets a current instance of CommonSettings class.
		/// </summary>
		public static CommonSettings Instance
		{
			// The instance is created on first access and shared after that.
			get
			{
				if( s_Instance == null )
				{
					s_Instance = new CommonSettings();
				}

				return s_Instance;
			}
		}

		#endregion
		#region Setting

		/// <summary>
		/// Gets or sets a value indicating whether the date text displayed on depth window is view.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue( "true" )]
		public bool ViewDateOnDepthPanel
		{
			// The default is true; the value is stored per user through RegistrySettingsProvider.
			get
			{
				return (bool) this["ViewDateOnDepthPanel"];
			}
			set
			{
				this["ViewDateOnDepthPanel"] = value;
			}
		}

		#endregion

		#endregion
	}
}
