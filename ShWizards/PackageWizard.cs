namespace ShWizards
{
    /// <summary>
    /// The venue's packages: rates that hold products beside the room (meals, activities), each with its
    /// details and its price a night of each room type.
    /// </summary>
    public class PackageWizard : RateWizard
    {
        public PackageWizard() : base(true, true)
        {
        }
    }
}
