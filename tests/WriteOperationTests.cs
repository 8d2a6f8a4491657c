/*
 * Calls the service operations that store inquiries, subscriptions and ad clicks, and the mail
 * engine, then checks the database rows, the mails a local SMTP server receives and the files in
 * the mail log directory. Each test gets its own server instance, an emptied log directory and a
 * database reset with one published and one unpublished piece. Mails waits for delivery before the
 * assertions read what arrived.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Micro.Common.Model;
using Micro.DBContext.Model.Models;
using Micro.Sender;
using Micro.Sender.Request;
using Micro.SOAP.Model.Request;
using Micro.SOAP.Service;
using netDumbster.smtp;
using Xunit;

namespace Micro.Tests
{
    /// <summary>
    /// Operations that store rows and send mail, with an SMTP server on the port that the tests'
    /// SMTP_Port setting names.
    /// </summary>
    public class WriteOperationTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so a server starts here for each test and Dispose
        /// stops it, freeing the port for the next.
        /// </summary>
        readonly SimpleSmtpServer smtp = SimpleSmtpServer.Start(2526);
        /// <summary>
        /// Resolved against the current directory; the constructor empties it so file counts cover
        /// only the current test.
        /// </summary>
        readonly string mailLog = Path.GetFullPath("maillog");
        /// <summary>
        /// The ids the requests use are read from these objects after Reset saves them.
        /// </summary>
        readonly Piece dawn = TestDatabase.Piece("Dawn");
        readonly Piece hidden = TestDatabase.Piece("Hidden", 0, false);

        public WriteOperationTests()
        {
            if (Directory.Exists(mailLog))
            {
                Directory.Delete(mailLog, true);
            }
            TestDatabase.Reset(dawn, hidden);
        }

        public void Dispose()
        {
            smtp.Stop();
        }

        /// <summary>
        /// Polls every 50 ms until count mails arrive or 10 seconds pass, then returns what
        /// arrived, so a shortfall shows up in the assertions rather than as a hang.
        /// </summary>
        SmtpMessage[] Mails(int count)
        {
            var watch = Stopwatch.StartNew();
            while (smtp.ReceivedEmailCount < count && watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                Thread.Sleep(50);
            }
            return smtp.ReceivedEmail;
        }

        static string[] Recipients(SmtpMessage mail)
        {
            // Sorted so comparisons don't depend on which header or order an address came in.
            return mail.ToAddresses.Concat(mail.CcAddresses).Concat(mail.BccAddresses).Select(a => a.Address).OrderBy(a => a).ToArray();
        }

        [Fact]
        public void CreatePieceInquiryStoresTheRowAndMailsTheOwner()
        {
            var response = new AppService().CreatePieceInquiry(new PieceInquiryRequest
            {
                PieceId = dawn.id, Name = "<b>Sam</b>", Email = "sam@mail", PhoneNumber = "555", Message = "Is it for sale?",
            });

            Assert.Equal((int)Status.Success, response.Status);
            Assert.True(response.Data);
            var row = Assert.Single(TestDatabase.All<PieceInquiry>());
            Assert.Equal(dawn.id, row.pieceId);
            Assert.Equal("Is it for sale?", row.message);
            var mail = Assert.Single(Mails(1));
            Assert.Equal("Piece Inquiry", mail.Subject);
            Assert.Contains("owner@localhost", Recipients(mail));
            // The name's markup arrives escaped in the body, and the body links to the piece by
            // its id.
            Assert.Contains("&lt;b&gt;Sam&lt;/b&gt;", mail.MessageParts[0].BodyData);
            Assert.Contains("http://site/piece/" + dawn.id, mail.MessageParts[0].BodyData);
        }

        [Fact]
        public void CreatePieceInquiryRefusesABlankFieldOrAHiddenPiece()
        {
            var service = new AppService();
            // A name of a single space counts as blank, and an unpublished piece is refused with
            // the same message; neither stores a row.
            var blank = service.CreatePieceInquiry(new PieceInquiryRequest { PieceId = dawn.id, Name = " ", Email = "sam@mail", PhoneNumber = "555", Message = "Hi" });
            var unpublished = service.CreatePieceInquiry(new PieceInquiryRequest { PieceId = hidden.id, Name = "Sam", Email = "sam@mail", PhoneNumber = "555", Message = "Hi" });

            Assert.Equal("Missing Values.", blank.Message);
            Assert.Equal((int)Status.Failed, blank.Status);
            Assert.Equal("Missing Values.", unpublished.Message);
            Assert.Empty(TestDatabase.All<PieceInquiry>());
        }

        [Fact]
        public void CreateContactInquiryStoresTheRowAndMailsTheOwner()
        {
            var service = new AppService();
            var response = service.CreateContactInquiry(new ContactInquiryRequest
            {
                Name = "Sam", Email = "sam@mail", PhoneNumber = "555", Subject = "Visit", Message = "Open on Sunday?",
            });
            // No Subject, so this request fails, which leaves exactly one row and one mail, both
            // from the first call.
            var blank = service.CreateContactInquiry(new ContactInquiryRequest { Name = "Sam", Email = "sam@mail", PhoneNumber = "555", Message = "Hi" });

            Assert.Equal((int)Status.Success, response.Status);
            Assert.Equal("Visit", Assert.Single(TestDatabase.All<ContactInquiry>()).subject);
            var mail = Assert.Single(Mails(1));
            Assert.Equal("Contact Inquiry", mail.Subject);
            Assert.Contains("Open on Sunday?", mail.MessageParts[0].BodyData);
            Assert.Equal("Missing Values.", blank.Message);
        }

        [Fact]
        public void SubscribeNewsletterStoresANewValidAddressOnce()
        {
            var service = new AppService();
            var first = service.SubscribeNewsletter(new SubscribeNewsletterRequest { Email = "fan@mail.com" });
            // The same address a second time is refused, as are an empty one and fan@mail; only
            // the first call stores a row.
            var again = service.SubscribeNewsletter(new SubscribeNewsletterRequest { Email = "fan@mail.com" });
            var missing = service.SubscribeNewsletter(new SubscribeNewsletterRequest { Email = "" });
            var malformed = service.SubscribeNewsletter(new SubscribeNewsletterRequest { Email = "fan@mail" });

            Assert.Equal((int)Status.Success, first.Status);
            Assert.Equal("Email already subscribed.", again.Message);
            Assert.Equal("Email address is required.", missing.Message);
            Assert.Equal("Enter a valid email address.", malformed.Message);
            Assert.False(malformed.Data);
            Assert.Equal("fan@mail.com", Assert.Single(TestDatabase.All<NewsletterSubscription>()).email);
        }

        [Fact]
        public void IncrementAdCountsAClickOnAVisibleAdOnly()
        {
            var ad = new Ad { title = "Sale", clicks = 3, isPublished = true };
            var off = new Ad { title = "Off", clicks = 7, isPublished = true, isDeleted = true };
            TestDatabase.Add(ad, off);
            var service = new AppService();

            // Only the visible ad goes from 3 to 4 clicks; the deleted one stays at 7 and, like
            // the unknown id 999, gets Missing Values.
            var response = service.IncrementAd(new IdRequest { Id = ad.id });
            var hiddenAd = service.IncrementAd(new IdRequest { Id = off.id });
            var unknown = service.IncrementAd(new IdRequest { Id = 999 });

            Assert.Equal((int)Status.Success, response.Status);
            Assert.Equal(new[] { 4, 7 }, TestDatabase.All<Ad>().OrderBy(a => a.id).Select(a => a.clicks));
            Assert.Equal("Missing Values.", hiddenAd.Message);
            Assert.Equal("Missing Values.", unknown.Message);
        }

        [Fact]
        public void SendDeliversEachAddressLogsTheMailAndAddsTheConfiguredBcc()
        {
            var response = new EmailEngine().Send(new EmailRequest
            {
                EmailTo = "a@localhost,b@localhost", Cc = "c@localhost", Bcc = "d@localhost", ReplyTo = "r@localhost",
                Subject = "Hello", Body = "<p>Hi</p>",
            });

            Assert.Equal((int)Status.Success, response.Status);
            var mail = Assert.Single(Mails(1));
            // EmailTo splits at the comma into two recipients, and audit@localhost appears though
            // no request field names it, so the engine adds it itself.
            Assert.Equal(new[] { "a@localhost", "audit@localhost", "b@localhost", "c@localhost", "d@localhost" }, Recipients(mail));
            Assert.Contains("r@localhost", mail.Headers["Reply-To"]);
            // One log file for the sent mail, holding its fields in JSON form, subject included.
            var log = Assert.Single(Directory.GetFiles(mailLog));
            Assert.Contains("\"Subject\":\"Hello\"", File.ReadAllText(log));
        }

        [Fact]
        public void SendDeliversEveryMailOfABatch()
        {
            var response = new EmailEngine().Send(new List<EmailRequest>
            {
                new EmailRequest { EmailTo = "a@localhost", Subject = "One", Body = "1" },
                new EmailRequest { EmailTo = "b@localhost", Subject = "Two", Body = "2" },
            });

            Assert.Equal((int)Status.Success, response.Status);
            // Arrival order between the two mails is not fixed, so subjects are sorted before
            // comparing; two log files mean one per mail.
            Assert.Equal(new[] { "One", "Two" }, Mails(2).Select(m => m.Subject).OrderBy(s => s));
            Assert.Equal(2, Directory.GetFiles(mailLog).Length);
        }
    }
}
