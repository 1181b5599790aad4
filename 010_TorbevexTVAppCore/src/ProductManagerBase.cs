using System.Collections.Generic;
using Torbevex.TVApp.Core.Amplitude;
using Torbevex.TVApp.Core.ViewModels;
using Libronix.Utility;
using Libronix.Utility.Logging;

namespace Torbevex.TVApp.Core
{
	public abstract class ProductManagerBase : NotifyPropertyChangedBase
	{
		protected ProductManagerBase()
		{
		}

		public abstract bool SupportsStore { get; }
		public abstract void GetInAppProducts(List<ProductInfo> torbevexProductInfos);
		public abstract Dictionary<string, InAppProduct> InAppProductBySku { get; }
		public abstract bool PurchaseProduct(ProductInfo productInfo, ItemDetailsViewModel item);
		public abstract void RestorePurchases();

		/// <summary>
		/// Indicates whether the purchase includes completion handling or not.
		/// Some purchase types, such as subscriptions, may return here only after confirmation.
		/// However, for them, the handling would be asynchronous.
		/// </summary>
		public abstract bool PurchaseFinished { get; set; }
		
		public abstract bool RequestedReload { get; set; }
		
		public abstract string ItemUnlocked { get; set; }

		/// <summary>
		/// The product must not be null; the item may be null, in which case its id and title are
		/// reported as "Unknown".
		/// </summary>
		public void ReportTransactionFinished(string sku, InAppProduct product, ItemDetailsViewModel item, bool success)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>
			{
				{ "Item Id", item != null ? item.Id : "Unknown" },
				{ "Title", item != null ? item.Title ?? "Not Set" : "Unknown" },
				{ "Sku", sku },
				{ "Storefront", product.Storefront },
				{ "Price", product.Price },
			};
			// Event name is "Purchase - Succeeded" or "Purchase - Failed".
			AmplitudeClient.SubmitEvent($"Purchase - {(success ? "Succeeded" : "Failed")}", parameters);
		}
	}
}
