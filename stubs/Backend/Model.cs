// Part of the backend stand-in: the state it keeps. It starts from seed.json, where times are
// given in hours from the moment the server starts, and changes with every request that changes
// something.
namespace IxteNex.Backend;

public class State
{
    public string AppVersion { get; set; }
    public double YardLatitude { get; set; }
    public double YardLongitude { get; set; }
    public double YardRadiusMeters { get; set; }
    public bool EnrollmentOpen { get; set; }
    public bool AllowDirectDeposit { get; set; }
    public string OfficePhone { get; set; }
    public string W4Link { get; set; }
    public string BadgeAppLink { get; set; }
    public string TrailerCode { get; set; }
    public string AttendanceBonus { get; set; }
    public List<string> BusPassColors { get; set; } = new();
    public Dictionary<string, string> Directory { get; set; } = new();
    public List<string> Companies { get; set; } = new();
    public List<string> TrainingCodes { get; set; } = new();
    public SnowEvent Event { get; set; }
    public List<Operator> Operators { get; set; } = new();
    public List<Crew> Crews { get; set; } = new();
    public List<Equipment> Equipment { get; set; } = new();
    public List<Slot> Slots { get; set; } = new();
    public List<Question> Questions { get; set; } = new();
    public List<Video> Videos { get; set; } = new();
    public List<PayRate> PayRates { get; set; } = new();
    public List<Bucket> Buckets { get; set; } = new();
    public List<Chem> Chems { get; set; } = new();
    public List<KeyAsset> CBadges { get; set; } = new();
    public List<KeyAsset> Vehicles { get; set; } = new();
    public List<Record> Records { get; set; } = new();
    public Dictionary<string, string> Passcodes { get; set; } = new();
    public Dictionary<string, (string From, string Barcode)> SwapCodes { get; set; } = new();
    public int NextId { get; set; } = 1000;

    public string NewId() => (++NextId).ToString();
}

public class SnowEvent
{
    public double StartHour { get; set; }
    public double EndHour { get; set; }
    public double OpensHour { get; set; }
    public DateTime Start { get; set; }
    public DateTime End { get; set; }
    public DateTime Opens { get; set; }
}

public class Operator
{
    public string OperatorID { get; set; }
    public string Name { get; set; }
    public string Phone { get; set; }
    public string Address { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }
    public DateTime Birthdate { get; set; }
    public string AirportID { get; set; }
    public string DriversID { get; set; }
    public string Email { get; set; }
    public string SecondaryPhone { get; set; }
    public string EmergencyContact { get; set; }
    public string EmergencyContactNumber { get; set; }
    public string CompanyName { get; set; }
    public string Reference { get; set; }
    public string SS { get; set; }
    public bool HaveCDL { get; set; }
    public bool Approved { get; set; }
    public bool Active { get; set; } = true;
    public bool Temporary { get; set; }
    public bool NeedsW2 { get; set; }
    public string ForemanPassword { get; set; }
    public string Photo { get; set; }
    public double PriorHours { get; set; }
    public int OSP { get; set; }
    public int BadgeRenewalMonth { get; set; }
    public string BadgeStatus { get; set; } = "None";
    public string QuizResult { get; set; }

    /// <summary>
    /// The answer lines the quiz sent: seconds taken~question~answer~true or false.
    /// </summary>
    public List<string> QuizAnswers { get; set; } = new();
    public string Pool { get; set; } = "None";
    public string PoolBarcode { get; set; }
    public DateTime? PoolStart { get; set; }
    public int PoolLength { get; set; }
    public bool ClockedIn { get; set; }
    public List<string> PreferredEquipment { get; set; } = new();
    public List<string> LikedEquipment { get; set; } = new();
    public Dictionary<string, bool> Experience { get; set; } = new();
    public List<ClockIn> ClockIns { get; set; } = new();
    public List<string> Trainings { get; set; } = new();
    public Dictionary<string, string> DirectDeposit { get; set; }
}

public class ClockIn
{
    public string PK { get; set; }
    public string Barcode { get; set; }
    public DateTime In { get; set; }
    public DateTime? Out { get; set; }
    public double InHour { get; set; }
    public double? OutHour { get; set; }
}

public class Crew
{
    public string LocationAreaPK { get; set; }
    public string CrewName { get; set; }
    public string ForemanID { get; set; }
    public string Bus { get; set; }
    public string TabletCode { get; set; }
}

public class Equipment
{
    public string Barcode { get; set; }
    public string MakeModel { get; set; }
    public string EquipmentType { get; set; }
    public string Classification { get; set; }
    public string CrewPK { get; set; }
    public string Picture { get; set; }
    public bool SummerMaintenance { get; set; }
    public Dictionary<string, bool> CheckList { get; set; } = new();
}

public class Slot
{
    public string PK { get; set; }
    public string Barcode { get; set; }
    public DateTime Time { get; set; }
    public string UserID { get; set; } = "None";
}

public class Question
{
    public string QuestionPK { get; set; }
    public string Text { get; set; }
    public string CorrectAnswer { get; set; }
    public List<string> WrongAnswers { get; set; }
}

public class Video
{
    public string VideoPK { get; set; }
    public string FileName { get; set; }
    public string DisplayName { get; set; }
    public bool ClockIn { get; set; }
    public string Question { get; set; }
    public string CorrectAnswer { get; set; }
    public List<string> WrongAnswers { get; set; }
}

public class PayRate
{
    public int Level { get; set; }
    public int Hours { get; set; }
    public decimal Rate { get; set; }
}

public class Bucket
{
    public string PK { get; set; }
    public double StartHour { get; set; }
    public DateTime Start { get; set; }
    public int Max { get; set; }
    public List<string> Members { get; set; } = new();
}

public class Chem
{
    public string CrewPK { get; set; }
    public string MatterType { get; set; }
    public string ChemType { get; set; }
    public string PayRateAmount { get; set; }
}

public class KeyAsset
{
    public string AssetID { get; set; }
    public string Spot { get; set; }
    public string Code { get; set; }
    public string HolderID { get; set; }
}

/// <summary>
/// Something an operator sent that the server only keeps: a leave time, a location, an incident,
/// a chemical entry, a training request, a scheduling reason, a document and the like.
/// </summary>
public class Record
{
    public string Kind { get; set; }
    public string OperatorID { get; set; }
    public DateTime Time { get; set; }
    public Dictionary<string, string> Values { get; set; } = new();
}
