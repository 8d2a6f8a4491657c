using System.Runtime.Serialization;

namespace Micro.Common.Model
{
    /// <summary>
    /// Envelope of every operation's answer: Status holds a Status value as an int, Message its
    /// text, and Data the payload.
    /// </summary>
    [DataContract]
    public class Response<T>
    {
        [DataMember]
        public int Status { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public T Data { get; set; }
    }
}
