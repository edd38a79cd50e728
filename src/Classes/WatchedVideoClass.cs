/*
 * Holds six flags recording which videos have been watched. With no access modifier the class is
 * internal.
 */
using Newtonsoft.Json;

namespace IxteNex.Classes
{
    class WatchedVideoClass
    {
        public bool WatchedClockin { get; set; }
        public bool WatchedBuckets { get; set; }
        public bool WatchedPastHours { get; set; }
        public bool WatchedEquipmentStatus { get; set; }
        public bool WatchedMyInfo { get; set; }

        public bool WatchedBadgeInfo { get; set; }
    }
}
