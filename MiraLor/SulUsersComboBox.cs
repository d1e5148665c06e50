using System.Windows.Forms;

namespace MiraLor
{
    /// <summary>
    /// A list of staff and gratuity accounts; each entry (UserStruct) is a user or an account and shows its name.
    /// </summary>
    public class SulUsersComboBox : ComboBox
    {
        public struct UserStruct
        {
            public int userID;
            public int accountID;
            public string name;

            public override string ToString()
            {
                return name;
            }
        }
    }
}
