/*
 * Lists videos and opens a player for the tapped one. The constructor starts Setup, which fetches
 * the videos and binds the list as BindingContext. A tap pushes a VideoPlayerPage for the selected
 * item.
 */
using IxteNex.Classes;

namespace IxteNex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class VideoPage : ContentPage
{
	public VideoPage(string videoType)
	{
		InitializeComponent();
        Setup(videoType);
	}
    /// <summary>
    /// Setup is async void and not awaited, so the list binds only after GetVideos completes, once
    /// the constructor has returned.
    /// </summary>
    async void Setup(string videoType)
    {
        List<VideoClass> allVideos = new List<VideoClass>();
        // Only the exact string "ClockIn" passes true to GetVideos; "All" or any other value
        // passes false.
        if(videoType == "ClockIn")
        {
            allVideos = await VideoClass.GetVideos(true);
        }
        else
        {
            allVideos = await VideoClass.GetVideos(false);
        }      
        this.BindingContext = allVideos;    
    }

    async void VideosListView_ItemTapped(System.Object sender, Microsoft.Maui.Controls.ItemTappedEventArgs e)
    {
        VideoClass vid = (VideoClass)VideoListView.SelectedItem;

        await Navigation.PushAsync(new VideoPlayerPage(vid));

    }
}
