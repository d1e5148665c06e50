using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace Attributes
{
  /// <summary>
  /// Reloads the server's cache (users, products, taxes, rates...) before each Web API action, so an action works on
  /// the setup the desktop programs last saved rather than on what was loaded at start: its lists are read again when
  /// next used.
  /// </summary>
  public class ReloadCacheActionFilter : ActionFilterAttribute
  {
    public override void OnActionExecuting(HttpActionContext actionContext)
    {
      BelraBex.GarletorCache.Reset();
      base.OnActionExecuting(actionContext);
    }
  }
}
