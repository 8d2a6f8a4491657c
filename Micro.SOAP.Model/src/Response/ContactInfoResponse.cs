/*
 * Response contract that carries contact details as three strings: location, email address and
 * phone number.
 */
using System.Runtime.Serialization;
using Micro.Common.Model;

namespace Micro.SOAP.Model.Response
{
    [DataContract]
    public class ContactInfoResponse : BaseResponse
    {
        [DataMember]
        public string Location { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string PhoneNumber { get; set; }

	}
}
