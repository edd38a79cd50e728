// Part of the backend stand-in: the snow event's pool of shifts, the hourly equipment schedule,
// generated shifts, availability and time buckets.
using System.Globalization;
using Newtonsoft.Json;

namespace IxteNex.Backend;

public partial class Server
{
    void AddSchedulingTypes()
    {
        types["GetScheduleStartTime"] = r => State.Event.Start.ToString(Us);
        types["GetScheduleEndTime"] = r => State.Event.End.ToString(Us);
        types["ReserveShift"] = r =>
        {
            Operator op = Op(r["operatorID"]);
            if (op == null)
            {
                return "Unknown operator";
            }
            return op.Pool == "Placed" || op.Pool == "Accepted" ? "Ok" : Place(op, int.TryParse(r["length"], out int length) ? length : 8, null, null);
        };
        types["ReserveNewShift"] = r =>
        {
            Operator op = Op(r["operatorID"]);
            if (op == null || op.Pool != "Denied")
            {
                return "There is no turned down shift to replace.";
            }
            int length = Math.Max(op.PoolLength, 1);
            return r["reason"] == "machine" ? Place(op, length, Unit(op.PoolBarcode)?.EquipmentType, null) : Place(op, length, null, op.PoolStart);
        };
        types["SetSchedulePoolAccepted"] = r =>
        {
            Operator op = Op(r["operatorID"]);
            if (op?.Pool != "Placed")
            {
                return "Not Found~There is no shift waiting for your answer.";
            }
            op.Pool = "Accepted";
            return "Ok";
        };
        types["OperatorDeniedPool"] = r =>
        {
            Operator op = Op(r["operatorID"]);
            if (op?.Pool != "Placed")
            {
                return "Not Found~There is no shift waiting for your answer.";
            }
            State.Slots.Where(s => s.UserID == op.OperatorID && s.Barcode == op.PoolBarcode).ToList().ForEach(s => s.UserID = "None");
            op.Pool = "Denied";
            return "Ok";
        };
        types["SendSchedulingReason"] = r =>
        {
            Operator op = Op(r["operatorID"]);
            if (op == null || string.IsNullOrWhiteSpace(r["reason"]))
            {
                return "Error~Please choose a reason.";
            }
            op.Pool = "Declined";
            Keep("SchedulingReason", op.OperatorID, ("Reason", r["reason"]));
            return "Ok~Thank you for letting us know. We hope to see you at the next event.";
        };
        types["CheckUserIDSchStatus"] = r =>
        {
            Operator op = Op(r["id"]);
            if (op == null || !op.Active)
            {
                return "Your account is not active.";
            }
            return op.Trainings.Count == 0 ? "You need a training event before you can schedule." : "Ok";
        };
        types["GetCompleteEquipmentSchedule"] = r => Json(State.Slots.Select(s => new { AvailableTime = s.Time, s.Barcode, s.UserID }));
        types["GetPreferredOperatorInfo"] = r => Json((Op(r["userID"])?.PreferredEquipment ?? new List<string>()).Select(Unit).Where(u => u != null).Select(EquipmentRow));
        types["IsEnrollmentOpen"] = r => State.EnrollmentOpen ? "true" : "false";
        types["AllowScheduleButtons"] = r => (Now < State.Event.End ? "Ok" : "Closed") + "~" + (Now < State.Event.End ? "Ok" : "Closed");
        types["GetEquipmentAvailabilityClassification"] = r =>
        {
            // Total hours of the group, then the hours already taken, which the page shows as how
            // full the group is.
            var slots = State.Slots.Where(s => Unit(s.Barcode).Classification == r["classification"]).ToList();
            return slots.Count + "~" + slots.Count(s => s.UserID != "None");
        };
        types["GetEquipmentListByClassification"] = r => Json(State.Equipment.Where(u => u.Classification == r["classification"]).Select(EquipmentRow));
        types["GetEquipmentSchedule"] = r => Json(State.Slots.Where(s => s.Barcode == r["barcode"]).OrderBy(s => s.Time).Select(s => new { AvailableTime = s.Time, s.UserID, s.Barcode }));
        types["GetUserEquipmentSchedule"] = r => Json(SlotsOf(r["userID"]).Select(s =>
        {
            Equipment unit = Unit(s.Barcode);
            return new { unit.MakeModel, unit.Barcode, AvailableTime = s.Time, unit.EquipmentType, LocationName = CrewOf(unit)?.CrewName, ClockInNotes = CrewOf(unit)?.Bus, s.UserID };
        }));
        types["SetEquipmentSchedule"] = r =>
        {
            if (Op(r["ID"]) == null || !DateTime.TryParseExact(r["time"], "MM/dd/yyyy hhtt", Us, DateTimeStyles.None, out DateTime time))
            {
                return "That hour could not be read.";
            }
            Slot slot = State.Slots.FirstOrDefault(s => s.Barcode == r["barcode"] && s.Time == time);
            if (slot == null)
            {
                return "That machine has no such hour.";
            }
            if (slot.Time < Now.AddHours(-1))
            {
                return "That hour has passed.";
            }
            if (slot.UserID != "None")
            {
                return "That hour is already taken.";
            }
            if (State.Slots.Any(s => s.UserID == r["ID"] && s.Time == time))
            {
                return "You already have a machine at that hour.";
            }
            slot.UserID = r["ID"];
            return "Ok";
        };
        types["RemoveTime"] = r =>
        {
            bool read = DateTime.TryParseExact(r["time"], "MM/dd/yyyy hhtt", Us, DateTimeStyles.None, out DateTime time);
            Slot slot = State.Slots.FirstOrDefault(s => read && s.Barcode == r["barcode"] && s.Time == time && s.UserID == r["ID"]);
            if (slot == null)
            {
                return "That hour is not yours.";
            }
            slot.UserID = "None";
            return "Ok";
        };
        types["ClearUserSchedule"] = r =>
        {
            var slots = State.Slots.Where(s => s.UserID == r["operatorID"] && s.Time > Now).ToList();
            slots.ForEach(s => s.UserID = "None");
            return slots.Count + " hours were removed from your schedule.";
        };
        types["GetEquipmentTypes"] = r => Json(State.Equipment.Select(u => u.EquipmentType).Distinct());
        types["GenerateSchedule"] = r => Json(Generate(r));
        types["AcceptOpenSchedule"] = r =>
        {
            Operator op = Op(r["operatorID"]);
            var pks = (JsonConvert.DeserializeObject<List<string>>(r.Body ?? "[]") ?? new()).Select(entry => entry.Split('~').ElementAtOrDefault(2)).ToList();
            var slots = State.Slots.Where(s => pks.Contains(s.PK)).ToList();
            if (op == null || slots.Count == 0 || slots.Count != pks.Count)
            {
                return "Error~That shift could not be found.";
            }
            if (slots.Any(s => s.UserID != "None" || State.Slots.Any(mine => mine.UserID == op.OperatorID && mine.Time == s.Time)))
            {
                return "Taken~Part of this shift is no longer open, or you already work those hours. Please generate a new shift.";
            }
            slots.ForEach(s => s.UserID = op.OperatorID);
            return "Ok~The shift on " + r["barcode"] + " from " + r["startTime"] + " to " + r["endTime"] + " was added to your schedule.";
        };
        types["SubmitTimes"] = r =>
        {
            if (Op(r["userID"]) == null || !DateTime.TryParse(r["startTime"], Us, DateTimeStyles.None, out DateTime start) || !DateTime.TryParse(r["endTime"], Us, DateTimeStyles.None, out DateTime end) || end <= start)
            {
                return "Error~The times could not be read.";
            }
            Keep("Availability", r["userID"], ("Start", start.ToString("o")), ("End", end.ToString("o")));
            return "Ok";
        };
        types["GetBuckets"] = r => Json(State.Buckets.Select(b => new { b.PK, Starttime = b.Start.ToString("M/d/yyyy h:mm tt", Us), Max = b.Max.ToString() }));
        types["GetBucketOpenSpots"] = r => State.Buckets.FirstOrDefault(b => b.PK == r["BucketPK"]) is Bucket bucket ? bucket.Members.Count.ToString() : new Reply(404, "Unknown bucket");
        types["AssignToBucket"] = r =>
        {
            Bucket bucket = State.Buckets.FirstOrDefault(b => b.PK == r["BucketPK"]);
            if (bucket == null || Op(r["ID"]) == null || bucket.Members.Count >= bucket.Max || bucket.Start <= Now)
            {
                return new Reply(409, "The bucket cannot take you.");
            }
            if (!bucket.Members.Contains(r["ID"]))
            {
                bucket.Members.Add(r["ID"]);
            }
            return "Ok";
        };
        types["GetAssignedBuckets"] = r => Json(State.Buckets.Where(b => b.Members.Contains(r["ID"])).Select(b => new { b.PK, Starttime = b.Start.ToString("M/d/yyyy h:mm tt", Us) }));
        types["DeleteAssignedBucket"] = r => State.Buckets.FirstOrDefault(b => b.PK == r["BucketPK"])?.Members.Remove(r["ID"]) == true ? "Ok" : new Reply(404, "You are not in that bucket.");
    }

