// Part of the backend stand-in: badges, the key box (C badges and vehicles), truck swaps,
// training and videos, and the foreman's tools.
using System.Globalization;

namespace IxteNex.Backend;

public partial class Server
{
    static readonly string[] CheckListItems = { "GarbageRemoval", "ExteriorWashed", "InteriorWashed", "WorkingHeat", "BrakePedal", "Radio", "RadioWiring", "Beacon", "FuelFilter", "HeadLights", "TailLights", "Oil", "Antifreeze", "Transmission", "Hydraulic", "VehiclePass", "JBAATDimensions", "JBAATFuelOil", "JBAATTire", "CrackedGlass", "MissingBarcode", "MissingLogo", "CarBlinkers", "Fuel", "BroomBristles", "GeneralFunctionTest" };

    void AddFieldTypes()
    {
        types["GetWBadgeAppLink"] = r => State.BadgeAppLink;
        types["PickUpAppRequest"] = r =>
        {
            Operator op = Op(r["id"]);
            if (op == null)
            {
                return "Error~Unknown operator.";
            }
            if (op.BadgeStatus != "None")
            {
                return "Call~We already have your request. Please call the office to ask about it.";
            }
            op.BadgeStatus = "PickUpRequested";
            return "Ok~Your request was sent. We will let you know when your signed application can be picked up.";
        };
        types["CheckBadgeRequest"] = r => Op(r["id"])?.BadgeStatus == "BadgeReady" ? "Ok~Your badge is ready to be picked up. Please schedule an appointment." : "Call~Your badge is not ready yet. Please call the office with any questions.";
        types["GetBadgeRenewalMonth"] = r => (Op(r["ID"])?.BadgeRenewalMonth ?? 0).ToString();
        types["SendBadgePicture"] = r => KeepPicture(r, "BadgePicture", "Your badge picture was received.");
        types["CheckIfHasBadge"] = r => State.CBadges.Any(b => b.HolderID == r["ID"]) ? "True" : "False";
        types["GetCBadge"] = r => Borrow(State.CBadges, r["ID"]);
        types["ReturnBadge"] = r => GiveBack(State.CBadges, r["ID"]);
        types["CheckIfHasVehicle"] = r => State.Vehicles.Any(v => v.HolderID == r["ID"]) ? "True" : "False";
        types["GetVehicleRequest"] = r => Borrow(State.Vehicles, r["userID"]);
        types["ReturnVehicle"] = r => GiveBack(State.Vehicles, r["userID"]);
        types["GetSwapCode"] = r =>
        {
            Operator op = Op(r["ReturnID"]);
            if (op?.ClockedIn != true)
            {
                return "0";
            }
            string code = random.Next(1000, 10000).ToString();
            State.SwapCodes[code] = (op.OperatorID, op.ClockIns.Last().Barcode);
            return code;
        };
        types["SwapTruck"] = r =>
        {
            Operator receiver = Op(r["RecID"]);
            if (receiver == null || !State.SwapCodes.Remove(r["SwapCode"] ?? "", out var swap) || swap.From == r["RecID"])
            {
                return "That swap code is not valid.";
            }
            // The truck changes hands: whoever was clocked in stops, and the receiver starts on it.
            foreach (Operator driver in new[] { Op(swap.From), receiver }.Where(o => o?.ClockedIn == true))
            {
                driver.ClockedIn = false;
                driver.ClockIns.Last().Out = Now;
            }
            receiver.ClockedIn = true;
            receiver.ClockIns.Add(new ClockIn { PK = State.NewId(), Barcode = swap.Barcode, In = Now });
            Keep("TruckSwap", r["RecID"], ("From", swap.From), ("Barcode", swap.Barcode));
            return "Ok";
        };
        types["RequestTraining"] = r =>
        {
            if (Op(r["id"]) == null || string.IsNullOrWhiteSpace(r["desc"]))
            {
                return "Error~Please describe the training you want.";
            }
            Keep("TrainingRequest", r["id"], ("Description", r["desc"]));
            return "Ok~Your training request was sent. The office will contact you to set a time.";
        };
        types["VerifyTraining"] = r =>
        {
            Operator op = Op(r["id"]);
            if (op == null || !State.TrainingCodes.Contains(r["trainingCode"]))
            {
                return "Failed~That training code is not valid. Please ask your supervisor for the code.";
            }
            if (!DateTime.TryParse(r["eventDate"], Us, DateTimeStyles.None, out DateTime date) || date > Now)
            {
                return "Failed~The training date cannot be in the future.";
            }
            op.Trainings.Add(date.ToString("M/d/yyyy", Us) + " " + r["desc"]);
            return "Ok~Your training was verified and added to your record.";
        };
        types["GetVideos"] = r => Json(State.Videos.Where(v => v.ClockIn == (r["clockInVideo"] == "True")).Select(VideoRow));
        types["GetLocationNamesList"] = r => Json(State.Crews.Select(c => new { c.LocationAreaPK, c.CrewName }));
        types["GetCrewInfo"] = r => Json(State.Operators.Where(o => o.ClockedIn && Unit(o.ClockIns.Last().Barcode)?.CrewPK == r["areaPK"]).Select(o =>
        {
            ClockIn clockIn = o.ClockIns.Last();
            return new { OperatorName = o.Name, HoursWorked = (Now - clockIn.In).TotalHours.ToString("0.0", Us), MachineBarcode = clockIn.Barcode, Unit(clockIn.Barcode).MakeModel, EmployeePhone = o.Phone };
        }));
        types["WhoIsScheduled"] = r => Json(State.Slots.Where(s => s.UserID != "None" && s.Time.AddHours(1) > Now).OrderBy(s => s.Time).Select(s =>
        {
            Equipment unit = Unit(s.Barcode);
            return new { OperatorName = Op(s.UserID)?.Name, AvailableTime = s.Time, s.Barcode, unit.MakeModel, LocationName = CrewOf(unit)?.CrewName };
        }));
        types["GetAllOperators"] = r => Json(State.Operators.Where(o => o.Approved).Select(o => new { o.OperatorID, OperatorName = o.Name }));
        types["InsertIncident"] = r =>
        {
            Operator foreman = Op(r["foremanID"]);
            if (foreman?.ForemanPassword == null)
            {
                return "Error~Only a foreman can report an incident.";
            }
            if (Op(r["operatorID"]) == null || !DateTime.TryParse(r["incidentDateTime"], Us, DateTimeStyles.None, out DateTime date) || string.IsNullOrWhiteSpace(r["descriptionPreparer"]))
            {
                return "Error~The report is missing the operator, the date or the description.";
            }
            Keep("Incident", r["operatorID"], ("Foreman", foreman.OperatorID), ("Date", date.ToString("d", Us)), ("Location", r["location"]), ("Equipment", r["equipmentMakeModel"]), ("Description", r["descriptionPreparer"]));
            return "Ok~The incident was recorded.";
        };
        types["GetCurrentCrewID"] = r =>
        {
            Operator op = Op(r["operatorID"]);
            return op?.ClockedIn == true ? Unit(op.ClockIns.Last().Barcode).CrewPK : "Fail~You must be clocked in to add a chemical entry.";
        };
        types["GetChemTypes"] = r => Json(State.Chems.Where(c => c.CrewPK == r["crew"] && c.MatterType == r["matterType"]).Select(c => new { c.ChemType, c.PayRateAmount, c.MatterType }));
        types["AddChemEntry"] = r =>
        {
            if (Op(r["operatorID"]) == null || !double.TryParse(r["amountUsed"], NumberStyles.Float, Us, out double amount) || amount < 0)
            {
                return "Fail~The amount must be a number.";
            }
            Chem chem = State.Chems.FirstOrDefault(c => c.CrewPK == r["crew"] && c.PayRateAmount == r["chemPrice"]);
            if (chem == null)
            {
                return "Fail~That chemical is not used by your crew.";
            }
            Keep("ChemEntry", r["operatorID"], ("Chem", chem.ChemType), ("Amount", r["amountUsed"]), ("Area", r["areaApplied"]), ("Crew", r["crew"]));
            return "Ok~" + amount + " of " + chem.ChemType + " was added.";
        };
        types["GetSummertimeMaintenanceEquipment"] = r => Json(State.Equipment.Where(u => u.SummerMaintenance).Select(u => new { u.Barcode, u.MakeModel, Crew = CrewOf(u)?.CrewName }));
        types["GetSummertimeMaintenanceCheckList"] = r =>
        {
            Equipment unit = Unit(r["barcode"]);
            return unit == null ? "null" : Json(CheckListItems.ToDictionary(i => i, i => unit.CheckList.GetValueOrDefault(i)));
        };
        types["UpdateSummertimeMaintenanceEquipmentValue"] = r =>
        {
            Equipment unit = Unit(r["barcode"]);
            if (Op(r["operatorID"]) == null || unit?.SummerMaintenance != true || !CheckListItems.Contains(r["columnName"]))
            {
                return "That check list item could not be saved.";
            }
            unit.CheckList[r["columnName"]] = r["value"] == "True";
            return "Ok";
        };
        types["GetScheduledClockIns"] = r => Json(ScheduledAt(r["timeString"], null));
        types["GetScheduledClockInsLocation"] = r => Json(ScheduledAt(r["timeString"], r["locationID"]));
    }

