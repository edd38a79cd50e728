// Part of the phone stand-in: reads what the current page shows, as lines of text. Everything a
// user can act on gets a number: buttons, entries, pickers, switches, check boxes, radio buttons,
// date and time pickers, lists and views that react to a tap.
using System.Runtime.CompilerServices;
using CommunityToolkit.Maui.Views;

namespace IxteNex.Phone;

sealed class Screen
{
    readonly List<Element> numbered;

    public Screen(List<Element> numbered, string text)
    {
        this.numbered = numbered;
        Text = text;
    }

    public string Text { get; }

    public static TapGestureRecognizer Tappable(Element element) =>
        (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

    public static Screen Read(NavigationPage navigation, Page root)
    {
        var lines = new List<string>();
        var numbered = new List<Element>();
        Page page = navigation?.CurrentPage ?? root;
        if (page == null)
        {
            return new Screen(numbered, "(no window)");
        }
        // The back marker shows only when the stack holds more than one page and the page keeps
        // its back button.
        lines.Add("== " + (page.Title ?? page.GetType().Name) + " ==" + (navigation?.Navigation.NavigationStack.Count > 1 && NavigationPage.GetHasBackButton(page) ? "   (back)" : ""));
        AddBackground(page, lines);
        if (page is ContentPage content)
        {
            Walk(content.Content, lines, numbered);
        }
        return new Screen(numbered, string.Join("\n", lines));
    }

    static string Number(Element element, List<Element> numbered)
    {
        numbered.Add(element);
        return "[" + numbered.Count + "] ";
    }

    static void Walk(Element element, List<string> lines, List<Element> numbered)
    {
        if (element == null || element is VisualElement { IsVisible: false })
        {
            return;
        }
        // A view with a tap recognizer is listed as one numbered line of its texts, and its
        // children are not walked. Controls inside it get no number of their own.
        if (Tappable(element) != null && element is not Button)
        {
            lines.Add(Number(element, numbered) + "(tap) " + string.Join(" ", Texts(element)));
            return;
        }
        string mark = element is VisualElement { IsEnabled: false } ? " (disabled)" : "";
        switch (element)
        {
            case Label label when !string.IsNullOrWhiteSpace(label.Text ?? label.FormattedText?.ToString()):
                lines.Add((label.Text ?? label.FormattedText.ToString()) + (coloured.TryGetValue(label, out _) ? "   (text: " + label.TextColor?.ToHex() + ")" : ""));
                return;
            case Button button:
                lines.Add(Number(button, numbered) + "<" + button.Text + ">" + mark + ColorName(button.BackgroundColor));
                return;
            case InputView input:
                lines.Add(Number(input, numbered) + (input is Editor ? "editor: " : "entry: ") + (string.IsNullOrEmpty(input.Text) ? "(" + input.Placeholder + ")" : "\"" + input.Text + "\"") + mark);
                return;
            case Picker picker:
                lines.Add(Number(picker, numbered) + "picker: " + (picker.SelectedIndex >= 0 ? "\"" + picker.Items[picker.SelectedIndex] + "\"" : "(none)") + " of " + string.Join(" | ", picker.Items) + mark);
                return;
            case Switch toggle:
                lines.Add(Number(toggle, numbered) + "switch " + (toggle.IsToggled ? "on" : "off") + mark);
                return;
            case CheckBox box:
                lines.Add(Number(box, numbered) + "checkbox " + (box.IsChecked ? "[x]" : "[ ]") + mark);
                return;
            case RadioButton radio:
                lines.Add(Number(radio, numbered) + (radio.IsChecked ? "(o) " : "( ) ") + radio.Content + mark);
                return;
            case DatePicker date:
                lines.Add(Number(date, numbered) + "date: " + date.Date?.ToString("M/d/yyyy") + mark);
                return;
            case TimePicker time:
                lines.Add(Number(time, numbered) + "time: " + time.Time?.ToString(@"hh\:mm") + mark);
                return;
            case Image image when image.Source != null:
                lines.Add("image: " + (image.Source is FileImageSource file ? file.File : "picture"));
                return;
            case ActivityIndicator indicator when indicator.IsRunning:
                lines.Add("(working...)");
                return;
            case MediaElement media:
                lines.Add("video: " + (media.Source?.ToString() ?? "(none)") + " " + media.CurrentState.ToString().ToLowerInvariant());
                return;
            case ListView list:
                var rows = list.TemplatedItems.Cast<Cell>().Select(cell => string.Join(" ", Texts(cell))).ToList();
                lines.Add(Number(list, numbered) + "list of " + rows.Count + " rows" + (list.ItemTemplate == null ? "" : ":"));
                lines.AddRange(rows.Select((row, i) => "    " + (i + 1) + ". " + row));
                return;
        }
        if (element is Layout layout)
        {
            AddBackground(layout, lines);
        }
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
        {
            Walk(child, lines, numbered);
        }
    }

    /// <summary>
    /// Pages, layouts and labels whose colour the app's code set while they were on screen, where
    /// the colour is the answer (the bus pass of the day, the clock-out status).
    /// </summary>
    static readonly ConditionalWeakTable<Element, object> coloured = new ConditionalWeakTable<Element, object>();

    /// <summary>
    /// Called for each element as it is shown: from then on, a background or text colour set on it
    /// is printed.
    /// </summary>
    public static void Watch(Element element) => element.PropertyChanged += (s, e) =>
    {
        if (e.PropertyName == VisualElement.BackgroundColorProperty.PropertyName || e.PropertyName == Label.TextColorProperty.PropertyName)
        {
            coloured.AddOrUpdate(element, null);
        }
    };

    static void AddBackground(VisualElement element, List<string> lines)
    {
        if (coloured.TryGetValue(element, out _))
        {
            lines.Add("background: " + element.BackgroundColor?.ToHex());
        }
    }

    /// <summary>
    /// Several Colors fields can share a value. ToDictionary throws on a duplicate key, so the
    /// fields are grouped by value and the first name is kept.
    /// </summary>
    static readonly Dictionary<Color, string> colorNames = typeof(Colors).GetFields()
        .Where(f => f.FieldType == typeof(Color) && f.Name != nameof(Colors.Transparent))
        .GroupBy(f => (Color)f.GetValue(null)).ToDictionary(g => g.Key, g => g.First().Name);

    /// <summary>
    /// A button's colour when it has a name, as when the colour marks a state (a booked hour).
    /// </summary>
    static string ColorName(Color color) => color != null && colorNames.TryGetValue(color, out string name) ? " (" + name + ")" : "";

    /// <summary>
    /// The visible texts inside an element, in order.
    /// </summary>
    static IEnumerable<string> Texts(Element element)
    {
        if (element is VisualElement { IsVisible: false })
        {
            yield break;
        }
        string own = element switch
        {
            Label label => label.Text ?? label.FormattedText?.ToString(),
            TextCell cell => cell.Text,
            Button button => button.Text,
            _ => null,
        };
        if (!string.IsNullOrWhiteSpace(own))
        {
            yield return own.Trim();
        }
        IEnumerable<Element> children = element is ViewCell viewCell ? new Element[] { viewCell.View } : ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>();
        foreach (var text in children.SelectMany(Texts))
        {
            yield return text;
        }
    }

    /// <summary>
    /// An element by its number, its x:Name, its text or placeholder (with or without the emoji in
    /// front), or a part of its text.
    /// </summary>
    public Element Find(string target, Func<Element, bool> kind)
    {
        var candidates = numbered.Where(kind).ToList();
        if (int.TryParse(target, out int number))
        {
            // A number counts over every numbered element, not only those of the asked kind. If
            // the element at that number is the wrong kind, the result is null rather than another
            // element.
            return number >= 1 && number <= numbered.Count && kind(numbered[number - 1]) ? numbered[number - 1] : null;
        }
        string Caption(Element e) => e switch
        {
            Button b => b.Text,
            RadioButton r => r.Content?.ToString(),
            InputView i => i.Placeholder,
            _ => string.Join(" ", Texts(e)),
        };
        // The match order is: x:Name, then the exact caption, then the caption with leading
        // non-letters such as an emoji cut off, then any caption containing the target. Within
        // each step, the first element in screen order wins.
        return candidates.FirstOrDefault(e => e.StyleId == target)
            ?? candidates.FirstOrDefault(e => string.Equals(Caption(e)?.Trim(), target, StringComparison.OrdinalIgnoreCase))
            ?? candidates.FirstOrDefault(e => string.Equals(new string((Caption(e) ?? "").SkipWhile(c => !char.IsLetterOrDigit(c)).ToArray()).Trim(), target, StringComparison.OrdinalIgnoreCase))
            ?? candidates.FirstOrDefault(e => Caption(e)?.Contains(target, StringComparison.OrdinalIgnoreCase) == true);
    }
}
