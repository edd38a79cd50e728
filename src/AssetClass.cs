/*
 * Plain data holder for one asset record: keys, owner, timestamp and availability.
 */
namespace IxteNex
{
    internal class AssetClass
    {
        public string PK { get; set; }
        public string UserID { get; set; }
        public string AssetID { get; set; }
        public DateTime TheTime { get; set; }
        public bool IsAvailable { get; set; }

    }
}
