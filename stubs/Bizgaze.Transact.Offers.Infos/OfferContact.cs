// Stand-in for the Bizgaze/Unibase platform: an offer contact as read from bizgazetransact_offercontacts.
using System;

namespace Bizgaze.Transact.Offers.Infos
{
    public partial class OfferContact
    {
        public long OfferContactId { get; set; }
        public long OfferId { get; set; }
        public long OrganizationId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public DateTime AgreementStartDate { get; set; }
        public DateTime AgreementEndDate { get; set; }
        public long StatusId { get; set; }
        public long OwnerId { get; set; }
    }
}
