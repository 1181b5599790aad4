/*
 * Reports whether the app is active and raises events on activation, which carries a bool, and on
 * deactivation.
 */
using Libronix.Utility;
using System;

namespace Lorvinix.Mobile.Lifecycle
{
  public interface IApplicationLifecycle
  {
    bool IsActive { get; }

    event EventHandler<GenericEventArgs<bool>> ApplicationActivated;
    event EventHandler ApplicationDeactivated;
  }
}
