/*
 * Exercises the read operations of AppService in process against a database that the constructor
 * resets to one fixture before each test. The fixture has two visible pieces, the featured Dawn
 * and Dusk, plus the hidden Hidden and the deleted Gone, all by the published artist Ann in the
 * gallery North, along with the unpublished artist Bob and the deleted category Old. xUnit builds
 * a new instance for each test, so each one starts from that state and may add its own rows
 * through TestDatabase.Add before calling the service. The asserts pin the visibility rules,
 * paging, ordering and image prefixing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Micro.Common.Model;
using Micro.DBContext.Model.Models;
using Micro.SOAP.Model.Request;
using Micro.SOAP.Service;
using Xunit;

namespace Micro.Tests
{
    public class ReadOperationTests
    {
        readonly AppService service;
        readonly Piece dawn, dusk, hidden;
        readonly Artist ann, hiddenArtist;
        readonly Gallery north;

        /// <summary>
        /// Builds the object graph in memory and passes its roots to TestDatabase.Reset. Artist,
        /// gallery, categories, country and slides come along through the navigations, and the ids
        /// read by the tests are taken after that call.
        /// </summary>
        public ReadOperationTests()
        {
            var oil = new PieceCategory { title = "Oil", isPublished = true, isDeleted = false };
            // Ink leaves both flags null, which GetPieceCategories still counts as visible.
            var ink = new PieceCategory { title = "Ink" };
            ann = new Artist
            {
                title = "Ann", mainImage = "ann.jpg", Position = "Painter", isPublished = true, priority = 1, dateCreated = DateTime.UtcNow,
                ArtistCategory = new ArtistCategory { title = "Modern", isPublished = true, isDeleted = false },
                Country = new Country { title = "Lebanon", isPublished = true, isDeleted = false },
            };
            // Bob has no pieces and is reached only by id, for the failing GetArtist case.
            hiddenArtist = new Artist { title = "Bob", isPublished = false, dateCreated = DateTime.UtcNow };
            // Slide s2 keeps isPublished at its default of false, so only s1 is expected in slide
            // lists.
            north = new Gallery
            {
                title = "North", description = "Sea views", image = "north.jpg", location = "Beirut", isPublished = true, dateCreated = DateTime.UtcNow,
                GallerySlides = new List<GallerySlide> { new GallerySlide { image = "s1.jpg", isPublished = true }, new GallerySlide { image = "s2.jpg" } },
            };
            dawn = TestDatabase.Piece("Dawn", 1);
            dawn.isFeatured = true;
            // d2 is deleted, so only d1 should appear among Dawn's slides.
            dawn.PieceGalleries = new List<PieceGallery> { new PieceGallery { image = "d1.jpg", isPublished = true }, new PieceGallery { image = "d2.jpg", isDeleted = true } };
            dusk = TestDatabase.Piece("Dusk", 2);
            // Hidden must be invisible, for the Failed case in
            // GetPieceFailsForAnUnpublishedOrUnknownPiece.
            hidden = TestDatabase.Piece("Hidden", 0, false);
            var deleted = TestDatabase.Piece("Gone");
            // Gone shares the artist, gallery and category, so every list below also checks that
            // deleted rows are skipped.
            deleted.isDeleted = true;
            foreach (var piece in new[] { dawn, dusk, hidden, deleted })
            {
                piece.Artist = ann;
                piece.Gallery = north;
                piece.PieceCategory = oil;
            }
            // Only Dusk moves to Ink, so GetPiece can show that each piece answers its own
            // category.
            dusk.PieceCategory = ink;
            // The deleted Old category is passed on its own so that GetPieceCategories has a
            // deleted row to drop.
            TestDatabase.Reset(dawn, dusk, hidden, deleted, hiddenArtist, new PieceCategory { title = "Old", isDeleted = true });
            // Built after the reset; DisposeReleasesTheServiceContext disposes this instance.
            service = new AppService();
        }

        [Fact]
        public void GetContentByKeyAnswersTheValueOrFailed()
        {
            // Added here rather than in the fixture, so only this test sees the slogan row.
            TestDatabase.Add(new Miscellaneous { key = "SLOGAN", value = "Art for all" });

            var found = service.GetContentByKey(new ContentRequest { Key = "SLOGAN" });
            var missing = service.GetContentByKey(new ContentRequest { Key = "NONE" });

            Assert.Equal((int)Status.Success, found.Status);
            Assert.Equal("Art for all", found.Data.Value);
            // An unknown key answers Failed, with the enum name as its message and no data.
            Assert.Equal((int)Status.Failed, missing.Status);
            Assert.Equal("Failed", missing.Message);
            Assert.Null(missing.Data);
        }

        [Fact]
        public void DisposeReleasesTheServiceContext()
        {
            service.Dispose();

            // After Dispose, the call must answer Error rather than throw.
            Assert.Equal((int)Status.Error, service.GetContentByKey(new ContentRequest { Key = "SLOGAN" }).Status);
        }

        [Fact]
        public void GetPieceAnswersThePieceWithItsRelatedPublishedRows()
        {
            var response = service.GetPiece(new IdRequest { Id = dawn.id });

            Assert.Equal((int)Status.Success, response.Status);
            var piece = response.Data;
            // Stored image names come back with the image prefix.
            Assert.Equal("http://img/Dawn.jpg", piece.MainImage);
            Assert.Equal(2019, piece.Year);
            Assert.Equal("Oil", piece.Category.Title);
            // Related lists leave out the piece that was asked for, and Hidden and Gone are
            // invisible, so Dawn's artist and gallery list only Dusk.
            Assert.Equal(new[] { "Dusk" }, piece.Artist.Pieces.Select(p => p.Title));
            Assert.Equal(new[] { "Dusk" }, piece.Gallery.Pieces.Select(p => p.Title));
            Assert.Equal(new[] { "http://img/d1.jpg" }, piece.Slides.Select(s => s.Image));
            // A slide's ItemId is the id of the piece that owns it.
            Assert.Equal(dawn.id, piece.Slides[0].ItemId);
            // Dusk checks that each piece answers its own category and not the first one found.
            Assert.Equal("Ink", service.GetPiece(new IdRequest { Id = dusk.id }).Data.Category.Title);
        }

        [Fact]
        public void GetPieceFailsForAnUnpublishedOrUnknownPiece()
        {
            Assert.Equal((int)Status.Failed, service.GetPiece(new IdRequest { Id = hidden.id }).Status);
            // 999 matches no row and gives Failed, just as an unpublished piece does.
            Assert.Equal((int)Status.Failed, service.GetPiece(new IdRequest { Id = 999 }).Status);
        }

        [Fact]
        public void GetAllPiecesFiltersAndPages()
        {
            // North holds two visible pieces; page 2 of size 1 is the second one, Dusk, and 2 rows
            // of 1 per page give TotalPages 2.
            var page = service.GetAllPieces(new ItemAllRequest { GalleryId = north.id, PageNumber = 2, PageSize = 1 });
            // Without paging arguments PageSize is answered as 10, and Dawn is the only featured
            // piece.
            var featured = service.GetAllPieces(new ItemAllRequest { IsFeatured = true });
            // "An" is in neither piece title, so finding both shows that the query also matches
            // the artist's title, Ann.
            var byArtistName = service.GetAllPieces(new ItemAllRequest { Query = "An" });

            Assert.Equal((int)Status.Success, page.Status);
            Assert.Equal(new[] { "Dusk" }, page.Data.Pieces.Select(p => p.Title));
            Assert.Equal(2, page.Data.TotalCount);
            Assert.Equal(2, page.Data.TotalPages);
            Assert.Equal("Ann", page.Data.Pieces[0].Artist.Title);
            Assert.Equal(new[] { "Dawn" }, featured.Data.Pieces.Select(p => p.Title));
            Assert.Equal(10, featured.Data.PageSize);
            Assert.Equal(new[] { "Dawn", "Dusk" }, byArtistName.Data.Pieces.Select(p => p.Title));
        }

        [Fact]
        public void ListsWithNoRowsAnswerSuccessWithEmptyLists()
        {
            // Past the last page the answer is still Success with no pieces.
            var pastLastPage = service.GetAllPieces(new ItemAllRequest { PageNumber = 5 });
            var noGallery = service.GetAllGalleries(new ItemAllRequest { Query = "South" });
            // Dawn matches only a piece, so Artists and Galleries must come back as empty lists,
            // not null, for Assert.Empty to pass.
            var onlyPieces = service.SearchItems(new SearchRequest { Query = "Dawn" });

            Assert.Equal((int)Status.Success, pastLastPage.Status);
            Assert.Empty(pastLastPage.Data.Pieces);
            Assert.Equal(0, pastLastPage.Data.TotalCount);
            Assert.Equal((int)Status.Success, noGallery.Status);
            Assert.Empty(noGallery.Data.Galleries);
            Assert.Equal((int)Status.Success, onlyPieces.Status);
            Assert.Equal(new[] { "Dawn" }, onlyPieces.Data.Pieces.Select(p => p.Title));
            Assert.Empty(onlyPieces.Data.Artists);
            Assert.Empty(onlyPieces.Data.Galleries);
        }

        [Fact]
        public void GetPieceCategoriesCountsUnsetFlagsAsPublished()
        {
            var response = service.GetPieceCategories(new BaseRequestV2());

            Assert.Equal((int)Status.Success, response.Status);
            // Old is dropped as deleted, while Ink's null flags keep it in the list.
            Assert.Equal(new[] { "Oil", "Ink" }, response.Data.Categories.Select(c => c.Title));
        }

        [Fact]
        public void GetArtistAnswersTheArtistWithPublishedPiecesByPriority()
        {
            var response = service.GetArtist(new IdRequest { Id = ann.id });

            Assert.Equal((int)Status.Success, response.Status);
            Assert.Equal("http://img/ann.jpg", response.Data.MainImage);
            Assert.Equal("Modern", response.Data.Category.Title);
            Assert.Equal("Lebanon", response.Data.Country.Title);
            // Only the two visible pieces appear, in the order Dawn, Dusk.
            Assert.Equal(new[] { "Dawn", "Dusk" }, response.Data.Pieces.Select(p => p.Title));
            // Bob exists but is unpublished, so the answer is Failed.
            Assert.Equal((int)Status.Failed, service.GetArtist(new IdRequest { Id = hiddenArtist.id }).Status);
        }

        [Fact]
        public void GetAllArtistsListsPublishedArtists()
        {
            var response = service.GetAllArtists(new ItemAllRequest());

            Assert.Equal((int)Status.Success, response.Status);
            Assert.Equal(new[] { "Ann" }, response.Data.Artists.Select(a => a.Title));
            Assert.Equal("Lebanon", response.Data.Artists[0].Country.Title);
            // One visible artist fills one page of the default size, so TotalPages is 1.
            Assert.Equal(1, response.Data.TotalPages);
        }

        [Fact]
        public void GetGalleryAnswersItsPublishedSlidesAndPieces()
        {
            var response = service.GetGallery(new IdRequest { Id = north.id });

            Assert.Equal((int)Status.Success, response.Status);
            Assert.Equal("Beirut", response.Data.Location);
            // Only the published slide s1 appears, with the gallery's id as its ItemId.
            Assert.Equal(new[] { "http://img/s1.jpg" }, response.Data.Slides.Select(s => s.Image));
            Assert.Equal(north.id, response.Data.Slides[0].ItemId);
            Assert.Equal(new[] { "Dawn", "Dusk" }, response.Data.Pieces.Select(p => p.Title));
            // Pieces listed in a gallery carry their artist.
            Assert.Equal("Ann", response.Data.Pieces[0].Artist.Title);
            Assert.Equal((int)Status.Failed, service.GetGallery(new IdRequest { Id = 999 }).Status);
        }

        [Fact]
        public void GetAllGalleriesListsGalleriesWithTheirSlides()
        {
            // "Sea" appears only in North's description, so the query matches descriptions as well
            // as titles.
            var response = service.GetAllGalleries(new ItemAllRequest { Query = "Sea" });

            Assert.Equal((int)Status.Success, response.Status);
            Assert.Equal(new[] { "North" }, response.Data.Galleries.Select(g => g.Title));
            Assert.Equal(new[] { "http://img/s1.jpg" }, response.Data.Galleries[0].Slides.Select(s => s.Image));
            Assert.Equal(1, response.Data.TotalCount);
        }

        [Fact]
        public void SearchItemsFindsPiecesArtistsAndGalleries()
        {
            // An empty SearchRequest matches every visible row of each kind.
            var all = service.SearchItems(new SearchRequest());

            Assert.Equal((int)Status.Success, all.Status);
            Assert.Equal(new[] { "Dawn", "Dusk" }, all.Data.Pieces.Select(p => p.Title));
            Assert.Equal(new[] { "Ann" }, all.Data.Artists.Select(a => a.Title));
            Assert.Equal(new[] { "North" }, all.Data.Galleries.Select(g => g.Title));
            // Search results carry slides too, filtered as in the single-item lookups.
            Assert.Equal(new[] { "http://img/d1.jpg" }, all.Data.Pieces[0].Slides.Select(s => s.Image));
            Assert.Equal(new[] { "http://img/s1.jpg" }, all.Data.Galleries[0].Slides.Select(s => s.Image));
        }

        [Fact]
        public void GetContactInfoAnswersTheStoredDetails()
        {
            // Before any ContactInfo row exists the answer is Failed; the request's Id stays 0 in
            // both calls.
            Assert.Equal((int)Status.Failed, service.GetContactInfo(new IdRequest()).Status);
            TestDatabase.Add(new ContactInfo { email = "hello@site", phoneNumber = "123", location = "Beirut" });

            var response = service.GetContactInfo(new IdRequest());

            Assert.Equal((int)Status.Success, response.Status);
            Assert.Equal("hello@site", response.Data.Email);
        }

        [Fact]
        public void GetAllAdsListsVisibleAds()
        {
            // Off is unpublished and must be left out; ImageWide gets the prefix like the other
            // images.
            TestDatabase.Add(new Ad { title = "Sale", image = "a.jpg", imageWide = "aw.jpg", position = 2, clicks = 3, isPublished = true },
                new Ad { title = "Off", isPublished = false });

            var response = service.GetAllAds(new BaseRequestV2());

            Assert.Equal((int)Status.Success, response.Status);
            var ad = Assert.Single(response.Data.Ads);
            Assert.Equal("http://img/aw.jpg", ad.ImageWide);
            Assert.Equal(3, ad.Clicks);
        }

        [Fact]
        public void GetCorporateByTagPrefixesOnlyImageAndLinkValues()
        {
            // Four entries of types 1, 2, 4 and 2: only the type 2 value p.jpg gains the prefix,
            // and the blank type 2 value becomes empty.
            TestDatabase.Add(new Corporate
            {
                tag = "about", page = "About", backgroundImage = "bg.jpg",
                CorporateInfos = new List<CorporateInfo>
                {
                    new CorporateInfo { key = "text", value = "Hello", type = 1 },
                    new CorporateInfo { key = "photo", value = "p.jpg", type = 2 },
                    new CorporateInfo { key = "area", value = "Long", type = 4 },
                    new CorporateInfo { key = "empty", value = " ", type = 2 },
                },
            });

            var response = service.GetCorporateByTag(new TagRequest { Tag = "about" });

            Assert.Equal((int)Status.Success, response.Status);
            Assert.Equal("http://img/bg.jpg", response.Data.BannerImage);
            // The ordinal sort makes the expectation independent of the service's order: the empty
            // string comes first, then Hello and Long (uppercase H 72 and L 76), then the prefixed
            // value, which starts with lowercase h, 104.
            Assert.Equal(new[] { "", "Hello", "Long", "http://img/p.jpg" }, response.Data.CorporateInfos.Select(i => i.Value).OrderBy(v => v, StringComparer.Ordinal));
            // An unknown tag answers Failed.
            Assert.Equal((int)Status.Failed, service.GetCorporateByTag(new TagRequest { Tag = "none" }).Status);
        }

        [Fact]
        public void GetFeaturedOnListsVisibleLogosByPriority()
        {
            // Off is unpublished and has the lowest priority, 0, so it would come first if the
            // filter did not drop it.
            TestDatabase.Add(new FeaturedOn { title = "Late", logo = "l.png", priority = 2, isPublished = true },
                new FeaturedOn { title = "Early", logo = "e.png", priority = 1, isPublished = true },
                new FeaturedOn { title = "Off", priority = 0 });

            var response = service.GetFeaturedOn(new BaseRequestV2());

            Assert.Equal((int)Status.Success, response.Status);
            Assert.Equal(new[] { "Early", "Late" }, response.Data.Select(f => f.Title));
            // Logos get the image prefix.
            Assert.Equal("http://img/e.png", response.Data[0].Logo);
        }

        [Fact]
        public void GetSocialListsVisibleLinks()
        {
            // Old is published but deleted; links come back as stored, without the image prefix.
            TestDatabase.Add(new Social { title = "Instagram", link = "https://instagram.com/x", isPublished = true },
                new Social { title = "Old", isPublished = true, isDeleted = true });

            var response = service.GetSocial(new BaseRequestV2());

            Assert.Equal((int)Status.Success, response.Status);
            Assert.Equal(new[] { "https://instagram.com/x" }, response.Data.Select(s => s.Link));
        }
    }
}
