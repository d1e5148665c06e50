namespace ShSkins
{
    /// <summary>Puts rooms out of service for a period and a reason, or back in service.</summary>
    public class SuhBlockRoomForm : RoomHoldForm
    {
        public SuhBlockRoomForm() : base(false)
        {
        }
    }
}
