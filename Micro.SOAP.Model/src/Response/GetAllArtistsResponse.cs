/*
 * Paged artist list: the artists on one page plus the paging totals inherited from
 * CollectionBaseResponse.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Micro.SOAP.Model.Response
{

    [DataContract]
    public class GetAllArtistsResponse : CollectionBaseResponse
    {
        [DataMember]
        public List<ArtistResponse> Artists { get; set; }
    }
}
