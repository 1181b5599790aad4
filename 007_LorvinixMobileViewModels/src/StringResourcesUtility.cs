/*
 * Flattens several sequences of resource managers into one lookup, keeping first-seen order and
 * dropping a manager instance that appears more than once.
 */
namespace Lorvinix.Mobile.ViewModels
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Resources;

	public static class StringResourcesUtility
	{
		public static StringResources MergeStringResources(params IEnumerable<ResourceManager>[] managers)
		{
			return new StringResources(managers.SelectMany(x => x).Distinct().ToArray());
		}
	}
}
