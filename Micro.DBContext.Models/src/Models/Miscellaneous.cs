/*
 * Key-value text row that GetContentByKey reads by its key.
 */
namespace Micro.DBContext.Model.Models
{
    public class Miscellaneous
    {
        public int id { get; set; }
        public string key { get; set; }
        public string value { get; set; }
    }
}
