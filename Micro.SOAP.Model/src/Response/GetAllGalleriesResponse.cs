/*
 * Paged gallery list: the galleries on one page plus the paging totals inherited from
 * CollectionBaseResponse.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Micro.SOAP.Model.Response
{

    [DataContract]
    public class GetAllGalleriesResponse : CollectionBaseResponse
    {
        [DataMember]
        public List<GalleryResponse> Galleries { get; set; }
    }
}
