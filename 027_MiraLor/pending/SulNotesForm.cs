// Placeholder for the notes screen SulNotesForm (shared by RES and POS; issue 10/11): the constructors 027
// calls, until it comes into the library; then delete this file.
using JalvaVel;
using JalvaVel.LordaliaWCF.Enums;

namespace SharedUtils
{
    public class SulNotesForm : FormTemplate
    {
        public SulNotesForm()
        {
            Text = "Notes";
        }

        public SulNotesForm(int pUserID, NoteEntity pEntity, bool pCompleted) : this()
        {
        }
    }
}
