// Stand-in for the Bizgaze/Unibase platform: a form by its app and form keys, and the doc types of a form, under the current identity.
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Infos;
using Unibase.Platform.Managers;
using Unibase.Platform.Services;

namespace Unibase.Platform.Forms.Managers
{
    public partial interface IFormManager : IManager
    {
        Task<ActionResponse<Form>> GetByAppAsync(long appKey, long formKey, long publishKey);
    }

    public partial class FormManager : BaseManager, IFormManager
    {
        // The form whose key is formKey, of the installed app appKey where one is given; an error where there is none.
        public Task<ActionResponse<Form>> GetByAppAsync(long appKey, long formKey, long publishKey)
        {
            var form = UnibaseData.MapRows<Form>(UnibaseData.Query(UnibaseData.Connection(MakeService.Current),
                "SELECT * FROM unibase_forms WHERE formid = @formid AND (@installedappid = 0 OR installedappid = @installedappid)",
                new List<Parameter> { new Parameter("@formid", formKey), new Parameter("@installedappid", appKey) })).FirstOrDefault();
            return Task.FromResult(form == null
                ? ActionResponse<Form>.CreateErrorResponse("404", "Form " + formKey + " not found")
                : ActionResponse<Form>.CreateSuccessResponse("Success", form));
        }
    }

    public partial interface IDocTypeManager : IManager
    {
        Task<SelectResponse<DocType>> ListDocTypeByFormIdAsync(long formId);
    }

    public partial class DocTypeManager : BaseManager, IDocTypeManager
    {
        // The doc types of the form with their doc properties, in id order.
        public Task<SelectResponse<DocType>> ListDocTypeByFormIdAsync(long formId)
        {
            var connection = UnibaseData.Connection(MakeService.Current);
            var parameters = new List<Parameter> { new Parameter("@formid", formId) };
            var docTypes = UnibaseData.MapRows<DocType>(UnibaseData.Query(connection,
                "SELECT doctypeid, doctypename, schemaid FROM unibase_doctypes WHERE formid = @formid ORDER BY doctypeid", parameters));
            var properties = UnibaseData.MapRows<DocProperty>(UnibaseData.Query(connection,
                "SELECT p.doctypeid, t.doctypename, p.docpropertyname FROM unibase_docproperties p " +
                "INNER JOIN unibase_doctypes t ON t.doctypeid = p.doctypeid WHERE t.formid = @formid ORDER BY p.docpropertyid", parameters));
            foreach (var docType in docTypes)
                docType.DocProperties = properties.Where(x => x.DocTypeId == docType.DocTypeId).ToList();
            return Task.FromResult(SelectResponse<DocType>.FromItems(docTypes));
        }
    }
}