    string Borrow(List<KeyAsset> box, string operatorID)
    {
        KeyAsset asset = Op(operatorID) == null || box.Any(a => a.HolderID == operatorID) ? null : box.FirstOrDefault(a => a.HolderID == null);
        if (asset == null)
        {
            return "Nothing";
        }
        asset.HolderID = operatorID;
        return asset.AssetID + "~" + asset.Spot + "~" + asset.Code;
    }

    string GiveBack(List<KeyAsset> box, string operatorID)
    {
        KeyAsset asset = box.FirstOrDefault(a => a.HolderID == operatorID);
        if (asset == null)
        {
            return "None~-~-";
        }
        asset.HolderID = null;
        return asset.AssetID + "~" + asset.Spot + "~" + asset.Code;
    }

    /// <summary>
    /// Who starts work in the hour named "yyyy/MM/dd htt", for one crew or all.
    /// </summary>
    object[] ScheduledAt(string timeString, string crewPK)
    {
        if (!DateTime.TryParseExact(timeString, "yyyy/MM/dd htt", Us, DateTimeStyles.None, out DateTime hour))
        {
            return Array.Empty<object>();
        }
        return State.Slots.Where(s => s.UserID != "None" && s.Time == hour && !State.Slots.Any(b => b.UserID == s.UserID && b.Time == hour.AddHours(-1))
            && (crewPK == null || Unit(s.Barcode).CrewPK == crewPK)).Select(s => (object)new
        {
            s.Barcode,
            Unit(s.Barcode).MakeModel,
            StartTime = s.Time,
            StartTimeStr = s.Time.ToString("h tt", Us),
            OperatorName = Op(s.UserID)?.Name,
        }).ToArray();
    }

