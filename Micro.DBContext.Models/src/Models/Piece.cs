/*
 * Artwork row with its texts, sale flags, quantity, price and links to a category, artist and
 * gallery, plus its own slide images.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Micro.DBContext.Model.Models
{
    public class Piece
    {
        public int id { get; set; }
        public string title { get; set; }
        public string mainImage { get; set; }
        public string smallDescription { get; set; }
        public string description { get; set; }
        public string htmlDescription { get; set; }
        public string info { get; set; }
        public int quantity { get; set; }
        public bool isUnique { get; set; }
        public bool isSold { get; set; }
        public bool isInquiry { get; set; }
        public bool isBuyNow { get; set; }
        public DateTime date { get; set; }
        public decimal price { get; set; }
        public bool? isLandscape { get; set; }
        public int? categoryId { get; set; }
        public int? artistId { get; set; }
        public int? galleryId { get; set; }
        public int priority { get; set; }
        public bool isFeatured { get; set; }
        public bool isPublished { get; set; }
        public bool isDeleted { get; set; }
        public DateTime dateCreated { get; set; }

        /// <summary>
        /// Named by the attribute because the navigation's name would otherwise lead the convention
        /// to a PieceCategoryId key instead of categoryId.
        /// </summary>
        [ForeignKey("categoryId")]
        public PieceCategory PieceCategory { get; set; }
        public Artist Artist { get; set; }
        public Gallery Gallery { get; set; }
        /// <summary>
        /// Slide images of this piece; the tests expect only published, undeleted ones to be
        /// answered, each with the piece's id as ItemId.
        /// </summary>
        public ICollection<PieceGallery> PieceGalleries { get; set; }
    }
}
