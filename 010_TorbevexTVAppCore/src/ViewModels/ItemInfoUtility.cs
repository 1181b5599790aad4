/*
 * Turns an API item into an ItemInfoViewModel, picking cover sizes and URLs, parsing the license
 * kind, and flattening the product and quick-buy details.
 */
using System.Collections.Generic;
using System.Linq;

namespace Torbevex.TVApp.Core.ViewModels
{
	public static class ItemInfoUtility
	{
		/// <summary>
		/// Lists the eight fields that ToItemInfoViewModel reads from an item.
		/// </summary>
		public static readonly IReadOnlyCollection<string> ItemFields = new[] {
			"id",
			"title",
			"covers",
			"description",
			"duration",
			"subItems",
			"productInfo",
			"licenseKind"
		};

		public static ItemInfoViewModel ToItemInfoViewModel(this TVApi.Client.ItemDto item)
		{
			// Width, Height and CoverUrl come from the first cover, giving 0 or null when there
			// are no covers. BigCoverUrl takes the narrowest cover whose longer side is over 500.
			// For example, with 300x600 and 800x450 it picks 300x600, and with no such cover it
			// falls back to the first cover. LicenseKind is parsed ignoring case and becomes
			// Unknown on failure. ProductInfo is always created, with an empty display amount when
			// there is no quick-buy.
			return new ItemInfoViewModel
			{
				Id = item.Id,
				Title = item.Title,
				Width = item.Covers?.Select(cover => cover.Width).FirstOrDefault() ?? 0,
				Height = item.Covers?.Select(cover => cover.Height).FirstOrDefault() ?? 0,
				Description = item.Description,
				Duration = item.Duration ?? 0,
				CoverUrl = item.Covers?.Select(cover => cover.Url).FirstOrDefault(),
				BigCoverUrl =
					item.Covers?.Where(cover => cover.Width > cover.Height ? cover.Width > 500 : cover.Height > 500)
						.OrderBy(cover => cover.Width)
						.Select(cover => cover.Url).FirstOrDefault() ??
					item.Covers?.Select(cover => cover.Url).FirstOrDefault(),
				SubItems = item.SubItems?.ToString(),
				LicenseKind = System.Enum.TryParse<LicenseKind>(item.LicenseKind, true, out var result)
					? result
					: LicenseKind.Unknown,
				ProductInfo = new ProductInfo
				{
					SkuId = item.ProductInfo?.SkuId,
					Storefront = item.ProductInfo?.Storefront,
					ProductToken = item.ProductInfo?.ProductToken,
					CanQuickBuy = item.ProductInfo?.QuickBuy != null,
					UsDollarDisplayAmount =
						item.ProductInfo?.QuickBuy != null
							? item.ProductInfo?.QuickBuy.UsDollarDisplayAmount
							: string.Empty
				}
			};
		}
	}
}
