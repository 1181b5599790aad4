/*
 * Service contract that exposes the StringResources object through one read-only property.
 */
namespace Lorvinix.Mobile.ViewModels.Services
{
    using global::Lorvinix.Mobile.ViewModels.Util;

    public interface IStringResourcesService
    {
        StringResources StringResources { get; }
    }
}
