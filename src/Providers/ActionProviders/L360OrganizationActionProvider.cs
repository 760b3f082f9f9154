using Dramedex.Helpers;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Data;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Objects;
using Unibase.Platform.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Unibase.Data;
using Unibase.Platform.Services;

namespace Dramedex.Providers.ActionProviders
{
    public partial class L360OrganizationActionProvider : BaseFormActionProvider, IFormActionProvider
    {
        // The statements that save an organization contact's numbers and emails.
        public const string AddContactNumberToOrgContact = "AddContactNumberToOrgContact";
        public const string AddEmailsOrgCont = "AddEmailsToOrgContact";

        // The doc types of the L360 organization form.
        public static class Dramedex
        {
            public static class Entities
            {
                public const string Users = "unibase_users";
                public const string Emails = "bizgazecrm_contactemails";
                public const string Numbers = "bizgazecrm_contactnumbers";
                public const string ContactsForOrgs = "bizgazecrm_contactsfororgs";
                public const string UserBranchRelations = "unibase_userbranches";
                public const string Organizations = "bizgazecrm_organizations";
                public const string OrgsForOrgContact = "bizgazecrm_orgsfororgcontact";
                public const string Customer = "bizgazecrm_customers";
                public const string ContactDetails = "bizgazecrm_contactdetails";
                public const string GstinDetails = "bizgazecrm_gstindetails";
                public const string Addresses = "bizgazecrm_contactaddress";
                public const string LeadGeneration = "dramedex_leadgeneration";
            }
        }

        // The name of the user the request runs as.
        private string GetName() => MakeService.Current?.Name;

        // The name of a user (by user id, else by email address or user name); the value itself where there is no such user.
        private string GetName(object user) => FindUser(user)?["username"]?.ToString() ?? user?.ToString();

        // The id in a value: a number, the number before a comma ("12,Name"), or the Id of an object; 0 where there is none.
        private long GetId(object value)
        {
            switch (value)
            {
                case null:
                    return 0;
                case IDictionary<string, object> values:
                    // The Id entry is read by the same rules, so an Id of "12,Name" also gives 12.
                    return values.TryGetValue("Id", out var id) ? GetId(id) : 0;
                case string text:
                    // Only the part before the first comma or pipe counts, so "12|Name" gives 12
                    // and "Name,12" gives 0. Text that is not a whole number gives 0 rather than
                    // throwing.
                    var first = text.Split(',', '|')[0].Trim();
                    return long.TryParse(first, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) ? number : 0;
                default:
                    // Other types go through Convert.ToInt64, which rounds a double such as 12.6
                    // to 13 and throws for a value it cannot convert.
                    return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The id comes from the request's identity, not from the submitted values.
        /// </summary>
        private long GetCurrentUser(ActionRequest request) => request.Identity.UserId;

        // The email address of a user (by user id, else by email address or user name); null where there is no such user.
        private string GetEmailWithUserId(ActionRequest request, object user)
        {
            var row = FindUser(user);
            // A user whose email address is DB null gives null, the same as a missing user.
            return row == null || row["emailaddress"] == DBNull.Value ? null : row["emailaddress"].ToString();
        }

        private string GetCurrentUserEmailId(ActionRequest request) => GetEmailWithUserId(request, GetCurrentUser(request));

        // The statement that saves the lead generation: an edit where it has an id, else an add.
        private string GetDramedexLeadGenStatementId(IDictionary<string, object> values) =>
            values != null && values.TryGetValue("Id", out var id) && GetId(id) != 0 ? "DramedexLeadGenEdit" : "DramedexLeadGenAdd";

        // Whether any value is filled in.
        private bool isAnyFilled(IDictionary<string, object> values) =>
            values != null && values.Values.Any(x => x != null && !string.IsNullOrWhiteSpace(Convert.ToString(x, CultureInfo.InvariantCulture)));

        // The user's row of unibase_users; null where there is none.
        private static DataRow FindUser(object user)
        {
            var key = Convert.ToString(user, CultureInfo.InvariantCulture)?.Trim();
            // Null, empty or whitespace-only input returns null without querying the database.
            if (string.IsNullOrEmpty(key))
                return null;
            // The key is compared with the id as text and, ignoring case, with the email address
            // and the user name. Ordering by userid makes the lowest id win when several users
            // match.
            var table = MakeService.SQLDatabase().ExecuteDataTableAsync(
                "SELECT userid, username, emailaddress FROM unibase_users WHERE CAST(userid AS TEXT) = @key OR lower(emailaddress) = lower(@key) OR lower(username) = lower(@key) ORDER BY userid",
                new Parameter("@key", key)).GetAwaiter().GetResult();
            return table.HasRows() ? table.Rows[0] : null;
        }
    }
}
