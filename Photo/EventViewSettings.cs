/*
 * Holds the event view's persisted display settings as typed properties over the string-keyed
 * store of ApplicationSettingsBase, with RegistrySettingsProvider doing the loading and saving.
 * User-scoped properties hold the chosen sort direction and the sheet and thumbnail distances.
 * Application-scoped properties hold each distance's default, minimum, maximum, small step and
 * large step. EventViewSliderWindow binds its two track bars to these properties through a
 * BindingSource, so the range and step values shape the sliders and the two distance values follow
 * slider movement. Equals and GetHashCode compare instances by the user-chosen values only.
 */
using System;
using System.Configuration;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using System.Reflection;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// <summary>
    /// The provider receives EventViewSettings as the group name for these values, and each indexer
    /// key below is the property's own name, which is how ApplicationSettingsBase finds the
    /// setting.
    /// </summary>
    [SettingsProvider(typeof(global::Com.Pelvitia.PC.MediaSurfing2.Core.RegistrySettingsProvider))]
    [DefaultMember("Item")]
    [SettingsGroupName("EventViewSettings")]
    public class EventViewSettings : ApplicationSettingsBase
    {
        public EventViewSettings()
            : base()
        {
        }
        /// <summary>
        /// ソート順
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("false")]
        public bool IsDisplayOrderDateAscending 
        {
            get 
	        { 
		        // The default string "false" is converted to bool on first read; the cast unboxes,
		        // so a stored value of any other type throws InvalidCastException.
		        return (bool)this["IsDisplayOrderDateAscending"];
	        }
            set 
	        { 
		        this["IsDisplayOrderDateAscending"] = value;
	        }
        }



        /// <summary>
        /// シートの距離
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("100")]
        public int SheetDistributionValue
        {
            get
            {
                // Bound to the sheet track bar's Value with OnPropertyChanged, so every slider
                // move writes here at once; nothing in this class checks the value against the
                // minimum and maximum below.
                return ((int)(this["SheetDistributionValue"]));
            }
            set
            {
                this["SheetDistributionValue"] = value;
            }
        }

        /// <summary>
        /// シート距離の初期値
        /// </summary>
        [ApplicationScopedSetting()]
        [DefaultSettingValue("100")]
        public int DefaultSheetDistributionValue
        {
            get
            {
                // Application-scoped, unlike SheetDistributionValue, and its default of 100
                // matches that property's default.
                return ((int)(this["DefaultSheetDistributionValue"]));
            }
            set
            {
                this["DefaultSheetDistributionValue"] = value;
            }
        }

        /// <summary>
        /// シートの距離の最小値
        /// </summary>
        [ApplicationScopedSetting()]
        [DefaultSettingValue("0")]
        public int SheetDistributionMinimumValue
        {
            get
            {
                return ((int)(this["SheetDistributionMinimumValue"]));
            }
            set
            {
                this["SheetDistributionMinimumValue"] = value;
            }
        }

        /// <summary>
        /// シートの距離の最大値
        /// </summary>
        [ApplicationScopedSetting()]
        [DefaultSettingValue("1000")]
        public int SheetDistributionMaxmumValue
        {
            get
            {
                // The slider window's Maximum binding names this property as its data member, so
                // renaming it here needs the same change there.
                return ((int)(this["SheetDistributionMaxmumValue"]));
            }
            set
            {
                this["SheetDistributionMaxmumValue"] = value;
            }
        }

        /// <summary>
        /// シートの距離の小変化
        /// </summary>
        [ApplicationScopedSetting()]
        [DefaultSettingValue("100")]
        public int SheetDistributionSmallChange
        {
            get
            {
                return ((int)(this["SheetDistributionSmallChange"]));
            }
            set
            {
                this["SheetDistributionSmallChange"] = value;
            }
        }

        /// <summary>
        /// シートの距離の大変化
        /// </summary>
        [ApplicationScopedSetting()]
        [DefaultSettingValue("200")]
        public int SheetDistributionLargeChange
        {
            get
            {
                // With SmallChange 100 and LargeChange 200 on a 0 to 1000 range, an arrow key
                // moves the slider a tenth of its range and a page key a fifth.
                return ((int)(this["SheetDistributionLargeChange"]));
            }
            set
            {
                this["SheetDistributionLargeChange"] = value;
            }
        }

        /// <summary>
        /// サムネイルの距離
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("100")]
        public int ThumbnailDistributionValue
        {
            get
            {
                // This is the thumbnail counterpart of SheetDistributionValue and is bound the
                // same way to the thumbnail track bar; its range and step settings below default
                // to the same numbers.
                return ((int)(this["ThumbnailDistributionValue"]));
            }
            set
            {
                this["ThumbnailDistributionValue"] = value;
            }
        }

        /// <summary>
        /// サムネイル距離の初期値
        /// </summary>
        [ApplicationScopedSetting()]
        [DefaultSettingValue("100")]
        public int DefaultThumbnailDistributionValue
        {
            get
            {
                return ((int)(this["DefaultThumbnailDistributionValue"]));
            }
            set
            {
                this["DefaultThumbnailDistributionValue"] = value;
            }
        }

        /// <summary>
        /// サムネイルの距離の最小値
        /// </summary>
        [ApplicationScopedSetting()]
        [DefaultSettingValue("0")]
        public int ThumbnailDistributionMinimumValue
        {
            get
            {
                return ((int)(this["ThumbnailDistributionMinimumValue"]));
            }
            set
            {
                this["ThumbnailDistributionMinimumValue"] = value;
            }
        }
        
        /// <summary>
        /// サムネイルの距離の最大値
        /// </summary>
        [ApplicationScopedSetting()]
        [DefaultSettingValue("1000")]
        public int ThumbnailDistributionMaxmumValue
        {
            get
            {
                return ((int)(this["ThumbnailDistributionMaxmumValue"]));
            }
            set
            {
                this["ThumbnailDistributionMaxmumValue"] = value;
            }
        }
        
        /// <summary>
        /// サムネイルの距離の小変化
        /// </summary>
        [ApplicationScopedSetting()]
        [DefaultSettingValue("100")]
        public int ThumbnailDistributionSmallChange
        {
            get
            {
                return ((int)(this["ThumbnailDistributionSmallChange"]));
            }
            set
            {
                this["ThumbnailDistributionSmallChange"] = value;
            }
        }
        
        /// <summary>
        /// サムネイルの距離の大変化
        /// </summary>
        [ApplicationScopedSetting()]
        [DefaultSettingValue("200")]
        public int ThumbnailDistributionLargeChange
        {
            get
            {
                return ((int)(this["ThumbnailDistributionLargeChange"]));
            }
            set
            {
                this["ThumbnailDistributionLargeChange"] = value;
            }
        }

        /// <summary>
        /// Two instances are equal only when their runtime types match exactly and the sort
        /// direction and both distances agree; the range and step settings are left out.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null 
                && GetType().Equals(obj.GetType()))
            {
                // The exact type check above means obj is an EventViewSettings here, so the as
                // cast cannot yield null.
                EventViewSettings other = obj as EventViewSettings;
                if (this.IsDisplayOrderDateAscending == other.IsDisplayOrderDateAscending
                    && this.SheetDistributionValue == other.SheetDistributionValue
                    && this.ThumbnailDistributionValue == other.ThumbnailDistributionValue
                    )
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // XOR of the two distances uses a subset of the fields Equals compares, so equal
            // instances always share a hash; for example, 100 and 100 give 0, and 100 and 200 give
            // 172. The sort direction is not mixed in, so instances that differ only there
            // collide.
            return this.SheetDistributionValue ^ this.ThumbnailDistributionValue;
        }
    }
}
