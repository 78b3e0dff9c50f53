/*
 * On each entry to a decorated method, checks the user's token through the settings service and
 * asks the auth service to refresh it when it is not valid; the exit, exception and continuation
 * hooks do nothing.
 */
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Presentation.ViewModel;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace ObleMex.Core;

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Constructor)]
public class AuthAttribute : Attribute,
  IMethodDecorator
{
  private object _instance;
  private MethodBase _method;
  private object[] _args;

  public AuthAttribute()
  {
  }

  public AuthAttribute(params Type[] types)
  {
    // Construction succeeds if any listed type is not an Attribute; All is true for an empty
    // array, so an explicitly empty one throws.
    if (types.All(x => typeof(Attribute).IsAssignableFrom(x)))
    {
      throw new Exception("Meaningful configuration exception");
    }
  }

  public void Init(object instance,
    MethodBase method,
    object[] args)
  {
    this._instance = instance;
    this._method = method;
    this._args = args;
  }

  public void OnEntry()
  {
    var userSettings = ViewModelLocator.GetInstance<IUserSettingsService>();

    if (!userSettings.IsValidToken)
    {
      var authService = ViewModelLocator.GetInstance<IAuthService>();
      authService.RefreshToken();
    }
  }

  public void OnExit()
  {
  }

  public void OnException(Exception exception)
  {
  }

  public void OnTaskContinuation(Task task)
  {
  }
}
