/*
 * Carries one organ entry; ParentId and IsParent are nullable, so null means not given.
 */
using System;
namespace JalneLia.DTO
{
    public class OrganModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public Nullable<int> ParentId { get; set; }
        public Nullable<bool> IsParent { get; set; }
        public string ParentsLabel { get; set; }
    }
   
}
