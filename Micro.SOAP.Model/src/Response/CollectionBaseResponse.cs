/*
 * Base class for paged list responses that carries total count, page size, page number and total
 * pages. The artist, gallery and piece list responses derive from it.
 */
using Micro.Common.Model;
using System.Runtime.Serialization;

namespace Micro.SOAP.Model.Response
{
    [DataContract]
    public class CollectionBaseResponse : BaseResponse
    {
        [DataMember]
        public int TotalCount { get; set; }
        [DataMember]
        public int PageSize { get; set; }
        [DataMember]
        public int PageNumber { get; set; }
        /// <summary>
        /// TotalPages is stored as given; nothing here derives it from TotalCount and PageSize.
        /// </summary>
        [DataMember]
        public int TotalPages { get; set; }

    }
}
