/*
 * Answers the service calls of the IAppService contract by reading published, non-deleted rows
 * through one shared unit of work, mapping them into response objects, and recording inquiries,
 * newsletter sign-ups and ad clicks. Every public method follows the same sequence: the Response
 * starts as Failed, a LogModel brackets the work, the query and mapping run inside try, and
 * finally closes the log and fills an empty Message with the Status name. Image paths become links
 * by prefixing the ImageBaseUrl setting, and the paging, link and recipient settings are read from
 * app settings each time a property is accessed. The two inquiry methods save their row first and
 * only then build and send an HTML notification mail. Read methods report an exception as Error,
 * while the four write methods leave it as Failed.
 */
using Micro.Common;
using Micro.Common.Log;
using Micro.Common.Model;
using Micro.DBContext.Model.Models;
using Micro.DBContext.Models;
using Micro.Repository.Core;
using Micro.SOAP.Model;
using Micro.SOAP.Model.Response;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using DevTrends.WCFDataAnnotations;
using Micro.SOAP.Contract;
using Micro.SOAP.Model.Request;
using Micro.Sender;
using System.Text.RegularExpressions;
using Micro.Sender.Request;

namespace Micro.SOAP.Service
{
    /// <summary>
    /// Data-annotation rules on the request types are checked by this behaviour before a method
    /// body runs.
    /// </summary>
    [ValidateDataAnnotationsBehavior]
    public class AppService :  IAppService, IDisposable
    {
        /// <summary>
        /// One context and unit of work is created per AppService instance and shared by every call
        /// that instance serves.
        /// </summary>
        private IUnitOfWork unitOfWork = new UnitOfWork<AppDBContext>(new AppDBContext());
        private UnixTimeStamp unixTimeStamp = new UnixTimeStamp();
        /// <summary>
        /// Used by the two inquiry methods, which call Send once per accepted inquiry and pass the
        /// EmailTo setting as the recipient; one engine lives as long as the service instance.
        /// </summary>
        private EmailEngine EmailEngine = new EmailEngine();
        /// <summary>
        /// Used only when the DefaultLanguage app setting is absent.
        /// </summary>
        private string defaultLanguage = "en";

        /// <summary>
        /// Fallback for FeaturedItemsCount when its setting is missing or is not a whole number.
        /// </summary>
        private const int defaultFeaturedItemsCount = 10;
        /// <summary>
        /// Fallback for the PageSize property; a list request reaches it only when its own page
        /// size is zero or negative and the setting is absent or unparsable.
        /// </summary>
        private const int defaultPageSize = 10;
        /// <summary>
        /// Page 1 is used when a list request asks for page zero or below, and SearchItems always
        /// queries this page for all three of its result sets.
        /// </summary>
        private const int defaultPageNumber = 1;

        /// <summary>
        /// Called by the host when it releases this instance; disposes the unit of work and its
        /// context.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)unitOfWork).Dispose();
        }

        #region Properties
        /// <summary>
        /// The presence test compares keys with string.Equals, which is ordinal and case-sensitive,
        /// so a key written in different case counts as absent here and in every other setting
        /// property below.
        /// </summary>
        public string DefaultLanguage
        {
            get
            {
                string defaultLang = defaultLanguage;

                // Settings are read on every access, so a changed config value is picked up
                // without caching. An absent key falls back to the default.
                if (ConfigurationManager.AppSettings.AllKeys.Where(x => x.Equals("DefaultLanguage")).Count() > 0)
                {
                    // A key that is present with an empty value returns the empty string rather
                    // than "en", because only the key's presence is tested.
                    defaultLang = ConfigurationManager.AppSettings["DefaultLanguage"];
                }

                return defaultLang;
            }
        }
        /// <summary>
        /// Prefixed by plain concatenation to every stored image path the methods return, so the
        /// setting must carry its own trailing separator. Each mapped image field reads the setting
        /// again through this getter, so a page of 10 pieces with artist and gallery images reads
        /// it many times.
        /// </summary>
        public string ImageBaseUrl
        {
            get
            {
                // Without the ImageBaseUrl setting, image fields are returned as the bare stored
                // paths.
                string ImageUrl = string.Empty;

                // A present key with an empty value gives an empty prefix, the same result as an
                // absent key.
                if (ConfigurationManager.AppSettings.AllKeys.Where(x => x.Equals("ImageBaseUrl")).Count() > 0)
                {
                    ImageUrl = ConfigurationManager.AppSettings["ImageBaseUrl"];
                }

                return ImageUrl;
            }
        }
        /// <summary>
        /// Read only by CreatePieceInquiry as the first part of the piece link in its notification
        /// mail; an absent key leaves the link as just the detail path followed by the piece id.
        /// </summary>
        public string WebsiteBaseUrl
        {
            get
            {
                string websiteBaseUrl = string.Empty;
                if (ConfigurationManager.AppSettings.AllKeys.Where(x => x.Equals("WebsiteBaseUrl")).Count() > 0)
                {
                    websiteBaseUrl = ConfigurationManager.AppSettings["WebsiteBaseUrl"];
                }
                return websiteBaseUrl;
            }
        }
        /// <summary>
        /// Sits between WebsiteBaseUrl and the piece id in the inquiry mail link, with nothing
        /// inserted between the three parts.
        /// </summary>
        public string PieceDetailPath
        {
            get
            {
                string pieceDetailPath = string.Empty;
                if (ConfigurationManager.AppSettings.AllKeys.Where(x => x.Equals("PieceDetailPath")).Count() > 0)
                {
                    pieceDetailPath = ConfigurationManager.AppSettings["PieceDetailPath"];
                }
                return pieceDetailPath;
            }
        }
        /// <summary>
        /// Both inquiry methods pass this value as the recipient of their notification mail, read
        /// afresh on each call.
        /// </summary>
        public string EmailTo
        {
            get
            {
                // With no EmailTo setting, the recipient is empty.
                string emailTo = string.Empty;
                if (ConfigurationManager.AppSettings.AllKeys.Where(x => x.Equals("EmailTo")).Count() > 0)
                {
                    emailTo = ConfigurationManager.AppSettings["EmailTo"];
                }
                return emailTo;
            }
        }
        /// <summary>
        /// Returns the EmailToBcc setting when its key is present and an empty string otherwise.
        /// </summary>
        public string EmailToBcc
        {
            get
            {
                string emailTo = string.Empty;
                if (ConfigurationManager.AppSettings.AllKeys.Where(x => x.Equals("EmailToBcc")).Count() > 0)
                {
                    emailTo = ConfigurationManager.AppSettings["EmailToBcc"];
                }
                return emailTo;
            }
        }
        /// <summary>
        /// A missing or non-numeric value falls back to 10. Numeric values, including 0 or
        /// negatives, are used unchanged.
        /// </summary>
        public int FeaturedItemsCount
        {
            get
            {
                // Starting at 10 means an absent key returns the default without any parsing.
                int count = defaultFeaturedItemsCount;

                if (ConfigurationManager.AppSettings.AllKeys.Where(x => x.Equals("FeaturedItemsCount")).Count() > 0)
                {
                    // TryParse writes 0 on failure, so the default must be restored here.
                    if (!int.TryParse(ConfigurationManager.AppSettings["FeaturedItemsCount"], out count))
                    {
                        count = defaultFeaturedItemsCount;
                    }
                }

                // For example, a setting "abc" gives 10, "0" gives 0, and "25" gives 25.
                return count;
            }
        }
        /// <summary>
        /// GetAllPieces, GetAllArtists and GetAllGalleries use this as the page size when a request
        /// sends zero or less; SearchItems uses fixed sizes instead.
        /// </summary>
        public int PageSize
        {
            get
            {
                int count = defaultPageSize;
                if (ConfigurationManager.AppSettings.AllKeys.Where(x => x.Equals("PageSize")).Count() > 0)
                {
                    // TryParse sets count to 0 on failure; the default is restored so a bad
                    // setting still gives 10.
                    if (!int.TryParse(ConfigurationManager.AppSettings["PageSize"], out count))
                    {
                        count = defaultPageSize;
                    }
                }
                // For example, "abc" yields 10, while "-5" parses and is returned as -5.
                return count;
            }
        }
        #endregion

