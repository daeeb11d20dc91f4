/*
 * Entity for a report template row: an int key, a name and a path string.
 */
namespace JalneLia
{
    public partial class RPT_ReportTemplates
    {
        public int RPT_ID { get; set; }
        public string RPT_Name { get; set; }
        public string RPT_Path { get; set; }
    }
}
