/*
 * One key-value entry of a Corporate page; in the tests only type 2 values get the image prefix.
 */
namespace Micro.DBContext.Model.Models
{
    public class CorporateInfo
    {
        public int id { get; set; }
        public int corporateId { get; set; }
        public string key { get; set; }
        public string value { get; set; }
        public int type { get; set; }
    }
}
