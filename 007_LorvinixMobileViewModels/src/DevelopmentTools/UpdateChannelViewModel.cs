/*
 * Choice tool that selects one of three update channel names. The initial channel comes from the
 * update manager, and a changed selection writes the channel back and calls UpdateSoon.
 */
using System.Collections.ObjectModel;
using Libronix.Utility;
using Lorvinix.Mobile.Update;

namespace Lorvinix.Mobile.ViewModels.DevelopmentTools
{
	public class UpdateChannelViewModel : ChoiceDevelopmentToolViewModel
	{
		private readonly UpdateManager m_updateManager;
		private readonly ReadOnlyCollection<string> m_items;
		private string m_selectedItem;

		public UpdateChannelViewModel(UpdateManager updateManager)
			: base("Update channel")
		{
			m_updateManager = updateManager;
			m_items = new[]
			          {
				          "stable",
				          "beta",
				          "internal"
			          }.AsReadOnly();
			// If the manager's channel is not one of the three names, SelectedItemIndex reads -1.
			m_selectedItem = updateManager.Channel;
		}

		public override ReadOnlyCollection<string> Items
		{
			get { return m_items; }
		}

		public override string SelectedItem
		{
			get { return m_selectedItem; }
			set
			{
				// The manager is touched only when SetPropertyField reports true, so reselecting
				// the same channel does not trigger UpdateSoon.
				if (SetPropertyField(SelectedItemProperty, value, ref m_selectedItem))
				{
					m_updateManager.Channel = value;
					m_updateManager.UpdateSoon();
				}
			}
		}
	}
}
