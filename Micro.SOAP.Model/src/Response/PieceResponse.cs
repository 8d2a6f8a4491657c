/*
 * Response contract for one piece: titles and descriptions, an info string, a quantity and status
 * flags, year, price, orientation, and its artist, category, gallery and slides. Artist and
 * Gallery point to types that themselves hold piece lists, so a filled object graph can nest.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Micro.Common.Model;

namespace Micro.SOAP.Model.Response
{
    [DataContract]
    public class PieceResponse : BaseResponse
    {
        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string MainImage { get; set; }

        [DataMember]
        public string SmallDescription { get; set; }

        [DataMember]
        public string Description { get; set; }
        /// <summary>
        /// HtmlDescription is a separate string from Description, so plain text and HTML text
        /// travel side by side.
        /// </summary>
        [DataMember]
        public string HtmlDescription { get; set; }
        
        [DataMember]
        public string Info { get; set; }

        [DataMember]
        public int Quantity { get; set; }

        [DataMember]
        public bool IsUnique { get; set; }

        [DataMember]
        public bool IsSold { get; set; }

        [DataMember]
        public bool IsInquiry { get; set; }
        [DataMember]
        public bool IsBuyNow { get; set; }
        

        [DataMember]
        public int Year { get; set; }

        /// <summary>
        /// Price is a decimal, which keeps exact decimal fractions such as 12.50 without binary
        /// rounding.
        /// </summary>
        [DataMember]
        public decimal Price { get; set; }
        [DataMember]
        public bool IsLandscape { get; set; }

        [DataMember]
        public ArtistResponse Artist { get; set; }

        [DataMember]
        public TitleResponse Category{ get; set; }

        [DataMember]
        public GalleryResponse Gallery { get; set; }

        [DataMember]
        public List<SlideResponse> Slides { get; set; }

	}
}
