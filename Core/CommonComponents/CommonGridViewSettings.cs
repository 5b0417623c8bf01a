using System.Diagnostics.CodeAnalysis;
using System.Configuration;
using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// An application scoped settings supporting 
	/// user operations of saving and retrieving application settings
	/// for a set of media content presentation components.
	/// </summary>
	[SettingsGroupName( "ScrollSpeed" ), SettingsProvider( typeof(MediaSurfing2.Core.RegistrySettingsProvider) )]
	public class CommonGridViewSettings : ApplicationSettingsBase
	{
		#region static Field

		/// <summary>
		/// Lazy creation is not locked, so two threads reaching Instance first may each create an
		/// instance.
		/// </summary>
		static CommonGridViewSettings s_Instance;

		#endregion

		#region Constructor

		/// <summary>
		/// Creates a new instance of CommonGridViewSettings class.
		/// </summary>
		private CommonGridViewSettings()
		{
		}

		#endregion

		#region Public property
		#region static property

		/// <summary>
		/// Gets a current instance of CommonGridViewSettings class.
		/// </summary>
		public static CommonGridViewSettings Instance
		{
			// The instance is created on first access and shared after that.
			get
			{
				if( s_Instance == null )
				{
					s_Instance = new CommonGridViewSettings();
				}

				return s_Instance;
			}
		}

		#endregion
		#region Settting

		/// <summary>
		/// Gets or sets a kind of the scroll speed.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue( "Standard" )]
		public ScrlSpeed ScrollSpeed
		{
			get
			{
				// The default string "Standard" is converted to the ScrlSpeed member of that name.
				return (ScrlSpeed) this["ScrollSpeed"];
			}
			set
			{
				this["ScrollSpeed"] = value;
			}
		}

		/// <summary>
		/// Gets or sets a duration until the scroll is done.
		/// </summary>
		[ApplicationScopedSetting()]
		[DefaultSettingValue( "0.00:00:02.000" )]
		public TimeSpan DurationTimeSlow
		{
			get
			{
				return (TimeSpan) this["DurationTimeSlow"];
			}
			set
			{
				this["DurationTimeSlow"] = value;
			}
		}

		/// <summary>
		/// Gets or sets a duration until the scroll is done.
		/// </summary>
		[ApplicationScopedSetting()]
		[DefaultSettingValue( "0.00:00:01.000" )]
		public TimeSpan DurationTimeStandard
		{
			get
			{
				return (TimeSpan) this["DurationTimeStandard"];
			}
			set
			{
				this["DurationTimeStandard"] = value;
			}
		}

		/// <summary>
		/// Gets or sets a duration until the scroll is done.
		/// </summary>
		[ApplicationScopedSetting()]
		[DefaultSettingValue( "0.00:00:00.500" )]
		public TimeSpan DurationTimeFast
		{
			get
			{
				return (TimeSpan) this["DurationTimeFast"];
			}
			set
			{
				this["DurationTimeFast"] = value;
			}
		}

		/// <summary>
		/// Gets or sets a current duration until the scroll is done.
		/// </summary>
		public TimeSpan CurrentDurationTime
		{
			// Picks the duration for the current speed; any value other than Slow or Standard uses
			// the fast duration.
			get
			{
				TimeSpan durationTime = new TimeSpan();

				switch( this.ScrollSpeed )
				{
					case ScrlSpeed.Slow:
						durationTime = DurationTimeSlow;
						break;
					case ScrlSpeed.Standard:
						durationTime = DurationTimeStandard;
						break;
					case ScrlSpeed.Fast:
					default:
						durationTime = DurationTimeFast;
						break;
				}

				return durationTime;
			}
		}

		#endregion

		#endregion

	}
}
