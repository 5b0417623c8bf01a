/*
 * Stores settings in the registry. Each property is read from a key named after the settings
 * group, under HKEY_CURRENT_USER for user-scoped properties and under HKEY_LOCAL_MACHINE
 * otherwise. Only dirty user-scoped values are written back. GetPropertyValues and
 * SetPropertyValues both go through OpenKey, which builds the key path from BaseKeyName and
 * GetGroupName and picks the hive with IsUserScoped, so a property is always read from and written
 * to the same key.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using Microsoft.Win32;

namespace Com.Pelvitia.PC.MediaSurfing2.Core
{
    /// <summary>
    /// 設定をレジストリに保存する SettingsProvider。
    /// アプリケーション スコープの値はインストーラが HKEY_LOCAL_MACHINE に、
    /// ユーザー スコープの値は HKEY_CURRENT_USER に、
    /// いずれも Software\Pelvitia\3DMediaSurfing\(設定グループ名) の下に置く。
    /// </summary>
    public class RegistrySettingsProvider : SettingsProvider
    {
        /// <summary>設定を置くキーの基点</summary>
        public const string BaseKeyName = @"Software\Pelvitia\3DMediaSurfing";

        public override string ApplicationName
        {
            get { return "3DMediaSurfing"; }
            // The name is fixed, and any assigned value is ignored.
            set { }
        }

        public override void Initialize(string name, NameValueCollection config)
        {
            // ProviderBase.Initialize rejects a null or empty name, so a fallback name is supplied
            // instead.
            base.Initialize(string.IsNullOrEmpty(name) ? "RegistrySettingsProvider" : name, config);
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in collection)
            {
                SettingsPropertyValue value = new SettingsPropertyValue(property);
                using (RegistryKey key = OpenKey(context, property, false))
                {
                    // A missing key, for which OpenSubKey returns null, is treated the same as a
                    // missing value.
                    object stored = key == null ? null : key.GetValue(property.Name);
                    if (stored != null)
                    {
                        // Only a value found in the registry replaces the serialized value;
                        // otherwise the value is left as created, and the framework falls back to
                        // the property's default.
                        value.SerializedValue = stored;
                        value.IsDirty = false;
                    }
                }
                values.Add(value);
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            foreach (SettingsPropertyValue value in collection)
            {
                // Application-scoped values are only read, never written, and values that have not
                // changed are skipped.
                if (!value.IsDirty || !IsUserScoped(value.Property))
                {
                    continue;
                }
                using (RegistryKey key = OpenKey(context, value.Property, true))
                {
                    object serialized = value.SerializedValue;
                    if (serialized == null)
                    {
                        // A null serialized value removes the registry value; passing false means
                        // a value that is already absent is not an error.
                        key.DeleteValue(value.Name, false);
                    }
                    else
                    {
                        key.SetValue(value.Name, serialized);
                    }
                }
                // Cleared so that a later save does not write the same value again.
                value.IsDirty = false;
            }
        }

        static bool IsUserScoped(SettingsProperty property)
        {
            return property.Attributes.ContainsKey(typeof(UserScopedSettingAttribute));
        }

        /// <summary>
        /// 設定クラスの SettingsGroupName。無ければ設定クラスの名前 (Mono は GroupName に常に型名を入れる)。
        /// </summary>
        static string GetGroupName(SettingsContext context)
        {
            Type settingsClass = context["SettingsClassType"] as Type;
            if (settingsClass != null)
            {
                // Returns the first SettingsGroupNameAttribute found, inherited ones included;
                // without one, the context's GroupName is used.
                foreach (SettingsGroupNameAttribute attribute in settingsClass.GetCustomAttributes(typeof(SettingsGroupNameAttribute), true))
                {
                    return attribute.GroupName;
                }
            }
            return (string)context["GroupName"];
        }

        static RegistryKey OpenKey(SettingsContext context, SettingsProperty property, bool writable)
        {
            string keyName = BaseKeyName + @"\" + GetGroupName(context);
            RegistryKey root = IsUserScoped(property) ? Registry.CurrentUser : Registry.LocalMachine;
            // CreateSubKey creates the key when it is missing, so the first save works; OpenSubKey
            // returns null instead, which GetPropertyValues handles.
            return writable ? root.CreateSubKey(keyName) : root.OpenSubKey(keyName);
        }
    }
}
