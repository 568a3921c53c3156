using System.Collections.Generic;
using System.Configuration;

namespace App
{
    internal sealed class GenericSortedListSettings : ApplicationSettingsBase
    {
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsSerializeAsAttribute(global::System.Configuration.SettingsSerializeAs.Binary)]
        public SortedList<int, string> NamesGenericSortedList
        {
            get
            {
                return ((SortedList<int, string>)(this[Strings.NamesGenericSortedList]));
            }
            set
            {
                this[Strings.NamesGenericSortedList] = value;
            }
        }
    }
}
