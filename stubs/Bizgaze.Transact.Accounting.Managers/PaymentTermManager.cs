// Stand-in for the Bizgaze/Unibase platform: the payment term manager, over bizgazetransact_paymentterms.
using System.Linq;
using System.Threading.Tasks;
using Bizgaze.Transact.Accounting.Infos;
using Unibase.Data;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Bizgaze.Transact.Accounting.Managers
{
    public partial interface IPaymentTermManager : IManager
    {
        Task<SelectResponse<PaymentTerm>> GetDefaultPaymentTermAsync(SelectRequest request);
    }

    public partial class PaymentTermManager : BaseManager, IPaymentTermManager
    {
        // The active payment term marked default (the first one where several are); Result null where none is.
        public Task<SelectResponse<PaymentTerm>> GetDefaultPaymentTermAsync(SelectRequest request)
        {
            var table = UnibaseData.Query(GetConnection(request),
                "SELECT paymenttermid FROM bizgazetransact_paymentterms " +
                "WHERE isdefault = 1 AND coalesce(isactive, 1) = 1 ORDER BY paymenttermid", null);
            return Task.FromResult(SelectResponse<PaymentTerm>.CreateSuccessResponse(null, UnibaseData.MapRows<PaymentTerm>(table).FirstOrDefault()));
        }
    }
}
