/*
 * Holds an operator's profile and loads it from the server using the phone number in
 * App.UserPhone. GetProfile sends a GET with Type GetProfileInfo plus Key and Phone headers, then
 * reads the body as a JSON array of profiles.
 */
using System.Net.Http;

namespace IxteNex.Classes
{
    class ProfileClass
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        /// <summary>
        /// Filled from JSON by Newtonsoft, so a date string it cannot read as a date throws during
        /// deserialization in GetProfile.
        /// </summary>
        public DateTime Birthdate { get; set; }
        public string AirportID { get; set; }
        public string DriversID { get; set; }
        public string PrimaryPhone { get; set; }
        public string SecondaryPhone { get; set; }
        public string EmergencyContact { get; set; }
        public string EmergencyContactNumber { get; set; }
        public string CompanyName { get; set; }
        public string Reference { get; set; }
        public bool HaveCDL { get; set; }
        public string Email { get; set; }

        public static async Task<ProfileClass> GetProfile()
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetProfileInfo");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("Phone", App.UserPhone);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            // No profile (null) when the server fails or finds none for the number.
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            var profileData = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ProfileClass>>(await content.ReadAsStringAsync());
            // Only the first of several matching profiles is kept; an empty array and a body of
            // JSON null both give null.
            return profileData?.FirstOrDefault();
        }
    }
}
