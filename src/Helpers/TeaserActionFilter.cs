/*
 * When the Teaser app setting is exactly "true", every action is redirected to a teaser page
 * unless the controller's ToString text contains "teaser" in any case. That text is the
 * controller's type name unless ToString is overridden, so controllers named for the teaser keep
 * running normally.
 */
namespace LANRENEX.Helpers
{
    using System.Configuration;
    using System.Web.Mvc;

    public class TeaserActionFilter : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (ConfigurationManager.AppSettings["Teaser"] == "true")
            {
                var controller = (Controller)filterContext.Controller;

                if (!controller.ToString().ToLower().Contains("teaser"))
                {
                    // One host substring picks the default teaser page, and any other host gets
                    // the French one.
                    if (filterContext.Controller.ControllerContext.HttpContext.Request.Url.Host.Contains("kidfoodnation"))
                    {
                        filterContext.Result = new RedirectResult("/teaser");
                    }
                    else
                    {
                        filterContext.Result = new RedirectResult("/teaser/index?lang=fr-ca");
                    }
                    return;
                }
            }

            base.OnActionExecuting(filterContext);
        }
    }
}