    object EquipmentRow(Equipment unit) => new { unit.Barcode, unit.MakeModel, unit.EquipmentType, LocationName = CrewOf(unit)?.CrewName };

    /// <summary>
    /// Books the first run of free hours of the given length in the event, on a machine of another
    /// type than avoidType or starting at another time than avoidStart, and leaves it waiting for
    /// the operator's answer.
    /// </summary>
    string Place(Operator op, int length, string avoidType, DateTime? avoidStart)
    {
        foreach (Equipment unit in State.Equipment.Where(u => avoidType == null || u.EquipmentType != avoidType))
        {
            var run = OpenRuns(unit, length, op).FirstOrDefault(hours => hours[0].Time != avoidStart);
            if (run != null)
            {
                run.ForEach(s => s.UserID = op.OperatorID);
                op.Pool = "Placed";
                op.PoolBarcode = unit.Barcode;
                op.PoolStart = run[0].Time;
                op.PoolLength = length;
                return "Ok";
            }
        }
        return "Waiting";
    }

    List<string> Generate(Request r)
    {
        Operator op = Op(r["operatorID"]);
        if (op == null || !int.TryParse(r["shiftLength"], out int length) || length < 4)
        {
            return new List<string> { "Shifts must be at least 4 hours long." };
        }
        DateTime? start = null;
        if (r["startDateTime"] != "any")
        {
            if (!DateTime.TryParse(r["startDateTime"], Us, DateTimeStyles.None, out DateTime wanted))
            {
                return new List<string> { "The start time could not be read." };
            }
            start = wanted;
        }
        foreach (Equipment unit in State.Equipment.Where(u => (r["equipmentType"] == "Any Type" || u.EquipmentType == r["equipmentType"]) && u.Barcode != r["lastBarcode"]))
        {
            var run = OpenRuns(unit, length, op).FirstOrDefault(hours => start == null || hours[0].Time == start);
            if (run != null)
            {
                string from = run[0].Time.ToString("M/d/yyyy h tt", Us), to = run.Last().Time.AddHours(1).ToString("M/d/yyyy h tt", Us);
                return run.Select(s => unit.Barcode + "~" + unit.EquipmentType + "~" + s.PK + "~" + from + "~" + to).ToList();
            }
        }
        return new List<string> { "No open shift matches your choices. Try another time or type." };
    }

    /// <summary>
    /// Each run of back-to-back future hours of the machine that are free and that the operator
    /// does not already work on another machine, earliest first.
    /// </summary>
    IEnumerable<List<Slot>> OpenRuns(Equipment unit, int length, Operator op)
    {
        var hours = State.Slots.Where(s => s.Barcode == unit.Barcode && s.Time > Now).OrderBy(s => s.Time).ToList();
        for (int i = 0; i + length <= hours.Count; i++)
        {
            var run = hours.GetRange(i, length);
            if (run.All(s => s.UserID == "None" && !State.Slots.Any(mine => mine.UserID == op.OperatorID && mine.Time == s.Time))
                && run.Last().Time == run[0].Time.AddHours(length - 1))
            {
                yield return run;
            }
        }
    }
}
