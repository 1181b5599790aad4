/*
 * Holds the price, title, locale, currency, storefront and purchase-state flags of one in-app
 * product as plain settable properties.
 */
using MvvmCross.ViewModels;

namespace Torbevex.TVApp.Core.ViewModels
{
	public class InAppProduct
	{
		public double Price { get; set; }
		public string Title { get; set; }
		public string LocaleCode { get; set; }
		public string CurrencyCode { get; set; }
		public string Storefront { get; set; }
		public bool PurchaseInProgress { get; set; }
		public bool PurchaseDeferred { get; set; }
	}
}
