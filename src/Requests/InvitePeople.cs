/*
 * Holds four long ids tying a contact to a meeting, and it neither implements IRequest nor
 * declares Validate.
 */
using Unibase.Platform.Data;

namespace Dramedex.Requests
{
    public class InvitePeople : BaseRequest
    {
        public long InvitePeopleId { get; set; }
        public long MeetingId { get; set; }
        public long ContactId { get; set; }
        public long InstalledappId { get; set; }
    }
}
