// Stand-in data of the local services (stubs/Services): the shapes of Data/catalogue.json and Data/services.json, read at start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Services
{
    public sealed class ServiceData
    {
        public Catalogue Catalogue { get; set; }
        public DeviceData Devices { get; set; }
        public List<ChannelData> Channels { get; set; }

        public static ServiceData Load()
        {
            var services = Read<ServiceData>("services.json");
            services.Catalogue = Read<Catalogue>("catalogue.json");
            return services;
        }

        private static T Read<T>(string name)
        {
            using var stream = typeof(ServiceData).Assembly.GetManifestResourceStream(name) ?? throw new FileNotFoundException(name);
            return JsonSerializer.Deserialize<T>(stream, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }
    }

    public sealed class Catalogue
    {
        public List<CategoryData> Categories { get; set; }
        public List<ItemData> Items { get; set; }
    }

    public sealed class CategoryData
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string ParentId { get; set; }
        public List<string> Items { get; set; }
    }

    /// <summary>
    /// License is one of Free, Plus, Store (bought with SkuId at Price) or None (unlicensed).
    /// </summary>
    public sealed class ItemData
    {
        public string Id { get; set; }
        public string Kind { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int? Duration { get; set; }
        public string License { get; set; }
        public List<CoverData> Covers { get; set; }
        public StreamData Stream { get; set; }
        public List<string> SubItems { get; set; }
        public JsonElement? Metadata { get; set; }
        public string SkuId { get; set; }
        public string Storefront { get; set; }
        public string ProductToken { get; set; }
        public string Price { get; set; }
        public List<int> Ratings { get; set; }
    }

    public sealed class CoverData
    {
        public string Url { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public sealed class StreamData
    {
        public string Url { get; set; }
        public string Type { get; set; }
    }

    public sealed class DeviceData
    {
        public List<ApplicationData> Applications { get; set; }
        public List<string> Platforms { get; set; }
    }

    public sealed class ApplicationData
    {
        public string Name { get; set; }
        public bool CanDownloadBooks { get; set; }
    }

    public sealed class ChannelData
    {
        public string Name { get; set; }
        public DateTime? Updated { get; set; }
        public List<EntryData> Entries { get; set; }
    }

    public sealed class EntryData
    {
        public string Version { get; set; }
        public string DisplayVersion { get; set; }
        public DateTime? Updated { get; set; }
        public List<AssetData> Assets { get; set; }
    }

    public sealed class AssetData
    {
        public string Url { get; set; }
        public string Type { get; set; }
        public string Platform { get; set; }
    }
}
