/*
 * Payload of GetSubscriptionsAsync, a list of subscription strings.
 */
using System.Collections.Generic;

namespace Torbevex.TVApi.Client;

public class SubscriptionsResultSetDto
{
    public List<string>? Subscriptions { get; set; }
}
