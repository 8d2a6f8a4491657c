/*
 * Stored advertisement row with its images, link, position and running click count.
 */
namespace Micro.DBContext.Model.Models
{
    public class Ad
    {
        public int id { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string buttonText { get; set; }
        public string image { get; set; }
        public string imageWide { get; set; }
        public string link { get; set; }
        public int position { get; set; }
        public int clicks { get; set; }
        /// <summary>
        /// The tests expect GetAllAds to list only published ads, with image names answered
        /// prefixed.
        /// </summary>
        public bool isPublished { get; set; }
        public bool isDeleted { get; set; }
    }
}
