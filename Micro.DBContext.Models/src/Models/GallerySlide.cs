/*
 * One slide image of a gallery; the tests expect its ItemId to be the gallery's id.
 */
namespace Micro.DBContext.Model.Models
{
    public class GallerySlide
    {
        public int id { get; set; }
        public int galleryId { get; set; }
        public string image { get; set; }
        public bool isPublished { get; set; }
        public bool isDeleted { get; set; }
    }
}
