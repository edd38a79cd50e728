// Part of the backend stand-in: turns seed.json into the starting state. Times in the file are
// hours from the start of the current hour, so the data always describes a snow event around now.
using Newtonsoft.Json;

namespace IxteNex.Backend;

public static class Seed
{
    class File : State
    {
        public List<Booking> Bookings { get; set; } = new();
    }

    class Booking
    {
        public string OperatorID { get; set; }
        public string Barcode { get; set; }
        public int FromHour { get; set; }
        public int ToHour { get; set; }
    }

    public static State Load(string path)
    {
        var seed = JsonConvert.DeserializeObject<File>(System.IO.File.ReadAllText(path));
        DateTime hour = DateTime.Now.Date.AddHours(DateTime.Now.Hour);
        var e = seed.Event;
        e.Start = hour.AddHours(e.StartHour);
        e.End = hour.AddHours(e.EndHour);
        e.Opens = hour.AddHours(e.OpensHour);
        foreach (var unit in seed.Equipment)
        {
            for (DateTime time = e.Start; time <= e.End; time = time.AddHours(1))
            {
                seed.Slots.Add(new Slot { PK = seed.NewId(), Barcode = unit.Barcode, Time = time });
            }
        }
        foreach (var booking in seed.Bookings)
        {
            foreach (var slot in seed.Slots.Where(s => s.Barcode == booking.Barcode && s.Time >= hour.AddHours(booking.FromHour) && s.Time <= hour.AddHours(booking.ToHour)))
            {
                slot.UserID = booking.OperatorID;
            }
        }
        foreach (var clockIn in seed.Operators.SelectMany(o => o.ClockIns))
        {
            clockIn.In = hour.AddHours(clockIn.InHour);
            clockIn.Out = clockIn.OutHour == null ? null : hour.AddHours(clockIn.OutHour.Value);
        }
        foreach (var bucket in seed.Buckets)
        {
            bucket.Start = hour.AddHours(bucket.StartHour);
        }
        seed.Bookings = null;
        return JsonConvert.DeserializeObject<State>(JsonConvert.SerializeObject(seed));
    }
}
