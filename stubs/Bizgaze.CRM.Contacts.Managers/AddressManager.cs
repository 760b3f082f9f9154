// Stand-in for the Bizgaze/Unibase platform: contact addresses (bizgazecrm_contactaddress) with their city, district, state and country.
using System.Collections.Generic;
using System.Threading.Tasks;
using Bizgaze.CRM.Contacts.Infos;
using Unibase.Data;
using Unibase.Data.Expressions;
using Unibase.Data.Sorting;
using Unibase.Data.Enums;
using Unibase.Data.Sql;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Bizgaze.CRM.Contacts.Managers
{
    public partial interface IAddressManager : IManager
    {
        Task<SelectResponse<Address>> GetDefaultAddressByContactIdAsync(SelectRequest request, long contactId);
    }

    public partial class AddressManager : BaseManager, IAddressManager
    {
        // The contact's default address; Result null where it has none.
        public async Task<SelectResponse<Address>> GetDefaultAddressByContactIdAsync(SelectRequest request, long contactId)
        {
            var items = await GetAddressesAsync(this, request, Exp.Eq("ca.contactid", contactId) & Exp.Eq("ca.isdefault", 1));
            return SelectResponse<Address>.FromItems(items);
        }

        // The addresses matching the condition, the default one first.
        internal static async Task<List<Address>> GetAddressesAsync(BaseProvider provider, SelectRequest request, Exp condition)
        {
            var select = new Select("bizgazecrm_contactaddress ca")
                .LeftOuterJoin("bizgazecrm_cities c", Exp.EqColumns("c.cityid", "ca.cityid"))
                .LeftOuterJoin("bizgazecrm_districts d", Exp.EqColumns("d.districtid", "c.districtid"))
                .LeftOuterJoin("bizgazecrm_states s", Exp.EqColumns("s.stateid", "d.stateid"))
                .LeftOuterJoin("bizgazecrm_countries cn", Exp.EqColumns("cn.countryid", "s.countryid"))
                .Columns("ca.contactaddressid AS contactaddressid", "ca.addressname AS addressname", "ca.addressline1 AS addressline1",
                    "ca.zipcode AS zipcode", "ca.cityid AS cityid", "c.cityname AS cityname", "c.districtid AS districtid",
                    "d.stateid AS stateid", "s.statename AS statename", "cn.countryname AS countryname")
                .Where(condition)
                .OrderBy(new SortList { new Sort("ca.isdefault", SortOrder.Desc), new Sort("ca.contactaddressid") });
            return UnibaseData.MapRows<Address>(await provider.GetDataTableAsync(request, select, null));
        }
    }
}
