/*
 * Carries one comment as a request, with its body, subject, author, parent and reference ids,
 * links, follower text and a distributor account id, while Validate returns success for any
 * content.
 */
using Unibase.Platform.Comments.Enums;
using Unibase.Platform.Data;

namespace Dramedex.Requests
{
    public class L360Comment : BaseRequest, IRequest
    {
        public long CommentId { get; set; }
        public long ParentId { get; set; }
        public string CommentBody { get; set; }
        public string CommentSubject { get; set; }
        public long FromUserId { get; set; }
        public string RefGuId { get; set; }
        public long RefId { get; set; }
        public string MessageUrl { get; set; }
        public bool IsSystemGenerated { get; set; }
        public string ImageUrl { get; set; }
        public long InstallPageId { get; set; }
        /// <summary>
        /// CommentType and the integer CommentTypeId are set independently, and nothing here
        /// derives one from the other, so they can disagree unless the caller sets both.
        /// </summary>
        public CommentType CommentType { get; set; }
        public int CommentTypeId { get; set; }
        public string CommentsFrom { get; set; }
        public string Followers { get; set; }
        public string DistributorAccountId { get; set; }

        public ActionResponse Validate(ActionRequest request)
        {
            return ActionResponse.CreateSuccessResponse("Success");
        }
    }
}
