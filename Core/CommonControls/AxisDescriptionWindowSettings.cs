/*
 * Holds the axis description window's settings, reading and writing each value by its string key
 * through ApplicationSettingsBase. The settings are grouped under AxisDescriptionWindow and
 * handled by RegistrySettingsProvider. Callers share one instance, which is created on first
 * access.
 */
using System.Configuration;
using System.Reflection;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls {
  using Com.Pelvitia.PC.MediaSurfing2.Core;

  [DefaultMember("Item")]
  [SettingsGroupName("AxisDescriptionWindow")]
  [SettingsProvider(typeof(RegistrySettingsProvider))]
  public class AxisDescriptionWindowSettings : ApplicationSettingsBase {
    private static AxisDescriptionWindowSettings s_Instance;

    private AxisDescriptionWindowSettings() {}

    public static AxisDescriptionWindowSettings Instance{
      get {
        if(s_Instance == null) {
          s_Instance = new AxisDescriptionWindowSettings();
        }
        return s_Instance;
      }
    }

    /// <summary>
    /// Value is in milliseconds, default 10000; the window divides it by 1000 with integer
    /// division, so 10000 gives a 10-second countdown and 1500 gives 1.
    /// </summary>
    [ApplicationScopedSetting()]
    [DefaultSettingValue("10000")]
    public int AutoCloseTime{
      get { return ((int)(this["AutoCloseTime"])); }
      set { this["AutoCloseTime"] = value; }
    }

    [UserScopedSetting()]
    [DefaultSettingValue("true")]
    public bool ShowAxisDescriptionWindow {
      get { return ((bool)(this["ShowAxisDescriptionWindow"])); }
      set { this["ShowAxisDescriptionWindow"] = value; }
    }
  }
}
