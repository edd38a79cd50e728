// Part of the backend stand-in: the operator's profile and documents, experience, hours and pay.
using System.Globalization;
using Newtonsoft.Json;

namespace IxteNex.Backend;

public partial class Server
{
    static readonly string[] ExperienceKinds = { "Trucking", "Broom", "LoaderPlow", "LoadingLoader", "SnowBlower", "Dozer", "ChemicalTruck", "LargeSnowPusher", "SmallFormatLoader", "Melter", "Foreman" };

    void AddProfileTypes()
    {
        types["GetProfileInfo"] = r => ByPhone(r["Phone"]) is Operator op ? Json(new[] { Profile(op) }) : "[]";
        types["AllowDD"] = r => State.AllowDirectDeposit ? "Ok" : "Call~" + State.OfficePhone;
        void Field(string type, string header, Action<Operator, string> set, Func<string, bool> valid = null) => types[type] = r =>
        {
            Operator op = ByPhone(r["Phone"]);
            string value = r[header]?.Trim();
            if (op == null || string.IsNullOrEmpty(value) || valid?.Invoke(value) == false)
            {
                return new Reply(400, "That value cannot be used");
            }
            set(op, value);
            return "Ok";
        };
        Field("UpdateName", "Name", (op, v) => op.Name = v);
        Field("UpdateAddress", "Address", (op, v) => op.Address = v);
        Field("UpdateCity", "City", (op, v) => op.City = v);
        Field("UpdateState", "State", (op, v) => op.State = v.ToUpperInvariant(), v => v.Length == 2);
        Field("UpdateZip", "Zip", (op, v) => op.Zip = v);
        Field("UpdateAirportID", "AirportID", (op, v) => op.AirportID = v);
        Field("UpdateDriversID", "DriversID", (op, v) => op.DriversID = v);
        Field("UpdateEmgContact", "EmgContact", (op, v) => op.EmergencyContact = v);
        Field("UpdateEmgContactPhone", "EmgContactPhone", (op, v) => op.EmergencyContactNumber = v);
        Field("UpdateEmail", "EmailAddr", (op, v) => op.Email = v);
        Field("UpdateCDL", "HaveCDL", (op, v) => op.HaveCDL = v == "True");
        Field("UpdateBirthdate", "Birthdate", (op, v) => op.Birthdate = DateTime.Parse(v, Us), v => DateTime.TryParse(v, Us, DateTimeStyles.None, out _));
        Field("UpdateCompany", "Company", (op, v) => op.CompanyName = v, State.Companies.Contains);
        types["UpdatePrimaryPhone"] = r =>
        {
            string phone = new string((r["PrimaryPhone"] ?? "").Where(char.IsDigit).ToArray());
            Operator op = Op(r["ID"]);
            if (op == null || phone.Length != 10 || ByPhone(phone) != null)
            {
                return new Reply(400, "That phone number cannot be used");
            }
            op.Phone = phone;
            return "Ok";
        };
        types["UpdateSS"] = r =>
        {
            string ss = new string((r["SS"] ?? "").Where(char.IsDigit).ToArray());
            Operator op = Op(r["userID"]);
            if (op == null || ss.Length != 9)
            {
                return new Reply(400, "A social security number has 9 digits");
            }
            op.SS = ss;
            return "Ok";
        };
        types["UpdateDirectDeposit"] = r =>
        {
            Operator op = Op(r["userID"]);
            if (op == null || (r["RoutingNumber"] ?? "").Length != 9 || !r["RoutingNumber"].All(char.IsDigit) || string.IsNullOrWhiteSpace(r["AccountNumber"]))
            {
                return "Invalid";
            }
            op.DirectDeposit = new Dictionary<string, string> { ["BankName"] = r["BankName"], ["RoutingNumber"] = r["RoutingNumber"], ["AccountNumber"] = r["AccountNumber"], ["AcctType"] = r["AcctType"] };
            return "Ok";
        };
        types["UpdateDriversPhoto"] = r =>
        {
            Operator op = Op(r["ID"]);
            string photo = JsonConvert.DeserializeObject<Dictionary<string, object>>(r.Body ?? "{}")?.GetValueOrDefault("DriverIDScan")?.ToString();
            if (op == null || string.IsNullOrEmpty(photo))
            {
                return new Reply(400, "No photo");
            }
            op.Photo = photo;
            return "Ok";
        };
        types["UpdateDocuments"] = r => KeepPicture(r, "Document", "Your document was received.");
        types["UpdateProfile"] = r =>
        {
            Operator op = ByPhone(r["Phone"]);
            var form = JsonConvert.DeserializeObject<Dictionary<string, string>>(r.Body ?? "{}");
            if (op == null || form == null || !DateTime.TryParse(form.GetValueOrDefault("Birthdate"), Us, DateTimeStyles.None, out DateTime birthdate))
            {
                return new Reply(400, "The profile could not be read");
            }
            string phone = new string((form.GetValueOrDefault("PrimaryPhone") ?? "").Where(char.IsDigit).ToArray());
            if (phone.Length != 10 || (ByPhone(phone) ?? op) != op)
            {
                return new Reply(400, "That phone number cannot be used");
            }
            if (!State.Companies.Contains(form.GetValueOrDefault("CompanyName")))
            {
                return new Reply(400, "That value cannot be used");
            }
            op.Phone = phone;
            op.SecondaryPhone = form.GetValueOrDefault("SecondaryPhone");
            op.Name = form["Name"];
            op.Address = form["Address"];
            op.City = form["City"];
            op.State = form["State"];
            op.Zip = form["Zip"];
            op.Birthdate = birthdate;
            op.AirportID = form["AirportID"];
            op.DriversID = form["DriversID"];
            op.EmergencyContact = form["EmergencyContact"];
            op.EmergencyContactNumber = form["EmergencyContactNumber"];
            op.CompanyName = form["CompanyName"];
            return "Ok";
        };
        types["GetW4Link"] = r => State.W4Link;
        types["GetClockInOutInfo"] = r => Json((Op(r["ID"])?.ClockIns ?? new List<ClockIn>()).Where(c => c.Out != null).Select(c => new
        {
            c.PK,
            TheDate = c.In.Date,
            EnterTime = c.In.ToString("h:mm tt", Us),
            ExitTime = c.Out.Value.ToString("h:mm tt", Us),
            Equipment = c.Barcode + " " + Unit(c.Barcode)?.MakeModel,
        }));
        types["GetAllPayRatesList"] = r => Json(State.PayRates.Select(p => new object[] { p.Level, p.Hours, p.Rate }));
        types["GetPayInfo"] = r => Json(PayBreakDown(r["PK"]));
        types["GetExperience"] = r => Json(ExperienceKinds.ToDictionary(k => k, k => (Op(r["userID"])?.Experience.GetValueOrDefault(k) == true).ToString()));
        types["UpdateExpMatrix"] = r =>
        {
            var kinds = new Dictionary<string, string> { ["largePusher"] = "LargeSnowPusher", ["smallLoader"] = "SmallFormatLoader", ["broom"] = "Broom", ["trucking"] = "Trucking", ["melter"] = "Melter", ["snowblower"] = "SnowBlower" };
            return SetExperience(r["userID"], kinds.GetValueOrDefault(r["expType"] ?? ""), r["isCert"]);
        };
        types["HasCDL"] = r => Op(r["userID"])?.HaveCDL == true ? "Ok" : "No CDL";
        foreach (var (type, kind) in new[] { ("UpdateTrucking", "Trucking"), ("UpdateBroom", "Broom"), ("UpdateLoaderPlow", "LoaderPlow"), ("UpdateLoadingLoader", "LoadingLoader"), ("UpdateSnowblower", "SnowBlower"), ("UpdateDozer", "Dozer"), ("UpdateChemTruck", "ChemicalTruck") })
        {
            types[type] = r => SetExperience(r["userID"], kind, r["isCert"]);
        }
        types["GetEquipMatrixLabels"] = r => State.AttendanceBonus;
    }

