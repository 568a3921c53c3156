/*
 * Keeps Account objects in an ArrayList, adding and finding them by UID; serializable so
 * ContainerSettings can store it.
 */
using System.Collections;
using System.Linq;

namespace App
{
    [System.Serializable]
    class AccountList
    {
        private ArrayList accounts;

        public AccountList()
        {
            accounts = new ArrayList();
        }

        public IEnumerator Accounts
        {
            get
            {
                return accounts.GetEnumerator();
            }
        }

        public Account FindAccount( string p_UID )
        {
            // Returns null when no UID matches; AddAccount does not reject duplicates, so the
            // first one added wins.
            return ( Account )accounts.ToArray().FirstOrDefault( o => ( ( Account )o ).UID == p_UID );
        }

        public void AddAccount( string p_UID, bool enabled )
        {
            accounts.Add( new Account( p_UID, enabled ) );
        }
    }
}
