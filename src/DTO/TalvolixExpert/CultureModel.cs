/*
 * Holds one culture under three names: its code name, its native name and its display name.
 */
namespace JalneLia.DTO.TalvolixExpert
{
    public class CultureModel
    {
        public string Name { get; set; }
        public string NativeName { get; set; }
        public string DisplayName { get; set; }
    }
}
