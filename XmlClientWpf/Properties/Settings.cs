/*
 * Keeps one user-scoped list of strings, ServerNames, through ApplicationSettingsBase, which loads
 * and saves it. Every caller shares the single synchronized instance from Default. Until a value
 * is saved, the list comes from the default XML, which holds no items.
 */
using System.Collections.Specialized;
using System.Configuration;

namespace XmlClientWpf.Properties
{
    /// <summary>
    /// The user's settings: the last server addresses typed in the main window.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings _default = (Settings) Synchronized(new Settings());

        public static Settings Default
        {
            get { return _default; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public StringCollection ServerNames
        {
            get { return (StringCollection) this["ServerNames"]; }
            set { this["ServerNames"] = value; }
        }
    }
}
