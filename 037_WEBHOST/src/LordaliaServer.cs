namespace LordaliaServer { public partial class LordaliaServer { } }
