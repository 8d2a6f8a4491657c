/*
 * Exposes the model's tables as Entity Framework sets over an existing database, whose connection
 * string comes from the configuration entry named AppDBContext. Entities come back as plain
 * objects without lazy loading, so related data must be asked for explicitly.
 */
using System.Data.Entity;
using Micro.DBContext.Model.Models;

namespace Micro.DBContext.Models
{
    public class AppDBContext : System.Data.Entity.DbContext
    {
        static AppDBContext()
        {
            // Null turns off database initialization for every instance, so the schema is never
            // created or migrated here and the tables must already match the model.
            Database.SetInitializer<AppDBContext>(null);
        }

        public AppDBContext()
       : base("Name=AppDBContext")
        {
            Configuration.LazyLoadingEnabled = false;
            // Without proxies, changes to loaded entities are found by snapshot comparison when
            // SaveChanges runs.
            Configuration.ProxyCreationEnabled = false;
            // Validation is skipped on save, so annotation rules are not checked before the
            // database sees the data.
            Configuration.ValidateOnSaveEnabled = false;
        }

        // Each entity needs a set here: Set<T>() refuses a type outside this model.
        public DbSet<Miscellaneous> Miscellaneous { get; set; }
        public DbSet<Piece> Pieces { get; set; }
        public DbSet<PieceCategory> PieceCategories { get; set; }
        public DbSet<Artist> Artists { get; set; }
        public DbSet<ArtistCategory> ArtistCategories { get; set; }
        public DbSet<Country> Countries { get; set; }
        public DbSet<Gallery> Galleries { get; set; }
        public DbSet<GallerySlide> GallerySlides { get; set; }
        public DbSet<PieceGallery> PieceGalleries { get; set; }
        public DbSet<PieceInquiry> PieceInquiries { get; set; }
        public DbSet<ContactInfo> ContactInfos { get; set; }
        public DbSet<ContactInquiry> ContactInquiries { get; set; }
        public DbSet<Ad> Ads { get; set; }
        public DbSet<Corporate> Corporates { get; set; }
        public DbSet<CorporateInfo> CorporateInfos { get; set; }
        public DbSet<FeaturedOn> FeaturedOns { get; set; }
        public DbSet<Social> Socials { get; set; }
        public DbSet<NewsletterSubscription> NewsletterSubscriptions { get; set; }
    }
}
