/*
 * Arranges menu buttons two per row in a grid that grows one row per pair of AddButton calls and
 * updates its requested height to match. An optional banner strip sits behind the grid at the top
 * of an absolute layout. Enabling or disabling handlers on the grid is passed on to every button
 * it created, since each button checks its own flag when tapped.
 */
using BraceVisualConcept;
using Microsoft.Maui.Layouts;

namespace BraceGUI
{
    public class MenuGridMaui : ViewElementMaui, IMenuGrid
    {
        private Label overlappedBanner;
        private Grid grid;
        /// <summary>
        /// Buttons placed in the current row, 0 to 2; rowCount counts rows created so far.
        /// </summary>
        private int columnCount;
        private int rowCount;
        /// <summary>
        /// Kept so DisableHandlers and EnableHandlers can reach each button.
        /// </summary>
        private List<MenuButtonMaui> buttons;
        private AbsoluteLayout abs;

        public MenuGridMaui() : base()
        {
            SemanticProperties.SetDescription(this, "Menu grid");
            
            AutomationProperties.SetName(this, "mebu grid");

            this.BackgroundColor = Colors.Transparent;

            this.abs = new AbsoluteLayout()
            {
                HorizontalOptions = LayoutOptions.Fill,
            };
            this.Content = abs;

            this.overlappedBanner = new Label()
            {
                BackgroundColor = Color.FromArgb("#004d44"),
                IsVisible = false,
                HeightRequest = 100
            };
            // Added first, so the grid added later draws over it; it is full width and a fixed 100
            // high.
            abs.Add(overlappedBanner);
            abs.SetLayoutBounds(overlappedBanner, new Rect(0, 0, 1, 100));
            abs.SetLayoutFlags(overlappedBanner, AbsoluteLayoutFlags.WidthProportional);
            
            this.grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(),
                    new ColumnDefinition(),
                },
                RowDefinitions = new RowDefinitionCollection()

            };
            abs.Add(grid);
            // With all flags proportional, bounds (0,0,1,1) make the grid fill the whole absolute
            // layout.
            abs.SetLayoutBounds(grid, new Rect(0, 0, 1, 1));
            abs.SetLayoutFlags(grid, AbsoluteLayoutFlags.All);

            columnCount = 0;
            rowCount = 0;

            this.buttons = new List<MenuButtonMaui>();
        }

        /// <summary>
        /// Trace: the first call sees columnCount 0, adds row 1 and places at (0,0); the second
        /// places at (1,0); the third sees 2, adds row 2, resets to 0 and places at (0,1).
        /// </summary>
        public IMenuButton AddButton()
        {
            if(columnCount % 2 == 0)
            {
                grid.RowDefinitions.Add(new RowDefinition());
                rowCount++;
                columnCount = 0;
            }

            MenuButtonMaui menuButton = new MenuButtonMaui();
            menuButton.HorizontalOptions = LayoutOptions.Fill;
            menuButton.VerticalOptions = LayoutOptions.Fill;
            // rowCount - 1 is the index of the newest row, since rowCount was raised when that row
            // was added.
            grid.Add(menuButton, columnCount, rowCount - 1);
            columnCount++;
            this.buttons.Add(menuButton);
            // Height is 20 plus one button height per row, so three buttons in two rows give 20 +
            // 2 × MENU_BUTTON_HEIGHT.
            this.abs.HeightRequest = 20 + (rowCount * Dimensions.MENU_BUTTON_HEIGHT);
            return menuButton;
        }

        public IMenuGrid OverlapHeader()
        {
            overlappedBanner.IsVisible = true;
            return this;
        }

        /// <summary>
        /// The base call alone would leave the buttons' own flags untouched, so each one is
        /// switched off as well.
        /// </summary>
        public override void DisableHandlers()
        {
            base.DisableHandlers();
            foreach (MenuButtonMaui menuButton in this.buttons)
            {
                menuButton.DisableHandlers();
            }
        }
        /// <summary>
        /// Mirrors DisableHandlers so every button responds to taps again.
        /// </summary>
        public override void EnableHandlers()
        {
            base.EnableHandlers();
            foreach (MenuButtonMaui menuButton in this.buttons)
            {
                menuButton.EnableHandlers();
            }
        }
    }
}
