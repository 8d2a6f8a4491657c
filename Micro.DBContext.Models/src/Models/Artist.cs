/*
 * Artist row with profile text, social links, category and country, linked to its pieces, which EF
 * maps from the key columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Micro.DBContext.Model.Models
{
    public class Artist
    {
        public int id { get; set; }
        public string title { get; set; }
        public string mainImage { get; set; }
        public string description { get; set; }
        public string Position { get; set; }
        public DateTime? dob { get; set; }
        public string facebookLink { get; set; }
        public string instagramLink { get; set; }
        public string twitterLink { get; set; }
        public int? categoryId { get; set; }
        public int? countryId { get; set; }
        public int priority { get; set; }
        public bool isFeatured { get; set; }
        public bool isPublished { get; set; }
        public bool isDeleted { get; set; }
        public DateTime dateCreated { get; set; }

        /// <summary>
        /// The attribute is needed because convention would seek a key named after the navigation,
        /// ArtistCategoryId, not categoryId.
        /// </summary>
        [ForeignKey("categoryId")]
        public ArtistCategory ArtistCategory { get; set; }
        public Country Country { get; set; }
        /// <summary>
        /// Inverse of Piece.Artist; the tests expect GetArtist to list only this artist's
        /// published, undeleted pieces.
        /// </summary>
        public ICollection<Piece> Pieces { get; set; }
    }
}
