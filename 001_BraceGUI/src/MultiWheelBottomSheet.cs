/*
 * Builds a bottom sheet that holds a row of vertical carousel "wheels", one equal-width grid
 * column per wheel, and reads back the string each wheel shows. SetWheelValues fills a wheel with
 * Item objects for display and keeps the raw strings at the same index in the parallel
 * carouselValues list. GetValues then uses each carousel's Position to index those strings. Every
 * wheel must be given values before GetValues is called, because each stored list starts empty.
 */
using Microsoft.Maui.Layouts;
namespace BraceGUI
{
    public class MultiWheelBottomSheet : BottomSheet
    {
        private Grid grid;
        private List<CarouselView> carouselViews;
        /// <summary>
        /// Parallel to carouselViews: entry i holds the strings shown by wheel i, in the same order
        /// as its items.
        /// </summary>
        private List<List<string>> carouselValues;
        public EventHandler<int> WheelScrolled;
        public MultiWheelBottomSheet(int wheels, double height = -1) : base(height)
        {
            grid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Star} },
                ColumnDefinitions = new ColumnDefinitionCollection(),
				HeightRequest = 80,
                HorizontalOptions = LayoutOptions.Fill,
                ColumnSpacing = 10
            };
            
			this.scrollView.Content = grid;
			this.scrollView.VerticalOptions = LayoutOptions.Center;
            
            carouselViews = new List<CarouselView>();
            carouselValues = new List<List<string>>();
                
            for (int i = 0; i < wheels; i++)
            {
                // Copies the loop counter so each ScrollToRequested closure reports its own
                // column. The closures would otherwise share i, which equals wheels once the loop
                // ends.
                int wheelIndex = i;

                CarouselView carouselView = new()
                {
                    ItemsLayout = LinearItemsLayout.CarouselVertical as LinearItemsLayout,
                    ItemTemplate = new DataTemplate(() =>
                    {
                        HorizontalStackLayout layout = new HorizontalStackLayout
                        {
                            HorizontalOptions = LayoutOptions.Fill,
                            VerticalOptions = LayoutOptions.Fill
                        };

                        Label label = GuiUtils.CreateBaseLabel();
						label.FontSize = 22;
                        label.HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center;
                        label.VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center;
                        // Binds to Item.Value, so the ItemsSource must hold Item objects, not bare
                        // strings.
                        label.SetBinding(Label.TextProperty, "Value");

						Frame frame = new Frame {
							HasShadow = true,
							BackgroundColor = Color.FromArgb("#404040"),
							HorizontalOptions = LayoutOptions.Fill,
							VerticalOptions = LayoutOptions.Fill,
							Padding = 5,
							CornerRadius = 20,
							Content = label,
						};

						layout.Add(frame);

                        return layout;
                    })
                };

                carouselView.ItemsLayout.ItemSpacing = 1;
                
                carouselView.ScrollToRequested += (sender, e) =>
                {
                    WheelScrolled?.Invoke(this, wheelIndex);
                };

                grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
                grid.Add(carouselView, i ,0);

                carouselViews.Add(carouselView);
                carouselValues.Add(new List<string>());
            }
        }
        
        public void SetWheelValues(int index, List<string> values, int start)
        {
            var items = new List<Item>();

            // Items are built in the order of values, so a carousel Position maps to the same
            // index in the stored string list.
            foreach (var value in values)
            {
                items.Add(new Item { Value = value });
            }

            carouselViews[index].ItemsSource = items;
            carouselValues[index] = values;
        }
        
        public List<string> GetValues()
        {
            List<string> values = new();
            
            foreach (var carouselView in carouselViews)
            {
                // IndexOf finds the wheel's slot in the parallel list. Example: stored values
                // ["9","10","11"] with the wheel at Position 1 gives "10".
                var value = carouselValues[carouselViews.IndexOf(carouselView)][carouselView.Position];
                values.Add(value);
            }
            
            return values;
        }

        /// <summary>
        /// Gives each wheel entry a bindable Value property.
        /// </summary>
        public class Item
        {
            public string Value { get; set; }
        }
    }
}
