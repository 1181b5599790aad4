/*
 * Handles in-app products through the TV API rather than a platform store. GetInAppProducts
 * records prices parsed from US-dollar strings, together with each product token. PurchaseProduct
 * sends a quick-buy for a SKU and holds the requesting item view model until OnTransactionComplete
 * runs as the task's continuation. That callback shows failures in a dialog, unlocks the item on
 * success and calls ReportTransactionFinished. RestorePurchases verifies every stored token and
 * pulses RequestedReload when one succeeds. The property setters go through SetPropertyField, so
 * observers learn of each change.
 */
using Torbevex.TVApp.Core;
using Torbevex.TVApp.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

using Libronix.Utility.Logging;
using Libronix.Utility.Net;
using IUserInteraction = Lorvinix.Mobile.ViewModels.IUserInteraction;
using Android.Widget;
using Torbevex.TVApi.Client;
using Android.App;
using MvvmCross;
using MvvmCross.Platforms.Android;
using ThreadingTasks = System.Threading.Tasks;

namespace Torbevex.TVApp.Android
{
	public class ProductManager : ProductManagerBase
	{
		public ProductManager(bool supportsStore) : base()
		{
			m_products = new Dictionary<string, InAppProduct>();
			m_pendingPurchases = new Dictionary<string, ItemDetailsViewModel>();
			m_productTokens = new List<string>();
			m_supportsStore = supportsStore;
		}

		public override bool SupportsStore => m_supportsStore;

		public override Dictionary<string, InAppProduct> InAppProductBySku => m_products;

		public override bool PurchaseFinished
		{
			get { return m_purchaseFinished; }
			set { SetPropertyField("PurchaseFinished", value, ref m_purchaseFinished); }
		}

		public override bool RequestedReload
		{
			get { return m_requestedReload; }
			set { SetPropertyField("RequestedReload", value, ref m_requestedReload); }
		}

		public override string ItemUnlocked
		{
			get { return m_itemUnlocked; }
			set { SetPropertyField("ItemUnlocked", value, ref m_itemUnlocked); }
		}

		public override void GetInAppProducts (List<ProductInfo> torbevexProductInfos)
		{
			foreach (var torbevexProductInfo in torbevexProductInfos)
			{
				var localeCode = "en-US";
				double price;
				// Amounts are parsed with en-US currency rules, so "$4.99" gives 4.99. A string
				// that fails to parse causes the product to be skipped.
				var result = double.TryParse(torbevexProductInfo.UsDollarDisplayAmount, NumberStyles.Currency, CultureInfo.GetCultureInfo(localeCode), out price);
				// Null SKUs and SKUs already recorded are skipped, so a repeated call keeps the
				// first price and adds no duplicate token.
				if (torbevexProductInfo.SkuId != null && result && !m_products.ContainsKey(torbevexProductInfo.SkuId))
				{
					var product = new InAppProduct
					{
						Price = price,
						LocaleCode = localeCode,
						Storefront = torbevexProductInfo.Storefront
					};
					m_products.Add(torbevexProductInfo.SkuId, product);
					m_productTokens.Add(torbevexProductInfo.ProductToken);
				}
			}
			// Raised once after the loop, even when nothing new was added.
			RaisePropertyChanged("InAppProductBySku");
		}

		public override bool PurchaseProduct(ProductInfo productInfo, ItemDetailsViewModel item)
		{
			// Return false if a purchase was sent for this item
			if (m_pendingPurchases.ContainsKey(productInfo.SkuId))
			{
				return false;
			}

			// Reset before sending, so observers see it turn true again when this transaction
			// completes.
			PurchaseFinished = false;

			// Store the item in a dictionary for use after purchase was confirmed
			m_pendingPurchases.Add(productInfo.SkuId, item);

			// Send the purchase to TVApi
			var tvApiClient = Mvx.IoCProvider.Resolve<TVApiClient>();
			// OnTransactionComplete runs as a continuation and may run off the UI thread, which is
			// why its dialog is posted to the application's synchronization context.
			tvApiClient.QuickBuy(productInfo.SkuId, productInfo.Storefront, productInfo.ProductToken).ContinueWith(task => OnTransactionComplete(task, productInfo.SkuId));

			return true;
		}

