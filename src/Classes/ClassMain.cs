using IxteNex;
using Microsoft.Maui.Graphics;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;

namespace IxteNex.Classes;

public class ClassMain
{
    public string UserName { get; set; }
    public string DateMessage { get; set; }
    public string DateMessage1 { get; set; }
    public string DateMessage2 { get; set; }    
    public string Message { get; set; }
    public string Message1 { get; set; }
    public string Message2 { get; set; }
    /// <summary>
    /// Keeps only ASCII letters, digits, '.', '_' and space; e.g. "Dock #4-B!" becomes "Dock 4B".
    /// An empty input returns empty.
    /// </summary>
    public static string RemoveSpecialCharacters(string str)
    {
        StringBuilder sb = new StringBuilder();
        foreach (char c in str)
        {
            if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '.' || c == '_' || c == ' ')
            {
                sb.Append(c);
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Returns the raw reply text for the current operator, identified by App.OperatorUnique.
    /// </summary>
    public static async Task<string> GetAppName()
    {
        string requestUrl = "https://fleetops.example/appdata.aspx?ijnytv12=ACCESS_TOKEN_PLACEHOLDER";
        var httpClient = new HttpClient();
        var request = new HttpRequestMessage();        
        request.RequestUri =
        new Uri(requestUrl);
        request.Method = HttpMethod.Get;
        request.Headers.Add("Type", "GetAppName");
        request.Headers.Add("Key", "API_KEY_PLACEHOLDER");
        request.Headers.Add("ID", App.OperatorUnique);        
        HttpResponseMessage response = await httpClient.SendAsync(request);

        return (response.Content).ReadAsStringAsync().Result;
    }
}
