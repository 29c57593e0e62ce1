/*
 * Posts an EvaluateCvDocs request to the document-evaluation endpoint and returns the
 * EvaluateCvDocsResult the server sends back; the HttpClient and auth service come in through the
 * constructor and are read on each call.
 */
using ZenvotraApi.Shared.Doc;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class EvaluateCvDocsManager : ManagerBase
    {
        public EvaluateCvDocsManager(HttpClient httpClient, IAuthenticationService userAuth)
     {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        #region Documents Area

        public async Task<EvaluateCvDocsResult> RunDocEvaluations(EvaluateCvDocs evaluateCvDocs)
        {
            //queryString
            var queryString = new QueryStringBuilder("/EvaluateCvDocs/RunDocEvaluations");
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
         
            // The result type comes first in the generic list and the body type second, matching
            // the PostAsync calls in the other managers.
            return await api.PostAsync<EvaluateCvDocsResult, EvaluateCvDocs>
                (queryString.ToString(), evaluateCvDocs, this.UserAuth?.CurrentUser?.JwtToken);
        }

        #endregion Documents Area
    }
}
