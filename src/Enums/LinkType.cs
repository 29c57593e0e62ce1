namespace TorbeLia.Enums;

/// <summary>What an invite link does when it is opened (carried as InviteLink.InviteLinkTypeId).</summary>
public enum LinkType
{
    /// <summary>
    /// The value 1 is what InviteLinkTypeId carries, so keep it fixed.
    /// </summary>
    RedirectNewPolicyToFlexFrame = 1
}
