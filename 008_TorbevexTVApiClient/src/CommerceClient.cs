/*
 * Sends in-app purchase receipts to a commerce web service and returns its parsed response.
 * ProcessReceiptAsync packs its arguments into a ProcessReceiptRequestDto and posts it as JSON.
 * DoCreateRequest builds that request from a fixed base URI, a relative path and the settings
 * passed to the primary constructor.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Libronix.Utility;
using Libronix.Utility.Json;
using Libronix.Utility.Json.Web;
using Libronix.Utility.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Torbevex.TVApi.Client;

public class CommerceClient(WebServiceRequestSettings requestSettings)
{
    public Task<ProcessReceiptResponseDto> ProcessReceiptAsync(string storefront, int sku, double purchaseAmount, string currencyCode, string receiptData)
    {
        var message = new ProcessReceiptRequestDto
        {
            StorefrontShortName = storefront,
            Sku = sku,
            PurchaseAmount = purchaseAmount,
            CurrencyCode = currencyCode,
            ReceiptData = receiptData,
        };
        return DoCreateRequest<ProcessReceiptResponseDto>(HttpMethod.Post, relativeUri: "processappstorereceipt")
            .WithJsonContent(message)
            .GetResponseAsync();
    }

    /// <summary>
    /// Appends relativeUri to the fixed base string, which ends with a slash, and upper-cases the
    /// System.Net.Http method name, so the method becomes "POST".
    /// </summary>
    private AutoWebServiceRequest<TResponse> DoCreateRequest<TResponse>(HttpMethod httpMethod, string relativeUri)
    {
        var methodName = httpMethod.ToString().ToUpperInvariant();
        var request = new AutoWebServiceRequest<TResponse>(new Uri(m_baseUri + relativeUri))
        {
            Settings = m_requestSettings,
            JsonInputSettings = new JsonInputSettings { IgnoresExtraProperties = true },
            Method = methodName,
        };
        return request;
    }

    /// <summary>
    /// Taken from the primary constructor parameter with no null check.
    /// </summary>
    private readonly WebServiceRequestSettings m_requestSettings = requestSettings;
    private readonly string m_baseUri = "https://commerceapi.store.example/v3/";
}
