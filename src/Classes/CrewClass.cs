/*
 * Plain data for one crew or location row. EquipmentClass.GetLocationNamesList fills it from JSON.
 * It has no behaviour, and even the phone, formatted phone and row colour are kept as strings.
 */
using System.Net.Http;
namespace IxteNex.Classes
{
    public class CrewClass
    {
        public string LocationAreaPK { get; set; }

        public string CrewName { get; set; }

        public string OperatorName { get; set; }

        public string MachineBarcode { get; set; }

        public string EmployeePhone { get; set; }

        public string EmployeePhoneFormattedString { get; set; }

        public string MakeModel { get; set; }

        public string HoursWorked { get; set; }

        public string CrewInfoListViewRowColor { get; set; }

    }
}
