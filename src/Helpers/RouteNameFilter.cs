namespace LANRENEX.Helpers
{
    using System.Web.Mvc;
    using System.Web.Mvc.Async;

    /// <summary>
    /// Sets the route values "controller" and "action" to the controller's and the action
    /// method's own names, so that views are found by their names on a case-sensitive file
    /// system whatever the case of the URL.
    /// </summary>
    public class RouteNameFilter : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            var action = filterContext.ActionDescriptor;
            var method = (action as ReflectedActionDescriptor)?.MethodInfo ?? (action as TaskAsyncActionDescriptor)?.TaskMethodInfo;

            filterContext.RouteData.Values["controller"] = action.ControllerDescriptor.ControllerName;
            if (method != null)
            {
                filterContext.RouteData.Values["action"] = method.Name;
            }
        }
    }
}
