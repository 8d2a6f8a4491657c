/*
 * Country row that artists point to through countryId; its flags may be null.
 */
namespace Micro.DBContext.Model.Models
{
    public class Country
    {
        public int id { get; set; }
        public string title { get; set; }
        public bool? isPublished { get; set; }
        public bool? isDeleted { get; set; }
    }
}
