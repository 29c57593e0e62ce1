/*
 * Carries login, token-refresh and password-change requests, plus the signed-in user with a JWT,
 * its expiry and a list of claims. ApplicationClaim converts between System.Security.Claims.Claim
 * and a plain type/value pair of strings that a serializer can write and read back.
 */
using System.Security.Claims;

namespace ZenvotraApi.Shared.Auth;

public class ApplicationUser
{
    public Guid AccountGuid { get; set; }
    public string? Email { get; set; }
    public string? JwtToken { get; set; }
    public DateTime JwtTokenExpiration { get; set; }
    public int AccountTypeId { get; set; }
    public List<ApplicationClaim> Claims { get; set; } = new();
}

public class ApplicationClaim
{
    public string Type { get; set; } = "";
    public string Value { get; set; } = "";

    /// <summary>
    /// Copies only Type and Value, so the source claim's issuer, value type and properties are lost
    /// on a round trip through this class.
    /// </summary>
    public static ApplicationClaim FromClaim(Claim claim) => new() { Type = claim.Type, Value = claim.Value };

    /// <summary>
    /// A null Type or Value, for example one set by a deserializer, becomes an empty string,
    /// because the Claim constructor throws on a null type or value.
    /// </summary>
    public Claim ToClaim() => new(Type ?? "", Value ?? "");
}

public class LoginModel
{
    public string Email { get; set; } = "";
    public string PasswordHash { get; set; } = "";
    public bool RememberMe { get; set; }
    public int AccountTypeId { get; set; }
    public string? SourceSite { get; set; }
}

public class ApplicationUserRefreshJwtRequest
{
    public string UserName { get; set; } = "";
    public string? JwtToken { get; set; }
    public int AccountTypeId { get; set; }
}

public class ApplicationUserChangePasswordRequest
{
    public string? Email { get; set; }
    public string? CurrentPassword { get; set; }
    public string? NewPassword { get; set; }
    public string? ConfirmPassword { get; set; }
}
