// Part of the backend stand-in: clocking in and out, locations, leave time, the operator's
// equipment, the call page and the bus pass.
using System.Globalization;

namespace IxteNex.Backend;

public partial class Server
{
    void AddWorkTypes()
    {
        types["IsClockedIn"] = r => Op(r["ID"])?.ClockedIn == true ? "True" : "False";
        types["DistanceFromCALLELOR"] = r =>
        {
            double meters = DistanceToYard(r["userLatLong"]);
            return double.IsNaN(meters) ? "0~No location" : Math.Round(meters) + "~" + (meters <= State.YardRadiusMeters ? "Ok" : "Too far");
        };
        types["GetRandomVideoQuestion"] = r =>
        {
            Video video = State.Videos.Where(v => v.ClockIn).OrderBy(v => random.Next()).FirstOrDefault();
            return video == null ? Json(new { VideoFileName = (string)null }) : Json(VideoRow(video));
        };
        types["RequestClockIn"] = r =>
        {
            Operator op = Op(r["ID"]);
            if (op == null)
            {
                return new Reply(404, "Unknown operator");
            }
            if (op.ClockedIn)
            {
                return "You are already clocked in.";
            }
            Slot slot = CurrentSlot(op.OperatorID);
            if (slot == null || slot.Time > Now.AddHours(1))
            {
                return "You are not on the schedule for this hour.";
            }
            double meters = DistanceToYard(r["Location"]);
            if (double.IsNaN(meters) || meters > State.YardRadiusMeters)
            {
                return "You must be at the yard to clock in.";
            }
            op.ClockedIn = true;
            op.ClockIns.Add(new ClockIn { PK = State.NewId(), Barcode = slot.Barcode, In = Now });
            return "Success";
        };
        types["RequestClockOut"] = r =>
        {
            Operator op = Op(r["ID"]);
            if (op?.ClockedIn != true)
            {
                return "0~You are not clocked in.";
            }
            op.ClockedIn = false;
            op.ClockIns.Last().Out = Now;
            Keep("ClockOutLocation", op.OperatorID, ("Location", r["Location"]));
            return "1~You were clocked out at " + Now.ToString("h:mm tt", Us) + ".";
        };
        types["GetClockOutColor"] = r => new[] { "Red", "Green", "Yellow" }[Now.DayOfYear % 3];
        types["SendLocation"] = r =>
        {
            string[] data = (r["data"] ?? "").Split('~');
            if (Op(r["operatorID"]) == null || data.Length != 4)
            {
                return new Reply(400, "Bad location");
            }
            Keep("Location", r["operatorID"], ("Latitude", data[0]), ("Longitude", data[1]), ("Speed", data[2]), ("Time", data[3]));
            return "Ok";
        };
        types["LeaveTime"] = r =>
        {
            if (Op(r["userID"]) == null || !DateTime.TryParse(r["theLeaveTime"], Us, DateTimeStyles.None, out DateTime leave) || leave < Now)
            {
                return "Error";
            }
            Keep("LeaveTime", r["userID"], ("LeaveTime", leave.ToString("o")));
            return "Ok";
        };
        types["GetClockInTrailerCode"] = r => Op(r["ID"])?.ClockedIn == true ? State.TrailerCode : "available once you are clocked in";
        types["GetPreferredInfo"] = r =>
        {
            Operator op = Op(r["ID"]);
            Equipment unit = Unit(CurrentSlot(r["ID"])?.Barcode);
            if (op == null || unit == null)
            {
                return "[]";
            }
            return Json(new[] { new { unit.Barcode, Info = unit.Barcode + " " + unit.MakeModel, unit.Picture, LikedMachine = op.LikedEquipment.Contains(unit.Barcode) } });
        };
        types["GetCrew"] = r =>
        {
            Crew crew = CrewOf(Unit(CurrentSlot(r["ID"])?.Barcode));
            return crew == null ? "[]" : Json(new[] { new { Info = crew.CrewName, ClockInNotes = crew.Bus, crew.TabletCode } });
        };
        types["LikeEquipment"] = r =>
        {
            Operator op = Op(r["operatorID"]);
            if (op == null || Unit(r["barcode"]) == null)
            {
                return new Reply(404, "Unknown operator or equipment");
            }
            op.LikedEquipment.Remove(r["barcode"]);
            if (r["isFavorite"] == "True")
            {
                op.LikedEquipment.Add(r["barcode"]);
            }
            return "Ok";
        };
        types["GetEquipmentPic"] = r => Json(Unit(r["equipmentID"])?.Picture);
        types["GetCCInfo"] = r => State.Directory["ControlCenter"];
        types["GetCallDirectory"] = r => State.Directory.TryGetValue(r["position"] ?? "", out string entry) ? entry : " ~Unknown";
        types["GetForemanInfo"] = r =>
        {
            Operator foreman = Op(CrewOf(Unit(CurrentSlot(r["id"])?.Barcode))?.ForemanID);
            return foreman == null ? " ~No foreman" : foreman.Phone + "~" + foreman.Name;
        };
        types["GetClockedInEquipmentInfo"] = r =>
        {
            Operator op = Op(r["ID"]);
            Equipment unit = Unit(op?.ClockIns.LastOrDefault()?.Barcode);
            return unit == null ? "Not clocked in~" + op?.Name : unit.Barcode + " " + unit.MakeModel + "~" + op.Name;
        };
        types["GetBusPassInfo"] = r => State.BusPassColors[Now.DayOfYear % State.BusPassColors.Count];
    }

    /// <summary>
    /// Metres from "latitude,longitude" to the yard, or NaN for a position that cannot be read.
    /// </summary>
    double DistanceToYard(string latLong)
    {
        string[] parts = (latLong ?? "").Split(',');
        if (parts.Length != 2 || !double.TryParse(parts[0], NumberStyles.Float, Us, out double lat) || !double.TryParse(parts[1], NumberStyles.Float, Us, out double lon) || (lat == 0 && lon == 0))
        {
            return double.NaN;
        }
        double Radians(double degrees) => degrees * Math.PI / 180;
        double dLat = Radians(State.YardLatitude - lat), dLon = Radians(State.YardLongitude - lon);
        double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(Radians(lat)) * Math.Cos(Radians(State.YardLatitude)) * Math.Pow(Math.Sin(dLon / 2), 2);
        return 6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
    }

    static object VideoRow(Video v) => new
    {
        v.VideoPK,
        VideoFileName = v.FileName,
        VideoDisplayName = v.DisplayName,
        v.Question,
        v.CorrectAnswer,
        WrongAnswer1 = v.WrongAnswers?.ElementAtOrDefault(0),
        WrongAnswer2 = v.WrongAnswers?.ElementAtOrDefault(1),
        WrongAnswer3 = v.WrongAnswers?.ElementAtOrDefault(2),
    };
}
