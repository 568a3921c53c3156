using System.Collections;
using System.Configuration;

namespace App
{
    internal sealed class SortedListSettings : ApplicationSettingsBase
    {
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsSerializeAsAttribute(global::System.Configuration.SettingsSerializeAs.Binary)]
        public SortedList NamesSortedList
        {
            get
            {
                return ((SortedList)(this[Strings.NamesSortedList]));
            }
            set
            {
                this[Strings.NamesSortedList] = value;
            }
        }
    }
}
