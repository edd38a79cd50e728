/*
 * Carries the fields collected at registration: the name both whole and split into parts, a
 * birthdate as text instead of a DateTime, and a scanned driver ID as raw bytes.
 */
namespace IxteNex.Classes
{
    public class RegistrationClass
    {
        /// <summary>
        /// Name and the three name parts are separate properties, and nothing here keeps them
        /// consistent with each other.
        /// </summary>
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Birthdate { get; set; }
        public string AirportID { get; set; }
        public string DriversID { get; set; }
        public byte[] DriverIDScan { get; set; }
        public string PrimaryPhone { get; set; }
        public string SecondaryPhone { get; set; }
        public string EmergencyContact { get; set; }
        public string EmergencyContactNumber { get; set; }
        public string CompanyName { get; set; }
        public string Reference { get; set; }
        public bool HaveCDL { get; set; }
        public string Email { get; set; }
    }
}
