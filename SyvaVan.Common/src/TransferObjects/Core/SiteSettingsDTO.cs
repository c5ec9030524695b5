using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Defines class SiteSettingsDTO
    /// </summary>
    /// <remarks>
    /// Class SiteSettingsDTO.cs contains 
    /// Settings, SettingDefinitions, SystemSettings object type and (GetSettingObject, GetStringSetting, GetBooleanSetting, 
    /// 
    /// </remarks>
    /// <seealso cref="SyvaVan.Common.TransferObjects.VersionedObject" />
    public sealed class SiteSettingsDTO : VersionedObject
    {
        /// <summary>
        /// Gets or sets the settings list.
        /// </summary>
        /// <value>
        /// The settings list.
        /// </value>
        public List<SettingDTO> Settings { get; set; }

        /// <summary>
        /// Gets or sets the setting definitions.
        /// </summary>
        /// <value>
        /// The setting definitions.
        /// </value>
        public List<SettingDefinitionDTO> SettingDefinitions { get; set; }

        /// <summary>
        /// Gets or sets the system settings.
        /// </summary>
        /// <value>
        /// The system settings.
        /// </value>
        public List<SystemSettingDTO> SystemSettings { get; set; }
   
        /// <summary>
        /// Gets the setting object.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns>
        /// setting object
        /// </returns>
        private SettingDTO GetSettingObject(SettingEnum setting)
        {
            // Returns the first stored setting whose definition carries this reference code; a
            // duplicate later in the list is never reached.
            var result =
                Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == setting);

            // If the result is not found in the database, then create a setting object
            // and add it into the Settings list, so that we can find the default value of the 
            // setting.
            if (result == null)
            {
                // When no stored setting exists, a blank one is built from the matching
                // definition. The definition may be null if none carries the code, and then the
                // setting is returned without being kept in Settings.
                var definition =
                    SettingDefinitions.FirstOrDefault(d => d.ReferenceCode == setting);
                // The new setting belongs to this site by Id and starts active, with no value set,
                // so the getters fall back to their zero or null results.
                result = new SettingDTO
                {
                    SiteLocationId = Id,
                    SettingDefinition = definition,
                    IsActive = true
                };
                // Adding it to Settings means a later call finds this same object, and a setter
                // writes into it instead of creating a second entry.
                if (definition != null)
                {
                    Settings.Add(result);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the string setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns></returns>
        private string GetStringSetting(SettingEnum setting)
        {
            // A null Settings list yields null rather than throwing; the setters follow the same
            // rule by doing nothing.
            if (Settings == null)
            {
                return null;
            }
            // A setting that was only created here has a null TextValue, so callers must handle
            // null.
            return GetSettingObject(setting).TextValue;
        }

        /// <summary>
        /// Gets the boolean setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns></returns>
        public bool GetBooleanSetting(SettingEnum setting)
        {
            // Null Settings, a missing BooleanValue and an explicit false all read as false.
            if (Settings == null)
            {
                return false;
            }
            // Each call to GetSettingObject repeats the lookup; the first call adds the setting if
            // missing, so the second call finds the same object.
            return GetSettingObject(setting).BooleanValue.HasValue && GetSettingObject(setting).BooleanValue.Value;
        }

        /// <summary>
        /// Gets the integer setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns></returns>
        private long GetIntegerSetting(SettingEnum setting)
        {
            if (Settings == null)
            {
                return 0;
            }
            // A missing NumberValue becomes 0, so a stored 0 and an unset value cannot be told
            // apart.
            var result = GetSettingObject(setting).NumberValue.HasValue ? (long?)GetSettingObject(setting).NumberValue.Value : null;
            return result.HasValue ? result.Value : 0;
        }

        /// <summary>
        /// Gets the decimal setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns></returns>
        private double GetDecimalSetting(SettingEnum setting)
        {
            if (Settings == null)
            {
                return 0;
            }
            // NumberValue is shared with the long getter and setter, so one setting can be read
            // either way.
            var result =
                GetSettingObject(setting).NumberValue.HasValue
                    ? (double?) GetSettingObject(setting).NumberValue.Value
                    : null;
            return result.HasValue ? result.Value : 0;
        }

        /// <summary>
        /// Gets the date time setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns></returns>
        private DateTime GetDateTimeSetting(SettingEnum setting)
        {
            // Null Settings gives DateTime.MinValue, but an unset DateValue falls through to a
            // different default below.
            if (Settings == null)
            {
                return default(DateTime);
            }
            var result =
                GetSettingObject(setting).DateValue.HasValue
                    ? (DateTime?) GetSettingObject(setting).DateValue.Value
                    : null;
            // An unset date reads as 1970-01-01, parsed with the current culture; callers
            // comparing with default(DateTime) will not match it.
            return result.HasValue ? result.Value : DateTime.Parse("1970-01-01");
        }

        /// <summary>
        /// Sets the setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <param name="value">The value.</param>
        private void SetSetting(SettingEnum setting, string value)
        {
            if (Settings == null)
            {
                return;
            }
            // This goes through GetSettingObject, so writing a setting that has no stored row adds
            // a new one to Settings.
            GetSettingObject(setting).TextValue = value;
        }

        /// <summary>
        /// Sets the setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        private void SetSetting(SettingEnum setting, bool value)
        {
            if (Settings == null)
            {
                return;
            }
            GetSettingObject(setting).BooleanValue = value;
        }

        /// <summary>
        /// Sets the setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <param name="value">The value.</param>
        private void SetSetting(SettingEnum setting, long value)
        {
            if (Settings == null)
            {
                return;
            }
            GetSettingObject(setting).NumberValue = value;
        }


        /// <summary>
        /// Sets the setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <param name="value">The value.</param>
        private void SetSetting(SettingEnum setting, double value)
        {
            if (Settings == null)
            {
                return;
            }
            GetSettingObject(setting).NumberValue = value;
        }

        /// <summary>
        /// Sets the setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <param name="value">The value.</param>
        private void SetSetting(SettingEnum setting, DateTime value)
        {
            if (Settings == null)
            {
                return;
            }
            GetSettingObject(setting).DateValue = value;
        }

        /// <summary>
        /// Gets the system setting object.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns></returns>
        private SystemSettingDTO GetSystemSettingObject(SystemSettingEnum setting)
        {
            // Unlike GetSettingObject, a missing system setting is not created; null is returned.
            var result =
                SystemSettings.FirstOrDefault(x => x.SystemSetting== setting);

            return result;
        }

        /// <summary>
        /// Gets the system setting string.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns></returns>
        private string GetSystemSettingString(SystemSettingEnum setting)
        {
            // This checks Settings rather than SystemSettings, so a null SystemSettings with
            // non-null Settings throws in the lookup.
            if (Settings == null)
            {
                return null;
            }
            var systemSetting = GetSystemSettingObject(setting);
            if (systemSetting != null && systemSetting.Value != null)
            {
                return systemSetting.Value;
            }

            return null;
        }

        /// <summary>
        /// Gets the system setting boolean.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns></returns>
        public bool GetSystemSettingBoolean(SystemSettingEnum setting)
        {
            if (Settings == null)
            {
                return false;
            }
            var systemSetting = GetSystemSettingObject(setting);
            // bool.Parse throws FormatException on anything other than "true" or "false", in any
            // letter case; a missing value reads as false.
            return systemSetting != null && systemSetting.Value != null && bool.Parse(systemSetting.Value);
        }

        /// <summary>
        /// Gets the system setting integer.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns></returns>
        public long GetSystemSettingInteger(SystemSettingEnum setting)
        {
            if (Settings == null)
            {
                return 0;
            }
            var systemSetting = GetSystemSettingObject(setting);
            if (systemSetting != null && systemSetting.Value != null)
            {
                // long.Parse uses the current culture and throws on empty, non-numeric or
                // out-of-range text.
                return long.Parse(systemSetting.Value);
            }

            return 0;
        }

        /// <summary>
        /// Gets the system setting decimal.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns></returns>
        public float GetSystemSettingDecimal(SystemSettingEnum setting)
        {
            if (Settings == null)
            {
                return 0;
            }
            var systemSetting = GetSystemSettingObject(setting);
            if (systemSetting != null && systemSetting.Value != null)
            {
                // float.Parse uses the current culture, so "1.5" and "1,5" read differently on
                // different machines.
                return float.Parse(systemSetting.Value);
            }

            return 0;
        }

        /// <summary>
        /// Gets the system setting date time.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns></returns>
        public DateTime GetSystemSettingDateTime(SystemSettingEnum setting)
        {
            if (Settings == null)
            {
                return default(DateTime);
            }
            var systemSetting = GetSystemSettingObject(setting);
            if (systemSetting != null && systemSetting.Value != null)
            {
                // An unparsable value throws; a missing one gives DateTime.MinValue, not the 1970
                // default used for site settings.
                return DateTime.Parse((systemSetting.Value));
            }

            return default(DateTime);
        }
    
    }
}