        #region ContentItem
        /// <summary>
        /// Looks up one Miscellaneous row by exact key and returns its id, key and value; unlike
        /// the other lookups, no published or deleted condition is applied to these rows.
        /// </summary>
        public Response<ContentResponse> GetContentByKey(ContentRequest request)
        {
            Response<ContentResponse> response = new Response<ContentResponse>();
            ContentResponse data = null;
            // Status starts as Failed, so a lookup that finds nothing returns Failed with Data
            // null rather than Error.
            response.Status = (int)Status.Failed;

            // The log is given the request and the same response instance that the method fills in
            // afterwards.
            LogModel<object, object> log = new LogModel<object, object>
            {
                Input = request,
                Output = response,
            };
            // BeginLog and EndLog bracket the call, with EndLog in finally so every path closes
            // the log entry.
            log.BeginLog();
            try
            {

                // If several rows share the key, the first one returned is used. No match leaves
                // Status Failed with Data null.
                var item = unitOfWork.GetRepository<Miscellaneous, Miscellaneous>().Get(x => x.key == request.Key).FirstOrDefault();

                // Success is set only inside this branch, after every field has been copied from
                // the row.
                if (item != null)
                {
                    data = new ContentResponse();
                    data.Id = item.id;
                    data.Key = item.key;
                    data.Value = item.value;
                    response.Status = (int)Status.Success;
                }

                // Data is assigned on both paths of the check, so an unknown key returns Data null
                // together with Status Failed.
                response.Data = data;
            }
            catch (Exception ex)
            {
                // Any exception from the query or the mapping turns the result into Error, and
                // Data is not assigned on this path because the assignment above is the last step
                // of the try.
                response.Status = (int)Status.Error;
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                // Any outcome that did not set its own message gets the Status enum name, such as
                // "Success", "Failed" or "Error".
                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    // This runs in finally, so it applies even after an exception.
                    response.Message = Enum.GetName(typeof(Status), response.Status);
                }
            }

