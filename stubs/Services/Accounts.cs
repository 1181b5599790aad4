// Stand-in for the accounts and sign-in services (stubs/Services): users it registered, OAuth access tokens, the TV's code sign-in; not the real service.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Services
{
    public sealed class Accounts
    {
        public void Map(IEndpointRouteBuilder auth, IEndpointRouteBuilder accounts, IEndpointRouteBuilder testing)
        {
            auth.MapPost("signin", SignIn);
            auth.MapPost("users", CreateUser);
            auth.MapGet("users/me", GetCurrentUser);
            auth.MapPost("indirectkeys", CreateIndirectKey);
            auth.MapGet("indirectkeys/{key}", GetIndirectKey);
            // Stands for the person who enters the TV's code on another device and signs in there.
            auth.MapPost("activate", Activate);
            accounts.MapGet("users/{userId:int}", GetUser);
            accounts.MapGet("groups", GetGroups);
            testing.MapPost("indirectkeys/{key}/expire", ExpireIndirectKey);
            testing.MapPost("users/signout", SignOutEverywhere);
        }

        /// <summary>
        /// The user a request is made for: the oauth_token of an OAuth 1.0 Authorization header, else
        /// the .ASPXAUTH cookie that sign-in set; null (anonymous) when neither names a known user.
        /// </summary>
        public int? GetUserId(HttpRequest request)
        {
            var token = GetOAuthToken(request.Headers.Authorization.ToString());
            var cookie = request.Cookies[c_authCookieName];
            lock (m_lock)
            {
                if (token != null && m_tokens.TryGetValue(token, out var userId))
                    return userId;
                if (cookie != null && m_sessions.TryGetValue(cookie, out userId))
                    return userId;
                return null;
            }
        }

        public int? FindUserId(string email)
        {
            lock (m_lock)
                return FindUser(email)?.Id;
        }

        private IResult SignIn(SignInRequest body, HttpResponse response)
        {
            lock (m_lock)
            {
                var user = FindUser(body?.Email);
                if (user == null || user.Password != body.Password)
                    return Results.Json(new { Message = "The email or password is incorrect." }, statusCode: StatusCodes.Status401Unauthorized);
                return SignedIn(user, response);
            }
        }

        private IResult CreateUser(CreateUserRequest body, HttpResponse response)
        {
            var email = body?.User?.Email?.Trim();
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(body.User.Password))
                return Results.Json(new { Message = "An email and a password are required." }, statusCode: StatusCodes.Status400BadRequest);
            lock (m_lock)
            {
                if (FindUser(email) != null)
                    return Results.Json(new { Message = "A user with this email already exists." }, statusCode: StatusCodes.Status409Conflict);
                var user = new User
                {
                    Id = m_users.Count + 1,
                    Email = email,
                    Password = body.User.Password,
                    Name = string.IsNullOrWhiteSpace(body.User.Name) ? email.Split('@')[0] : body.User.Name,
                };
                m_users.Add(user);
                return SignedIn(user, response);
            }
        }

        /// <summary>
        /// UserId is -1 when the request carries no known access token.
        /// </summary>
        private IResult GetCurrentUser(HttpRequest request)
        {
            return Results.Json(new { UserId = GetUserId(request) ?? -1 });
        }

        private IResult CreateIndirectKey()
        {
            lock (m_lock)
            {
                string key;
                do
                    key = RandomNumberGenerator.GetString(c_keyCharacters, 6);
                while (m_indirectKeys.ContainsKey(key));
                m_indirectKeys[key] = new IndirectKey { Expires = DateTime.UtcNow + s_indirectKeyLifetime };
                return Results.Json(new { Key = key });
            }
        }

        /// <summary>
        /// Credentials are null until the key is activated; an unknown key counts as expired.
        /// </summary>
        private IResult GetIndirectKey(string key)
        {
            lock (m_lock)
            {
                var indirectKey = GetLiveIndirectKey(key);
                return Results.Json(new { UserAccessCredentials = indirectKey?.Credentials, IsKeyExpired = indirectKey == null });
            }
        }

        private IResult Activate(ActivateRequest body)
        {
            lock (m_lock)
            {
                var user = FindUser(body?.Email);
                if (user == null || user.Password != body.Password)
                    return Results.Json(new { Message = "The email or password is incorrect." }, statusCode: StatusCodes.Status401Unauthorized);
                var indirectKey = GetLiveIndirectKey(body.Code?.Trim().ToUpperInvariant());
                if (indirectKey == null)
                    return Results.Json(new { Message = "The code is unknown or has expired." }, statusCode: StatusCodes.Status404NotFound);
                indirectKey.Credentials = IssueCredentials(user);
                return Results.Json(new { UserId = user.Id });
            }
        }

        private IResult ExpireIndirectKey(string key)
        {
            lock (m_lock)
                return m_indirectKeys.Remove(key) ? Results.NoContent() : Results.NotFound();
        }

        /// <summary>
        /// Stands for the person ending all their sessions elsewhere: the access tokens and sign-in
        /// cookies issued to them stop working.
        /// </summary>
        private IResult SignOutEverywhere(UserRequest body)
        {
            lock (m_lock)
            {
                var user = FindUser(body?.Email);
                if (user == null)
                    return Results.NotFound();
                foreach (var token in m_tokens.Where(x => x.Value == user.Id).Select(x => x.Key).ToList())
                    m_tokens.Remove(token);
                foreach (var session in m_sessions.Where(x => x.Value == user.Id).Select(x => x.Key).ToList())
                    m_sessions.Remove(session);
                return Results.NoContent();
            }
        }

        private IResult GetUser(int userId)
        {
            lock (m_lock)
            {
                var user = m_users.FirstOrDefault(x => x.Id == userId);
                if (user == null)
                    return Results.NotFound();
                return Results.Json(new { Id = user.Id, Email = new { Value = user.Email }, Alias = new { Value = user.Name } });
            }
        }

        /// <summary>
        /// This service keeps no community groups, so every page is empty.
        /// </summary>
        private IResult GetGroups(int? start)
        {
            return Results.Json(new { Groups = Array.Empty<object>(), Start = start ?? 0, Count = 0, Total = 0 });
        }

        private IResult SignedIn(User user, HttpResponse response)
        {
            var session = RandomNumberGenerator.GetHexString(32);
            m_sessions[session] = user.Id;
            // ASP.NET forms authentication keeps an encrypted ticket in a cookie of this name;
            // here the value is only a random key into m_sessions, which lives in memory.
            response.Cookies.Append(c_authCookieName, session, new CookieOptions { Path = "/", HttpOnly = true });
            return Results.Json(IssueCredentials(user));
        }

        private Credentials IssueCredentials(User user)
        {
            var credentials = new Credentials
            {
                UserId = user.Id,
                AccessCredentials = new TokenPair { Token = RandomNumberGenerator.GetHexString(32), Secret = RandomNumberGenerator.GetHexString(32) },
            };
            m_tokens[credentials.AccessCredentials.Token] = user.Id;
            return credentials;
        }

        private User FindUser(string email)
        {
            return email == null ? null : m_users.FirstOrDefault(x => string.Equals(x.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        private IndirectKey GetLiveIndirectKey(string key)
        {
            return key != null && m_indirectKeys.TryGetValue(key, out var indirectKey) && indirectKey.Expires > DateTime.UtcNow ? indirectKey : null;
        }

        /// <summary>
        /// Only oauth_token is read from the header; the signature, nonce and timestamp that an
        /// OAuth 1.0 server checks are ignored, so the token alone selects the user.
        /// </summary>
        private static string GetOAuthToken(string authorization)
        {
            if (!authorization.StartsWith("OAuth ", StringComparison.OrdinalIgnoreCase))
                return null;
            foreach (var parameter in authorization.Substring(6).Split(','))
            {
                var pair = parameter.Split('=', 2);
                if (pair.Length == 2 && pair[0].Trim() == "oauth_token")
                    return Uri.UnescapeDataString(pair[1].Trim().Trim('"'));
            }
            return null;
        }

        private sealed class User
        {
            public int Id;
            public string Email;
            public string Password;
            public string Name;
        }

        private sealed class IndirectKey
        {
            public DateTime Expires;
            public Credentials Credentials;
        }

        public sealed class Credentials
        {
            public int UserId { get; set; }
            public TokenPair AccessCredentials { get; set; }
        }

        public sealed class TokenPair
        {
            public string Token { get; set; }
            public string Secret { get; set; }
        }

        public sealed class SignInRequest
        {
            public string Email { get; set; }
            public string Password { get; set; }
        }

        public sealed class CreateUserRequest
        {
            public NewUser User { get; set; }
        }

        public sealed class NewUser
        {
            public string Email { get; set; }
            public string Password { get; set; }
            public string Name { get; set; }
        }

        public sealed class UserRequest
        {
            public string Email { get; set; }
        }

        public sealed class ActivateRequest
        {
            public string Code { get; set; }
            public string Email { get; set; }
            public string Password { get; set; }
        }

        private const string c_authCookieName = ".ASPXAUTH";
        private const string c_keyCharacters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        private static readonly TimeSpan s_indirectKeyLifetime = TimeSpan.FromMinutes(10);

        private readonly object m_lock = new object();
        private readonly List<User> m_users = new List<User>();
        private readonly Dictionary<string, int> m_tokens = new Dictionary<string, int>();
        private readonly Dictionary<string, int> m_sessions = new Dictionary<string, int>();
        private readonly Dictionary<string, IndirectKey> m_indirectKeys = new Dictionary<string, IndirectKey>();
    }
}
