/*
 * Defines four response contracts for corporate page data: social links, featured-on entries with
 * logos, key/value info pairs, and a page response. The page response holds a tag, a page name, a
 * main description, a banner image and a list of the key/value pairs. CorporateResponse is the
 * only class here that refers to another one; SocialResponse and FeaturedOnResponse stand alone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Micro.Common.Model;

namespace Micro.SOAP.Model.Response
{
    [DataContract]
    public class SocialResponse : BaseResponse
    {
        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Link { get; set; }


	}

    [DataContract]
    public class FeaturedOnResponse : BaseResponse
    {
        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Logo { get; set; }


	}

    [DataContract]
    public class CorporateInfoResponse : BaseResponse
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Value { get; set; }
    }

    [DataContract]
    public class CorporateResponse : BaseResponse
    {
        [DataMember]
        public string Tag { get; set; }
        
        [DataMember]
        public string Page { get; set; }

        [DataMember]
        public string MainDescription { get; set; }

        [DataMember]
        public string BannerImage { get; set; }

        /// <summary>
        /// CorporateInfos stays null unless the producer sets it, so callers should not assume an
        /// empty list.
        /// </summary>
        [DataMember]
        public List<CorporateInfoResponse> CorporateInfos { get; set; }
    }
}
