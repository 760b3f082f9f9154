// Stand-in for the Bizgaze/Unibase platform: what providers read off an action request (parameters, doc parameters, app, user).
using System.Collections.Generic;
using Unibase.Platform.Forms.Requests;
using Unibase.Security.Principal;

namespace Unibase.Platform.Data
{
    public partial class ActionRequest
    {
        public ActionRequest()
        {
        }

        // A sub-request of the same identity, app and parameters.
        public ActionRequest(ActionRequest request)
        {
            Identity = request.Identity;
            IsSecDataEnabled = request.IsSecDataEnabled;
            IsCommonRequest = request.IsCommonRequest;
            AutomationSettings = request.AutomationSettings;
            AppId = request.AppId;
            Stage = request.Stage;
            PartnerId = request.PartnerId;
            Content = request.Content;
            DocParametersList = request.DocParametersList;
            Parameters = new Dictionary<string, object>(request.Parameters);
        }

        // The named parameters of the request (a post action finds "DocParameters" and "RequestObj" here).
        public Dictionary<string, object> Parameters { get; set; } = new Dictionary<string, object>();

        public List<DocParameter> DocParametersList { get; set; } = new List<DocParameter>();

        public long AppId { get; set; }

        public long? Stage { get; set; }

        public long? PartnerId { get; set; }

        // The posted form content.
        public object Content { get; set; }

        public AppIdentity CurrentUser => Identity;

        public OAuthUserInfo OAuthUser => new OAuthUserInfo { Tid = Identity?.TenantId ?? 0 };
    }

    // The signed-in user as the OAuth layer names it: its tenant.
    public partial class OAuthUserInfo
    {
        public long Tid { get; set; }
    }
}
