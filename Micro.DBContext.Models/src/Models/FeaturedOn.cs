/*
 * Logo row for GetFeaturedOn; the tests expect visible rows in ascending priority order.
 */
namespace Micro.DBContext.Model.Models
{
    public class FeaturedOn
    {
        public int id { get; set; }
        public string title { get; set; }
        public string logo { get; set; }
        public int priority { get; set; }
        public bool isPublished { get; set; }
        public bool isDeleted { get; set; }
    }
}
