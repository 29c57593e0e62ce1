/*
 * Posts a direct message to /Message/CreateNewDirectMessage with the current user's JWT, or null
 * when there is none, and returns the response read as a MessageModel.
 */
using ZenvotraApi.Shared;
using System;
using ZenvotraTools.StringUtilities;
using TorbeLia.Models;
using System.Reflection.Metadata.Ecma335;

namespace TorbeLia.Managers
{
    public class MessageManager : ManagerBase
    {
        public MessageManager(HttpClient httpClient, Services.Interfaces.IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            UserAuth = userAuth;
        }
        public async Task<MessageModel> CreateNewDirectMessage(MessageModel directMessage)
        {
            var urlBuilder = new QueryStringBuilder("/Message/CreateNewDirectMessage");

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.PostAsync<MessageModel, MessageModel>(urlBuilder.ToString(), directMessage, UserAuth?.CurrentUser?.JwtToken);
        }
    }
}
