/*
 * Shows a video's display name and plays it. Names containing "youtube" or "sho.co" are handed to
 * the system launcher. Other names become the MediaElement source, with "Assets/" removed on iOS.
 * Playback stops when the page disappears.
 */
using CommunityToolkit.Maui.Views;
using IxteNex.Classes;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Dispatching;
using System;
using System.Linq;
using System.Web;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;


namespace IxteNex;


[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class VideoPlayerPage : ContentPage
{
	public VideoPlayerPage(VideoClass video)
	{
		InitializeComponent();
        VideoNameLabel.Text = video.VideoDisplayName;

        // OpenAsync is not awaited, so the constructor carries on while the external app opens,
        // and the in-page player gets no source.
        if (video.VideoFileName.Contains("youtube"))
        {
            Launcher.OpenAsync(video.VideoFileName);
        }
        else if (video.VideoFileName.Contains("sho.co"))
        {
            Launcher.OpenAsync(video.VideoFileName);
        }

        else
		{
            // The replacement is written back into the passed VideoClass, so the caller's object
            // is changed too.
            if(DeviceInfo.Platform == DevicePlatform.iOS)
                video.VideoFileName = video.VideoFileName.Replace("Assets/", "");           

            videoMediaElement.Source = video.VideoFileName;
        }
	}

    protected override void OnDisappearing()
    {
        // Stopping here keeps playback from continuing after the page is navigated away from.
        videoMediaElement.Stop();
        base.OnDisappearing();
    }
}
