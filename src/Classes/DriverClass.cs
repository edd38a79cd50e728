/*
 * Plain data record for a driver, holding identity, company, contact details and an active flag,
 * with no behaviour of its own.
 */
using Microsoft.Maui.Graphics.Text;
using Newtonsoft.Json;
using System.Net.Http;

namespace IxteNex.Classes
{
    public class DriverClass
    {
        public string DriverName { get; set; }
        public string DriverUnique { get; set; }
        public string CompanyID { get; set; }
        public bool Active { get; set; }
        public string Phone { get; set; }      
                
    }
}
