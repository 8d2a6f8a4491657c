/*
 * Request contract that carries only the email address to subscribe to a newsletter.
 */
using Micro.Common.Model;
using System.Runtime.Serialization;

namespace Micro.SOAP.Model.Request
{
    [DataContract]
    public class SubscribeNewsletterRequest: BaseRequestV2
    {

        [DataMember]
        public string Email { get; set; }
    }
}
