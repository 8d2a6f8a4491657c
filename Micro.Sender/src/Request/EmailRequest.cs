/*
 * Holds one message for EmailEngine; ReplyTo, Cc and Bcc take ';'-separated addresses, and Body is
 * always sent as HTML.
 */
using System.Runtime.Serialization;

namespace Micro.Sender.Request
{
    [DataContract]
    public class EmailRequest
    {
        [DataMember]
        public string EmailTo { get; set; }
        [DataMember]
        public string ReplyTo { get; set; }
        [DataMember]
        public string Cc { get; set; }
        [DataMember]
        public string Bcc { get; set; }
        [DataMember]
        public string Subject { get; set; }
        [DataMember]
        public string Body { get; set; }
    }
}
