/*
 * Search request that carries a list of piece category ids; the list is null when omitted.
 */
using Micro.Common.Model;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Micro.SOAP.Model.Request
{
    [DataContract]
    public class SearchRequest: BaseRequestV2
    {
        [DataMember]
        public List<int> PieceCategoryIds { get; set; }
    }
}
