/*
 * Defines the user-scoped settings through ApplicationSettingsBase. Each property reads and writes
 * the base indexer under its own name, and falls back to its DefaultSettingValue when nothing has
 * been stored. The form and the tests share the single Default instance. Values persist only when
 * Save is called.
 */
using System.Configuration;

namespace WindowsFormsApplication.Properties
{
    // User settings of the program, saved when the main window closes.
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that its indexer can be used from several threads.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("English")]
        public string language
        {
            // The key string must match the property name, or the lookup does not reach this
            // setting.
            get { return (string)this["language"]; }
            set { this["language"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Meters")]
        public string altitude
        {
            get { return (string)this["altitude"]; }
            set { this["altitude"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Meters")]
        public string distance
        {
            get { return (string)this["distance"]; }
            set { this["distance"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("UTC+0")]
        public string timezone
        {
            get { return (string)this["timezone"]; }
            set { this["timezone"] = value; }
        }

        // The serial port of the USB radio dongle; by default the one that stubs/dongle.sh makes.
        [UserScopedSetting]
        [DefaultSettingValue("/tmp/ns-dongle")]
        public string com_port
        {
            // timer2_Tick copies this into PortName each time the port is closed and it tries to
            // open it again.
            get { return (string)this["com_port"]; }
            set { this["com_port"] = value; }
        }
    }
}
