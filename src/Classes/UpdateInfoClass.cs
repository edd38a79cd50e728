/*
 * A plain data holder for an operator's personal and contact details, with every field, including
 * Birthdate, kept as a string.
 */
namespace IxteNex.Classes
{
    /// <summary>
    /// No parsing or checking is done here, so values keep the exact text they were given.
    /// </summary>
    public class UpdateInfoClass
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Birthdate { get; set; }
        public string AirportID { get; set; }
        public string DriversID { get; set; }
        public string PrimaryPhone { get; set; }
        public string SecondaryPhone { get; set; }
        public string EmergencyContact { get; set; }
        public string EmergencyContactNumber { get; set; }
        public string CompanyName { get; set; }
    }
}