            return response;
        }
        #endregion


        #region PieceItem
        /// <summary>
        /// Returns one published, non-deleted piece with its category, artist, gallery and slides,
        /// plus up to five other pieces from the same artist and the same gallery; a hidden or
        /// unknown id gives Failed with Data null.
        /// </summary>
        public Response<PieceResponse> GetPiece(IdRequest request)
        {
            Response<PieceResponse> response = new Response<PieceResponse>();
            PieceResponse data = null;
            response.Status = (int)Status.Failed;

            LogModel<object, object> log = new LogModel<object, object>
            {
                Input = request,
                Output = response,
            };
            log.BeginLog();
            try
            {

                // The include list must cover every navigation the mapping below walks: related
                // pieces through Artist.Pieces and Gallery.Pieces, plus the slide rows. Dropping a
                // path leaves those collections unloaded when they are mapped.
                var item = unitOfWork.GetRepository<Piece, Piece>().Get(x => x.id == request.Id && x.isPublished && !x.isDeleted, null, "PieceCategory, Artist, Artist.Pieces, Gallery, Gallery.Pieces, PieceGalleries").FirstOrDefault();

                // The piece and its included relations are already loaded here, so the nested
                // published checks and Take calls below run in memory on those collections.
                if (item != null)
                {
                    data = new PieceResponse();
                    data.Id = item.id;
                    data.Title = item.title;
                    // A null mainImage concatenates as an empty string, so such a piece reports
                    // the bare ImageBaseUrl as its image.
                    data.MainImage = ImageBaseUrl + item.mainImage;
                    data.SmallDescription = item.smallDescription;
                    data.Description = item.description;
                    data.HtmlDescription = item.htmlDescription;
                    data.Info = item.info;
                    data.Quantity = item.quantity;
                    data.IsUnique = item.isUnique;
                    data.IsSold = item.isSold;
                    data.IsInquiry = item.isInquiry;
                    data.IsBuyNow = item.isBuyNow ;
                    // Only the year of the piece date is exposed; month and day are dropped.
                    data.Year = item.date.Year;
                    data.Price = item.price;
                    // A piece with no orientation stored is reported as not landscape.
                    data.IsLandscape = item.isLandscape.HasValue ? item.isLandscape.Value : false;
                    // The artist's other pieces exclude the requested piece and unpublished or
                    // deleted ones. They are capped at 5 in store order, whereas the gallery list
                    // below is ordered by priority first.
                    data.Artist = (item.Artist == null || item.Artist.isDeleted || !item.Artist.isPublished) ? null : new ArtistResponse()
                    {
                        Id = item.Artist.id,
                        Title = item.Artist.title,
                        MainImage = ImageBaseUrl + item.Artist.mainImage,
                        Description = item.Artist.description,
                        Position = item.Artist.Position,
                        DOB = item.Artist.dob,
                        FacebookLink = item.Artist.facebookLink,
                        InstagramLink = item.Artist.instagramLink,
                        TwitterLink = item.Artist.twitterLink,
                        Pieces = item.Artist.Pieces.Where(y => y.id != item.id && y.isPublished && !y.isDeleted).Select(y => new PieceResponse()
                        {
                            Id = y.id,
                            Title = y.title,
                            MainImage = ImageBaseUrl + y.mainImage,
                            SmallDescription = y.smallDescription,
                            Description = y.description,
                            HtmlDescription = y.htmlDescription,
                            Info = y.info,
                            Quantity = y.quantity,
                            IsUnique = y.isUnique,
                            IsSold = y.isSold,
                            IsInquiry = y.isInquiry,
                            IsBuyNow = y.isBuyNow,
                            Year = y.date.Year,
                            Price = y.price,
                            IsLandscape = y.isLandscape ?? false,
                            Category = (y.PieceCategory == null || y.PieceCategory.isDeleted == true || y.PieceCategory.isPublished == false) ? null : new TitleResponse()
                            {
                                Id = y.PieceCategory.id,
                                Title = y.PieceCategory.title
                            }
                        }).Take(5).ToList()
                    };
                    // isDeleted and isPublished are nullable on categories; as in GetPieceCategories,
                    // an unset flag counts as published and not deleted.
                    data.Category = (item.PieceCategory == null || item.PieceCategory.isDeleted == true || item.PieceCategory.isPublished == false) ? null : new TitleResponse()
                    {
                        Id = item.PieceCategory.id,
                        Title = item.PieceCategory.title
                    };
                    // A missing, unpublished or deleted gallery yields null here. Related gallery
                    // pieces keep only published, non-deleted ones other than the current piece;
                    // with eight such pieces at priorities 1 to 8, those at priorities 1 to 5 are
                    // returned.
                    data.Gallery = (item.Gallery == null || item.Gallery.isDeleted || !item.Gallery.isPublished) ? null : new GalleryResponse()
                    {
                        Id = item.Gallery.id,
                        Title = item.Gallery.title,
                        Description = item.Gallery.description,
                        Image = ImageBaseUrl + item.Gallery.image,
                        Location = item.Gallery.location,
                        Pieces = item.Gallery.Pieces.Where(y => y.id != item.id && y.isPublished && !y.isDeleted).OrderBy(y => y.priority).Select(y => new PieceResponse()
                        {
                            Id = y.id,
                            Title = y.title,
                            MainImage = ImageBaseUrl + y.mainImage,
                            SmallDescription = y.smallDescription,
                            Description = y.description,
                            HtmlDescription = y.htmlDescription,
                            Info = y.info,
                            Quantity = y.quantity,
                            IsUnique = y.isUnique,
                            IsSold = y.isSold,
                            IsInquiry = y.isInquiry,
                            IsBuyNow = y.isBuyNow,
                            Year = y.date.Year,
                            Price = y.price,
                            IsLandscape = y.isLandscape ?? false,
                            Category = (y.PieceCategory == null || y.PieceCategory.isDeleted == true || y.PieceCategory.isPublished == false) ? null : new TitleResponse()
                            {
                                Id = y.PieceCategory.id,
                                Title = y.PieceCategory.title
                            }
                        }).Take(5).ToList()
                    };
                    // pieceId is nullable, and .Value requires every published slide row here to
                    // carry a piece id, or the call ends in Error.
                    data.Slides = item.PieceGalleries.Where(x => x.isPublished && !x.isDeleted).Select(x => new SlideResponse()
                    {
                        Id = x.id,
                        Image = ImageBaseUrl + x.image,
                        ItemId = x.pieceId.Value
                    }).ToList();

                    // Status changes to Success only after every nested list has been built, so a
                    // throw in any mapping step ends in Error with no partial success.
                    response.Status = (int)Status.Success;
                }

                response.Data = data;
            }
            catch (Exception ex)
            {
                response.Status = (int)Status.Error;
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    response.Message = Enum.GetName(typeof(Status), response.Status);
                }
            }

            return response;
        }
        /// <summary>
        /// Returns one page of published pieces filtered by the optional request fields and ordered
        /// by ascending priority, then newest first, each with its category, artist, gallery and
        /// slides.
        /// </summary>
        public Response<GetAllPiecesResponse> GetAllPieces(ItemAllRequest request)
        {
            Response<GetAllPiecesResponse> response = new Response<GetAllPiecesResponse>();
            // The response object exists before the try but is attached to the response only near
            // its end, so an exception leaves Data unassigned.
            GetAllPiecesResponse data = new GetAllPiecesResponse();
            response.Status = (int)Status.Failed;

            LogModel<object, object> log = new LogModel<object, object>
            {
                Input = request,
                Output = response,
            };
            log.BeginLog();
            try
            {
                // Non-positive paging values are replaced in the request object itself before
                // querying, so later lines read the adjusted values.
                if (request.PageNumber <= 0)
                {
                    request.PageNumber = defaultPageNumber;
                }
                if (request.PageSize <= 0)
                {
                    // The fallback comes from the PageSize app setting, which is used as-is
                    // without a range check. A configured value of 0 or below reaches the
                    // repository and the TotalPages division unchanged.
                    request.PageSize = PageSize;
                }
                // GetAll fills this through ref, and the code treats it as the count of all
                // matching rows across pages when it sets TotalCount and TotalPages.
                int totalCount = 0;

                // Every filter is optional. A null flag or id, or an empty Query, turns its clause
                // into true. Query is matched as a substring of title, descriptions, artist title
                // or gallery title.
                var items = unitOfWork.GetRepository<Piece, Piece>().GetAll(ref totalCount, x => x.isPublished && !x.isDeleted &&
                    (request.IsFeatured.HasValue ? x.isFeatured == request.IsFeatured.Value : true) &&
                    (request.GalleryId.HasValue ? x.galleryId == request.GalleryId.Value : true) &&
                    (request.ArtistId.HasValue ? x.artistId == request.ArtistId.Value : true) &&
                    (request.PieceCategoryId.HasValue ? x.categoryId == request.PieceCategoryId.Value : true) &&
                    (!string.IsNullOrEmpty(request.Query) ? x.title.Contains(request.Query) || x.description.Contains(request.Query) || x.smallDescription.Contains(request.Query) || x.Artist.title.Contains(request.Query) || x.Gallery.title.Contains(request.Query) : true),
                    q => q.OrderBy(x => x.priority).ThenByDescending(x => x.dateCreated), "PieceCategory, Artist, Gallery, PieceGalleries", request.PageNumber, request.PageSize).ToList();

                // Paging fields are filled only when the requested page has rows. A page number
                // past the last page returns an empty Pieces list with TotalCount, PageNumber,
                // PageSize and TotalPages left at their defaults, even though matching items
                // exist.
                if (items != null && items.Count > 0)
                {
                    // TotalCount is the count reported through ref, not the number of rows on this
                    // page, which is at most PageSize.
                    data.TotalCount = totalCount;
                    data.PageNumber = request.PageNumber;
                    data.PageSize = request.PageSize;
                    // The count is converted to decimal before dividing so the fraction survives
                    // and Math.Ceiling rounds a partial last page up. For example, 23 items at 10
                    // per page gives 2.3, which becomes 3 pages. If PageSize resolves to zero,
                    // this division throws, and the call reports Error.
                    data.TotalPages = Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(totalCount) / request.PageSize));
                    // Artists here carry no piece list, and galleries carry neither pieces nor
                    // slides; only the piece's own slide rows are included. A piece whose
                    // PieceGalleries is null or empty gets an empty Slides list, and every
                    // published slide row needs a piece id for the Value read.
                    data.Pieces = items.Select(x => new PieceResponse()
                    {
                        Id = x.id,
                        Title = x.title,
                        MainImage = ImageBaseUrl + x.mainImage,
                        SmallDescription = x.smallDescription,
                        Description = x.description,
                        HtmlDescription = x.htmlDescription,
                        Info = x.info,
                        Quantity = x.quantity,
                        IsUnique = x.isUnique,
                        IsSold = x.isSold,
                        IsInquiry = x.isInquiry,
                        IsBuyNow = x.isBuyNow,
                        Year = x.date.Year,
                        Price = x.price,
                        IsLandscape = x.isLandscape ?? false,
                        Category = (x.PieceCategory == null || x.PieceCategory.isDeleted == true || x.PieceCategory.isPublished == false) ? null : new TitleResponse()
                        {
                            Id = x.PieceCategory.id,
                            Title = x.PieceCategory.title
                        },
                        Artist = (x.Artist == null || x.Artist.isDeleted || !x.Artist.isPublished) ? null : new ArtistResponse()
                        {
                            Id = x.Artist.id,
                            Title = x.Artist.title,
                            MainImage = ImageBaseUrl + x.Artist.mainImage,
                            Description = x.Artist.description,
                            Position = x.Artist.Position,
                            DOB = x.Artist.dob,
                            FacebookLink = x.Artist.facebookLink,
                            InstagramLink = x.Artist.instagramLink,
                            TwitterLink = x.Artist.twitterLink
                        },
                        Gallery = (x.Gallery == null || x.Gallery.isDeleted || !x.Gallery.isPublished) ? null : new GalleryResponse()
                        {
                            Id = x.Gallery.id,
                            Title = x.Gallery.title,
                            Description = x.Gallery.description,
                            Image = ImageBaseUrl + x.Gallery.image,
                            Location = x.Gallery.location,
                        },
                        Slides = (x.PieceGalleries != null && x.PieceGalleries.Any()) ? x.PieceGalleries.Where(y => y.isPublished && !y.isDeleted).Select(y => new SlideResponse()
                        {
                            Id = y.id,
                            Image = ImageBaseUrl + y.image,
                            ItemId = y.pieceId.Value
                        }).ToList() : new List<SlideResponse>()
                    }).ToList();
                }
                // The list is always non-null in a successful response, so an empty page
                // serialises as an empty list.
                if(data.Pieces == null)
                {
                    data.Pieces = new List<PieceResponse>();
                }
                response.Data = data;
                // Success is reported even when no piece matches, with an empty Pieces list.
                response.Status = (int)Status.Success;
            }
            catch (Exception ex)
            {
                response.Status = (int)Status.Error;
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    response.Message = Enum.GetName(typeof(Status), response.Status);
                }
            }

            return response;
        }
        /// <summary>
        /// Records an inquiry about a published piece and mails its details to the EmailTo
        /// recipient; Data becomes true only after both the save and the send complete.
        /// </summary>
        public Response<bool> CreatePieceInquiry(PieceInquiryRequest request)
        {
            Response<bool> response = new Response<bool>();
            bool data = false;
            response.Status = (int)Status.Failed;

            LogModel<object, object> log = new LogModel<object, object>
            {
                Input = request,
                Output = response,
            };
            log.BeginLog();
            try
            {
                // Timestamps are stored in UTC, not server local time.
                var timestamp = DateTime.UtcNow;
                
                // The piece is fetched before the text fields are checked, so a request with blank
                // fields still queries the database before it is rejected.
                var piece = unitOfWork.GetRepository<Piece, Piece>().Get(x => x.id == request.PieceId && x.isPublished && !x.isDeleted).FirstOrDefault();

                // All four text fields must be non-blank, and the piece must exist, be published
                // and not be deleted. Otherwise nothing is saved or sent and the caller gets
                // "Missing Values." with Status Failed.
                if (!string.IsNullOrWhiteSpace(request.Name) && !string.IsNullOrWhiteSpace(request.Email) && !string.IsNullOrWhiteSpace(request.PhoneNumber) && !string.IsNullOrWhiteSpace(request.Message) && piece != null)
                {
                    // pieceId is taken from the loaded piece, which has the requested id because
                    // the lookup matched on it.
                    var item = new PieceInquiry()
                    {
                        name = request.Name,
                        dateCreated = timestamp,
                        email = request.Email,
                        phoneNumber = request.PhoneNumber,
                        message = request.Message,
                        pieceId = piece.id
                    };

                    // Create only stages the row and SaveChanges writes it; because both run
                    // before the mail, a failed save stops the call before anything is sent.
                    unitOfWork.GetRepository<PieceInquiry, PieceInquiry>().Create(item);
                    unitOfWork.SaveChanges();

                    #region Email
                    // The body is HTML built by appending paragraphs in a fixed order: greeting,
                    // introduction, the four submitted fields, the piece link and the sign-off.
                    string emailBody = "<p>Dear Sirs,</p><br/>";
                    emailBody += "<p>Kindly note that a new inquiry took place with the following details : </p>";
                    // User input is HTML-encoded because the body is built as HTML. A name
                    // containing "<b>" then shows literally instead of changing the mail layout.
                    emailBody += "<p>Name : " + System.Net.WebUtility.HtmlEncode(request.Name) + "</p>";
                    emailBody += "<p>Email : " + System.Net.WebUtility.HtmlEncode(request.Email) + "</p>";
                    emailBody += "<p>Phone Number : " + System.Net.WebUtility.HtmlEncode(request.PhoneNumber) + "</p>";
                    emailBody += "<p>Message : " + System.Net.WebUtility.HtmlEncode(request.Message) + "</p>";
                    // The piece link is plain concatenation, so the two settings must carry their
                    // own separators. A base ending in "/" plus a path ending in "/" plus id 42
                    // gives a link ending in "/42".
                    emailBody += "<p>Piece : " + WebsiteBaseUrl + PieceDetailPath + request.PieceId.ToString() + "</p>";
                    emailBody += "<br /><p> Best,</p> ";
                    // The inquiry is already saved at this point. If sending throws, the catch
                    // leaves Status at Failed and Data false, and Message becomes "Failed", so the
                    // caller is told it failed while the row stays stored.
                    EmailEngine.Send(new EmailRequest() { Body = emailBody, EmailTo = EmailTo, Subject = "Piece Inquiry" });
                    #endregion

                    // Reached only when Send returns without throwing.
                    data = true;

                    // Setting a message here keeps the finally block from replacing it with the
                    // Status name "Success".
                    response.Message = "Your inquiry has been submitted successfully, we'll get back to you the soonest.";
                    response.Status = (int)Status.Success;
                }
                else
                {
                    // No row is stored and no mail is sent on this path, and Data stays false.
                    response.Message = "Missing Values.";
                }

                response.Data = data;
            }
            catch (Exception ex)
            {
                // Unlike the read methods, this catch does not set Status to Error, so any
                // exception is reported as Failed.
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    response.Message = Enum.GetName(typeof(Status), response.Status);
                }
            }

            return response;
        }
        #endregion

        #region PieceCategories
        /// <summary>
        /// Lists the id and title of every category that is not explicitly unpublished or deleted,
        /// in store order and with no paging.
        /// </summary>
        public Response<PieceCategoriesResponse> GetPieceCategories(BaseRequestV2 request)
        {
            Response<PieceCategoriesResponse> response = new Response<PieceCategoriesResponse>();
            PieceCategoriesResponse data = new PieceCategoriesResponse();
            response.Status = (int)Status.Failed;

            LogModel<object, object> log = new LogModel<object, object>
            {
                Input = request,
                Output = response,
            };
            log.BeginLog();
            try
            {
                // Here a null isPublished counts as published and a null isDeleted counts as not
                // deleted, as in the other methods that read these flags.
                var pieceCategories = unitOfWork.GetRepository<PieceCategory, PieceCategory>().Get(x => (x.isPublished.HasValue ? x.isPublished.Value : true) && (x.isDeleted.HasValue ? !x.isDeleted.Value : true));
                if (pieceCategories != null)
                {
                    var categories = pieceCategories.ToList();
                    // When no category qualifies, Categories keeps whatever value the new response
                    // object holds, and the call still returns Success.
                    if (categories != null && categories.Count > 0)
                    {
                        data.Categories = categories.Select(x => new PieceCategoryResponse()
                        {
                            Id = x.id,
                            Title = x.title,
                        }).ToList();
                    }
                }

                if (data == null)
                {
                    data = new PieceCategoriesResponse();
                }
                response.Data = data;
                response.Status = (int)Status.Success;
            }
            catch (Exception ex)
            {
                response.Status = (int)Status.Error;
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    response.Message = Enum.GetName(typeof(Status), response.Status);
                }
            }

            return response;
        }
        #endregion

        #region ArtistItem
        /// <summary>
        /// Returns one published, non-deleted artist with its category, country and published
        /// pieces; an unknown or hidden id gives Failed with Data null.
        /// </summary>
        public Response<ArtistResponse> GetArtist(IdRequest request)
        {
            Response<ArtistResponse> response = new Response<ArtistResponse>();
            ArtistResponse data = null;
            response.Status = (int)Status.Failed;

            LogModel<object, object> log = new LogModel<object, object>
            {
                Input = request,
                Output = response,
            };
            log.BeginLog();
            try
            {

                // Pieces.PieceCategory is included because each returned piece carries its
                // category.
                var item = unitOfWork.GetRepository<Artist, Artist>().Get(x => x.id == request.Id && x.isPublished && !x.isDeleted, null, "ArtistCategory, Country, Pieces, Pieces.PieceCategory").FirstOrDefault();

                if (item != null)
                {
                    data = new ArtistResponse();
                    data.Id = item.id;
                    data.Title = item.title;
                    data.Description = item.description;
                    data.Position = item.Position;
                    data.MainImage = ImageBaseUrl + item.mainImage;
                    data.DOB = item.dob;
                    data.FacebookLink = item.facebookLink;
                    data.InstagramLink = item.instagramLink;
                    data.TwitterLink = item.twitterLink;
                    // ArtistCategory and Country flags are nullable; an unset flag counts as
                    // published and not deleted.
                    data.Category = (item.ArtistCategory == null || item.ArtistCategory.isPublished == false || item.ArtistCategory.isDeleted == true) ? null : new TitleResponse()
                    {
                        Id = item.ArtistCategory.id,
                        Title = item.ArtistCategory.title
                    };
                    data.Country = (item.Country == null || item.Country.isPublished == false || item.Country.isDeleted == true) ? null : new TitleResponse()
                    {
                        Id = item.Country.id,
                        Title = item.Country.title
                    };
                    // All published pieces of the artist are returned, with no cap, ordered by
                    // priority and then newest first.
                    data.Pieces = (item.Pieces != null && item.Pieces.Any()) ? item.Pieces.Where(y => y.isPublished && !y.isDeleted).OrderBy(y => y.priority).ThenByDescending(y => y.dateCreated).Select(y => new PieceResponse()
                    {
                        Id = y.id,
                        Title = y.title,
                        MainImage = ImageBaseUrl + y.mainImage,
                        SmallDescription = y.smallDescription,
                        Description = y.description,
                        HtmlDescription = y.htmlDescription,
                        Info = y.info,
                        Quantity = y.quantity,
                        IsUnique = y.isUnique,
                        IsSold = y.isSold,
                        IsInquiry = y.isInquiry,
                        IsBuyNow = y.isBuyNow,
                        Year = y.date.Year,
                        Price = y.price,
                        IsLandscape = y.isLandscape ?? false,
                        Category = (y.PieceCategory == null || y.PieceCategory.isPublished == false || y.PieceCategory.isDeleted == true) ? null : new TitleResponse()
                        {
                            Id = y.PieceCategory.id,
                            Title = y.PieceCategory.title
                        }
                    }).ToList() : new List<PieceResponse>();

                    response.Status = (int)Status.Success;
                }

                response.Data = data;
            }
            catch (Exception ex)
            {
                response.Status = (int)Status.Error;
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    response.Message = Enum.GetName(typeof(Status), response.Status);
                }
            }

            return response;
        }
        /// <summary>
        /// Returns one page of published artists, optionally filtered by IsFeatured and Query,
        /// ordered by priority and then newest first, each with category and country but without
        /// pieces.
        /// </summary>
        public Response<GetAllArtistsResponse> GetAllArtists(ItemAllRequest request)
        {
            Response<GetAllArtistsResponse> response = new Response<GetAllArtistsResponse>();
            GetAllArtistsResponse data = new GetAllArtistsResponse();
            response.Status = (int)Status.Failed;

            LogModel<object, object> log = new LogModel<object, object>
            {
                Input = request,
                Output = response,
            };
            log.BeginLog();
            try
            {
                // Non-positive page number and size fall back to 1 and the configured PageSize.
                if (request.PageNumber <= 0)
                {
                    request.PageNumber = defaultPageNumber;
                }
                if (request.PageSize <= 0)
                {
                    request.PageSize = PageSize;
                }
                int totalCount = 0;

                // Artist search matches Query as a substring of title or description only.
                var items = unitOfWork.GetRepository<Artist, Artist>().GetAll(ref totalCount, x => x.isPublished && !x.isDeleted && (request.IsFeatured.HasValue ? x.isFeatured == request.IsFeatured.Value : true) && (!string.IsNullOrEmpty(request.Query) ? x.title.Contains(request.Query) || x.description.Contains(request.Query) : true), q => q.OrderBy(x => x.priority).ThenByDescending(x => x.dateCreated), "ArtistCategory, Country", request.PageNumber, request.PageSize);
                // A null result from GetAll skips the mapping, leaving an empty Artists list with
                // Success.
                if (items != null)
                {
                    var artists = items.ToList();
                    if (artists != null && artists.Count > 0)
                    {
                        data.TotalCount = totalCount;
                        data.PageNumber = request.PageNumber;
                        data.PageSize = request.PageSize;
                        // Same rounding as the pieces list: 12 matching artists at page size 5
                        // gives 2.4, which rounds up to 3 pages.
                        data.TotalPages = Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(totalCount) / request.PageSize));
                        data.Artists = artists.Select(x => new ArtistResponse()
                        {
                            Id = x.id,
                            Title = x.title,
                            Description = x.description,
                            Position = x.Position,
                            MainImage = ImageBaseUrl + x.mainImage,
                            DOB = x.dob,
                            FacebookLink = x.facebookLink,
                            InstagramLink = x.instagramLink,
                            TwitterLink = x.twitterLink,
                            Category = (x.ArtistCategory == null || x.ArtistCategory.isPublished == false || x.ArtistCategory.isDeleted == true) ? null : new TitleResponse()
                            {
                                Id = x.ArtistCategory.id,
                                Title = x.ArtistCategory.title
                            },
                            Country = (x.Country == null || x.Country.isPublished == false || x.Country.isDeleted == true) ? null : new TitleResponse()
                            {
                                Id = x.Country.id,
                                Title = x.Country.title
                            },
                        }).ToList();
                    }
                }
                // Guarantees a non-null Artists list on success.
                if (data.Artists == null)
                {
                    data.Artists = new List<ArtistResponse>();
                }
                response.Data = data;
                // Success is set even for an empty page, and the paging fields then stay at their
                // defaults.
                response.Status = (int)Status.Success;
            }
            catch (Exception ex)
            {
                response.Status = (int)Status.Error;
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    response.Message = Enum.GetName(typeof(Status), response.Status);
                }
            }

            return response;
        }
        #endregion
       
        #region GalleryItem
        /// <summary>
        /// Returns one published, non-deleted gallery with its visible slides and up to nine of its
        /// pieces, each piece carrying its category and artist; an unknown or hidden id gives
        /// Failed with Data null.
        /// </summary>
        public Response<GalleryResponse> GetGallery(IdRequest request)
        {
            Response<GalleryResponse> response = new Response<GalleryResponse>();
            GalleryResponse data = null;
            response.Status = (int)Status.Failed;

            LogModel<object, object> log = new LogModel<object, object>
            {
                Input = request,
                Output = response,
            };
            log.BeginLog();
            try
            {

                // GallerySlides, pieces and their categories and artists are eager-loaded because
                // every one of them is mapped below.
                var item = unitOfWork.GetRepository<Gallery, Gallery>().Get(x => x.id == request.Id && x.isPublished && !x.isDeleted, null, "GallerySlides, Pieces, Pieces.PieceCategory, Pieces.Artist").FirstOrDefault();

                if (item != null)
                {
                    data = new GalleryResponse();
                    data.Id = item.id;
                    data.Title = item.title;
                    data.Description = item.description;
                    data.Image = ImageBaseUrl + item.image;
                    data.Location = item.location;
                    // Only published, non-deleted slides are returned. ItemId carries the owning
                    // gallery id.
                    data.Slides = (item.GallerySlides != null && item.GallerySlides.Any()) ? item.GallerySlides.Where(y => y.isPublished && !y.isDeleted).Select(x => new SlideResponse()
                    {
                        Id = x.id,
                        Image = ImageBaseUrl + x.image,
                        ItemId = x.galleryId
                    }).ToList() : new List<SlideResponse>();
                    // At most 9 gallery pieces are returned, ordered by ascending priority and
                    // then newest first.
                    data.Pieces = (item.Pieces != null && item.Pieces.Any()) ? item.Pieces.Where(y => y.isPublished && !y.isDeleted).OrderBy(y => y.priority).ThenByDescending(y => y.dateCreated).Select(y => new PieceResponse()
                    {
                        Id = y.id,
                        Title = y.title,
                        MainImage = ImageBaseUrl + y.mainImage,
                        SmallDescription = y.smallDescription,
                        Description = y.description,
                        HtmlDescription = y.htmlDescription,
                        Info = y.info,
                        Quantity = y.quantity,
                        IsUnique = y.isUnique,
                        IsSold = y.isSold,
                        IsInquiry = y.isInquiry,
                        IsBuyNow = y.isBuyNow,
                        Year = y.date.Year,
                        Price = y.price,
                        IsLandscape = y.isLandscape ?? false,
                        Category = (y.PieceCategory == null || y.PieceCategory.isPublished == false || y.PieceCategory.isDeleted == true) ? null : new TitleResponse()
                        {
                            Id = y.PieceCategory.id,
                            Title = y.PieceCategory.title
                        },
                        Artist = (y.Artist == null || !y.Artist.isPublished || y.Artist.isDeleted) ? null : new ArtistResponse()
                        {
                            Id = y.Artist.id,
                            Title = y.Artist.title,
                            MainImage = ImageBaseUrl + y.Artist.mainImage,
                            Description = y.Artist.description,
                            Position = y.Artist.Position,
                            DOB = y.Artist.dob,
                            FacebookLink = y.Artist.facebookLink,
                            InstagramLink = y.Artist.instagramLink,
                            TwitterLink = y.Artist.twitterLink
                        }
                    }).Take(9).ToList() : new List<PieceResponse>();

                    response.Status = (int)Status.Success;
                }

                response.Data = data;
            }
            catch (Exception ex)
            {
                response.Status = (int)Status.Error;
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    response.Message = Enum.GetName(typeof(Status), response.Status);
                }
            }

            return response;
        }
        /// <summary>
        /// Returns one page of published galleries filtered by IsFeatured and Query, each with its
        /// published slides but no pieces, ordered by priority and then newest first.
        /// </summary>
        public Response<GetAllGalleriesResponse> GetAllGalleries(ItemAllRequest request)
        {
            Response<GetAllGalleriesResponse> response = new Response<GetAllGalleriesResponse>();
            GetAllGalleriesResponse data = new GetAllGalleriesResponse();
            response.Status = (int)Status.Failed;

            LogModel<object, object> log = new LogModel<object, object>
            {
                Input = request,
                Output = response,
            };
            log.BeginLog();
            try
            {
                // Non-positive page number and size fall back to 1 and the configured PageSize.
                if (request.PageNumber <= 0)
                {
                    request.PageNumber = defaultPageNumber;
                }
                if (request.PageSize <= 0)
                {
                    request.PageSize = PageSize;
                }
                int totalCount = 0;

                // Gallery search matches Query as a substring of title or description; location is
                // not searched here.
                var items = unitOfWork.GetRepository<Gallery, Gallery>().GetAll(ref totalCount, x => x.isPublished && !x.isDeleted && (request.IsFeatured.HasValue ? x.isFeatured == request.IsFeatured.Value : true) && (!string.IsNullOrEmpty(request.Query) ? x.title.Contains(request.Query) || x.description.Contains(request.Query) : true), q => q.OrderBy(x => x.priority).ThenByDescending(x => x.dateCreated), "GallerySlides", request.PageNumber, request.PageSize).ToList();
                // Paging fields are filled only when this page has galleries, as in GetAllPieces,
                // so a page past the end returns an empty list with default paging values.
                if (items != null && items.Count > 0)
                {
                    data.TotalCount = totalCount;
                    data.PageNumber = request.PageNumber;
                    data.PageSize = request.PageSize;
                    // For example, 9 galleries at page size 4 gives 2.25, which rounds up to 3
                    // pages.
                    data.TotalPages = Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(totalCount) / request.PageSize));
                    // A null GallerySlides collection gives an empty Slides list, and a collection
                    // with no published rows gives an empty list through the filter.
                    data.Galleries = items.Select(x => new GalleryResponse()
                    {
                        Id = x.id,
                        Title = x.title,
                        Description = x.description,
                        Image = ImageBaseUrl + x.image,
                        Location = x.location,
                        Slides = x.GallerySlides != null ? x.GallerySlides.Where(y => y.isPublished && !y.isDeleted).Select(y => new SlideResponse()
                        {
                            Id = y.id,
                            Image = ImageBaseUrl + y.image,
                            ItemId = y.galleryId
                        }).ToList() : new List<SlideResponse>()
                    }).ToList();
                }
                // Guarantees a non-null Galleries list on success.
                if (data.Galleries == null)
                {
                    data.Galleries = new List<GalleryResponse>();
                }
                response.Data = data;
                response.Status = (int)Status.Success;
            }
            catch (Exception ex)
            {
                response.Status = (int)Status.Error;
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    response.Message = Enum.GetName(typeof(Status), response.Status);
                }
            }

            return response;
        }
        #endregion

        #region Search
        /// <summary>
        /// Runs one text query against pieces, artists and galleries and returns a fixed first page
        /// of each, with no paging fields in the result.
        /// </summary>
        public Response<SearchResponse> SearchItems(SearchRequest request)
        {
            Response<SearchResponse> response = new Response<SearchResponse>();
            SearchResponse data = new SearchResponse();
            response.Status = (int)Status.Failed;

            LogModel<object, object> log = new LogModel<object, object>
            {
                Input = request,
                Output = response,
            };
            log.BeginLog();
            try
            {
                // The same IsFeatured flag and Query text filter all three searches, so asking for
                // featured items restricts pieces, artists and galleries together, and an empty
                // Query returns the first items of each kind.
                int totalCount = 0;

                // Search covers more fields than GetAllPieces, including html description, info,
                // and the artist's position and category. The related rows are included so the
                // mapping can read them.
                var pieces = unitOfWork.GetRepository<Piece, Piece>().GetAll(ref totalCount, x => x.isPublished && !x.isDeleted &&
                    (request.IsFeatured.HasValue ? x.isFeatured == request.IsFeatured.Value : true) &&
                    (!string.IsNullOrEmpty(request.Query) ? x.title.Contains(request.Query) ||
                    x.description.Contains(request.Query) ||
                    x.smallDescription.Contains(request.Query) ||
                    x.htmlDescription.Contains(request.Query) ||
                    x.Artist.title.Contains(request.Query) ||
                    x.Artist.description.Contains(request.Query) ||
                    x.Artist.Position.Contains(request.Query) ||
                    x.Artist.ArtistCategory.title.Contains(request.Query) ||
                    x.Gallery.title.Contains(request.Query) ||
                    x.Gallery.description.Contains(request.Query) ||
                    x.PieceCategory.title.Contains(request.Query) ||
                    x.info.Contains(request.Query) : true),
                    q => q.OrderBy(x => x.priority).ThenByDescending(x => x.dateCreated), "PieceCategory, Artist, Artist.ArtistCategory, Gallery, PieceGalleries", defaultPageNumber, 9).ToList();

                // totalCount is passed by ref to all three searches, so each call overwrites the
                // count from the one before. None of the three counts is copied into the response.
                // Each result set is fixed to page 1, with 9 pieces, 12 artists and 9 galleries,
                // whatever paging the caller wanted.
                var artists = unitOfWork.GetRepository<Artist, Artist>().GetAll(ref totalCount, x => x.isPublished && !x.isDeleted &&
                   (request.IsFeatured.HasValue ? x.isFeatured == request.IsFeatured.Value : true) &&
                   (!string.IsNullOrEmpty(request.Query) ? x.title.Contains(request.Query) ||
                   x.description.Contains(request.Query) ||
                   x.Position.Contains(request.Query) ||
                   x.Country.title.Contains(request.Query) ||
                   x.ArtistCategory.title.Contains(request.Query) : true),
                   q => q.OrderBy(x => x.priority).ThenByDescending(x => x.dateCreated), "ArtistCategory, Country", defaultPageNumber, 12).ToList();

                // Unlike GetAllGalleries, this gallery search also matches location, and at most 9
                // galleries are returned.
                var galleries = unitOfWork.GetRepository<Gallery, Gallery>().GetAll(ref totalCount, x => x.isPublished && !x.isDeleted &&
                    (request.IsFeatured.HasValue ? x.isFeatured == request.IsFeatured.Value : true) &&
                    (!string.IsNullOrEmpty(request.Query) ? x.title.Contains(request.Query) ||
                    x.description.Contains(request.Query) ||
                    x.location.Contains(request.Query) : true),
                    q => q.OrderBy(x => x.priority).ThenByDescending(x => x.dateCreated), "GallerySlides", defaultPageNumber, 9).ToList();

                // Pieces are mapped with their category, artist, gallery and slides, the same
                // shape GetAllPieces returns.
                if (pieces != null && pieces.Count > 0)
                {
                    data.Pieces = pieces.Select(x => new PieceResponse()
                    {
                        Id = x.id,
                        Title = x.title,
                        MainImage = ImageBaseUrl + x.mainImage,
                        SmallDescription = x.smallDescription,
                        Description = x.description,
                        HtmlDescription = x.htmlDescription,
                        Info = x.info,
                        Quantity = x.quantity,
                        IsUnique = x.isUnique,
                        IsSold = x.isSold,
                        IsInquiry = x.isInquiry,
                        IsBuyNow = x.isBuyNow,
                        Year = x.date.Year,
                        Price = x.price,
                        IsLandscape = x.isLandscape ?? false,
                        Category = (x.PieceCategory == null || x.PieceCategory.isPublished == false || x.PieceCategory.isDeleted == true) ? null : new TitleResponse()
                        {
                            Id = x.PieceCategory.id,
                            Title = x.PieceCategory.title
                        },
                        Artist = (x.Artist == null || !x.Artist.isPublished || x.Artist.isDeleted) ? null : new ArtistResponse()
                        {
                            Id = x.Artist.id,
                            Title = x.Artist.title,
                            MainImage = ImageBaseUrl + x.Artist.mainImage,
                            Description = x.Artist.description,
                            Position = x.Artist.Position,
                            DOB = x.Artist.dob,
                            FacebookLink = x.Artist.facebookLink,
                            InstagramLink = x.Artist.instagramLink,
                            TwitterLink = x.Artist.twitterLink
                        },
                        Gallery = (x.Gallery == null || !x.Gallery.isPublished || x.Gallery.isDeleted) ? null : new GalleryResponse()
                        {
                            Id = x.Gallery.id,
                            Title = x.Gallery.title,
                            Description = x.Gallery.description,
                            Image = ImageBaseUrl + x.Gallery.image,
                            Location = x.Gallery.location,
                        },
                        Slides = (x.PieceGalleries != null && x.PieceGalleries.Any()) ? x.PieceGalleries.Where(y => y.isPublished && !y.isDeleted).Select(y => new SlideResponse()
                        {
                            Id = y.id,
                            Image = ImageBaseUrl + y.image,
                            ItemId = y.pieceId.Value
                        }).ToList() : new List<SlideResponse>()
                    }).ToList();
                }

                // Each of the three result lists is guaranteed non-null, even when a search finds
                // nothing.
                if (data.Pieces == null)
                {
                    data.Pieces = new List<PieceResponse>();
                }

                // Artists are mapped with category and country but without pieces, as in
                // GetAllArtists.
                if (artists != null && artists.Count > 0)
                {
                    data.Artists = artists.Select(x => new ArtistResponse()
                    {
                        Id = x.id,
                        Title = x.title,
                        Description = x.description,
                        Position = x.Position,
                        MainImage = ImageBaseUrl + x.mainImage,
                        DOB = x.dob,
                        FacebookLink = x.facebookLink,
                        InstagramLink = x.instagramLink,
                        TwitterLink = x.twitterLink,
                        Category = (x.ArtistCategory == null || x.ArtistCategory.isPublished == false || x.ArtistCategory.isDeleted == true) ? null : new TitleResponse()
                        {
                            Id = x.ArtistCategory.id,
                            Title = x.ArtistCategory.title
                        },
                        Country = (x.Country == null || x.Country.isPublished == false || x.Country.isDeleted == true) ? null : new TitleResponse()
                        {
                            Id = x.Country.id,
                            Title = x.Country.title
                        },
                    }).ToList();
                }

                if (data.Artists == null)
                {
                    data.Artists = new List<ArtistResponse>();
                }

                // Galleries carry their published slides and no pieces, as in GetAllGalleries.
                if (galleries != null && galleries.Count > 0)
                {
                    data.Galleries = galleries.Select(x => new GalleryResponse()
                    {
                        Id = x.id,
                        Title = x.title,
                        Description = x.description,
                        Image = ImageBaseUrl + x.image,
                        Location = x.location,
                        Slides = x.GallerySlides != null ? x.GallerySlides.Where(y => y.isPublished && !y.isDeleted).Select(y => new SlideResponse()
                        {
                            Id = y.id,
                            Image = ImageBaseUrl + y.image,
                            ItemId = y.galleryId
                        }).ToList() : new List<SlideResponse>()
                    }).ToList();
                }
                if (data.Galleries == null)
                {
                    data.Galleries = new List<GalleryResponse>();
                }

                response.Data = data;
                // Success is set even when all three lists are empty.
                response.Status = (int)Status.Success;
            }
            catch (Exception ex)
            {
                response.Status = (int)Status.Error;
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    response.Message = Enum.GetName(typeof(Status), response.Status);
                }
            }

            return response;
        }
        #endregion

        #region ContactInquiryItem
        /// <summary>
        /// Returns the email, phone number and location from the first ContactInfo row, with no
        /// published or deleted condition on that row.
        /// </summary>
        public Response<ContactInfoResponse> GetContactInfo(IdRequest request)
        {
            Response<ContactInfoResponse> response = new Response<ContactInfoResponse>();
            ContactInfoResponse data = null;
            response.Status = (int)Status.Failed;

            LogModel<object, object> log = new LogModel<object, object>
            {
                Input = request,
                Output = response,
            };
            log.BeginLog();
            try
            {

                // The request Id is not used; the first ContactInfo row the repository returns is
                // the one reported.
                var item = unitOfWork.GetRepository<ContactInfo, ContactInfo>().Get().FirstOrDefault();

                if (item != null)
                {
                    data = new ContactInfoResponse();
                    data.Id = item.id;
                    data.Email = item.email;
                    data.PhoneNumber = item.phoneNumber;
                    data.Location = item.location;
                    response.Status = (int)Status.Success;
                }

                // When the table has no rows, Data is null and Status stays Failed.
                response.Data = data;
            }
            catch (Exception ex)
            {
                response.Status = (int)Status.Error;
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    response.Message = Enum.GetName(typeof(Status), response.Status);
                }
            }

            return response;
        }
        /// <summary>
        /// Stores a contact-form message and mails its details to the EmailTo recipient; Data
        /// becomes true only after the save and the send both succeed.
        /// </summary>
        public Response<bool> CreateContactInquiry(ContactInquiryRequest request)
        {
            Response<bool> response = new Response<bool>();
            bool data = false;
            response.Status = (int)Status.Failed;

            LogModel<object, object> log = new LogModel<object, object>
            {
                Input = request,
                Output = response,
            };
            log.BeginLog();
            try
            {
                // The time is taken once, so the stored dateCreated is a single UTC instant.
                var timestamp = DateTime.UtcNow;

                // All five fields are required and checked for non-whitespace. A single blank
                // field rejects the whole message with "Missing Values."
                if (!string.IsNullOrWhiteSpace(request.Name) && !string.IsNullOrWhiteSpace(request.Email) && !string.IsNullOrWhiteSpace(request.PhoneNumber) && !string.IsNullOrWhiteSpace(request.Subject) && !string.IsNullOrWhiteSpace(request.Message))
                {
                    // Unlike a piece inquiry, this row is linked to no other record.
                    var item = new ContactInquiry()
                    {
                        name = request.Name,
                        dateCreated = timestamp,
                        email = request.Email,
                        phoneNumber = request.PhoneNumber,
                        subject = request.Subject,
                        message = request.Message,
                    };

                    // SaveChanges runs before the mail is built, so a failed save stops the call
                    // before any mail goes out.
                    unitOfWork.GetRepository<ContactInquiry, ContactInquiry>().Create(item);
                    unitOfWork.SaveChanges();

                    #region Email
                    // Each submitted field is HTML-encoded before it is appended, as in the piece
                    // inquiry mail, and the body follows the same greeting, fields and sign-off
                    // layout.
                    string emailBody = "<p>Dear Sirs,</p><br/>";
                    emailBody += "<p>Kindly note that someone submitted the contact form with the following details below  : </p>";
                    emailBody += "<p>Name : " + System.Net.WebUtility.HtmlEncode(request.Name) + "</p>";
                    emailBody += "<p>Email : " + System.Net.WebUtility.HtmlEncode(request.Email) + "</p>";
                    emailBody += "<p>Phone Number : " + System.Net.WebUtility.HtmlEncode(request.PhoneNumber) + "</p>";
                    emailBody += "<p>Subject : " + System.Net.WebUtility.HtmlEncode(request.Subject) + "</p>";
                    emailBody += "<p>Message : " + System.Net.WebUtility.HtmlEncode(request.Message) + "</p>";
                    emailBody += "<br /><p> Best,</p> ";
                    // The contact inquiry is saved before this send. A send exception therefore
                    // yields Failed, Data false and Message "Failed" while the row persists. This
                    // catch does not switch Status to Error.
                    EmailEngine.Send(new EmailRequest() { Body = emailBody, EmailTo = EmailTo, Subject = "Contact Inquiry" });
                    #endregion

                    data = true;

                    // Setting a message here keeps the finally block from replacing it with
                    // "Success".
                    response.Message = "Your message has been submitted successfully, we'll get back to you the soonest.";
                    response.Status = (int)Status.Success;
                }
                else
                {
                    response.Message = "Missing Values.";
                }

                response.Data = data;
            }
            catch (Exception ex)
            {
                // Exceptions leave Status at Failed rather than Error, matching the other create
                // methods.
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    response.Message = Enum.GetName(typeof(Status), response.Status);
                }
            }

            return response;
        }
        #region Ads
        /// <summary>
        /// Lists the ads with their link, position and click count as stored; when no ad qualifies,
        /// Ads is left unset and the call still returns Success.
        /// </summary>
        public Response<AdsResponse> GetAllAds(BaseRequestV2 request)
        {
            Response<AdsResponse> response = new Response<AdsResponse>();
            AdsResponse data = new AdsResponse();
            response.Status = (int)Status.Failed;

            LogModel<object, object> log = new LogModel<object, object>
            {
                Input = request,
                Output = response,
            };
            log.BeginLog();
            try
            {
                // Every published, non-deleted ad is returned in store order, with ImageBaseUrl
                // prefixed to both images.
                var ads = unitOfWork.GetRepository<Ad, Ad>().Get(x => x.isPublished && !x.isDeleted);
                if (ads != null)
                {
                    // ToList runs the query, and Ads is set only when at least one row comes back.
                    var adsList = ads.ToList();
                    if (adsList != null && adsList.Count > 0)
                    {
                        data.Ads = adsList.Select(x => new AdResponse()
                        {
                            Id = x.id,
                            Title = x.title,
                            Description = x.description,
                            ButtonText = x.buttonText,
                            Image = ImageBaseUrl + x.image,
                            ImageWide = ImageBaseUrl + x.imageWide,
                            Link = x.link,
                            Position = x.position,
                            Clicks = x.clicks,
                        }).ToList();
                    }
                }

                if (data == null)
                {
                    data = new AdsResponse();
                }
                response.Data = data;
                response.Status = (int)Status.Success;
            }
            catch (Exception ex)
            {
                response.Status = (int)Status.Error;
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    response.Message = Enum.GetName(typeof(Status), response.Status);
                }
            }

            return response;
        }
        /// <summary>
        /// Adds one to an ad's click counter and reports Data true; the ad is looked up first, so
        /// an unknown or hidden id changes nothing.
        /// </summary>
        public Response<bool> IncrementAd(IdRequest request)
        {
            Response<bool> response = new Response<bool>();
            bool data = false;
            response.Status = (int)Status.Failed;

            LogModel<object, object> log = new LogModel<object, object>
            {
                Input = request,
                Output = response,
            };
            log.BeginLog();
            try
            {
                // Only published, non-deleted ads can be counted. An unknown or hidden id returns
                // Data false with "Missing Values."
                var ad = unitOfWork.GetRepository<Ad, Ad>().Get(x => x.id == request.Id && x.isPublished && !x.isDeleted).FirstOrDefault();
                if (ad != null)
                {
                    // The counter is incremented by the database in one update, so clicks recorded
                    // at the same time are all counted.
                    unitOfWork.GetRepository<Ad, Ad>().BulkUpdateWithQuery(x => x.id == ad.id, x => new Ad() { clicks = x.clicks + 1 });

                    // Data becomes true once the update call returns without throwing.
                    data = true;

                    response.Message = "Inquiry submitted successfully.";
                    response.Status = (int)Status.Success;
                }
                else
                {
                    response.Message = "Missing Values.";
                }

                response.Data = data;
            }
            catch (Exception ex)
            {
                // Exceptions leave Status at Failed rather than Error, and Message falls back to
                // "Failed".
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    response.Message = Enum.GetName(typeof(Status), response.Status);
                }
            }

            return response;
        }
        #endregion
        #endregion

        #region CorporateItem
        /// <summary>
        /// Returns the content stored under a tag with its info rows as key and value pairs; no
        /// published or deleted condition is applied to the corporate row or its info rows.
        /// </summary>
        public Response<CorporateResponse> GetCorporateByTag(TagRequest request)
        {
            Response<CorporateResponse> response = new Response<CorporateResponse>();
            CorporateResponse data = null;
            response.Status = (int)Status.Failed;

            LogModel<object, object> log = new LogModel<object, object>
            {
                Input = request,
                Output = response,
            };
            log.BeginLog();
            try
            {

                // The lookup is by tag only, with CorporateInfos eager-loaded for the mapping
                // below. A missing tag returns Failed with Data null.
                var item = unitOfWork.GetRepository<Corporate, Corporate>().Get(x => x.tag == request.Tag, null, "CorporateInfos").FirstOrDefault();

                if (item != null)
                {
                    data = new CorporateResponse();
                    data.Id = item.id;
                    data.Tag = item.tag;
                    data.Page = item.page;
                    data.MainDescription = item.mainDescription;
                    // BannerImage is read from the backgroundImage column and prefixed like the
                    // other images.
                    data.BannerImage = ImageBaseUrl + item.backgroundImage;
                    // Each info value is chosen by type: a blank value becomes "", a Text or
                    // TextArea value is returned as stored, and any other type is treated as an
                    // image path and prefixed. For example, a Text row "Hello" stays "Hello",
                    // while a non-text row "a.png" becomes ImageBaseUrl followed by "a.png".
                    data.CorporateInfos = (item.CorporateInfos != null && item.CorporateInfos.Any()) ? item.CorporateInfos.Select(y => new CorporateInfoResponse()
                    {
                        Key = y.key,
                        Value = (!string.IsNullOrWhiteSpace(y.value)) ? (y.type == (int)InfoType.Text || y.type == (int)InfoType.TextArea) ? y.value : ImageBaseUrl + y.value : ""
                    }).ToList() : new List<CorporateInfoResponse>();

                    response.Status = (int)Status.Success;
                }

                response.Data = data;
            }
            catch (Exception ex)
            {
                response.Status = (int)Status.Error;
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    response.Message = Enum.GetName(typeof(Status), response.Status);
                }
            }

            return response;
        }
        #endregion

        #region FeaturedOnItem
        /// <summary>
        /// Lists published, non-deleted featured-on entries with their title and logo link, with no
        /// paging.
        /// </summary>
        public Response<List<FeaturedOnResponse>> GetFeaturedOn(BaseRequestV2 request)
        {
            Response<List<FeaturedOnResponse>> response = new Response<List<FeaturedOnResponse>>();
            // Starting from an empty list means that when no row matches, the result is an empty
            // list with Success.
            List<FeaturedOnResponse> data = new List<FeaturedOnResponse>();
            response.Status = (int)Status.Failed;

            LogModel<object, object> log = new LogModel<object, object>
            {
                Input = request,
                Output = response,
            };
            log.BeginLog();
            try
            {
                // Only published, non-deleted logos are listed.
                var featured = unitOfWork.GetRepository<FeaturedOn, FeaturedOn>().Get(x => x.isPublished && !x.isDeleted);
                if (featured != null)
                {
                    // Logos are returned in ascending priority order.
                    var featuredList = featured.OrderBy(x => x.priority).ToList();
                    if (featuredList != null && featuredList.Count > 0)
                    {
                        data = featuredList.Select(x => new FeaturedOnResponse()
                        {
                            Id = x.id,
                            Title = x.title,
                            Logo = ImageBaseUrl + x.logo,
                        }).ToList();
                    }
                }

                if (data == null)
                {
                    data = new List<FeaturedOnResponse>();
                }
                response.Data = data;
                response.Status = (int)Status.Success;
            }
            catch (Exception ex)
            {
                response.Status = (int)Status.Error;
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    response.Message = Enum.GetName(typeof(Status), response.Status);
                }
            }

            return response;
        }
        #endregion

        #region SocialItem
        /// <summary>
        /// Lists published, non-deleted social links with their title and link, in store order.
        /// </summary>
        public Response<List<SocialResponse>> GetSocial(BaseRequestV2 request)
        {
            Response<List<SocialResponse>> response = new Response<List<SocialResponse>>();
            // Starts as null, unlike GetFeaturedOn, and is replaced by an empty list below when no
            // row matches.
            List<SocialResponse> data = null;
            response.Status = (int)Status.Failed;

            LogModel<object, object> log = new LogModel<object, object>
            {
                Input = request,
                Output = response,
            };
            log.BeginLog();
            try
            {
                var links = unitOfWork.GetRepository<Social, Social>().Get(x => x.isPublished && !x.isDeleted);
                if (links != null)
                {
                    var linksList = links.ToList();
                    if (linksList != null && linksList.Count > 0)
                    {
                        data = linksList.Select(x => new SocialResponse()
                        {
                            Id = x.id,
                            Title = x.title,
                            Link = x.link
                        }).ToList();
                    }

                    // Success is set whenever the query object is non-null, even if it holds no
                    // rows, in which case an empty list is returned. Only a null query result
                    // leaves Status at Failed.
                    response.Status = (int)Status.Success;
                }

                if (data == null)
                {
                    data = new List<SocialResponse>();
                }
                response.Data = data;
            }
            catch (Exception ex)
            {
                response.Status = (int)Status.Error;
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    response.Message = Enum.GetName(typeof(Status), response.Status);
                }
            }

            return response;
        }
        #endregion

        #region NewsletterSubscription
        /// <summary>
        /// Adds an email address to the newsletter list once, after checking that it is present,
        /// well formed and not yet stored.
        /// </summary>
        public Response<bool> SubscribeNewsletter(SubscribeNewsletterRequest request)
        {
            Response<bool> response = new Response<bool>();
            bool data = false;
            response.Status = (int)Status.Failed;

            LogModel<object, object> log = new LogModel<object, object>
            {
                Input = request,
                Output = response,
            };
            log.BeginLog();
            try
            {


                var timestamp = DateTime.UtcNow;

                // Checks run in order: presence, then format, then duplicate. Each failure sets
                // its own message and leaves Status at Failed.
                if (!string.IsNullOrWhiteSpace(request.Email))
                {
                    // Accepts a local part of word characters, dots, hyphens or plus signs, an at
                    // sign, one host label of word characters or hyphens, then one or more
                    // dot-separated labels of two or more word characters. A host with no dot, a
                    // final label of one character, or a hyphen in any label after the first fails
                    // the match.
                    Regex emailRegex = new Regex(@"^([\w\.\-\+]+)@([\w\-]+)((\.(\w){2,})+)$");

                    if (emailRegex.Match(request.Email).Success)
                    {
                        // The duplicate check compares the address exactly as submitted. When the
                        // address is already stored, the method returns Data false and Status
                        // Failed with "Email already subscribed." and writes nothing.
                        var subscription = unitOfWork.GetRepository<NewsletterSubscription, NewsletterSubscription>().Get(x => x.email == request.Email).FirstOrDefault();
                        if (subscription == null)
                        {
                            var item = new NewsletterSubscription()
                            {
                                dateCreated = timestamp,
                                email = request.Email
                            };

                            // The new row holds only the address and the UTC time, and SaveChanges
                            // writes it right away.
                            unitOfWork.GetRepository<NewsletterSubscription, NewsletterSubscription>().Create(item);
                            unitOfWork.SaveChanges();

                            data = true;

                            response.Message = "You are now subscribed to our newsletter.";
                            response.Status = (int)Status.Success;
                        }
                        else
                        {
                            response.Message = "Email already subscribed.";
                        }
                    }
                    else
                    {
                        // A non-blank but malformed address gets this message; nothing is queried
                        // or stored.
                        response.Message = "Enter a valid email address.";
                    }
                }
                else
                {
                    // Null, empty or whitespace-only input ends here, before the format check.
                    response.Message = "Email address is required.";
                }

                response.Data = data;
            }
            catch (Exception ex)
            {
                // Exceptions leave Status at Failed; Message falls back to "Failed" unless a
                // branch above already set one.
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                if (string.IsNullOrWhiteSpace(response.Message))
                {
                    response.Message = Enum.GetName(typeof(Status), response.Status);
                }
            }

            return response;
        }
        #endregion
    }
}
