/*
 * Response contract that pairs a content Key string with its string Value.
 */
using System.Runtime.Serialization;
using Micro.Common.Model;

namespace Micro.SOAP.Model.Response
{

    [DataContract]
    public class ContentResponse : BaseResponse
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Value { get; set; }



    }
}
