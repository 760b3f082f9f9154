/*
 * Models an opportunity and its product lines as plain data with lowerCamelCase names, keeping
 * dates, volumes and codes as strings with no parsing or conversion. L360Opportunity neither
 * derives from BaseRequest nor implements IRequest, yet it declares a Validate that returns
 * success for any content. Each LineItems entry sits in the opportunity's lineItems list.
 */
using System.Collections.Generic;
using Unibase.Platform.Data;

namespace Dramedex.Requests
{
   public class L360Opportunity
    {
        public string opportunityId { get; set; }
        public string opportunityName { get; set; }
        public string accountId { get; set; }
        public string expectedCloseDate { get; set; }
        public string stage { get; set; }
        public string opportunityType { get; set; }
        public string competitorName { get; set; }
        public string distributorAccountId { get; set; }
        public string customerSegment { get; set; }
        public string sectorChannel { get; set; }
        public string customerSubChannelType { get; set; }
        public string customerBehavior { get; set; }
        /// <summary>
        /// The volume figures here and below stay strings, so any sum or comparison needs parsing
        /// first, and an empty or non-numeric value passes through unchanged.
        /// </summary>
        public string estimatedYearlyConsumption { get; set; }
        public string flagshipVolume { get; set; }
        public string premiumVolume { get; set; }
        public string standardVolume { get; set; }
        public string greaseVolume { get; set; }
        public string oemVolume { get; set; }
        public string volumeUnitOfMeasure { get; set; }
        public string reasonWonLost { get; set; }
        public string reasonWonLostDescription { get; set; }
        public string description { get; set; }
        public string opportunitySalesRep { get; set; }
        public string createdDate { get; set; }
        public string currencyCode { get; set; }
        public string closedDate { get; set; }
        public string stageReversalReason { get; set; }
        public bool flaggedForDeletion { get; set; }
        public bool doNotShareWithJalvaTo { get; set; }
        public string requestSentDate { get; set; }
        public string size { get; set; }
        public string subSectorSubChannel { get; set; }
        public string opportunitySubType { get; set; }
        public string leadSource { get; set; }
        public string sourceLeadId { get; set; }
        public string comment { get; set; }
        public string code { get; set; }
        /// <summary>
        /// The list is null until it is assigned, so code that iterates it needs a null check as
        /// well as handling for an empty list.
        /// </summary>
        public List<LineItems> lineItems { get; set; }

        public ActionResponse Validate(ActionRequest request)
        {
            return ActionResponse.CreateSuccessResponse("Success");
        }
    }
    public class LineItems
    {
        public string opportunityProductId { get; set; }
        public string productCode { get; set; }
        public string eycQuantity { get; set; }
        public string description { get; set; }
        public string createdDate { get; set; }
        /// <summary>
        /// Spelled flaggedforDeletion with a lower-case f, unlike flaggedForDeletion on the
        /// opportunity, so a case-sensitive match by name treats the two as different names.
        /// </summary>
        public bool flaggedforDeletion { get; set; }
        public string requestSentDate { get; set; }
    }

}
