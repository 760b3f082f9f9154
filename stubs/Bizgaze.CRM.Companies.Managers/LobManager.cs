// Stand-in for the Bizgaze/Unibase platform: the lines of business (bizgazecrm_lobs) set on an address.
using System.Collections.Generic;
using System.Threading.Tasks;
using Bizgaze.CRM.Companies.Infos;
using Unibase.Data;
using Unibase.Data.Expressions;
using Unibase.Data.Sorting;
using Unibase.Data.Sql;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Bizgaze.CRM.Companies.Managers
{
    public partial interface ILobManager : IManager
    {
        Task<SelectResponse<List<LobInfo>>> LobsByAddressIdAsync(SelectRequest request, long contactAddressId);
    }

    public partial class LobManager : BaseManager, ILobManager
    {
        // The LOBs of the address (bizgazecrm_contactaddresslobs), in the order they were set; an empty list where none.
        public async Task<SelectResponse<List<LobInfo>>> LobsByAddressIdAsync(SelectRequest request, long contactAddressId)
        {
            var select = new Select("bizgazecrm_contactaddresslobs al")
                .InnerJoin("bizgazecrm_lobs l", Exp.EqColumns("l.lobid", "al.lobid"))
                .Columns("l.lobid AS lobid")
                .Where(Exp.Eq("al.contactaddressid", contactAddressId))
                .OrderBy(new SortList { new Sort("al.contactaddresslobid") });
            var lobs = UnibaseData.MapRows<LobInfo>(await GetDataTableAsync(request, select, null));
            return SelectResponse<List<LobInfo>>.CreateSuccessResponse("Success", lobs);
        }
    }
}
