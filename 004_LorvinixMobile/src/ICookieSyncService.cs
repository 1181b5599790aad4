/*
 * Exposes a single Start call that begins cookie synchronization.
 */
namespace Lorvinix.Mobile
{
  public interface ICookieSyncService
  {
    void Start();
  }
}
