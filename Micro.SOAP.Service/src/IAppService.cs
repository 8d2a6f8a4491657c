/*
 * Declares the SOAP operations that Program hosts through AppService and that HostTests reach with
 * a ChannelFactory over BasicHttpBinding. Each takes one request object and answers a Response
 * envelope; before the call runs, the ValidateDataAnnotationsBehavior that Program adds checks
 * that request against its data annotations. Lookups by id take IdRequest, paged lists take
 * ItemAllRequest, and the unpaged lists take BaseRequestV2 with its query and featured filter.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Micro.Common.Model;
using Micro.SOAP.Model.Request;
using Micro.SOAP.Model.Response;

namespace Micro.SOAP.Contract
{
    /// <summary>
    /// The operations that AppService offers over SOAP.
    /// </summary>
    [ServiceContract]
    public interface IAppService
    {
        [OperationContract]
        Response<ContentResponse> GetContentByKey(ContentRequest request);

        [OperationContract]
        Response<PieceResponse> GetPiece(IdRequest request);

        [OperationContract]
        Response<GetAllPiecesResponse> GetAllPieces(ItemAllRequest request);

        /// <summary>
        /// Writes such as this answer only whether they succeeded, as Response&lt;bool&gt;.
        /// </summary>
        [OperationContract]
        Response<bool> CreatePieceInquiry(PieceInquiryRequest request);

        [OperationContract]
        Response<PieceCategoriesResponse> GetPieceCategories(BaseRequestV2 request);

        [OperationContract]
        Response<ArtistResponse> GetArtist(IdRequest request);

        [OperationContract]
        Response<GetAllArtistsResponse> GetAllArtists(ItemAllRequest request);

        [OperationContract]
        Response<GalleryResponse> GetGallery(IdRequest request);

        [OperationContract]
        Response<GetAllGalleriesResponse> GetAllGalleries(ItemAllRequest request);

        [OperationContract]
        Response<SearchResponse> SearchItems(SearchRequest request);

        /// <summary>
        /// The tests call this with Id left at 0 and still receive the stored row.
        /// </summary>
        [OperationContract]
        Response<ContactInfoResponse> GetContactInfo(IdRequest request);

        [OperationContract]
        Response<bool> CreateContactInquiry(ContactInquiryRequest request);

        [OperationContract]
        Response<AdsResponse> GetAllAds(BaseRequestV2 request);

        [OperationContract]
        Response<bool> IncrementAd(IdRequest request);

        [OperationContract]
        Response<CorporateResponse> GetCorporateByTag(TagRequest request);

        /// <summary>
        /// Answers a plain list in Data rather than a response object with paging.
        /// </summary>
        [OperationContract]
        Response<List<FeaturedOnResponse>> GetFeaturedOn(BaseRequestV2 request);

        [OperationContract]
        Response<List<SocialResponse>> GetSocial(BaseRequestV2 request);

        [OperationContract]
        Response<bool> SubscribeNewsletter(SubscribeNewsletterRequest request);
    }
}
