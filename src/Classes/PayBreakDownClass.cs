/*
 * Holds one line of a pay breakdown, with every date, hour figure, rate and total kept as a
 * string, so any parsing or arithmetic is left to the code that reads it.
 */
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace IxteNex.Classes
{
    class PayBreakDownClass
    {
        public string TheDate { get; set; }
        public string TheTime { get; set; }
        public string RT { get; set; }
        public string OT { get; set; }
        public string DT { get; set; }
        public string PayRate { get; set; }
        public string Kicker { get; set; }
        public string LineTotal { get; set; }
        public string Notes { get; set; }
        public string SundaySurgeRate { get; set; }
        public string HolidayRate { get; set; }

    }
}
