/*
 * Response contract for a gallery: title, location, description, image, its slides and its pieces.
 * PieceResponse also holds a GalleryResponse, so galleries and pieces can nest inside each other.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Micro.Common.Model;

namespace Micro.SOAP.Model.Response
{

    [DataContract]
    public class GalleryResponse : BaseResponse
    {
        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Location { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Image { get; set; }

        [DataMember]
        public List<SlideResponse> Slides { get; set; }

        [DataMember]
        public List<PieceResponse> Pieces { get; set; }


	}
}
