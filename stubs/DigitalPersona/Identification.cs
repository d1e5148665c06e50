// Stand-in for the identification screen of the DigitalPersona (U.are.U, DPUruNet) fingerprint SDK, which
// no registry serves: only what the POS uses. The screen raises callerLogin with the user whose finger it
// identified; with no reader on this machine nothing is identified, so the event is never raised.
namespace DigitalPersona
{
    public static class Identification
    {
        public delegate void Login(int pUserID);

        public static event Login callerLogin;
    }
}
