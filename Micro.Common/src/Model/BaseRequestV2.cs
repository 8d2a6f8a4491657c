using System.Runtime.Serialization;

namespace Micro.Common.Model
{
    /// <summary>
    /// Base of the service's requests, with the search text and featured filter that list
    /// operations apply.
    /// </summary>
    [DataContract]
    public class BaseRequestV2
    {
        [DataMember]
        public string Query { get; set; }

        [DataMember]
        public bool? IsFeatured { get; set; }
    }
}
