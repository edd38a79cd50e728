// Part of the backend stand-in: sign-in, registration, the quiz and the home page's figures.
using System.Globalization;
using Newtonsoft.Json;

namespace IxteNex.Backend;

public partial class Server
{
    void AddSessionTypes()
    {
        types["IsOperator"] = r => ByPhone(r["Phone"]) == null ? "False" : "True";
        types["SendPasscode"] = r =>
        {
            if (ByPhone(r["Phone"]) == null)
            {
                return new Reply(404, "Unknown phone number");
            }
            string code = random.Next(100000, 1000000).ToString();
            State.Passcodes[r["Phone"]] = code;
            Print("[text message to " + r["Phone"] + "] Your sign-in passcode is " + code);
            return "Sent";
        };
        types["Auth"] = r =>
        {
            Operator op = ByPhone(r["Phone"]);
            if (op == null || !State.Passcodes.TryGetValue(op.Phone, out string code) || code != r["Password"])
            {
                return "Denied";
            }
            State.Passcodes.Remove(op.Phone);
            if (!op.Approved)
            {
                return "NotApproved~Your registration is still being reviewed. We will contact you once it is approved.";
            }
            if (!op.Active)
            {
                return "NotActive~Your account is not active. Please call the office at " + State.OfficePhone + ".";
            }
            return "Approved";
        };
        types["GetOperatorID"] = r => ByPhone(r["Phone"]) is Operator op ? op.OperatorID : new Reply(404, "Unknown phone number");
        types["DeleteAccount"] = r =>
        {
            Operator op = Op(r["ID"]);
            if (op == null)
            {
                return "No account was found.";
            }
            State.Operators.Remove(op);
            State.Slots.Where(s => s.UserID == op.OperatorID).ToList().ForEach(s => s.UserID = "None");
            return "Ok";
        };
        types["GetCompanies"] = r => Json(State.Companies);
        types["SendRegistration"] = r =>
        {
            var form = JsonConvert.DeserializeObject<Dictionary<string, object>>(r.Body ?? "{}") ?? new();
            string Field(string name) => form.TryGetValue(name, out object value) ? value?.ToString()?.Trim() ?? "" : "";
            string[] required = { "Name", "Address", "City", "State", "Zip", "Birthdate", "DriversID", "PrimaryPhone", "EmergencyContact", "EmergencyContactNumber", "CompanyName", "Email" };
            string missing = required.FirstOrDefault(f => Field(f) == "");
            if (missing != null)
            {
                return "Missing " + missing + ".";
            }
            if (Field("PrimaryPhone").Length != 10 || !Field("PrimaryPhone").All(char.IsDigit))
            {
                return "The primary phone number must have 10 digits.";
            }
            if (ByPhone(Field("PrimaryPhone")) != null)
            {
                return "This phone number is already registered.";
            }
            if (!State.Companies.Contains(Field("CompanyName")))
            {
                return "Unknown company " + Field("CompanyName") + ".";
            }
            if (!DateTime.TryParse(Field("Birthdate"), Us, DateTimeStyles.None, out DateTime birthdate))
            {
                return "The birthdate is not a date.";
            }
            State.Operators.Add(new Operator
            {
                OperatorID = State.NewId(),
                Name = Field("Name"),
                Address = Field("Address"),
                City = Field("City"),
                State = Field("State"),
                Zip = Field("Zip"),
                Birthdate = birthdate,
                DriversID = Field("DriversID"),
                Phone = Field("PrimaryPhone"),
                EmergencyContact = Field("EmergencyContact"),
                EmergencyContactNumber = Field("EmergencyContactNumber"),
                CompanyName = Field("CompanyName"),
                Reference = Field("Reference"),
                Email = Field("Email"),
                HaveCDL = Field("HaveCDL") == "True",
                Photo = Field("DriverIDScan") == "" ? null : Field("DriverIDScan"),
                AirportID = "",
                OSP = 100,
                Approved = false,
            });
            return "Registration Sent";
        };
        types["GetQuestions"] = r => Json(State.Questions.OrderBy(q => random.Next()).Take(3).Select(q =>
        {
            var answers = q.WrongAnswers;
            return new { q.QuestionPK, Question = q.Text, q.CorrectAnswer, WrongAnswer1 = answers[0], WrongAnswer2 = answers[1], WrongAnswer3 = answers[2] };
        }));
        types["SendQuestionResults"] = r =>
        {
            int correct = 0;
            foreach (string result in new[] { r["res1"], r["res2"], r["res3"] })
            {
                string[] parts = (result ?? "").Split('~');
                Question question = parts.Length > 2 ? State.Questions.FirstOrDefault(q => q.QuestionPK == parts[1]) : null;
                if (question != null && question.CorrectAnswer == parts[2])
                {
                    correct++;
                }
            }
            if (ByPhone(r["Phone"]) is Operator op)
            {
                op.QuizResult = correct + " of 3";
                op.QuizAnswers = new List<string> { r["res1"], r["res2"], r["res3"] };
            }
            return correct >= 2 ? "pass~You answered " + correct + " of 3 questions correctly." : "failed~You answered " + correct + " of 3 questions correctly. Our office will contact you.";
        };
        types["AppVersionAuth"] = r =>
        {
            Operator op = ByPhone(r["Phone"]);
            if (!Version.TryParse(r["AppVersion"], out Version version) || version < Version.Parse(State.AppVersion))
            {
                return "NeedsUpdate";
            }
            if (op == null || op.Temporary)
            {
                return "temp";
            }
            if (op.Photo == null)
            {
                return "UpdateProfilePic";
            }
            if (!op.Experience.Values.Any(v => v))
            {
                return "StartMatrix";
            }
            return op.NeedsW2 ? "UpdateW2" : "Current";
        };
        types["GetOSP"] = r => Op(r["id"])?.OSP.ToString() ?? "0";
        types["GetTrainingCount"] = r => (Op(r["id"])?.Trainings.Count ?? 0).ToString();
        types["GetHours"] = r =>
        {
            Operator op = Op(r["ID"]);
            double hours = op == null ? 0 : HoursWorked(op);
            return Math.Round(hours).ToString() + "~" + Level(hours);
        };
        types["GetEmpPayInfo"] = r =>
        {
            PayRate rate = RateFor(double.TryParse(r["hours"], out double hours) ? hours : 0);
            return rate.Level + "~" + rate.Rate.ToString("0.00", Us);
        };
        types["GetOperatorStatus"] = r =>
        {
            Operator op = Op(r["id"]);
            return op?.PreferredEquipment.Count > 0 ? "1~Preferred Operator" : "0~Standard Operator";
        };
        types["GetForemanPassword"] = r =>
        {
            // Someone who is not a foreman gets a new value each time, which no one can type in.
            return Op(r["ID"])?.ForemanPassword ?? Guid.NewGuid().ToString();
        };
        types["GetUserStatus"] = r => UserStatus(Op(r["id"]));
    }

    PayRate RateFor(double hours) => State.PayRates.Where(p => p.Hours <= hours).OrderBy(p => p.Hours).LastOrDefault() ?? State.PayRates.First();

    /// <summary>
    /// Where the operator stands in the snow event: no event, scheduling not open yet, not
    /// answered, declined (the usual menu), a shift found, accepted (until the shift starts), or a
    /// shift turned down.
    /// </summary>
    string UserStatus(Operator op)
    {
        SnowEvent e = State.Event;
        if (op == null || e == null || Now > e.End.AddHours(1))
        {
            return "noEvent";
        }
        if (Now < e.Opens)
        {
            return "schCountdown~" + (int)(e.Opens - Now).TotalSeconds;
        }
        return op.Pool switch
        {
            "Declined" => "all",
            "Placed" => "schFound",
            "Accepted" => op.PoolStart > Now ? "schAccepted" : "all",
            "Denied" => "schNewShift",
            _ => SlotsOf(op.OperatorID).Count > 0 ? "all" : "schstart",
        };
    }
}
