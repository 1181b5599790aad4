// Stand-in for the accounts service's OAuth data shapes (stubs/AccountServices); not the real library.
namespace Lorvinix.AccountServices.OAuth.Client.Dtos
{
    /// <summary>
    /// Who signs in or registers; Name and IsSolicitable are used only when registering.
    /// </summary>
    public class UserDto
    {
        public string Email { get; set; }

        public string Password { get; set; }

        public string Name { get; set; }

        public bool? IsSolicitable { get; set; }
    }

    /// <summary>
    /// An OAuth access token and its secret.
    /// </summary>
    public class CredentialsDto
    {
        public string Token { get; set; }

        public string Secret { get; set; }
    }

    public class UserAccessCredentialsDto
    {
        public int UserId { get; set; }

        public int? ImpersonatorId { get; set; }

        public CredentialsDto AccessCredentials { get; set; }
    }

    public class IndirectAuthenticationKeyDto
    {
        public string Key { get; set; }
    }

    public class IndirectAuthenticationResultDto
    {
        public UserAccessCredentialsDto UserAccessCredentials { get; set; }

        public bool IsKeyExpired { get; set; }
    }
}
