/*
 * A visitor's contact message with name, email, phone, subject and the time the row was created.
 */
using System;

namespace Micro.DBContext.Model.Models
{
    public class ContactInquiry
    {
        public int id { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string phoneNumber { get; set; }
        public string subject { get; set; }
        public string message { get; set; }
        public DateTime dateCreated { get; set; }
    }
}
