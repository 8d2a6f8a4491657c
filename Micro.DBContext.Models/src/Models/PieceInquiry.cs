/*
 * A visitor's inquiry about one piece, naming it by pieceId, with contact details and the creation
 * time.
 */
using System;

namespace Micro.DBContext.Model.Models
{
    public class PieceInquiry
    {
        public int id { get; set; }
        public int pieceId { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string phoneNumber { get; set; }
        public string message { get; set; }
        public DateTime dateCreated { get; set; }
    }
}
