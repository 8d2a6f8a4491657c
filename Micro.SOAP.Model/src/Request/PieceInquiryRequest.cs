/*
 * Request contract for an inquiry about one piece. It pairs the piece's integer id with the
 * sender's name, email, phone number and message text, and every member is serialized.
 */
using Micro.Common.Model;
using System.Runtime.Serialization;

namespace Micro.SOAP.Model.Request
{
    [DataContract]
    public class PieceInquiryRequest: BaseRequestV2
    {
        [DataMember]
        public int PieceId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string PhoneNumber { get; set; }

        [DataMember]
        public string Message { get; set; }
    }
}
