/*
 * Request contract that adds page size and page number to the BaseRequest fields; both default to
 * 0 when omitted.
 */
using Micro.Common.Model;
using System.Runtime.Serialization;

namespace Micro.SOAP.Model.Request
{
    [DataContract]
    public class CollectionRequest : BaseRequest
    {
        [DataMember]
        public int PageSize { get; set; }
        [DataMember]
        public int PageNumber { get; set; }
    }
}
