/*
 * Slide image of one piece, tied to it through the nullable pieceId.
 */
namespace Micro.DBContext.Model.Models
{
    public class PieceGallery
    {
        public int id { get; set; }
        public int? pieceId { get; set; }
        public string image { get; set; }
        public bool isPublished { get; set; }
        public bool isDeleted { get; set; }
    }
}
