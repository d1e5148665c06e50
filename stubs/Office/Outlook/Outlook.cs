// Stand-in for the Outlook COM interop (Microsoft.Office.Interop.Outlook), which no registry serves: the
// members the CRM's AddEventForm calls to send a meeting request. Outlook itself is a COM server that this
// machine does not have, so creating it by its CLSID fails and no meeting is sent.
namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType { olMailItem = 0, olAppointmentItem = 1 }

    public enum OlMeetingStatus { olNonMeeting = 0, olMeeting = 1 }

    public enum OlMeetingRecipientType { olOrganizer = 0, olRequired = 1, olOptional = 2, olResource = 3 }

    public interface Application
    {
        object CreateItem(OlItemType ItemType);
    }

    public interface Recipient
    {
        int Type { get; set; }
    }

    public interface Recipients
    {
        Recipient Add(string Name);
    }

    public interface AppointmentItem
    {
        OlMeetingStatus MeetingStatus { get; set; }
        string Location { get; set; }
        string Subject { get; set; }
        string Body { get; set; }
        System.DateTime Start { get; set; }
        System.DateTime End { get; set; }
        Recipients Recipients { get; }
        void Send();
    }
}