		void OnTransactionComplete(ThreadingTasks.Task<QuickBuyResponseDto> quickBuyTask, string skuId)
		{
			// The task has finished by now. If it faulted, Result throws an AggregateException and
			// nothing below runs.
			var rsp = quickBuyTask.Result;

			// The SKU is the one asked for: a failed purchase's response may carry no order.
			var firstTimeActivation = false;

			if (rsp.OK.PurchaseSuccess)
			{
				firstTimeActivation = true;
			}
			else
			{
				Log.Error("Error purchasing skuId {0}: {1}", skuId, rsp.OK.Error ?? "unknown");
				var currentActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
				// The dialog is built inside the posted callback so that it is created on the UI
				// thread.
				Application.SynchronizationContext.Post(ignored =>
				{
					new AlertDialog.Builder(currentActivity)
						.SetMessage($"{OurResources.ErrorPurchasingProduct}: {(rsp.OK.Error ?? "unknown error")}")
						.SetPositiveButton("OK", delegate { })
						.Show();
				}, null);
			}

			ItemDetailsViewModel item = null;
			// Without a pending entry there is no view model to update, but PurchaseFinished is
			// still set so observers stop waiting.
			if (skuId != null && m_pendingPurchases.ContainsKey(skuId))
			{
				item = m_pendingPurchases[skuId];
			}
			else
			{
				Log.Warn("Could not attempt reload after purchase.");
				PurchaseFinished = true;
				return;
			}

			// Removing the entry lets the same SKU be bought again once observers react to
			// PurchaseFinished.
			m_pendingPurchases.Remove(skuId);
			PurchaseFinished = true;
			// Only a paid purchase unlocks the item: an empty ProductInfo replaces the purchased one.
			if (firstTimeActivation)
			{
				ItemUnlocked = item.Id;
				item.ProductInfo = new ProductInfo();
			}

			// The indexer throws KeyNotFoundException if GetInAppProducts never recorded this SKU.
			var inAppProduct = InAppProductBySku[skuId];
			ReportTransactionFinished(skuId, inAppProduct, item, firstTimeActivation);
		}

		/// <summary>
		/// Asks the TV API whether the person owns the products priced so far; when one is owned, the
		/// home screen is reloaded so it shows unlocked, and the person is told the outcome.
		/// </summary>
		public override async void RestorePurchases()
		{
			var tvApiClient = Mvx.IoCProvider.Resolve<TVApiClient>();
			var restored = false;
			try
			{
				// ToArray copies the tokens before the awaits begin. Any single successful
				// verification sets restored, and a null response counts as false.
				foreach (var productToken in m_productTokens.ToArray())
					restored |= (await tvApiClient.VerifyPurchase(productToken)).OK?.Success ?? false;
			}
			catch (WebServiceException exception)
			{
				// A web service error ends the loop early, but tokens that were verified before it
				// still count.
				Log.Error("Error restoring purchases: {0}", exception);
			}

			if (restored)
			{
				// Setting the property to true and then to false pulses it, so observers see a
				// reload request and the flag is left ready for the next restore.
				RequestedReload = true;
				RequestedReload = false;
			}
			// The person is always told the outcome, including after a logged error.
			Mvx.IoCProvider.Resolve<IUserInteraction>().Alert(restored ? OurResources.RestoredPurchasesSuccess : OurResources.RestoredPurchasesFailed);
		}

		private static readonly Logger Log = LogManager.GetLogger("CategoriesViewModel");
		Dictionary<string, InAppProduct> m_products;
		/// <summary>
		/// Keyed by SKU. An entry lives from PurchaseProduct until its transaction completes, and
		/// it blocks repeat purchases of that SKU.
		/// </summary>
		Dictionary<string, ItemDetailsViewModel> m_pendingPurchases;
		/// <summary>
		/// Gains one token for each product added to m_products, and RestorePurchases verifies them
		/// all.
		/// </summary>
		List<string> m_productTokens;
		bool m_requestedReload;
		bool m_purchaseFinished;
		string m_itemUnlocked;
		bool m_supportsStore;
	}
}
