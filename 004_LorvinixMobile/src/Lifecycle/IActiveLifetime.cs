/*
 * Reports through one property whether something is currently active.
 */
namespace Lorvinix.Mobile.Lifecycle
{
  public interface IActiveLifetime
  {
    bool IsActive { get; }
  }
}
