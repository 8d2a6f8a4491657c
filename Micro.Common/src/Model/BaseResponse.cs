/*
 * Data-contract base that carries the serialized integer Id of an answered record.
 */
using System.Runtime.Serialization;

namespace Micro.Common.Model
{
    [DataContract]
    public class BaseResponse
    {
        [DataMember]
        public int Id { get; set; }
    }
}
