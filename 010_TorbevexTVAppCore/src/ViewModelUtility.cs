/*
 * Opens the item details view, either from an item already in hand or from an item id. The
 * synchronous method flattens the item into a string dictionary and dispatches a request for
 * ItemDetailsViewModel. The async one first fetches the item from the TV API client, then converts
 * it and hands it to the synchronous method.
 */
using System;
using System.Collections.Generic;
using Torbevex.TVApi.Client;
using Torbevex.TVApp.Core.ViewModels;
using Libronix.Utility.Logging;
using MvvmCross;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace Torbevex.TVApp.Core
{
	public class ViewModelUtility
	{
		public static void ShowItemDetailsViewModel(ItemInfoViewModel item)
		{
			// The product entries become null when the item has no ProductInfo.
			var parameters = new Dictionary<string, string>
				{
					{ "id", item.Id },
					{ "title", item.Title },
					{ "width", item.Width.ToString() },
					{ "height", item.Height.ToString() },
					{ "duration", item.Duration.ToString() },
					{ "description", item.Description },
					{ "coverUrl", item.CoverUrl },
					{ "bigCoverUrl", item.BigCoverUrl },
					{ "skuId", item.ProductInfo?.SkuId },
					{ "storefront", item.ProductInfo?.Storefront },
					{ "productToken", item.ProductInfo?.ProductToken },
					{ "canQuickBuy", item.ProductInfo?.CanQuickBuy.ToString() },
					{ "usDollarDisplayAmount", item.ProductInfo?.UsDollarDisplayAmount }
				};

			// The subItemIds entry appears in the bundle only for items that have sub-items.
			if (item.SubItems != null)
				parameters.Add("subItemIds", item.SubItems);

			var viewRequest = new MvxViewModelRequest(typeof(ItemDetailsViewModel), new MvxBundle(parameters), null);
			Mvx.IoCProvider.Resolve<IMvxViewDispatcher>().ShowViewModel(viewRequest);
		}

		public static async void ShowItemDetailsViewModelAsync(string itemId)
		{
			var tvClient = Mvx.IoCProvider.Resolve<TVApiClient>();

			// Because the method is async void, any fetch or conversion error is logged here and
			// no view is shown.
			try
			{
				var item = (await tvClient.GetItemAsync(itemId, ItemInfoUtility.ItemFields)).OK;
				ShowItemDetailsViewModel(item.ToItemInfoViewModel());
			}
			catch (Exception e)
			{
				Log.Error("Error loading item id {0}: {1}", itemId, e);
			}
		}

		private static readonly Logger Log = LogManager.GetLogger(nameof(ItemInfoUtility));
	}
}