    /// <summary>
    /// QueryWorker.php: the workers on the supervisor's crews.
    /// </summary>
    Reply QueryWorker(Request r)
    {
        var crews = State.Crews.Where(c => c.ForemanID == r.Query["supervisorId"]).Select(c => c.LocationAreaPK).ToList();
        if (crews.Count == 0)
        {
            return new Reply(404, "Not a supervisor");
        }
        return Json(State.Slots.Where(s => s.UserID != "None" && crews.Contains(Unit(s.Barcode).CrewPK)).Select(s => s.UserID).Distinct().Select(id => new { workerId = id, name = Op(id)?.Name }));
    }

    /// <summary>
    /// QueryScheduleTable.php: on the supervisor's crews, current=1 lists who works the current
    /// hour with their job, whatever the hour asked; current=0 who is scheduled N hours from now.
    /// </summary>
    Reply QueryScheduleTable(Request r)
    {
        var crews = State.Crews.Where(c => c.ForemanID == r.Query["supervisorId"]).ToList();
        if (crews.Count == 0 || !int.TryParse(r.Query["hour"], out int offset))
        {
            return new Reply(404, "Not a supervisor");
        }
        bool current = r.Query["current"] == "1";
        DateTime hour = Now.Date.AddHours(Now.Hour + (current ? 0 : offset));
        var slots = State.Slots.Where(s => s.UserID != "None" && s.Time == hour && crews.Any(c => c.LocationAreaPK == Unit(s.Barcode).CrewPK)).ToList();
        string Crew(Slot s) => Unit(s.Barcode).CrewPK;
        if (current)
        {
            return Json(slots.Select(s => new
            {
                workerId = s.UserID, jobNumber = s.PK, operationTypeId = Unit(s.Barcode).EquipmentType, skillNum = Level(HoursWorked(Op(s.UserID))).ToString(),
                productionRate = "1", crewNumber = Crew(s), startTime = s.Time.ToString("h tt", Us), endTime = s.Time.AddHours(1).ToString("h tt", Us),
                timestamp = Now.ToString("o"),
            }));
        }
        return Json(slots.Select(s => new { workerId = s.UserID, crewNumber = Crew(s) }));
    }
}
