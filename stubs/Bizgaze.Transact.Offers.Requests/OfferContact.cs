// Stand-in for the Bizgaze/Unibase platform: the request that links an offer to a contact (organization).
using System;

namespace Bizgaze.Transact.Offers.Requests
{
    public partial class OfferContact
    {
        public long OfferId { get; set; }
        public long OrganizationId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public DateTime AgreementStartDate { get; set; }
        public DateTime AgreementEndDate { get; set; }
    }
}
