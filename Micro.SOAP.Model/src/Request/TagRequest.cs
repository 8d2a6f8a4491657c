/*
 * Request contract that carries a single string Tag on top of BaseRequestV2.
 */
using System.Runtime.Serialization;
using Micro.Common.Model;

namespace Micro.SOAP.Model.Request
{
    [DataContract]
    public class TagRequest : BaseRequestV2 {

        [DataMember]
        public string Tag { get; set; }
    }
}
