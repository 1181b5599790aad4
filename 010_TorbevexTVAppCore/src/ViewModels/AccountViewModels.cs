namespace Torbevex.TVApp.Core.ViewModels
{
}
