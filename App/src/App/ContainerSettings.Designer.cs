using System.Configuration;

namespace App
{
    internal sealed class ContainerSettings : ApplicationSettingsBase
    {
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsSerializeAsAttribute(global::System.Configuration.SettingsSerializeAs.Binary)]
        public AccountList Settings
        {
            get
            {
                return ((AccountList)(this[Strings.Settings]));
            }
            set
            {
                this[Strings.Settings] = value;
            }
        }
    }
}
