/*
 * A plain data holder for a time slot, with every field kept as a string.
 */
namespace IxteNex.Classes
{
    public class TimeBucketsClass
    {
        public string PK { get; set; }
        public string Starttime { get; set; }
        public string Open { get; set; }
        public string Max { get; set; }
    }
}
