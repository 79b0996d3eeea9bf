/*
 * Shows a player ranking for one statistic, chosen from a popup that the bottom button opens. Each
 * choice downloads that ranking through a PlayerStatsRequestor and awaits the shared
 * PostRequestor. On a server error it shows a toast; otherwise it replaces the list and retitles
 * the bottom button, so the button names the ranking on screen. FetchData follows the same steps
 * for GoalsScored when the page loads.
 */
using BraceServerInterface;
using BraceUtils;
using System.Globalization;

namespace BraceVisualConcept
{
    public class RankingsPage : ListPage<RankingStatItem>
    {
        protected override string PageName { get { return "RankingsPage.title"; } }
        /// <summary>
        /// Starts on GoalsScored to match what FetchData loads. The leading "#" marks text that has
        /// already gone through Localization, unlike the key in PageName.
        /// </summary>
        protected override string BottomButtonTitle { get { return "#"+Localization.GetEnumeratorValue(Rankings.GoalsScored); } }
        IListPopup<Rankings>? rankingsPopup;
        public RankingsPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform)
        {
        }
        protected override void DefinePage()
        {
            // The popup offers every Rankings enum value, each labelled through
            // Localization.GetEnumerator.
            rankingsPopup = AddPopup<IListPopup<Rankings>>().SetList(new List<Rankings>(Enum.GetValues(typeof(Rankings)).Cast<Rankings>()), Localization.GetEnumerator<Rankings>())
                .OnItemSelected(async (item) =>
                {
                    PlayerStatsRequestor req = new PlayerStatsRequestor();
                    req.DownloadRankings(item);
                    // The pending state wraps only the network wait and ends before the result is
                    // applied, on both outcomes.
                    EnterOnPending(1);
                    await PostRequestor.Instance.FetchResponse();
                    ExitFromPending();
                    // On error the list and the button title are left alone, so they still
                    // describe the previous ranking.
                    if (req.ServerError != null) Toast.SetText(req.ServerError).Show();
                    else
                    {
                        List?.SetList(req.Ranks);
                        BottomButton?.SetTitle("#" + Localization.GetEnumeratorValue(item));
                    }
                });
            base.DefinePage();
        }
        protected override async Task FetchData()
        {
            await base.FetchData();
            PlayerStatsRequestor req = new PlayerStatsRequestor();
            req.DownloadRankings(Rankings.GoalsScored);
            await PostRequestor.Instance.FetchResponse();
            if (req.ServerError != null) Toast.SetText(req.ServerError).Show();
            else
            {
                List?.SetList(req.Ranks);
                BottomButton?.SetTitle("#" + Localization.GetEnumeratorValue(Rankings.GoalsScored));
            }
        }
        protected override ItemLayout<RankingStatItem> DefineLayout(RankingStatItem item)
        {
            ItemLayout<RankingStatItem> layout = base.DefineLayout(item);
            layout.Title = item.NameSurname;
            layout.IconColor = "#ffffff";
            layout.Icon = BraceIcons.fa_user;
            layout.IconVisible = true;
            layout.ImageVisible = false;
            // Percentage values are held as fractions: 0.4567 is shown as "45.7%", using the
            // decimal separator of the current UI culture. Other values use the item's own
            // GetStringValue.
            layout.Banners = new() { item.PercentageFormat ? (item.Value * 100.0).ToString("0.0", CultureInfo.CurrentUICulture) + "%" : item.GetStringValue() };
            layout.BannerColors = new() { "#00665a" };
            return layout;
        }
        protected override void OnBottomButtonClick()
        {
            base.OnBottomButtonClick();
            rankingsPopup?.Show();
        }
    }
}
