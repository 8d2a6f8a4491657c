/*
 * Content page found by its tag, with a background image and key-value entries held in
 * CorporateInfos.
 */
using System.Collections.Generic;

namespace Micro.DBContext.Model.Models
{
    public class Corporate
    {
        public int id { get; set; }
        public string tag { get; set; }
        public string page { get; set; }
        public string mainDescription { get; set; }
        public string backgroundImage { get; set; }
        public ICollection<CorporateInfo> CorporateInfos { get; set; }
    }
}
