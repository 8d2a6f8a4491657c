/*
 * An email address added to the newsletter, with the time it was stored.
 */
using System;

namespace Micro.DBContext.Model.Models
{
    public class NewsletterSubscription
    {
        public int id { get; set; }
        public string email { get; set; }
        public DateTime dateCreated { get; set; }
    }
}
