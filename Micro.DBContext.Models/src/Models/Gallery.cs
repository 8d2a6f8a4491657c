/*
 * Gallery row with location and image, holding its pieces through Piece.galleryId and its slides
 * through GallerySlide.galleryId.
 */
using System;
using System.Collections.Generic;

namespace Micro.DBContext.Model.Models
{
    public class Gallery
    {
        public int id { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string image { get; set; }
        public string location { get; set; }
        public int priority { get; set; }
        public bool isFeatured { get; set; }
        public bool isPublished { get; set; }
        public bool isDeleted { get; set; }
        public DateTime dateCreated { get; set; }
        public ICollection<Piece> Pieces { get; set; }
        /// <summary>
        /// The tests expect only this gallery's published, undeleted slides to be answered.
        /// </summary>
        public ICollection<GallerySlide> GallerySlides { get; set; }
    }
}
