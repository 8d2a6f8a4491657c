/*
 * Defines a search result that holds separate piece, artist and gallery lists, and a paged list of
 * pieces. SearchResponse has no base class, unlike the other responses, so it carries no
 * BaseResponse fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Micro.SOAP.Model.Response
{
    [DataContract]
    public class SearchResponse
    {
        [DataMember]
        public List<PieceResponse> Pieces { get; set; }

        [DataMember]
        public List<ArtistResponse> Artists { get; set; }

        [DataMember]
        public List<GalleryResponse> Galleries { get; set; }
    }

    [DataContract]
    public class GetAllPiecesResponse : CollectionBaseResponse
    {
        [DataMember]
        public List<PieceResponse> Pieces { get; set; }
    }
}
