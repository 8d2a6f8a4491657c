/*
 * Site contact details; GetContactInfo answers Failed in the tests until such a row exists.
 */
namespace Micro.DBContext.Model.Models
{
    public class ContactInfo
    {
        public int id { get; set; }
        public string email { get; set; }
        public string phoneNumber { get; set; }
        public string location { get; set; }
    }
}
