/*
 * Builds a match header as a .NET MAUI view: a top icon row, then a tournament line, a score grid
 * with team names, and a date line, all stacked vertically inside the view's Content. Callers fill
 * the labels through chainable setters that each return the same header, and can extend the view
 * in three ways: AddTimer appends navigation and timer rows, the Add*Icon methods place tappable
 * icons in the top row, and AddFilter creates a filter strip at the bottom on its first call.
 * AddTimer must run before the On* handler methods and before SetMinute or SetTime, because only
 * AddTimer creates the images and labels those methods write to. Every tap handler registered here
 * runs its action only while handlersEnabled is true.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics.Text;
using System.Globalization;
using System.Net.Http.Headers;

namespace BraceGUI;

using BraceVisualConcept;
using BraceUtils;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Media;
using Font = Microsoft.Maui.Font;

/// <summary>
/// Header view that owns every child control it creates and exposes them only through the
/// IGamePageHeader methods.
/// </summary>
public class GamePageHeaderMaui : ViewElementMaui, IGamePageHeader
{
    // Variables
    private VerticalStackLayout stack;

    // header tournament and score
    private Label tournamentLabel;
    private Label homeScoreLabel;
    private Label awayScoreLabel;
    private Label homeTeamLabel;
    private Label awayTeamLabel;
    private Label dateLabel;

    /// <summary>
    /// Top row that receives the icons placed by AddTopLeftIcon and AddTopRightIcon.
    /// </summary>
    private AbsoluteLayout iconsLayout;

    // Filters, tournament, teams
    private AbsoluteLayout? filterSpace = null;
    /// <summary>
    /// Grid holding one column per added filter; it exists only after the first AddFilter call.
    /// </summary>
    private Grid filterGrid;
    /// <summary>
    /// Column index for the next filter, which equals the number of filters added so far.
    /// </summary>
    private int filterNumber;
    /// <summary>
    /// The images and labels from here through timeLbl are null until AddTimer creates them.
    /// </summary>
    private Image dbButton;
    private Image bButton;
    private Image fButton;
    private Image dfButton;
    private Label minuteLbl;
    private Image stepFButton;
    private Image stepBButton;
    private Label timeLbl;

    public GamePageHeaderMaui()
    {
        // The outer vertical stack becomes Content; AddFilter later casts Content back to
        // VerticalStackLayout to append the filter strip, so Content must stay of this type.
        VerticalStackLayout stackCt = new VerticalStackLayout();
        this.Content = stackCt;

        AbsoluteLayout absolute = new AbsoluteLayout()
        {
            BackgroundColor = Colors.Transparent,
            Padding = new Thickness(0, 0, 0, 10),
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill
        };
        stackCt.Add(absolute);

        //iconsLayout
        iconsLayout = new AbsoluteLayout
        {
            Padding = new Thickness(15, 10),
            HeightRequest = Dimensions.HEADER_ICON_LAYOUT_HEIGHT,
            BackgroundColor = Color.FromArgb("#004d44")
        };
        absolute.SetLayoutBounds(iconsLayout, new Rect(0, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
        absolute.SetLayoutFlags(iconsLayout, AbsoluteLayoutFlags.PositionProportional);
        // iconsLayout is added to the outer stack before stack, so the icon row sits above the
        // tournament and score rows.
        stackCt.Add(iconsLayout);

        stack = new VerticalStackLayout()
        {
            Padding = new Thickness(20, 0, 20, 30),
            BackgroundColor = Color.FromArgb("#004d44"),
            Spacing = 20,
        };
        
        stackCt.Add(stack);
        absolute.SetLayoutBounds(stack, new Rect(0, 0, 1, 1));
        absolute.SetLayoutFlags(stack, AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.HeightProportional);


        //Tournament
        tournamentLabel = GuiUtils.CreateBaseLabel(true, false, false);
        tournamentLabel.HorizontalOptions = LayoutOptions.Fill;
        tournamentLabel.HorizontalTextAlignment = TextAlignment.Center;
        tournamentLabel.VerticalTextAlignment = TextAlignment.Center;
        tournamentLabel.MaxLines = 1;
        stack.Add(tournamentLabel);

        // Star widths 1 : 0.7 : 1 share the width in proportion, so a 270-unit width gives 100, 70
        // and 100. The star heights 3 : 1 split the requested 130 into 97.5 for the scores and
        // 32.5 for the team names.
        Grid scores = new Grid()
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition() { Width = new GridLength(0.7, GridUnitType.Star) },
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
            ),
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition() { Height = new GridLength(3, GridUnitType.Star) },
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) }
            ),
            HorizontalOptions = LayoutOptions.Fill,
            HeightRequest = 130,

        };
        stack.Add(scores);


        // Row 0 holds home score, dash and away score in columns 0, 1 and 2; row 1 places the team
        // names under their scores.
        homeScoreLabel = GuiUtils.CreateBaseLabel(true, false, false);
        homeScoreLabel.FontSize = Dimensions.SCORER_FONT_SIZE;
        homeScoreLabel.HorizontalOptions = LayoutOptions.Fill;
        homeScoreLabel.VerticalOptions = LayoutOptions.Fill;
        homeScoreLabel.HorizontalTextAlignment = TextAlignment.Center;
        homeScoreLabel.VerticalTextAlignment = TextAlignment.Center;
        homeScoreLabel.MaxLines = 1;
        scores.Add(homeScoreLabel, 0, 0);

        Label minusLabel = GuiUtils.CreateBaseLabel(true, false, false);
        minusLabel.FontSize = Dimensions.SCORER_FONT_SIZE;
        minusLabel.HorizontalOptions = LayoutOptions.Fill;
        minusLabel.VerticalOptions = LayoutOptions.Fill;
        minusLabel.HorizontalTextAlignment = TextAlignment.Center;
        minusLabel.VerticalTextAlignment = TextAlignment.Center;
        minusLabel.MaxLines = 1;
        minusLabel.Text = "-";
        scores.Add(minusLabel, 1, 0);


        awayScoreLabel = GuiUtils.CreateBaseLabel(true, false, false);
        awayScoreLabel.HorizontalOptions = LayoutOptions.Fill;
        awayScoreLabel.VerticalOptions = LayoutOptions.Fill;
        awayScoreLabel.HorizontalTextAlignment = TextAlignment.Center;
        awayScoreLabel.VerticalTextAlignment = TextAlignment.Center;
        awayScoreLabel.FontSize = Dimensions.SCORER_FONT_SIZE;
        awayScoreLabel.MaxLines = 1;
        scores.Add(awayScoreLabel, 2, 0);



        // Team names may wrap to two lines and are top-aligned, so they stay next to the score
        // above them.
        homeTeamLabel = GuiUtils.CreateBaseLabel(false, false, false);
        homeTeamLabel.HorizontalOptions = LayoutOptions.Fill;
        homeTeamLabel.VerticalOptions = LayoutOptions.Fill;
        homeTeamLabel.HorizontalTextAlignment = TextAlignment.Center;
        homeTeamLabel.VerticalTextAlignment = TextAlignment.Start;
        homeTeamLabel.MaxLines = 2;
        scores.Add(homeTeamLabel, 0, 1);


        awayTeamLabel = GuiUtils.CreateBaseLabel(false, false, false);
        awayTeamLabel.HorizontalOptions = LayoutOptions.Fill;
        awayTeamLabel.VerticalOptions = LayoutOptions.Fill;
        awayTeamLabel.HorizontalTextAlignment = TextAlignment.Center;
        awayTeamLabel.VerticalTextAlignment = TextAlignment.Start;
        awayTeamLabel.MaxLines = 2;
        scores.Add(awayTeamLabel, 2, 1);



        // Added after the score grid, so the date shows as the last fixed row of the header.
        dateLabel = GuiUtils.CreateBaseLabel(false, false, false);
        dateLabel.FontSize = 12;
        dateLabel.HorizontalOptions = LayoutOptions.Fill;
        dateLabel.HorizontalTextAlignment = TextAlignment.Center;
        dateLabel.VerticalTextAlignment = TextAlignment.Center;
        dateLabel.MaxLines = 1;
        stack.Add(dateLabel);

    }

    /// <summary>
    /// Set the name of the tournament. 
    /// </summary>
    /// <param name="tournament">The new name.</param>
    /// <returns>The same header.</returns>
    public IGamePageHeader SetTournament(string tournament)
    {
        // Each setter only replaces label text and returns this, so calls can be chained in any
        // order.
        tournamentLabel.Text = tournament;
        return this;
    }

    /// <summary>
    /// Set the home team score.
    /// </summary>
    /// <param name="score">The home team score.</param>
    /// <returns>The same header.</returns>
    public IGamePageHeader SetHomeScore(string score)
    {
        homeScoreLabel.Text = score;
        return this;
    }

    /// <summary>
    /// Set the home team name. 
    /// </summary>
    /// <param name="name">The new name.</param>
    /// <returns>The same header.</returns>
    public IGamePageHeader SetHomeTeamName(string name)
    {
        homeTeamLabel.Text = name;
        return this;
    }

    /// <summary>
    /// Set the away team score.
    /// </summary>
    /// <param name="score">The away score.</param>
    /// <returns>The same header.</returns>
    public IGamePageHeader SetAwayScore(string score)
    {
        awayScoreLabel.Text = score;
        return this;
    }

    /// <summary>
    /// Set the away team name. 
    /// </summary>
    /// <param name="name">The new name.</param>
    /// <returns>The same header.</returns>
    public IGamePageHeader SetAwayTeamName(string name)
    {
        awayTeamLabel.Text = name;
        return this;
    }

    /// <summary>
    /// Set the date of the game.
    /// </summary>
    /// <param name="date">The date.</param>
    /// <returns>The same header.</returns>
    public IGamePageHeader SetDate(DateTime date)
    {
        // The "f" format gives the long date with the short time, and the current UI culture sets
        // the wording and order of the parts.
        dateLabel.Text = date.ToString("f", CultureInfo.CurrentUICulture);
        return this;
    }

    /// <summary>
    /// Appends two rows to the score section: five equal columns for double back, back, minute,
    /// forward and double forward, then three columns for step back, time and step forward. Calling
    /// it again adds another pair of rows and points the fields at the new controls, so the earlier
    /// controls can no longer be reached.
    /// </summary>
    public IGamePageHeader AddTimer()
    {
        Grid buttons = new Grid()
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(),
                new ColumnDefinition(),
                new ColumnDefinition(),
                new ColumnDefinition(),
                new ColumnDefinition()
            ),
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition() { }
            ),
            Margin = new Thickness(0, 50, 0, 0),
            HorizontalOptions = LayoutOptions.Fill,
            HeightRequest = 60,

        };

        stack.Add(buttons);

        dbButton = new Image()
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 30,
            WidthRequest = 30
        } ;
        buttons.Add(dbButton,0,0);

        bButton = new Image()
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 30,
            WidthRequest = 30
        };
        buttons.Add(bButton, 1, 0);

        minuteLbl = GuiUtils.CreateBaseLabel(true, false, false);
        minuteLbl.FontSize = 22;
        minuteLbl.HorizontalOptions = LayoutOptions.Fill;
        minuteLbl.VerticalOptions = LayoutOptions.Fill;
        minuteLbl.HorizontalTextAlignment = TextAlignment.Center;
        minuteLbl.VerticalTextAlignment = TextAlignment.Center;
        buttons.Add(minuteLbl, 2, 0);

        fButton = new Image()
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 30,
            WidthRequest = 30
        };
        buttons.Add(fButton, 3, 0);

        dfButton = new Image()
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 30,
            WidthRequest = 30
        };
        buttons.Add(dfButton, 4, 0);

        Grid timerGrid;
        stack.Add(timerGrid = new Grid()
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition() { },
                new ColumnDefinition() { },
                new ColumnDefinition() { }
                ),
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition() { }
                ),
            HorizontalOptions = LayoutOptions.Fill,
            HeightRequest = 60,
            Padding = new Thickness(30, 0)
        });

        stepBButton = new Image()
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 30,
            WidthRequest = 30
        };
        timerGrid.Add(stepBButton, 0, 0);

        timeLbl = GuiUtils.CreateBaseLabel(true, false, false);
        timeLbl.HorizontalOptions = LayoutOptions.Center;
        timeLbl.VerticalOptions = LayoutOptions.Center;
        timeLbl.HorizontalTextAlignment = TextAlignment.Center;
        timeLbl.VerticalTextAlignment = TextAlignment.Center;
        timerGrid.Add(timeLbl, 1, 0);

        stepFButton = new Image()
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 30,
            WidthRequest = 30
        };
        timerGrid.Add(stepFButton, 2, 0);

        return this;

    }

    /// <summary>
    /// Sets the icon and attaches a new tap recognizer. Calling it again adds a second recognizer
    /// instead of replacing the first, so one tap would then run both actions. The five On* methods
    /// below work the same way for their own image.
    /// </summary>
    public IGamePageHeader OnDoubleBackClick(BraceIcons icon, Action action)
    {
        dbButton.Source = GuiUtils.CreateIcon(icon, 60);
        TapGestureRecognizer tap = new TapGestureRecognizer();
        tap.Tapped += (sender, e) =>
        {
            // The handlersEnabled check runs at tap time, not at registration, so disabling
            // handlers later also blocks actions that were attached earlier.
            if (handlersEnabled)
                action();
        };
        dbButton.GestureRecognizers.Add(tap);
        return this;
    }

    public IGamePageHeader OnBackClick(BraceIcons icon, Action action)
    {
        // Back button, in column 1 of the navigation row.
        bButton.Source = GuiUtils.CreateIcon(icon, 60);
        TapGestureRecognizer tap = new TapGestureRecognizer();
        tap.Tapped += (sender, e) =>
        {
            if (handlersEnabled)
                action();
        };
        bButton.GestureRecognizers.Add(tap);
        return this;
    }

    public IGamePageHeader OnForwardClick(BraceIcons icon, Action action)
    {
        // Forward button, in column 3, just right of the minute label.
        fButton.Source = GuiUtils.CreateIcon(icon, 60);
        TapGestureRecognizer tap = new TapGestureRecognizer();
        tap.Tapped += (sender, e) =>
        {
            if (handlersEnabled)
                action();
        };
        fButton.GestureRecognizers.Add(tap);
        return this;
    }

    public IGamePageHeader OnDoubleForwardClick(BraceIcons icon, Action action)
    {
        // Double forward button, in the last of the five columns.
        dfButton.Source = GuiUtils.CreateIcon(icon, 60);
        TapGestureRecognizer tap = new TapGestureRecognizer();
        tap.Tapped += (sender, e) =>
        {
            if (handlersEnabled)
                action();
        };
        dfButton.GestureRecognizers.Add(tap);
        return this;
    }

    public IGamePageHeader OnStepForward(BraceIcons icon, Action action)
    {
        // Step forward image, in the right column of the step row that AddTimer builds.
        stepFButton.Source = GuiUtils.CreateIcon(icon, 60);
        TapGestureRecognizer tap = new TapGestureRecognizer();
        tap.Tapped += (sender, e) =>
        {
            if (handlersEnabled)
                action();
        };
        stepFButton.GestureRecognizers.Add(tap);
        return this;
    }

    public IGamePageHeader OnStepBack(BraceIcons icon, Action action)
    {
        // Step back image, in the left column of the step row.
        stepBButton.Source = GuiUtils.CreateIcon(icon, 60);
        TapGestureRecognizer tap = new TapGestureRecognizer();
        tap.Tapped += (sender, e) =>
        {
            if (handlersEnabled)
                action();
        };
        stepBButton.GestureRecognizers.Add(tap);
        return this;
    }

    public IGamePageHeader SetMinute(string minute)
    {
        // Writes to the label in the centre column of the navigation row.
        minuteLbl.Text = minute;
        return this;
    }

    public IGamePageHeader SetTime(string time)
    {
        // Writes to the label between the step back and step forward images.
        timeLbl.Text = time;
        return this;
    }

    /// <summary>
    /// Places a 60 by 60 tap target at the top-left of the icon row, with a 25 by 25 image centred
    /// inside it. Each call adds a new container at the same spot, so repeated calls stack icons on
    /// top of each other.
    /// </summary>
    public IGamePageHeader AddTopLeftIcon(BraceIcons icon, Action onClick)
    {

        AbsoluteLayout absolute = new AbsoluteLayout()
        {
            HeightRequest = 60,
            WidthRequest = 60
        };
        iconsLayout.Add(absolute);
        iconsLayout.SetLayoutBounds(absolute, new Rect(0, 0, 60, 60));
        // With PositionProportional, x and y 0 pin the box to the left and top edges, while the 60
        // by 60 size stays absolute.
        iconsLayout.SetLayoutFlags(absolute, AbsoluteLayoutFlags.PositionProportional);

        Image image = new Image
        {
            Source = GuiUtils.CreateIcon(icon, 80),
        };
        absolute.Add(image);
        // A position of 0.5, 0.5 centres the image in its container, leaving 17.5 units on each
        // side of the 25-unit icon.
        absolute.SetLayoutBounds(image, new Rect(0.5, 0.5, 25, 25));
        absolute.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);
        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
        tapGestureRecognizer.Tapped += (sender, e) =>
        {
            if (handlersEnabled)
                onClick();
        };
        // The recognizer is attached to the container, not the image, so the whole 60 by 60 box
        // responds to taps.
        absolute.GestureRecognizers.Add(tapGestureRecognizer);
        return this;
    }

    /// <summary>
    /// Same as AddTopLeftIcon, but placed at the top-right of the icon row.
    /// </summary>
    public IGamePageHeader AddTopRightIcon(BraceIcons icon, Action onClick)
    {
        AbsoluteLayout absolute = new AbsoluteLayout()
        {
            HeightRequest = 60,
            WidthRequest = 60
        };
        iconsLayout.Add(absolute);
        // With PositionProportional, x 1 puts the box at 1 × (row width − 60), so its right edge
        // meets the right edge of the row.
        iconsLayout.SetLayoutBounds(absolute, new Rect(1, 0, 60, 60));
        iconsLayout.SetLayoutFlags(absolute, AbsoluteLayoutFlags.PositionProportional);

        Image image = new Image
        {
            Source = GuiUtils.CreateIcon(icon, 80),
        };
        absolute.Add(image);
        absolute.SetLayoutBounds(image, new Rect(0.5, 0.5, 25, 25));
        absolute.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);
        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
        tapGestureRecognizer.Tapped += (sender, e) =>
        {
            if (handlersEnabled)
                onClick();
        };
        absolute.GestureRecognizers.Add(tapGestureRecognizer);
        return this;
    }

    /// <summary>
    /// The filter must actually be a ToolbarFilterMaui&lt;T&gt;, or the cast below throws
    /// InvalidCastException. The first call builds the strip at the bottom of the header; every
    /// call then adds one column and puts the filter in it.
    /// </summary>
    public IGamePageHeader AddFilter<T>(BraceVisualConcept.IToolbarFilter<T> filter)
    {
        ToolbarFilterMaui<T> filterMaui = (ToolbarFilterMaui<T>)filter;

        // The strip is built once and appended to the end of the outer stack, so it appears below
        // whatever that stack holds at the time of the first call.
        if (filterSpace == null)
        {
            filterSpace = new AbsoluteLayout()
            {
                HorizontalOptions = LayoutOptions.Fill,
                HeightRequest = 90,
                InputTransparent = false,
            };
            (this.Content as VerticalStackLayout).Add(filterSpace);
            Label bar = new Label
            {
                BackgroundColor = Color.FromArgb("#004d44"),
            };
            // With AbsoluteLayoutFlags.All, every value is a fraction of the space: the coloured
            // bar fills the top 70 percent, so 63 of the 90 requested units.
            filterSpace.SetLayoutBounds(bar, new Rect(0, 0, 1, 0.7));
            filterSpace.SetLayoutFlags(bar, AbsoluteLayoutFlags.All);
            filterSpace.Add(bar);



            Label space = new Label
            {
                BackgroundColor = Colors.Transparent,
            };
            // Proportional y 1 with height 0.3 pins this transparent band to the bottom, covering
            // the last 27 of the 90 units.
            filterSpace.SetLayoutBounds(space, new Rect(0, 1, 1, 0.3));
            filterSpace.SetLayoutFlags(space, AbsoluteLayoutFlags.All);
            filterSpace.Add(space);

            filterGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition()
                ),
                ColumnDefinitions = new ColumnDefinitionCollection()
            };
            // The grid covers the whole space, so each filter lies partly over the coloured bar
            // and partly over the transparent band below it.
            filterSpace.SetLayoutBounds(filterGrid, new Rect(0, 1, 1, 1));
            filterSpace.SetLayoutFlags(filterGrid, AbsoluteLayoutFlags.All);
            filterSpace.Add(filterGrid);

            filterNumber = 0;
        }

        // Columns have default star width, so adding one splits the strip equally again: two
        // filters get half each, three get a third each.
        filterGrid.ColumnDefinitions.Add(new ColumnDefinition());
        
        filterGrid.Add(filterMaui, filterNumber, 0);
        
        // Incrementing after the add keeps filterNumber equal to the last column index plus one,
        // so the next filter goes into the column added for it.
        filterNumber++;
        return this;
    }

}
