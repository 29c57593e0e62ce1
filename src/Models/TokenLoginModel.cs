/*
 * Pairs two GUIDs, a token and an invite link, sent together as one model.
 */
using System;

namespace TorbeLia.Models
{
    public class TokenLoginModel
    {
        public Guid TokenGuid { get; set; }
        public Guid InviteLinkGuid { get; set; }
    }
}
