/*
 * Entity for a sysdiagrams row holding name, principal_id, diagram_id, a nullable version and a
 * raw byte-array definition.
 */
namespace JalneLia
{
    using System;
    
    public partial class sysdiagram
    {
        public string name { get; set; }
        public int principal_id { get; set; }
        public int diagram_id { get; set; }
        public Nullable<int> version { get; set; }
        public byte[] definition { get; set; }
    }
}
