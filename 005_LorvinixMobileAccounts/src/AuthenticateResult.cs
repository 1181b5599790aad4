/*
 * Declares an enum of three outcome codes, with no logic; the usings above it are not needed by
 * the enum itself.
 */
using System.Net;
using System.Net.Http;
using Libronix.Utility.Json;
using Lorvinix.AccountServices.OAuth.Client;
using Libronix.Utility;
using Libronix.Utility.Logging;
using Lorvinix.DeviceServices.Models;
using Lorvinix.AccountServices.V1.Client;

namespace Lorvinix.Mobile.Accounts
{
    /// <summary>
    /// Result codes for AuthenticationManager.Authenticate.
    /// </summary>
    public enum AuthenticateResult
    {
        /// <summary>
        /// As the first member, Success has value 0, so a default or uninitialized
        /// AuthenticateResult reads as Success.
        /// </summary>
        Success,
        FailureCannotChangeUsers,
        FailureOther,
    }
}
