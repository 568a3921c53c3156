/*
 * Holds one account's enabled flag, password, user name and UID as plain get/set properties over
 * private fields. The class is marked serializable, which binary serialization needs;
 * ContainerSettings stores an AccountList of these in Binary form.
 */
using System;

namespace App
{
    [Serializable]
    public class Account
    {
        private bool enabled;
        private string password;
        private string userName;
        private string uid;

        /// <summary>
        /// Only UID and Enabled are set here; Password and UserName stay null until assigned.
        /// </summary>
        public Account( string p_UID, bool enabled )
        {
            UID = p_UID;
            Enabled = enabled;
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }

        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }

        public string UID
        {
            get
            {
                return uid;
            }
            set
            {
                uid = value;
            }
        }
    }
}
