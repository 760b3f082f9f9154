// Stand-in for the Bizgaze/Unibase platform: the table of addresses by schema, as providers name it.
using Unibase.Platform.Data;

namespace Bizgaze.CRM.Contacts.Infos
{
    public partial class Address
    {
        public static EntitySchema Schema => new EntitySchema("bizgazecrm_contactaddress");
    }
}
