/*
 * Request contract that names a single content entry by its string Key.
 */
using Micro.Common.Model;
using System.Runtime.Serialization;

namespace Micro.SOAP.Model.Request
{
    [DataContract]
    public class ContentRequest : BaseRequestV2
    {
        [DataMember]
        public string Key { get; set; }


    }
}
