using IxteNex;
using Microsoft.Maui.Graphics;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Networking;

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
        string requestUrl = Functions.URL;
        var httpClient = new HttpClient();
        var request = new HttpRequestMessage();        
        request.RequestUri =
        new Uri(requestUrl);
        request.Method = HttpMethod.Get;
        request.Headers.Add("Type", "GetAppName");
        request.Headers.Add("Key", Functions.Key);
        request.Headers.Add("ID", App.OperatorUnique);        
        HttpResponseMessage response = await httpClient.SendAsync(request);

        return (response.Content).ReadAsStringAsync().Result;
    }

    /// <summary>
    /// Appends one line "time~source~operator~message" to error.log in the app's data folder, so
    /// a crash is kept after the process ends.
    /// </summary>
    public static async Task LogError(string source, string operatorUnique, string message)
    {
        string line = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt") + "~" + source + "~" + operatorUnique + "~" + message + Environment.NewLine;
        await File.AppendAllTextAsync(Path.Combine(FileSystem.AppDataDirectory, "error.log"), line);
    }

    /// <summary>
    /// Deletes files in the cache folder, such as photos copied there before upload, that were
    /// last written more than seven days ago.
    /// </summary>
    public static async Task DeleteOldCacheFiles()
    {
        await Task.Run(() =>
        {
            foreach (string file in Directory.GetFiles(FileSystem.CacheDirectory))
            {
                if (File.GetLastWriteTime(file) < DateTime.Now.AddDays(-7))
                {
                    File.Delete(file);
                }
            }
        });
    }

    /// <summary>
    /// Tells the operator when the phone loses its internet connection, since every page needs the
    /// server.
    /// </summary>
    public static Task StartConnectionWatcher()
    {
        Connectivity.Current.ConnectivityChanged += async (sender, e) =>
        {
            if (e.NetworkAccess != NetworkAccess.Internet && Application.Current?.MainPage != null)
            {
                await Application.Current.MainPage.DisplayAlert("No Connection", "Please check your data/wifi connection and try again", "Ok");
            }
        };
        return Task.CompletedTask;
    }
}
