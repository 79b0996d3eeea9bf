/*
 * Showcase page that builds one instance of most element kinds from fixed sample data: toolbar
 * filters, a header, a menu grid, a team list, a form section with inputs, and a data section with
 * three stat blocks. showFiltersInHeader decides whether the three filters go into the toolbar or
 * into the header, and the menu grid is added only in the toolbar case. The bottom button shows a
 * message popup built in DefinePage. FetchData simulates a slow load to exercise the pending
 * state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BraceUtils;

namespace BraceVisualConcept
{
    public class DebugPage : BasePage
    {
        protected override string PageName { get { return "PlayerCreation.title"; } }
        protected override string BottomButtonTitle { get { return "PlayerCreation.button_text1"; } }
        protected override string InfoMessage { get { return "PlayerCreation.info_dialog"; } }

        IMessagePopup? popup;
        /// <summary>
        /// Read during DefinePage, which runs from the base constructor; the field initializer has
        /// already run by then, so this value is in effect.
        /// </summary>
        private bool showFiltersInHeader = false;

        public DebugPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform) 
        {
        }

        protected override void DefinePage()
        {
            base.DefinePage();

            // The filters are created once and then attached either to the toolbar or to the
            // header below, depending on showFiltersInHeader.
            IToolbarFilter<int> optionFilter = AddViewElement<IToolbarFilter<int>>().AddTitle("FormationPage.option").SetList(new List<int> { 1, 2, 3 }, new List<string> { "1", "2", "3" });
            IToolbarFilter<int> numberFilter = AddViewElement<IToolbarFilter<int>>().AddTitle("FormationPage.player_number").SetList(new List<int>(AppConfig.FRC.NUMBERS_INT), new List<string>(AppConfig.FRC.NUMBERS));
            IToolbarFilter<string> formationFilter = AddViewElement<IToolbarFilter<string>>().AddTitle("FormationPage.formation").SetList(new List<string>(AppConfig.FRC.FORMATIONS_11));

            if (!showFiltersInHeader) 
            {
                // toolbar exists here because PageName is non-empty; without a title these calls
                // would do nothing.
                toolbar?.AddFilter(optionFilter);
                toolbar?.AddFilter(numberFilter);
                toolbar?.AddFilter(formationFilter);
            }

            // Kept in a field so that OnBottomButtonClick can show it later.
            popup = AddPopup<IMessagePopup>().AddTitle("Auth.password_reset_popup").AddMessage("Auth.password_reset_message");


            var header = AddViewElement<IHeader>();
            header.AddRoundImage(null, BraceIcons.fa_shield)
                .AddTitle("#Football Club Manchester United")
                .AddSubtitle("#" + Localization.GetText("TeamMenu.season") + ": 2022/23")
                .AddTopLeftIcon(BraceIcons.fa_angle_left, () => { })
                .AddTopRightIcon(BraceIcons.fa_info_circle, () => { });

            if (showFiltersInHeader) 
            {
                header.AddFilter(optionFilter);
                header.AddFilter(numberFilter);
                header.AddFilter(formationFilter);
            }

            if (!showFiltersInHeader) 
            {
                // The grid is set to overlap the header, and it is left out entirely when the
                // header carries the filters.
                var menu = AddViewElement<IMenuGrid>().OverlapHeader();
                menu.AddButton().SetTitle("TeamMenu.squad").SetIcon(BraceIcons.fa_group).SetAlertText("1");
                menu.AddButton().SetTitle("TeamMenu.games_to_be_played").SetIcon(BraceIcons.fa_soccer_ball_o).SetAlertText("1");
                menu.AddButton().SetTitle("TeamMenu.calendar").SetIcon(BraceIcons.fa_calendar).SetAlertText("1");
                menu.AddButton().SetTitle("TeamMenu.tournaments").SetIcon(BraceIcons.fa_trophy).SetAlertText("1");
                menu.AddButton().SetTitle("TeamMenu.formations").SetIcon(BraceIcons.fa_arrows_down_to_people).SetAlertText("1");
                menu.AddButton().SetTitle("TeamMenu.stats").SetIcon(BraceIcons.fa_line_chart).SetAlertText("1");
                menu.AddButton().SetTitle("TeamMenu.rankings").SetIcon(BraceIcons.fa_sort_numeric_asc).SetAlertText("1");
            }

            List<TeamItem> items = new List<TeamItem>
            {
                new TeamItem { Name = "AC Milan", StartDate = DateTime.Today },
                new TeamItem { Name = "FC Inter", StartDate = DateTime.Today },
                new TeamItem { Name = "SSC Napoli", StartDate = DateTime.Today }
            };

            // Each row is built by this page's DefineLayout. AddViewElement here is BasePage's, so
            // no selection or swipe handlers are wired.
            IItemList<TeamItem> list = AddViewElement<IItemList<TeamItem>>();
            list.SetLayoutBuilder(DefineLayout);
            list.SetList(items);

            // Children are attached explicitly with AddChild because DebugPage derives from
            // BasePage, which lacks the automatic section tracking of FormPage.
            ISectionBlock section = AddViewElement<ISectionBlock>().SetTitle("PlayerCreation.section").SetIcon(BraceIcons.fa_info_circle);
            section.AddChild(AddViewElement<IImagePicker>().SetTitle("PlayerCreation.image_title"));
            section.AddChild(AddViewElement<ITextInput>().SetTitle("PlayerCreation.name").SetPlaceholder("PlayerCreation.name_hint").SetLimit(10));
            section.AddChild(AddViewElement<ITextEditor>().SetTitle("PlayerCreation.name").SetPlaceholder("PlayerCreation.name_hint").SetLimit(200));
            section.AddChild(AddViewElement<IDateTimePicker>().SetTitle("PlayerCreation.birthday").SetDatePickering());
            section.AddChild(AddViewElement<IDateTimePicker>().SetTitle("CalendarEventCreationPage.time").SetTimePickering());
            section.AddChild(AddViewElement<ISelector<Positions>>().SetTitle("PlayerCreation.position").SetPlaceholder("Common.select").SetList(new List<Positions>(Enum.GetValues<Positions>()), Localization.GetEnumerator<Positions>()));
            section.AddChild(AddViewElement<ICheckBox>().SetTitle("Auth.term_of_use"));

            // The button below captures this popup in its click handler and opens a link in it.
            IBrowserPopup browser = AddPopup<IBrowserPopup>();
            section.AddChild(AddViewElement<IButton>().SetTitle("Auth.view_term_of_use").OnClick(() => { browser.ShowLink("https://dalvovio.example/brace/"); }));

            // Blocks are attached by hand with AddDataBlock, which DataPage would do automatically
            // for an open section.
            var section2 = AddViewElement<IDataSection>().SetTitle("SeasonStats.games_summary").SetIcon(BraceIcons.fa_line_chart);

            section2.AddDataBlock(AddViewElement<IDataBlock>()
                .SetTitle("SeasonStats.wins")
                .SetIcon(BraceIcons.fa_hand_peace)
                .SetIconColor("#61b861")
                .SetValue("5")
                .SetSubtitle("#50%"));

            section2.AddDataBlock(AddViewElement<IDataBlock>()
                .SetTitle("SeasonStats.draws")
                .SetIcon(BraceIcons.fa_scale_balanced)
                .SetIconColor("#b79640")
                .SetValue("3")
                .SetSubtitle("#30%"));

            section2.AddDataBlock(AddViewElement<IDataBlock>()
                .SetTitle("SeasonStats.defeats")
                .SetIcon(BraceIcons.fa_thumbs_down)
                .SetIconColor("#ba4040")
                .SetValue("2")
                .SetSubtitle("#20%"));
        }

        protected override void OnBottomButtonClick()
        {
            base.OnBottomButtonClick();
            popup?.Show();
        }

        protected override async Task FetchData()
        {
            // The counter goes to 2. The exit below brings it to 1 after the two-second delay, and
            // PageLoaded's exit brings it to 0, hiding the loading popup.
            EnterOnPending();
            await base.FetchData();
            await Task.Delay(2000);
            ExitFromPending();
        }

        protected ItemLayout<TeamItem> DefineLayout(TeamItem item)
        {
            ItemLayout<TeamItem> layout = new ItemLayout<TeamItem>();
            layout.Title = item.Name;
            layout.Banners = new List<string> { item.GetSeason() };
            layout.BannerColors = new List<string> { "#ffffff" };

            // Rows without a logo fall back to a shield icon; none of the sample items sets Logo,
            // so all three show the icon.
            if (item.Logo == null)
            {
                layout.IconVisible = true;
                layout.Icon = BraceIcons.fa_shield;
                layout.IconColor = "#ffffff";
            }
            else
            {
                layout.ImageVisible = true;
                layout.Image = item.Logo;
            }

            // Each row can be swiped left to reveal a bottom area with a trash icon.
            layout.WithLeftSwipe = true;
            layout.BottomBackgroudColor = "#e63900";
            layout.BottomIcon = BraceIcons.fa_trash;
            layout.BottomIconColor = "#ffffff";

            return layout;
        }
    }
}
