/*
 * Social link row; the tests expect GetSocial to skip deleted rows even when they are published.
 */
namespace Micro.DBContext.Model.Models
{
    public class Social
    {
        public int id { get; set; }
        public string title { get; set; }
        public string link { get; set; }
        public bool isPublished { get; set; }
        public bool isDeleted { get; set; }
    }
}
