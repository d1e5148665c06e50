namespace LordaliaServer
{
  /// <summary>
  /// The WCF service that Program.Main hosts when old.host names its port. Its contract and operations come with
  /// the LordaliaServer issue; without them ServiceHost does not open and WEBHOST serves Web API only.
  /// </summary>
  public partial class LordaliaServer
  {
  }
}
