/*
 * Paging request on BaseRequestV2 with page number and page size, both defaulting to 0;
 * ItemAllRequest builds on it.
 */
using Micro.Common.Model;
using System.Runtime.Serialization;

namespace Micro.SOAP.Model.Request
{
    [DataContract]
    public class PaginationRequest : BaseRequestV2
    {
        [DataMember]
        public int PageNumber { get; set; }
        [DataMember]
        public int PageSize { get; set; }
    }
}
