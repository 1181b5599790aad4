/*
 * Looks up a string by name across an ordered set of resource managers, returning the first
 * non-null hit. When none has it, it logs a warning listing the managers' type names.
 */
namespace Lorvinix.Mobile.ViewModels
{
	using System.Linq;
	using System.Reflection;
	using System.Resources;
	using Libronix.Utility;
	using Libronix.Utility.Logging;

	public sealed class StringResources
	{
		private static readonly Logger Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType.Name);
		private readonly ResourceManager[] m_resourceManagers;

		public StringResources(params ResourceManager[] resourceManagers)
		{
			m_resourceManagers = resourceManagers;
		}

		public ResourceManager[] ResourceManagers
		{
			get { return m_resourceManagers; }
		}

		public string this[string stringResourceName]
		{
			get
			{
				string value = null;
				// Order matters: an earlier manager's string wins over a later one with the same
				// name.
				foreach (ResourceManager resourceManager in m_resourceManagers)
				{
					value = resourceManager.GetString(stringResourceName);
					if (value != null)
						break;
				}

				// On a miss the caller gets null after the warning, not an exception. With zero
				// managers the loop never runs, so every lookup warns.
				if (value == null)
				{
					Log.Warn("No string resource found for {0} in {1}", stringResourceName,
						StringUtility.Join(m_resourceManagers.Select(x => x.GetType().FullName), ", "));
				}

				return value;
			}
		}
	}
}
