/*
 * Holds a barcode with its info text, picture bytes, clock-in notes, tablet code and a
 * LikedMachine flag.
 */
using System.Net.Http;

namespace IxteNex.Classes
{
    class PreferredInfoClass
    {
        public string Barcode { get; set; }
        public string Info { get; set; }
        public byte[] Picture { get; set; }
        public string ClockInNotes { get; set; }
        public string TabletCode { get; set; }

        public bool LikedMachine { get; set; }
    }
}
