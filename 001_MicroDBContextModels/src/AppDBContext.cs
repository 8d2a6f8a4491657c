using System.Data.Entity;

namespace Micro.DBContext.Models
{
    public class AppDBContext : System.Data.Entity.DbContext
    {
        static AppDBContext()
        {
            // Passing null turns off database initialization, so this context never creates or
            // migrates the schema.
            Database.SetInitializer<AppDBContext>(null);
        }

        public AppDBContext()
       : base("Name=AppDBContext")
        {
            Configuration.LazyLoadingEnabled = false;
            // Without proxies, related entities load only through explicit Include or Load calls.
            Configuration.ProxyCreationEnabled = false;
            Configuration.ValidateOnSaveEnabled = false;
        }
    }
}
