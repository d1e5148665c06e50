namespace BelraBex
{
    public partial class SdlContact
    {
        /// <summary>The contact, or null when there is none.</summary>
        public static SdlContact getContact(int pContactID)
        {
            SdlContact contact = new SdlContact();
            return contact.load(pContactID, true) ? contact : null;
        }

        /// <summary>"Firstname Lastname" of the contact; "" when there is none.</summary>
        public static string GetNameSurname(int pContactID)
        {
            return getNameSurname(pContactID);
        }

        /// <summary>"Mr Dube": the contact's title and surname, or the surname alone without a title.</summary>
        public static string GetTitleSurname(int pContactID)
        {
            SdlContact contact = getContact(pContactID);
            if (contact == null) return "";
            string title = contact.TitleID > 0 ? GarletorCache.GetTitle(contact.TitleID) : "";
            return (title + " " + contact.Lastname).Trim();
        }
    }
}
