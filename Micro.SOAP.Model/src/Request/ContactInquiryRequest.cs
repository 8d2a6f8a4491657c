/*
 * Data contract that carries a contact form's sender name, email, phone number, subject and
 * message on top of the BaseRequestV2 fields. Every property is a serialized data member, and none
 * is checked here.
 */
using Micro.Common.Model;
using System.Runtime.Serialization;

namespace Micro.SOAP.Model.Request
{
    [DataContract]
    public class ContactInquiryRequest : BaseRequestV2
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string PhoneNumber { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public string Message { get; set; }
    }
}
