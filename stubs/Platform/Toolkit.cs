// Stand-in for the CommunityToolkit.Maui types the app uses (MediaElement, MediaSource,
// MediaFailedEventArgs, MaskedBehavior and the builder calls), which the NuGet feed here does not
// serve. The MediaElement plays nothing: it finds its file among the app's raw resources
// (Resources/Raw beside the app), reports MediaEnded a second after playing starts, or MediaFailed
// when the file is not there.
[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]
[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        /// <summary>
        /// Both calls return the builder unchanged, whereas the real toolkit registers its handlers
        /// and services.
        /// </summary>
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;

        public static MauiAppBuilder UseMauiCommunityToolkitMediaElement(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Core
{
    public enum MediaElementState { None, Playing, Stopped, Failed }
}

namespace CommunityToolkit.Maui.Core.Primitives
{
    public class MediaFailedEventArgs : EventArgs
    {
        public MediaFailedEventArgs(string errorMessage) => ErrorMessage = errorMessage;

        public string ErrorMessage { get; }
    }
}

namespace CommunityToolkit.Maui.Core.Extensions
{
    public static class ObservableCollectionExtensions { }
}

namespace CommunityToolkit.Maui.Alerts
{
    /// <summary>
    /// Toast and FileSaver have no members here, unlike the toolkit's classes, which show toasts
    /// and save files.
    /// </summary>
    public static class Toast { }
}

namespace CommunityToolkit.Maui.Storage
{
    public static class FileSaver { }
}

namespace CommunityToolkit.Maui.Views
{
    using CommunityToolkit.Maui.Core;
    using CommunityToolkit.Maui.Core.Primitives;

    public class MediaSource
    {
        public string Path { get; private init; }

        public static MediaSource FromResource(string path) => new MediaSource { Path = path };

        public static implicit operator MediaSource(string path) => path == null ? null : FromResource(path);

        public override string ToString() => Path;
    }

    public class MediaElement : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(MediaSource), typeof(MediaElement), null,
            propertyChanged: (b, o, n) => ((MediaElement)b).OnSourceChanged());

        IDispatcherTimer endTimer;

        public MediaSource Source { get => (MediaSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }

        /// <summary>
        /// ShouldShowPlaybackControls and ShouldLoopPlayback are plain properties that nothing
        /// reads, so no controls appear and playback never loops. In the real MediaElement both are
        /// bindable and take effect.
        /// </summary>
        public bool ShouldShowPlaybackControls { get; set; }

        public bool ShouldAutoPlay { get; set; }

        public bool ShouldLoopPlayback { get; set; }

        public MediaElementState CurrentState { get; private set; }

        public event EventHandler MediaEnded;

        public event EventHandler<MediaFailedEventArgs> MediaFailed;

        void OnSourceChanged()
        {
            Stop();
            if (ShouldAutoPlay && Source != null)
            {
                Play();
            }
        }

        public void Play()
        {
            endTimer?.Stop();
            if (Source == null || !File.Exists(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "Raw", Source.Path)))
            {
                CurrentState = MediaElementState.Failed;
                MediaFailed?.Invoke(this, new MediaFailedEventArgs("Media not found: " + Source));
                return;
            }
            CurrentState = MediaElementState.Playing;
            endTimer = Dispatcher.CreateTimer();
            endTimer.Interval = TimeSpan.FromSeconds(1);
            endTimer.IsRepeating = false;
            endTimer.Tick += (s, e) =>
            {
                CurrentState = MediaElementState.Stopped;
                MediaEnded?.Invoke(this, EventArgs.Empty);
            };
            endTimer.Start();
        }

        public void Stop()
        {
            endTimer?.Stop();
            if (CurrentState == MediaElementState.Playing)
            {
                CurrentState = MediaElementState.Stopped;
            }
        }
    }
}

namespace CommunityToolkit.Maui.Behaviors
{
    /// <summary>
    /// Rewrites the entry's text to fit Mask as it is typed: each 'X' takes the next typed
    /// character, and the other mask characters are put in between, so "5551234567" becomes
    /// "(555) 123-4567".
    /// </summary>
    public class MaskedBehavior : Behavior<InputView>
    {
        public string Mask { get; set; }

        public char UnmaskedCharacter { get; set; } = 'X';

        protected override void OnAttachedTo(InputView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(InputView bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (InputView)sender;
            if (string.IsNullOrEmpty(e.NewTextValue) || string.IsNullOrEmpty(Mask))
            {
                return;
            }
            var typed = new Queue<char>(e.NewTextValue.Where(c => !Mask.Contains(c) || c == UnmaskedCharacter));
            var masked = new System.Text.StringBuilder();
            foreach (char maskChar in Mask)
            {
                if (typed.Count == 0)
                {
                    break;
                }
                masked.Append(maskChar == UnmaskedCharacter ? typed.Dequeue() : maskChar);
            }
            if (masked.ToString() != entry.Text)
            {
                entry.Text = masked.ToString();
            }
        }
    }
}
