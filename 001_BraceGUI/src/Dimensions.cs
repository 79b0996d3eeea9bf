using BraceVisualConcept;
using BraceUtils;
using BraceServerInterface;
#if ANDROID
using Resource = Microsoft.Maui.Resource;
#endif

namespace BraceGUI
{
    public static class Dimensions
    {

        public const int FONT_SIZE = 16;
        public const int SMALL_FONT_SIZE = 12;
        public const int MEDIUM_FONT_SIZE = 15;

        public const int BASE_ICON_SIZE = 30;
        public const int BIG_FONT_SIZE = 20;

        public const int LITTLE_PADDING = 5;
        public const int MIDDLE_PADDING = 10;
        public const int BIG_PADDING = 15;
        public const int VERY_BIG_PADDING = 20;

        public const int TOOLBAR_HEIGHT = 60;
        public const int TOOLBAR_PADDING_VERTICAL = 10;
        public const int TOOLBAR_PADDING_HORIZONTAL = 15;
        public const int TOOLBAR_MIN_WIDTH = 200;

        public const int BOTTOM_BUTTON_HEIGHT = 50;
        public const int BOTTOM_BUTTON_PADDING_HORIZONTAL = 5;

        public const int CARD_VIEW_CORNER_RADIUS = 20;
        public const int CARD_VIEW_PADDING = 20;

        public const int TOOLBAR_FILTER_HEIGHT = 70;
        public const int TOOLBAR_FILTER_TITLE_HEIGHT = 20;
        public const int TOOLBAR_FILTER_BUTTON_HEIGHT = 50;
        public const int TOOLBAR_FILTER_CORNER_RATIO = 10;
        public const int TOOLBAR_FILTER_FONT_SIZE = 15;
        public const int TOOLBAR_FILTER_TITLE_FONT_SIZE = 12;

        public const int ENTRY_HEIGHT = 50;

        public const int EDITOR_HEIGHT = 140;

        public const int BUTTON_HEIGHT = 50;
        public const int BUTTON_MIN_WIDTH = 120;
        public const int BUTTON_CORNER_RADIO = 10;

        public const int MENU_BUTTON_ICON_SIZE = 60;
        public const int MENU_BUTTON_MARGIN = 10;
        public const int MENU_BUTTON_HEIGHT = 180;
        public const int MENU_BUTTON_IMAGE_HEIGHT = 50;
        public const int MENU_BUTTON_FONT_SIZE = 15;


        public const int SECTION_TITLE_HEIGHT = 60;
        public const int SECTION_LOGO_SIZE = 20;

        public const int DATA_BLOCK_WIDTH = 160;
        public const int DATA_BLOCK_HEIGHT = 220;
        public const double DATA_BLOCK_TITLE_HEIGHT = 0.26;
        public const double DATA_BLOCK_LOGO_HEIGHT = 0.33;
        public const double DATA_BLOCK_VALUE_HEIGHT = 0.27;
        public const double DATA_BLOCK_SUBTITLE_HEIGHT = 0.12;

        public const int DATA_BLOCK_TITLE_FONT_SIZE = 14;
        public const int DATA_BLOCK_VALUE_FONT_SIZE = 30;
        public const int DATA_BLOCK_SUBTITLE_FONT_SIZE = 12;
        public const int DATA_BLOCK_LOGO_FONT_SIZE = 60;

        

        public const int LIST_ITEM_HEIGHT = 100;
        public const int LIST_ITEM_ICON_SIZE = 80;

        public const int BANNER_CORNER_RADIUS = 30;
        public const int BANNER_HEIGHT = 25;
        public const int BANNER_PADDING = 10;
        public const int BANNER_MIN_WIDTH = 30;
        public const int BANNER_MAX_WIDTH = 200;
        public const int BANNER_FONT_SIZE = 12;

        public const int ALERT_HEIGHT = 40;

        public const int CALENDAR_DAYS_ROW_HEIGHT = 20;
        public const int CALENDAR_DAY_LABEL_SIZE = 20;
        public const int CALENDAR_DAY_ICON_SIZE = 40;


        public const int IMAGE_PICKER_HEIGHT = 150;
        public const int IMAGE_PICKER_WIDTH = 150;
        public const int IMAGE_PICKER_ICON_SIZE = 60;


        public const int PAGE_HORIZONTAL_PADDING = 18;

        public const int TOAST_FONT_SIZE = 14;

        public const int SPINNER_SIZE = 50;

        public const int BOTTOM_SHEET_MAX_HEIGHT = 300;
        public const int BOTTOM_SHEET_CORNER_RADIUS = 30;
        public const int BOTTOM_SHEET_VERTICAL_PADDING = 20;
        public const int BOTTOM_SHEET_HORIZONTAL_PADDING = 18;

        public const int POPUP_TITLE_FONT_SIZE = 18;
        public const int POPUP_SPACING = 15;
        public const int POPUP_BUTTON_VERTICAL_PADDING = 10;
        public const int POPUP_BUTTON_HORIZONTAL_PADDING = 8;

        public const int MESSAGE_POPUP_HEIGHT = 200;
        public const int BINARY_POPUP_HEIGHT = 180;
        public const int INFO_POPUP_HEIGHT = 250;
        public const int LIST_POPUP_HEIGHT = 400;

        public const int MAX_FIELD_HEIGHT = 1000;
        public const int MIN_FIELD_HEIGHT = 500;

        public const int HEADER_VERTICAL_PADDING = 30;
        public const int HEADER_HORIZONTAL_PADDING = 20;
        public const int HEADER_BOTTOM_MARGIN = 30;
        public const int HEADER_SPACING = 20;

        public const int HEADER_IMAGE_SIZE = 150;
        public const int HEADER_ICON_SIZE = 80;
        public const int HEADER_ICON_LAYOUT_HEIGHT = 60;

        public const int SCORER_FONT_SIZE = 40;

        public const int TIMER_BUTTON_SIZE = 60;

        public const int LOGIN_FORM_BANNER_HEIGHT = 140;
        public const int LOGIN_FORM_MARGIN = 30;
        public const int LOGIN_TOP_MARGIN = 70;
        public const int LOGIN_FORM_MAX_WIDTH = 400;
        public const int LOGIN_BUTTON_MAX_WIDTH = 150;
        public const int LOGIN_BUTTON_HEIGHT = 40;

        public const int PLAYER_VIEW_PADDING = 5;
        public const float PLAYER_VIEW_ICON_HEIGHT = 0.6f;
        public const float PLAYER_VIEW_CARD_HEIGHT = 0.6f;
        public const int PLAYER_VIEW_TEXT_SIZE = 12; 

        public const int FIELD_HEIGHT = 600;
        public const int FIELD_MAX_WIDTH = 500;
        public const int FIELD_PADDING = 10;

    }
}
