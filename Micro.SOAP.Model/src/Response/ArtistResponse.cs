/*
 * Response contract for one artist: text details, an optional birth date, category and country as
 * TitleResponse objects, social links and the artist's pieces. PieceResponse in turn holds an
 * ArtistResponse, so the two types can nest inside each other.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Micro.Common.Model;

namespace Micro.SOAP.Model.Response
{
    [DataContract]
    public class ArtistResponse : BaseResponse
    {
        [DataMember]
        public string Title { get; set; }

        /// <summary>
        /// DOB is nullable, so an unknown birth date serializes as null rather than
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime? DOB { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Position { get; set; }

        [DataMember]
        public string MainImage { get; set; }

        [DataMember]
        public TitleResponse Category { get; set; }

        [DataMember]
        public TitleResponse Country { get; set; }

        [DataMember]
        public string FacebookLink { get; set; }
        [DataMember]
        public string InstagramLink { get; set; }
        [DataMember]
        public string TwitterLink { get; set; }
        [DataMember]
        public List<PieceResponse> Pieces{ get; set; }
    }
}
