using System.Diagnostics.CodeAnalysis;
using System.Configuration;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// An application scoped settings supporting 
	/// user operations of saving and retrieving application settings
	/// for a set of media content presentation components.
	/// </summary>
	[SettingsGroupName( "AutoSurfing" ), SettingsProvider( typeof(MediaSurfing2.Core.RegistrySettingsProvider) )]
	public class CommonAutoSurfingSettings : ApplicationSettingsBase
	{
		#region Constructor

		/// <summary>
		/// Creates a new instance of CommonAutoSurfingSettings class.
		/// </summary>
		public CommonAutoSurfingSettings()
		{
		}

		#endregion

		#region Public property

		#region Setting

		/// <summary>
		/// Gets or sets a value indicating whether auto surfing is enabled.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue( "true" )]
		public bool Enabled
		{
			// Values are stored through RegistrySettingsProvider and are kept per user.
			get
			{
				return (bool) this["Enabled"];
			}
			set
			{
				this["Enabled"] = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates the duration until auto surfing is
		/// started after the application goes idle.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue( "1" )]
		public int WaitTime
		{
			// The default is 1; the unit is not set by this class.
			get
			{
				return (int) this["WaitTime"];
			}
			set
			{
				this["WaitTime"] = value;
			}
		}

		#endregion

		#endregion

	}
}
