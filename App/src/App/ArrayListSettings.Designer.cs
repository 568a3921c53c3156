using System.Configuration;

namespace App
{
    internal sealed class ArrayListSettings : ApplicationSettingsBase
    {
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsSerializeAsAttribute(global::System.Configuration.SettingsSerializeAs.Binary)]
        public global::System.Collections.ArrayList NamesArrayList
        {
            get
            {
                return ((global::System.Collections.ArrayList)(this[Strings.NamesArrayList]));
            }
            set
            {
                this[Strings.NamesArrayList] = value;
            }
        }
    }
}
