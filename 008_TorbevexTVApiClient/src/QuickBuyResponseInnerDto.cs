/*
 * Describes a quick-buy result: a success flag, an error string, and an order whose lines each
 * name a bought SKU by id and name.
 */
using System.Collections.Generic;

namespace Torbevex.TVApi.Client;

public class QuickBuyResponseInnerDto
{
    public bool PurchaseSuccess { get; set; }
    public OrderDto? Order { get; set; }
    public string? Error { get; set; }
}

public class OrderDto
{
    public List<OrderLineDto>? Lines { get; set; }
}

public class OrderLineDto
{
    public SkuDto? Sku { get; set; }
}

public class SkuDto
{
    public string? SkuId { get; set; }
    public string? Name { get; set; }
}
