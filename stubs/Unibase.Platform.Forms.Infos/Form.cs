// Stand-in for the Bizgaze/Unibase platform: a form and the table its main document is saved in (unibase_forms).
namespace Unibase.Platform.Forms.Infos
{
    public partial class Form
    {
        public long FormId { get; set; }
        public long InstalledAppId { get; set; }
        public string TableName { get; set; }
        public string PkColumn { get; set; }
    }
}
