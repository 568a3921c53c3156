namespace App
{
    /// <summary>
    /// The settings' keys, each equal to its property's name, and the texts of the dialogs.
    /// </summary>
    internal static class Strings
    {
        public const string Settings = "Settings";
        public const string NamesArrayList = "NamesArrayList";
        public const string NamesSortedList = "NamesSortedList";
        public const string NamesGenericSortedList = "NamesGenericSortedList";

        public const string OK = "OK";
        public const string Cancel = "Cancel";
        public const string OldPassword = "Old password";
        public const string NewPassword = "New password";
        public const string Confirm = "Confirm";
        public const string ConfirmNewPassword = "Confirm new password";
        public const string ChangePassword = "Change password";
        public const string Incorrect = "Incorrect password";
    }
}
