/*
 * Shows a selectable filter as a rounded green chip, with an optional small title above it.
 * Tapping the control opens a ListPopup built on the page's AbsoluteLayout, but only while
 * handlers are enabled. The selected item is tracked as an index into list, and stringList
 * supplies the display text at the same index. A pick in the popup flows back through SetValue,
 * which updates the index and the chip text. SetList must run before GetValue or SetValue, since
 * both read list.
 */
using BraceUtils;
using BraceVisualConcept;
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Platform;

namespace BraceGUI
{
    public class ToolbarFilterMaui<T> : ViewElementMaui, IToolbarFilter<T>
    {
        /// <summary>
        /// Items and their display strings are parallel lists: stringList[i] is the text for
        /// list[i].
        /// </summary>
        List<T> list;
        List<String> stringList;

        ListPopup<T> popup;
        Label label;
        Label littleTitle;
        /// <summary>
        /// Starts at 0, so after SetList the first item is both shown and returned by GetValue
        /// until another value is chosen.
        /// </summary>
        int indexSelected;

        public ToolbarFilterMaui(AbsoluteLayout pageLayout)
        {
            SemanticProperties.SetDescription(this, "Filter");
            AutomationProperties.SetName(this, "Filter");

            var container = new StackLayout{Orientation = StackOrientation.Vertical, Spacing = 5};

            HeightRequest = Dimensions.TOOLBAR_FILTER_HEIGHT;
            Content = container;
            BackgroundColor = Colors.Transparent;
            
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Center;
            MaximumWidthRequest = 200;
            Padding = new Thickness(5,0);
            
            littleTitle = GuiUtils.CreateBaseLabel(false, true);
            littleTitle.HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center;
            littleTitle.FontSize = Dimensions.TOOLBAR_FILTER_TITLE_FONT_SIZE;
            littleTitle.HeightRequest = Dimensions.TOOLBAR_FILTER_TITLE_HEIGHT;
            littleTitle.IsVisible = false;
            
            Color visualSelected = Color.FromArgb("#00665a");
            var frame = new Border()
            {
                StrokeThickness = 0,
                HeightRequest = Dimensions.TOOLBAR_FILTER_BUTTON_HEIGHT,
                BackgroundColor = visualSelected,
                StrokeShape = new RoundRectangle
                {
                    CornerRadius = Dimensions.TOOLBAR_FILTER_CORNER_RATIO
                }
            };

            label = GuiUtils.CreateBaseLabel();
            label.FontSize = Dimensions.TOOLBAR_FILTER_FONT_SIZE;
            label.HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center;
            label.VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center;
            label.MaxLines = 1;
            label.Padding = new Thickness(10,0);
            frame.Content = label;
            
            this.popup = new ListPopup<T>(pageLayout);

            // Keeps the chip label and the selected index in step with whatever the user picks in
            // the popup.
            this.popup.OnItemSelected((item) =>{
                SetValue(item);
            });
            
            container.Add(littleTitle);
            container.Add(frame);
            
            var tapGestureRecognizer = new TapGestureRecognizer();

            tapGestureRecognizer.Tapped += (obj, e) =>
            {
                if (handlersEnabled)
                {
                    popup.Show();
                }
            };
            
            GestureRecognizers.Add(tapGestureRecognizer);
            
            indexSelected = 0;
        }

        /// <summary>
        /// Both lists must be non-empty and the same length. The chip shows stringList[0] at once,
        /// and SetValue later reads stringList at the index it finds in list.
        /// </summary>
        public IToolbarFilter<T> SetList(List<T> list, List<String> stringList)
        {
            this.list = list;
            this.stringList = stringList;
            this.label.Text = stringList[0];

            this.popup.SetList(list, stringList);
            
            return this;
        }
        
        /// <summary>
        /// Derives the display strings from ToString on each item, so every item must be non-null.
        /// </summary>
        public IToolbarFilter<T> SetList(List<T> list)
        {
            this.list = list;
            stringList = new List<String>();

            foreach (T item in list)
            {
                stringList.Add(item.ToString());
            }
            
            this.label.Text = stringList[0];

            this.popup.SetList(list, stringList);
            
            return this;
        }

        public IToolbarFilter<T> AddTitle(String title)
        {
            littleTitle.Text = Localization.GetText(title);
            littleTitle.IsVisible = true;
            
            return this;
        }

        public IToolbarFilter<T> OnItemSelected(Action<T> handler)
        {
            this.popup.OnItemSelected(handler);
            
            return this;
        }
        
        public T GetValue()
        {
            return list[indexSelected];
        }
        
        /// <summary>
        /// Scans the whole list. Each equal item sets the index through IndexOf, which returns the
        /// first equal position, so duplicates resolve to the first one. Example: list [A, B, A]
        /// with value A gives index 0. A value not in the list leaves -1 and throws, and the chip
        /// text is left unchanged.
        /// </summary>
        public IToolbarFilter<T> SetValue(T value)
        {
            indexSelected = -1;

            foreach (var itemInList in list)
            {
                if (itemInList.Equals(value))
                {
                    indexSelected = list.IndexOf(itemInList);
                }
            }

            if (indexSelected == -1)
            {
                throw new Exception("Valore settato nel filtro non esiste nella sua lista");
            }

            label.Text = stringList[indexSelected];
            
            return this;
        }
        
        public override void HideContent()
        {
            base.HideContent();
            label.TextColor = Color.FromArgb("#333333");
        }

        public override void ShowContent()
        {
            base.ShowContent();
            label.TextColor = Color.FromArgb("#ffffff");
        }
    }
}
