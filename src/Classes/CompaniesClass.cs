/*
 * Fetches the company names with a GET to Functions.URL using the GetCompanies action and the Key
 * header. The JSON array of strings is parsed into a list. A JSON null reply gives null, and
 * non-JSON text throws.
 */
using Newtonsoft.Json;
namespace IxteNex.Classes;
public class CompaniesClass
{
    public static async Task<List<string>> GetCompanies()
    {
        string requestUrl = Functions.URL;
        var httpClient = new HttpClient();
        var request = new HttpRequestMessage();        
        request.RequestUri =
        new Uri(requestUrl);
        request.Method = HttpMethod.Get;
        request.Headers.Add("Type", "GetCompanies");
        request.Headers.Add("Key", Functions.Key);
        HttpResponseMessage response = await httpClient.SendAsync(request);               
        var data = JsonConvert.DeserializeObject<List<string>>(await response.Content.ReadAsStringAsync());
        return data;
    }
}
