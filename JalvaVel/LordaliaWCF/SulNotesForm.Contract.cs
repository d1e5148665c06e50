using System.Runtime.Serialization;

namespace JalvaVel.LordaliaWCF
{
    /// <summary>
    /// What the notes (SulUtils.SulNotesForm, SulNoteForm) read and keep of a note beside its text, due date and
    /// reservation: the note's id, the user it is for, whether it is done, the account and quote it is about
    /// (-1 when none), and what it is linked to as text (the server fills it in).
    /// </summary>
    public partial class SdlNote
    {
        [DataMember] public int NoteID { get; set; }
        [DataMember] public int UserID { get; set; }
        [DataMember] public bool IsReminded { get; set; }
        [DataMember] public int AccountID { get; set; }
        [DataMember] public int QuoteID { get; set; }
        [DataMember] public string EntityText { get; set; }
    }
}
