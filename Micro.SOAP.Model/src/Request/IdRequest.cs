/*
 * Request contract that identifies one record by its integer Id; an omitted Id defaults to 0.
 */
using Micro.Common.Model;
using System.Runtime.Serialization;

namespace Micro.SOAP.Model.Request
{
    [DataContract]
    public class IdRequest : BaseRequestV2
    {
        [DataMember]
        public int Id { get; set; }
    }
}
