// Stand-in for the plain web pages the app opens (stubs/Services): password reset, terms, privacy and help; not the real pages.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Services
{
    public static class Pages
    {
        public static void Map(WebApplication app)
        {
            app.MapGet("/auth/passwordreset", () => Page("Reset your password",
                "This local service sends no email. Sign in with the password you registered, or register again with another email."));
            app.MapGet("/auth/terms", () => Page("Terms of use",
                "This local service stands in for the real one for development and tests. It keeps nothing after it stops."));
            app.MapGet("/auth/privacy", () => Page("Privacy policy",
                "This local service keeps accounts, watch history and the events the app sends in memory only, until it stops."));
            app.MapGet("/help", () => Page("Help",
                "To sign in on a TV, register on the phone app or at the accounts service, then enter the code the TV shows."));
        }

        private static IResult Page(string title, string text)
        {
            return Results.Content($"<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>{title}</title></head>\n<body><h1>{title}</h1><p>{text}</p></body></html>\n", "text/html; charset=utf-8");
        }
    }
}
