/*
 * Extends PaginationRequest with optional gallery, artist and piece-category ids. Each id is
 * nullable, so a missing value stays null rather than 0.
 */
using Micro.Common.Model;
using System.Runtime.Serialization;

namespace Micro.SOAP.Model.Request
{
    [DataContract]
    public class ItemAllRequest:PaginationRequest
    {
        [DataMember]
        public int? GalleryId { get; set; }
        [DataMember]
        public int? ArtistId { get; set; }
        [DataMember]
        public int? PieceCategoryId { get; set; }
    }
}
