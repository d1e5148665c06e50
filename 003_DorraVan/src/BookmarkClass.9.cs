
namespace DorraVan
{
	public partial class BookmarkClass
	{
	}
}
