// Part of the phone stand-in: the bits of a phone's platform that MAUI looks for and that plain
// net10.0 lacks. Named font sizes, the handlers that give the window and its pages a context, the
// keyed services that show alerts, prompts and action sheets on this phone, and a count of the
// HTTP requests the app has under way.
using System.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;

namespace IxteNex.Phone;

sealed class FontSizes : IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Small => 14,
        NamedSize.Medium => 17,
        NamedSize.Large => 22,
        NamedSize.Body => 16,
        NamedSize.Header => 96,
        NamedSize.Title => 24,
        NamedSize.Subtitle => 16,
        NamedSize.Caption => 12,
        _ => 14,
    };
}

/// <summary>
/// The app's own services, with the phone's dialog delegates added under MAUI's keys.
/// </summary>
sealed class PhoneServices : IServiceProvider, IKeyedServiceProvider
{
    readonly IServiceProvider app;
    readonly Dictionary<object, object> keyed = new Dictionary<object, object>();

    public PhoneServices(IServiceProvider app, Phone phone)
    {
        this.app = app;
        keyed["Microsoft.Maui.Controls.DisplayAlert"] = new Func<Page, AlertArguments, Task<bool>>((page, a) =>
            phone.Open(new Dialog("alert", a.Title, a.Message, a.Accept, a.Cancel, null)).ContinueWith(t => t.Result == a.Accept || (a.Cancel == null && t.Result != null)));
        keyed["Microsoft.Maui.Controls.DisplayPrompt"] = new Func<Page, PromptArguments, Task<string>>((page, a) =>
            phone.Open(new Dialog("prompt", a.Title, a.Message, a.Accept, a.Cancel, null) { Placeholder = a.Placeholder }));
        keyed["Microsoft.Maui.Controls.DisplayActionSheet"] = new Func<Page, ActionSheetArguments, Task<string>>((page, a) =>
            phone.Open(new Dialog("choice", a.Title, null, null, a.Cancel, a.Buttons.ToList())));
    }

    public object GetService(Type serviceType) => app.GetService(serviceType);

    public object GetKeyedService(Type serviceType, object serviceKey) =>
        serviceKey != null && keyed.TryGetValue(serviceKey, out var service) && serviceType.IsInstanceOfType(service) ? service : (app as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

    public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
        GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException("No service " + serviceType + " for " + serviceKey);
}

/// <summary>
/// A handler with nothing on screen behind it: it hands its element the phone's context and
/// completes navigations.
/// </summary>
sealed class ContextHandler : IViewHandler
{
    public ContextHandler(IMauiContext context) => MauiContext = context;

    public IMauiContext MauiContext { get; private set; }

    public IElement VirtualView { get; private set; }

    IView IViewHandler.VirtualView => VirtualView as IView;

    public object PlatformView => null;

    public bool HasContainer { get; set; }

    public object ContainerView => null;

    public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;

    public void SetVirtualView(IElement view) => VirtualView = view;

    public void UpdateValue(string property) { }

    /// <summary>
    /// A navigation page asks its handler to carry out each navigation; on a phone the handler
    /// reports back once the new page is on screen, which here is at once.
    /// </summary>
    public void Invoke(string command, object args = null)
    {
        if (command == nameof(IStackNavigation.RequestNavigation) && VirtualView is IStackNavigation navigation && args is NavigationRequest request)
        {
            navigation.NavigationFinished(request.NavigationStack);
        }
    }

    public void DisconnectHandler() => VirtualView = null;

    public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;

    public void PlatformArrange(Rect frame) { }
}

/// <summary>
/// Counts HttpClient requests from their start to their response, through the activities that
/// HttpClient reports.
/// </summary>
sealed class HttpWatch
{
    int inFlight;
    readonly ActivityListener listener;

    public HttpWatch()
    {
        listener = new ActivityListener
        {
            ShouldListenTo = source => source.Name == "System.Net.Http",
            Sample = (ref ActivityCreationOptions<ActivityContext> options) => ActivitySamplingResult.PropagationData,
            ActivityStarted = activity => Changed(+1),
            ActivityStopped = activity => Changed(-1),
        };
        ActivitySource.AddActivityListener(listener);
    }

    public UiThread Ui { get; set; }

    public int InFlight => Volatile.Read(ref inFlight);

    void Changed(int by)
    {
        Interlocked.Add(ref inFlight, by);
        Ui?.Touch();
    }
}
