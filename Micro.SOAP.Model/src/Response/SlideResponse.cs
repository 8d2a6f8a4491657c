/*
 * Response contract for one slide that pairs an image string with an integer ItemId.
 */
using System.Runtime.Serialization;
using Micro.Common.Model;

namespace Micro.SOAP.Model.Response
{
    [DataContract]
    public class SlideResponse : BaseResponse
    {
        [DataMember]
        public int ItemId { get; set; }

        [DataMember]
        public string Image { get; set; }

	}
}
