// Stand-in for the servers the app talks to (stubs/Services): one local program, state kept in memory; not the real services.
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Services
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Create(args).Run();
        }

        /// <summary>
        /// Builds the server: 127.0.0.1 port 5080 unless --urls (or ASPNETCORE_URLS) says otherwise.
        /// JSON names are written as the clients' DTOs name them (PascalCase) and read in any case.
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(options =>
            {
                options.SerializerOptions.PropertyNamingPolicy = null;
                options.SerializerOptions.PropertyNameCaseInsensitive = true;
                options.SerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
            });

            var app = builder.Build();
            var data = ServiceData.Load();
            var accounts = new Accounts();
            accounts.Map(app.MapGroup("/auth"), app.MapGroup("/accounts"), app.MapGroup("/testing"));
            new TvApi(data.Catalogue, accounts).Map(app.MapGroup("/tvapi/v1"), app.MapGroup("/commerce/v3"), app.MapGroup("/testing"), app.MapGroup("/media"));
            new Devices(data.Devices, accounts).Map(app.MapGroup("/devices/v1"));
            new TouchPoints().Map(app.MapGroup("/touchpoints"));
            new Updates(data.Channels).Map(app.MapGroup("/downloads"));
            new Analytics().Map(app.MapGroup("/analytics"));
            Pages.Map(app);
            return app;
        }
    }
}
