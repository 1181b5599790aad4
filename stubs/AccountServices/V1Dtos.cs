// Stand-in for the accounts service's V1 data shapes (stubs/AccountServices); not the real library.
using System.Collections.Generic;

namespace Lorvinix.AccountServices.V1.Client.Dtos.Users
{
    public class UserDto
    {
        public int? Id { get; set; }

        public PrivacyPairDto<string> Email { get; set; }

        public PrivacyPairDto<string> Alias { get; set; }
    }

    /// <summary>
    /// A value of the user's profile; a plain value converts to it.
    /// </summary>
    public class PrivacyPairDto<T>
    {
        public PrivacyPairDto(T value)
        {
            Value = value;
        }

        public T Value { get; set; }

        public static implicit operator PrivacyPairDto<T>(T value)
        {
            return new PrivacyPairDto<T>(value);
        }
    }

    /// <summary>
    /// Where a new user registered from.
    /// </summary>
    public class UserCreationProperties
    {
        public string Platform { get; set; }

        public string Application { get; set; }
    }
}

namespace Lorvinix.AccountServices.V1.Client.Dtos.Groups
{
    public class GroupDto
    {
        public int? GroupId { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// One page of groups: Count groups from Start, of Total.
    /// </summary>
    public class GroupCollectionDto
    {
        public IReadOnlyList<GroupDto> Groups { get; set; }

        public int? Start { get; set; }

        public int? Count { get; set; }

        public int? Total { get; set; }
    }
}
