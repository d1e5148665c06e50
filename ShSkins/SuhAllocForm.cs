namespace ShSkins
{
    /// <summary>Allocates rooms to an account for a period, or takes them back.</summary>
    public class SuhAllocForm : RoomHoldForm
    {
        public SuhAllocForm() : base(true)
        {
        }
    }
}
