using CommunityToolkit.Maui;
using IxteNex.Classes;

namespace IxteNex;

public static class MauiProgram
{
    /// <summary>
    /// Folder of the backend, taken from the same setting as Functions.URL, for the PHP pages of
    /// ForemanShowSchedulePage.
    /// </summary>
    public static readonly string mauiProgramUrlBase = new Uri(new Uri(Functions.URL), "./").ToString();

    /// <summary>
    /// The signed-in foreman's operator ID.
    /// </summary>
    public static string supervisorIdNum => App.OperatorUnique;

    /// <summary>
    /// Filled from the backend before ForemanShowSchedulePage opens; "Crews" holds the crew names
    /// joined by ", ".
    /// </summary>
    public static Dictionary<string, string> allOperationalData = new Dictionary<string, string>();

    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .UseMauiCommunityToolkitMediaElement();
        builder.Services.AddSingleton<HttpClient>();
        return builder.Build();
    }
}
