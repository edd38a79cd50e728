/*
 * Holds a field for every view the handlers touch. These fields are only assigned once
 * InitializeComponent has built the header, the main menu and each scheduling panel into one
 * scrolling StackLayout, so no handler may run before that. Each button and radio button is wired
 * to its handler as it is created.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace IxteNex;

public partial class MainPage : ContentPage
{
    Label TitleLabel;
    Label OPSLabel;
    Label LevelLabel;
    Label PayRateLabel;
    Label SchLabel;
    Label NoTrainingLabel;
    Label VersionLabel;
    Label DayTimeLabel;
    Label TimeFromNowLabel;
    Label EventLengthLabel;
    Label TypeLabel;
    Label EquipmentLabel;
    Label UnitLabel;
    Label ImageLabel;
    Label ShiftDateLabel;
    Label ShiftTimesLabel;
    Label CountdownLabel;
    /// <summary>
    /// Filled by ShowSchedulingAccepted with the time left until the first scheduled slot.
    /// </summary>
    Label AcceptedShiftTitleLabel;
    /// <summary>
    /// Sits in the header above every panel, and its handler cancels any shift polling.
    /// </summary>
    Button ExitSchedulingButton;
    Button ClockInButton;
    Button ClockOutButton;
    Button YesButton;
    Button NoButton;
    Button SendReasonButton;
    Button SingleShift;
    Button DoubleShift;
    Button AcceptShiftButton;
    Button DenyShiftButton;
    Button SendDenyButton;
    Button ShiftConfirmedButton;
    StackLayout OriginalStackLayout;
    StackLayout SchedulingStartStackLayout;
    StackLayout SchedulingCancelStackLayout;
    StackLayout SchedulingShiftTypeStackLayout;
    StackLayout SchedulingWaitingStackLayout;
    StackLayout SchedulingFoundStackLayout;
    StackLayout SchedulingCountdownStackLayout;
    StackLayout SchedulingNewShiftStackLayout;
    StackLayout SchedulingAcceptedLayout;
    RadioButton ObligationsRB;
    RadioButton OutOfTownRB;
    RadioButton SickRB;
    RadioButton DeleteMeRB;
    RadioButton OtherRB;
    RadioButton CannotRunRB;
    RadioButton CannotHoursRB;
    /// <summary>
    /// Shown only while OtherRB is checked, and limited to 100 characters.
    /// </summary>
    Entry OtherEntry;
    ActivityIndicator SendReasonActInd;
    ActivityIndicator ShiftActivityIndicator;
    ActivityIndicator EquipPictureActivityIndicator;
    Image EquipmentPicture;

    /// <summary>
    /// Builds every screen in code; all panels start hidden, caller toggles IsVisible.
    /// </summary>
    private void InitializeComponent()
    {
        var buttonColor = Color.FromArgb("#4B70B0");
        var grayButtonColor = Color.FromArgb("#8F8F8F");

        RowDefinition StarRow(double weight) => new RowDefinition { Height = new GridLength(weight, GridUnitType.Star) };
        ColumnDefinition StarColumn() => new ColumnDefinition { Width = GridLength.Star };
        double LabelSize(NamedSize size) => Device.GetNamedSize(size, typeof(Label));

        T Place<T>(T view, int row, int column = 0, int columnSpan = 1) where T : BindableObject
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            Grid.SetColumnSpan(view, columnSpan);
            return view;
        }

        Label TextLabel(string text, NamedSize size) => new Label
        {
            Text = text,
            TextColor = Colors.Black,
            FontSize = LabelSize(size),
            HorizontalOptions = LayoutOptions.Center
        };

        Label ValueLabel(NamedSize size) => new Label
        {
            TextColor = Colors.Black,
            FontSize = LabelSize(size),
            HorizontalOptions = LayoutOptions.Center
        };

        Button MenuButton(string text, EventHandler clicked, double width, Color background)
        {
            var button = new Button
            {
                Text = text,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = width,
                CornerRadius = 10,
                BackgroundColor = background,
                TextColor = Colors.White
            };
            button.Clicked += clicked;
            return button;
        }

        Button ChoiceButton(string text, EventHandler clicked)
        {
            var button = new Button
            {
                Text = text,
                CornerRadius = 10,
                BackgroundColor = buttonColor,
                TextColor = Colors.White
            };
            button.Clicked += clicked;
            return button;
        }

        RadioButton ReasonButton(string text, EventHandler<CheckedChangedEventArgs> checkedChanged)
        {
            var radioButton = new RadioButton
            {
                Content = text,
                BackgroundColor = Colors.LightGray,
                TextColor = Colors.Black
            };
            radioButton.CheckedChanged += checkedChanged;
            return radioButton;
        }

        BoxView Spacer(double height) => new BoxView { Color = Colors.Transparent, HeightRequest = height };

        BackgroundColor = Colors.White;

        var pageStack = new StackLayout { Spacing = 10 };

        // Header
        var headerStack = new StackLayout
        {
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Center
        };
        TitleLabel = new Label
        {
            FontSize = 40,
            Margin = new Thickness(5),
            TextColor = Color.FromArgb("#185BED"),
            FontFamily = "Roboto",
            HorizontalOptions = LayoutOptions.Center
        };
        headerStack.Children.Add(TitleLabel);
        ExitSchedulingButton = new Button
        {
            Text = "⚙\uFE0F Exit Scheduling",
            HorizontalOptions = LayoutOptions.Center,
            CornerRadius = 10,
            BackgroundColor = buttonColor,
            TextColor = Colors.White
        };
        ExitSchedulingButton.Clicked += ExitSchedulingButton_Clicked;
        headerStack.Children.Add(ExitSchedulingButton);
        pageStack.Children.Add(headerStack);

        // Main menu
        OriginalStackLayout = new StackLayout
        {
            IsVisible = false,
            Spacing = 5,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        var menuGrid = new Grid
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            RowSpacing = 5,
            ColumnDefinitions = { StarColumn() },
            RowDefinitions =
            {
                StarRow(2), StarRow(2), StarRow(2), StarRow(2), StarRow(2), StarRow(2), StarRow(2), StarRow(2), StarRow(2),
                StarRow(1), StarRow(1), StarRow(1), StarRow(1), StarRow(1), StarRow(1), StarRow(1), StarRow(1)
            }
        };
        ClockInButton = Place(MenuButton("⏰ Request Clock In", ClockInButtonClicked, 250, buttonColor), 0);
        ClockInButton.IsVisible = false;
        menuGrid.Children.Add(ClockInButton);
        ClockOutButton = Place(MenuButton("⏰ Request Clock Out", ClockOutButtonClicked, 250, buttonColor), 0);
        ClockOutButton.IsVisible = false;
        menuGrid.Children.Add(ClockOutButton);
        menuGrid.Children.Add(Place(MenuButton("⌚ Scheduling", NewSchedulingButtonClicked, 250, buttonColor), 1));
        menuGrid.Children.Add(Place(MenuButton("🚚 Your Equipment", PreferredEquipmentButtonClicked, 250, buttonColor), 2));
        menuGrid.Children.Add(Place(MenuButton("🎫 Bus Pass", BusPassButtonClicked, 250, buttonColor), 3));
        menuGrid.Children.Add(Place(MenuButton("📞 Call Page", CallPageButtonClicked, 250, buttonColor), 4));
        menuGrid.Children.Add(Place(MenuButton("👟 Training", TrainingButtonClicked, 250, buttonColor), 5));
        menuGrid.Children.Add(Place(MenuButton("🔒 Foreman Access Page", ForemanAccessButtonClicked, 250, buttonColor), 6));

        var infoButtonsStack = Place(new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.Center,
            Spacing = 3
        }, 7);
        infoButtonsStack.Children.Add(MenuButton("💻 My Info", ProfileButtonClicked, 122, grayButtonColor));
        infoButtonsStack.Children.Add(MenuButton("📛 Badging", BadgingInfoButtonClicked, 127, grayButtonColor));
        menuGrid.Children.Add(infoButtonsStack);

        var toolButtonsStack = Place(new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.Center,
            Spacing = 3
        }, 8);
        toolButtonsStack.Children.Add(MenuButton("🕓 Leave Time", LeaveTimeButtonClicked, 82, grayButtonColor));
        toolButtonsStack.Children.Add(MenuButton("🔐 Access", AccessControlButtonClicked, 82, grayButtonColor));
        toolButtonsStack.Children.Add(MenuButton("❔ Help", HelpButtonClicked, 82, grayButtonColor));
        menuGrid.Children.Add(toolButtonsStack);

        var opsStack = Place(new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.Center
        }, 9);
        opsStack.Children.Add(new Label { Text = "Operator Safety Percentage: ", TextColor = Colors.Black });
        OPSLabel = new Label { TextColor = Colors.Blue };
        opsStack.Children.Add(OPSLabel);
        menuGrid.Children.Add(opsStack);

        var levelStack = Place(new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.Center
        }, 10);
        levelStack.Children.Add(new Label { Text = "Experience Level: ", TextColor = Colors.Black });
        LevelLabel = new Label { TextColor = Colors.Blue };
        levelStack.Children.Add(LevelLabel);
        menuGrid.Children.Add(levelStack);

        var payRateStack = Place(new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.Center,
            IsVisible = false
        }, 11);
        payRateStack.Children.Add(new Label { Text = "Pay Rate: ", TextColor = Colors.Black });
        PayRateLabel = new Label { TextColor = Colors.Blue };
        payRateStack.Children.Add(PayRateLabel);
        menuGrid.Children.Add(payRateStack);

        SchLabel = Place(new Label
        {
            TextColor = Colors.Green,
            IsVisible = false,
            HorizontalOptions = LayoutOptions.Center
        }, 12);
        menuGrid.Children.Add(SchLabel);
        NoTrainingLabel = Place(new Label
        {
            TextColor = Colors.Red,
            IsVisible = false,
            Text = "You currently have no training events. You cannot schedule without any training events. Please request training through the app.",
            HorizontalOptions = LayoutOptions.Center
        }, 13);
        menuGrid.Children.Add(NoTrainingLabel);
        VersionLabel = Place(new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.EndAndExpand,
            FontSize = LabelSize(NamedSize.Micro),
            TextColor = Colors.Black,
            IsVisible = true
        }, 14);
        menuGrid.Children.Add(VersionLabel);
        OriginalStackLayout.Children.Add(menuGrid);
        pageStack.Children.Add(OriginalStackLayout);

        // Active snow event
        SchedulingStartStackLayout = new StackLayout
        {
            IsVisible = false,
            Margin = new Thickness(10),
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        var startGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.FillAndExpand,
            ColumnSpacing = 10,
            ColumnDefinitions = { StarColumn(), StarColumn() },
            RowDefinitions = { StarRow(1), StarRow(1), StarRow(1), StarRow(1), StarRow(3), StarRow(1), StarRow(1), StarRow(3) }
        };
        startGrid.Children.Add(Place(TextLabel("We have an active snow event that starts:", NamedSize.Medium), 0, 0, 2));
        DayTimeLabel = Place(ValueLabel(NamedSize.Large), 1, 0, 2);
        DayTimeLabel.FontAttributes = FontAttributes.Italic;
        startGrid.Children.Add(DayTimeLabel);
        TimeFromNowLabel = Place(ValueLabel(NamedSize.Default), 2, 0, 2);
        TimeFromNowLabel.FontAttributes = FontAttributes.Italic;
        startGrid.Children.Add(TimeFromNowLabel);
        var lastLabel = Place(TextLabel("This event is expected to last", NamedSize.Large), 3, 0, 2);
        lastLabel.FontAttributes = FontAttributes.Italic;
        startGrid.Children.Add(lastLabel);
        EventLengthLabel = Place(ValueLabel(NamedSize.Large), 4, 0, 2);
        EventLengthLabel.FontAttributes = FontAttributes.Italic;
        startGrid.Children.Add(EventLengthLabel);
        startGrid.Children.Add(Place(TextLabel("Do You Want to Work this Event?", NamedSize.Medium), 5, 0, 2));
        YesButton = Place(ChoiceButton("Yes", YesButton_Clicked), 6, 0, 1);
        startGrid.Children.Add(YesButton);
        NoButton = Place(ChoiceButton("No", NoButton_Clicked), 6, 1, 1);
        startGrid.Children.Add(NoButton);
        SchedulingStartStackLayout.Children.Add(startGrid);
        pageStack.Children.Add(SchedulingStartStackLayout);

        // Declining the event
        SchedulingCancelStackLayout = new StackLayout
        {
            IsVisible = false,
            HorizontalOptions = LayoutOptions.Center,
            Spacing = 10,
            Margin = new Thickness(10)
        };
        SchedulingCancelStackLayout.Children.Add(new Label
        {
            Text = "No Problem can you tell us why?",
            TextColor = Colors.Black,
            FontSize = LabelSize(NamedSize.Medium)
        });
        ObligationsRB = ReasonButton("I have other obligations", CantMakeIt_CheckedChanged);
        SchedulingCancelStackLayout.Children.Add(ObligationsRB);
        OutOfTownRB = ReasonButton("I'm out of town", CantMakeIt_CheckedChanged);
        SchedulingCancelStackLayout.Children.Add(OutOfTownRB);
        SickRB = ReasonButton("I'm Sick or Injured", CantMakeIt_CheckedChanged);
        SchedulingCancelStackLayout.Children.Add(SickRB);
        DeleteMeRB = ReasonButton("Remove me from the call list", CantMakeIt_CheckedChanged);
        SchedulingCancelStackLayout.Children.Add(DeleteMeRB);
        OtherRB = ReasonButton("Other (please give reason)", CantMakeIt_CheckedChanged);
        SchedulingCancelStackLayout.Children.Add(OtherRB);
        OtherEntry = new Entry
        {
            IsVisible = false,
            Placeholder = "Please enter more information here",
            PlaceholderColor = Colors.Gray,
            BackgroundColor = Colors.WhiteSmoke,
            TextColor = Colors.Black,
            MaxLength = 100
        };
        SchedulingCancelStackLayout.Children.Add(OtherEntry);
        SchedulingCancelStackLayout.Children.Add(Spacer(10));
        SendReasonButton = MenuButton("Send", SendReasonButton_Clicked, 250, buttonColor);
        SchedulingCancelStackLayout.Children.Add(SendReasonButton);
        SendReasonActInd = new ActivityIndicator { IsVisible = false };
        SchedulingCancelStackLayout.Children.Add(SendReasonActInd);
        pageStack.Children.Add(SchedulingCancelStackLayout);

        // Shift length choice
        SchedulingShiftTypeStackLayout = new StackLayout
        {
            IsVisible = false,
            Spacing = 15,
            Margin = new Thickness(10),
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        var shiftTypeGrid = new Grid
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            RowSpacing = 10,
            ColumnDefinitions = { StarColumn() },
            RowDefinitions = { StarRow(1), StarRow(2), StarRow(1), StarRow(1), StarRow(4) }
        };
        shiftTypeGrid.Children.Add(Place(TextLabel("Thats Great! We Need You!", NamedSize.Large), 0));
        shiftTypeGrid.Children.Add(Place(TextLabel("Would you like a Single Shift or Double Shift?", NamedSize.Medium), 1));
        SingleShift = Place(MenuButton("Single 8 Hours", SingleShift_Clicked, 250, buttonColor), 2);
        shiftTypeGrid.Children.Add(SingleShift);
        DoubleShift = Place(MenuButton("Double 16 Hours", DoubleShift_Clicked, 250, buttonColor), 3);
        shiftTypeGrid.Children.Add(DoubleShift);
        SchedulingShiftTypeStackLayout.Children.Add(shiftTypeGrid);
        pageStack.Children.Add(SchedulingShiftTypeStackLayout);

        // Waiting for a placement
        SchedulingWaitingStackLayout = new StackLayout
        {
            IsVisible = false,
            Spacing = 15,
            Margin = new Thickness(10),
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        var waitingGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.FillAndExpand,
            ColumnDefinitions = { StarColumn(), StarColumn() },
            RowDefinitions =
            {
                StarRow(1), StarRow(2), StarRow(2), StarRow(1), StarRow(1),
                StarRow(1), StarRow(1), StarRow(1), StarRow(1), StarRow(1)
            }
        };
        waitingGrid.Children.Add(Place(TextLabel("That's it, lets make some money! 🤑", NamedSize.Medium), 0, 0, 2));
        waitingGrid.Children.Add(Place(TextLabel("Our AI engine is working hard to place you, but it can take a few minutes to get a spot.", NamedSize.Medium), 1, 0, 2));
        ShiftActivityIndicator = Place(new ActivityIndicator { IsVisible = true, IsRunning = true }, 2, 0, 2);
        waitingGrid.Children.Add(ShiftActivityIndicator);
        waitingGrid.Children.Add(Place(TextLabel("Here are some things to do for the next snow event to help reserve a spot.", NamedSize.Medium), 4, 0, 2));
        waitingGrid.Children.Add(Place(TextLabel(" 1.  Fill out your equipment Matrix", NamedSize.Default), 5, 0, 2));
        waitingGrid.Children.Add(Place(TextLabel(" 2.  Apply for a Preferred Operator Status", NamedSize.Default), 6, 0, 2));
        waitingGrid.Children.Add(Place(TextLabel(" 3.  Work towards the platinum operator status", NamedSize.Default), 7, 0, 2));
        SchedulingWaitingStackLayout.Children.Add(waitingGrid);
        pageStack.Children.Add(SchedulingWaitingStackLayout);

        // Shift found
        SchedulingFoundStackLayout = new StackLayout
        {
            IsVisible = false,
            Margin = new Thickness(10),
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        var foundGrid = new Grid
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            ColumnSpacing = 10,
            ColumnDefinitions = { StarColumn(), StarColumn() },
            RowDefinitions =
            {
                StarRow(1), StarRow(1), StarRow(1), StarRow(1), StarRow(1), StarRow(1),
                StarRow(1), StarRow(1), StarRow(1), StarRow(1), StarRow(1), StarRow(2)
            }
        };
        foundGrid.Children.Add(Place(TextLabel("Congrats you have a confirmed reservation!", NamedSize.Default), 0, 0, 2));
        TypeLabel = Place(ValueLabel(NamedSize.Default), 1, 0, 2);
        foundGrid.Children.Add(TypeLabel);
        EquipmentLabel = Place(ValueLabel(NamedSize.Default), 2, 0, 2);
        foundGrid.Children.Add(EquipmentLabel);
        UnitLabel = Place(ValueLabel(NamedSize.Default), 3, 0, 2);
        foundGrid.Children.Add(UnitLabel);
        ImageLabel = Place(new Label
        {
            TextColor = Colors.Red,
            FontSize = LabelSize(NamedSize.Micro),
            HorizontalOptions = LayoutOptions.Center,
            Text = "Loading equipment image",
            VerticalTextAlignment = TextAlignment.Start
        }, 4, 0, 2);
        foundGrid.Children.Add(ImageLabel);
        EquipmentPicture = Place(new Image { WidthRequest = 250 }, 4, 0, 2);
        foundGrid.Children.Add(EquipmentPicture);
        EquipPictureActivityIndicator = Place(new ActivityIndicator
        {
            VerticalOptions = LayoutOptions.Center,
            IsVisible = false
        }, 5, 0, 2);
        foundGrid.Children.Add(EquipPictureActivityIndicator);
        ShiftDateLabel = Place(ValueLabel(NamedSize.Large), 6, 0, 2);
        foundGrid.Children.Add(ShiftDateLabel);
        ShiftTimesLabel = Place(ValueLabel(NamedSize.Large), 7, 0, 2);
        foundGrid.Children.Add(ShiftTimesLabel);
        foundGrid.Children.Add(Place(TextLabel("Do you accept this shift?", NamedSize.Default), 9, 0, 2));
        AcceptShiftButton = Place(ChoiceButton("Yes", AcceptShiftButton_Clicked), 10, 0, 1);
        foundGrid.Children.Add(AcceptShiftButton);
        DenyShiftButton = Place(ChoiceButton("No", DenyShiftButton_Clicked), 10, 1, 1);
        foundGrid.Children.Add(DenyShiftButton);
        SchedulingFoundStackLayout.Children.Add(foundGrid);
        pageStack.Children.Add(SchedulingFoundStackLayout);

        // Countdown until scheduling opens
        SchedulingCountdownStackLayout = new StackLayout
        {
            IsVisible = false,
            Margin = new Thickness(10)
        };
        SchedulingCountdownStackLayout.Children.Add(TextLabel("Hello Snow Fighter!", NamedSize.Large));
        SchedulingCountdownStackLayout.Children.Add(Spacer(40));
        SchedulingCountdownStackLayout.Children.Add(TextLabel("Scheduling will be open in", NamedSize.Medium));
        CountdownLabel = ValueLabel(NamedSize.Medium);
        SchedulingCountdownStackLayout.Children.Add(CountdownLabel);
        SchedulingCountdownStackLayout.Children.Add(Spacer(40));
        SchedulingCountdownStackLayout.Children.Add(TextLabel("Please Standby.....", NamedSize.Medium));
        pageStack.Children.Add(SchedulingCountdownStackLayout);

        // Shift declined, ask for another
        SchedulingNewShiftStackLayout = new StackLayout
        {
            IsVisible = false,
            Margin = new Thickness(10),
            Spacing = 10
        };
        SchedulingNewShiftStackLayout.Children.Add(TextLabel("Ok, lets find you another shift!", NamedSize.Large));
        SchedulingNewShiftStackLayout.Children.Add(TextLabel("Please tell me why that one did not work", NamedSize.Medium));
        SchedulingNewShiftStackLayout.Children.Add(Spacer(5));
        var matchHintLabel = TextLabel("*This will help the system find a better match for you", NamedSize.Small);
        matchHintLabel.TextColor = Colors.Red;
        SchedulingNewShiftStackLayout.Children.Add(matchHintLabel);
        SchedulingNewShiftStackLayout.Children.Add(Spacer(20));
        CannotRunRB = ReasonButton("I don't want to run that type of machine", CannotRunRB_CheckedChanged);
        CannotRunRB.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(RadioButton));
        SchedulingNewShiftStackLayout.Children.Add(CannotRunRB);
        CannotHoursRB = ReasonButton("I cannot make those hours", CannotHoursRB_CheckedChanged);
        CannotHoursRB.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(RadioButton));
        SchedulingNewShiftStackLayout.Children.Add(CannotHoursRB);
        SchedulingNewShiftStackLayout.Children.Add(Spacer(10));
        SendDenyButton = MenuButton("Get New Shift", SendDenyButton_Clicked, 250, buttonColor);
        SendDenyButton.HeightRequest = 50;
        SchedulingNewShiftStackLayout.Children.Add(SendDenyButton);
        pageStack.Children.Add(SchedulingNewShiftStackLayout);

        // Shift accepted
        SchedulingAcceptedLayout = new StackLayout
        {
            IsVisible = false,
            Margin = new Thickness(10),
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        var acceptedGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.FillAndExpand,
            ColumnDefinitions = { StarColumn() },
            RowDefinitions =
            {
                StarRow(1), StarRow(2), StarRow(1), StarRow(1), StarRow(1), StarRow(1),
                StarRow(1), StarRow(2), StarRow(1), StarRow(1), StarRow(1), StarRow(1)
            }
        };
        var seeYouLabel = Place(TextLabel("Great! We will see you in", NamedSize.Medium), 0);
        Grid.SetRowSpan(seeYouLabel, 2);
        acceptedGrid.Children.Add(seeYouLabel);
        AcceptedShiftTitleLabel = Place(ValueLabel(NamedSize.Medium), 1);
        acceptedGrid.Children.Add(AcceptedShiftTitleLabel);
        acceptedGrid.Children.Add(Place(TextLabel("Things to remember:", NamedSize.Default), 2));
        string[] reminders =
        {
            "• Arrive at least 15 mins early for your shift",
            "• Bring food and winter gear",
            "• Bring your badge or picture ID",
            "• Be prepared for your shift",
            "• Check in at the On-Site Office before boarding the bus"
        };
        for (int i = 0; i < reminders.Length; i++)
        {
            var reminderLabel = Place(TextLabel(reminders[i], NamedSize.Default), 3 + i);
            reminderLabel.HorizontalOptions = LayoutOptions.Start;
            acceptedGrid.Children.Add(reminderLabel);
        }
        ShiftConfirmedButton = Place(MenuButton("Got it!", ShiftConfirmedButton_Clicked, 250, buttonColor), 8);
        acceptedGrid.Children.Add(ShiftConfirmedButton);
        SchedulingAcceptedLayout.Children.Add(acceptedGrid);
        pageStack.Children.Add(SchedulingAcceptedLayout);

        Content = new ScrollView { Content = pageStack };
    }
}
