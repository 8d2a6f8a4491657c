/*
 * Response contract for one ad: a title, a description, button text, a wide image and a regular
 * image, a link, a position and a click count.
 */
using System.Runtime.Serialization;
using Micro.Common.Model;

namespace Micro.SOAP.Model.Response
{
    [DataContract]
    public class AdResponse : BaseResponse
    {
        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Description { get; set; }
        
        [DataMember]
        public string ButtonText { get; set; }

        [DataMember]
        public string ImageWide { get; set; }

        [DataMember]
        public string Image { get; set; }

        /// <summary>
        /// Position is a plain int, not the AdPosition enum type.
        /// </summary>
        [DataMember]
        public int Position { get; set; }

        [DataMember]
        public string Link { get; set; }


        /// <summary>
        /// Clicks is serialized with the ad and defaults to 0.
        /// </summary>
        [DataMember]
        public int Clicks { get; set; }

	}
}
