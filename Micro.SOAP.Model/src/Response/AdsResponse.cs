/*
 * Wraps a list of AdResponse items in one response; the list is null unless it is set.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Micro.Common.Model;

namespace Micro.SOAP.Model.Response
{

    [DataContract]
    public class AdsResponse : BaseResponse
    {
        [DataMember]
        public List<AdResponse> Ads { get; set; }
    }
}
