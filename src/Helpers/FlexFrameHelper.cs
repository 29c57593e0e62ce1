using FlexLibrary;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Pathfinder;
using TorbeLia.Managers;
using ZenvotraTools;

namespace TorbeLia.Helpers;

public static class FlexFrameHelper
{
    /// <summary>
    /// Returns the response linked to pathRecordingGuid, creating and linking one when none exists.
    /// A FlexResponseGuid of Guid.Empty means not found or not saved, and a failed save returns
    /// null.
    /// </summary>
    public static async Task<FlexResponse> SetUpFlexResponse(
        PathfinderModule subModule,
        Guid accountGuid,
        Guid pathRecordingGuid,
        FlexResponseManager flexResponseManager,
        FlexResponseLinkManager linkManager)
    {
       // Built before the lookup but only saved when no linked response is found.
       var postAnswer = new FlexResponse
            { FlexDefinitionId = subModule.FlexDefinitionId, 
                SavedBySecurityAccountGuid = accountGuid, 
                PolicyProspectGuid = Guid.Empty };
            
            //Check to see if flexresponse exists if so use it to render flexframe
            var getAnswerResponse = await flexResponseManager.GetByLinkingGuid(pathRecordingGuid);

            //Since their isn't any response output then create a new one.
            //This is uses a pattern for recording missing links with sql server.  Very resilient.
            //Set up defaults that need to happen
            if (getAnswerResponse.FlexResponseGuid == Guid.Empty)
            {
                var response = await flexResponseManager.AddNewResponse(postAnswer);

                // The link is written only after the new response has a real Guid, so it never
                // points at Guid.Empty.
                if (response.FlexResponseGuid != Guid.Empty)
                {
                    //Create link
                    var link = new FlexResponseLink
                    {
                        FlexResponseGuid = response.FlexResponseGuid,
                        PathRecordingGuid = pathRecordingGuid
                    };
            
                    //User isn't logged in so it can't set this feature.
                    await linkManager.CreateNewResponseLink(link);
                    
                    getAnswerResponse = response;
                }
                else
                {
                    //Exit out
                    return null;
                }
            }
                
       return getAnswerResponse;
    }
    /// <summary>
    /// Builds a guest invite that expires 30 days from the local clock. The locally built object,
    /// with its new InviteLinkGuid, is returned, and the value CreateNewInviteLink returns is not
    /// used.
    /// </summary>
    public static async Task<InviteLink> SetUpInviteLink(
        Guid flexResponseGuid,
        Guid accountGuid, 
        InviteLinkManager linkApi)
    {
        //This is to make a guest accout.
        var linkParams = new Dictionary<string, string>
        {
            { "FlexResponseGuid", flexResponseGuid.ToString() }
        };

        //This is a place holder.  Not really used since this link type includes taking the guest user
        //through the account creation path.
        var tokenGuid = Guid.NewGuid();
            
        //Generate invite link.  This is for guest users.
        var inviteLink = new InviteLink
        {
            InviteLinkGuid = Guid.NewGuid(), 
            AccountGuid = accountGuid, 
            InviteExpiredZoned = DateTimeOffset.Now.AddDays(30),
            InviteLinkTypeId = (int)Enums.LinkType.RedirectNewPolicyToFlexFrame, 
            LinkParams = linkParams,
            LinkTokenHash = tokenGuid.ToString()
        };
            
        //Create the invite link.  This will allow for the creation of guest accounts.  We do this inside the api code too.
        //But this just makes it cleaner to manage.
        await linkApi.CreateNewInviteLink(inviteLink);

        return inviteLink;
    }
}