    Reply SetExperience(string operatorID, string kind, string isCert)
    {
        Operator op = Op(operatorID);
        if (op == null || kind == null || (isCert != "True" && isCert != "False"))
        {
            return new Reply(400, "Unknown experience");
        }
        if (kind == "Trucking" && isCert == "True" && !op.HaveCDL)
        {
            return new Reply(400, "Trucking needs a CDL");
        }
        op.Experience[kind] = isCert == "True";
        return "Ok";
    }

    static object Profile(Operator op) => new
    {
        op.Name, op.Address, op.City, op.State, op.Zip, op.Birthdate, op.AirportID, op.DriversID,
        PrimaryPhone = op.Phone, op.SecondaryPhone, op.EmergencyContact, op.EmergencyContactNumber, op.CompanyName, op.Reference, op.HaveCDL, op.Email,
    };

    /// <summary>
    /// The pay of one clock-in: regular time up to 8 hours, overtime to 12, double time after, at
    /// the operator's level rate, plus the kicker for every hour.
    /// </summary>
    object[] PayBreakDown(string pk)
    {
        Operator op = State.Operators.FirstOrDefault(o => o.ClockIns.Any(c => c.PK == pk));
        if (op == null)
        {
            return Array.Empty<object>();
        }
        ClockIn clockIn = op.ClockIns.First(c => c.PK == pk);
        double hours = Math.Round(((clockIn.Out ?? Now) - clockIn.In).TotalHours, 2);
        double rt = Math.Min(hours, 8), ot = Math.Clamp(hours - 8, 0, 4), dt = Math.Max(hours - 12, 0);
        double rate = (double)RateFor(HoursWorked(op)).Rate, kicker = 2;
        double total = rt * rate + ot * rate * 1.5 + dt * rate * 2 + hours * kicker;
        return new object[]
        {
            new
            {
                RT = rt.ToString("0.00", Us), OT = ot.ToString("0.00", Us), DT = dt.ToString("0.00", Us),
                PayRate = rate.ToString("0.00", Us), SundaySurgeRate = (rate * 1.5).ToString("0.00", Us), HolidayRate = (rate * 2).ToString("0.00", Us),
                Kicker = kicker.ToString("0.00", Us), LineTotal = total.ToString("0.00", Us),
                Notes = "Level " + RateFor(HoursWorked(op)).Level + " rate*Kicker of $" + kicker.ToString("0.00", Us) + " for every hour",
            },
        };
    }
}
