/*
 * Turns domain items into flat display descriptions for list rows: title text, banners with their
 * colors, an icon, an image, a minute circle and a bottom swipe action. The generic base class
 * holds every field with neutral defaults. Each subclass constructor runs after the base
 * constructor and overwrites only what its item type needs, so any field it does not touch keeps
 * the default. Wrap copies all fields into an ItemLayout<Item>, so layouts built for different
 * item types can sit in one collection of the same type.
 */
using BraceUtils;
using System;
using System.Collections.Generic;

namespace BraceVisualConcept
{
    /// <summary>
    /// The type parameter only limits which item type a subclass is built for; no member uses T, so
    /// a layout keeps no reference to the item it was made from.
    /// </summary>
    public class ItemLayout<T> where T : Item
    {
        public String Title { get; set; }
        public String Title2 { get; set; }
        public Boolean Title2Visible { get; set; }
        public List<String> Banners { get; set; }
        /// <summary>
        /// Where a subclass fills both lists, it adds each color at the same index as the banner it
        /// belongs to.
        /// </summary>
        public List<String> BannerColors { get; set; }
        public BraceIcons Icon { get; set; }
        public String IconColor { get; set; }
        public Boolean IconVisible { get; set; }
        public Byte[] Image { get; set; }
        public Boolean ImageVisible { get; set; }
        public Boolean WithLeftSwipe { get; set; }
        public String BottomBackgroudColor { get; set; }
        public BraceIcons BottomIcon { get; set; }
        public String BottomIconColor { get; set; }
        public Boolean CircleVisible { get; set; }
        public String CircleText { get; set; }
        public String CircleColor { get; set; }

        /// <summary>
        /// Text fields start empty, color strings start at "#ffffff", both lists are fresh and
        /// empty, and every visibility flag starts off. Icon, BottomIcon and IconVisible are not
        /// set here, so they keep their language defaults (the zero value of BraceIcons and false).
        /// </summary>
        public ItemLayout()
        {
            this.Title = String.Empty;
            this.Title2 = String.Empty;
            // An empty array rather than null, so code reading Image gets a usable value even when
            // no image is set; ImageVisible decides whether it is shown.
            this.Image = new byte [0];
            this.Title2Visible = false;
            this.IconColor = "#ffffff";
            this.ImageVisible = false;
            this.WithLeftSwipe = false;
            this.BottomIconColor = "#ffffff";
            this.BottomBackgroudColor = "#ffffff";
            this.CircleText = String.Empty;
            this.CircleVisible = false;
            this.CircleColor = "#ffffff";
            this.Banners = new List<string>();
            this.BannerColors = new List<string>();

        }
        /// <summary>
        /// Copies by plain assignment, so the Banners and BannerColors lists and the Image array
        /// are the same instances in both layouts, and a change made through one shows in the
        /// other. All seventeen properties are copied; a property added to the class must also be
        /// added here, or the wrapped copy falls back to the constructor default.
        /// </summary>
        public ItemLayout<Item> Wrap()
        {
            return new ItemLayout<Item>()
            {
                Title = Title,
                Icon = Icon,
                IconColor = IconColor,
                Image = Image,
                ImageVisible = ImageVisible,
                WithLeftSwipe = WithLeftSwipe,
                BannerColors = BannerColors,
                Banners = Banners,
                BottomBackgroudColor = BottomBackgroudColor,
                BottomIconColor = BottomIconColor,
                BottomIcon = BottomIcon,
                Title2 = Title2,
                Title2Visible = Title2Visible,
                CircleVisible = CircleVisible,
                CircleColor = CircleColor,
                CircleText = CircleText,
                IconVisible = IconVisible
            };
        }
    }
    public class NoteLayout : ItemLayout<NoteItem>
    {
        public NoteLayout(NoteItem item)
        {
            this.Title = item.Title;
            // The "d" short date pattern is formatted with the current UI culture, so the banner's
            // date layout follows the user's interface language.
            this.Banners = new List<String>() { item.DateTime.ToString("d", System.Globalization.CultureInfo.CurrentUICulture) };
            this.BannerColors = new List<String>() { "#00665a" };
            this.Icon = BraceIcons.fa_edit;
            this.IconColor = "#ffffff";
            this.IconVisible = true;
            this.ImageVisible = false;
            // Enables the swipe action; the bottom background, trash icon and icon color set next
            // describe what that swipe shows. The other layouts keep the base default of no swipe.
            this.WithLeftSwipe = true;
            this.BottomBackgroudColor = "#e63900";
            this.BottomIcon = BraceIcons.fa_trash;
            this.BottomIconColor = "#ffffff";
        }
    }
    public class PlayerLayout : ItemLayout<PlayerItem>
    {
        /// <summary>
        /// The banner text comes from the player's position string, and the position picks both the
        /// icon and a color that is used for the banner and for the icon alike.
        /// </summary>
        public PlayerLayout(PlayerItem item)
        {
            this.Title = item.NameSurname;
            this.Banners = new List<String>() { item.GetPositionString() };
            // A position outside the four checked here keeps the base defaults: BannerColors stays
            // empty, IconColor stays "#ffffff" and Icon keeps its zero value. Only the visibility
            // flags below are set for it.
            if (item.Position == Positions.Goalkeeper)
            {
                this.BannerColors = new List<String>() { "#3377ff" };
                this.Icon = BraceIcons.fa_spider;
                this.IconColor = "#3377ff";
            }
            else if (item.Position == Positions.Defender)
            {
                this.BannerColors = new List<String>() { "#cccc00" };
                this.Icon = BraceIcons.fa_bus;
                this.IconColor = "#cccc00";
            }
            else if (item.Position == Positions.Midfielder)
            {
                this.BannerColors = new List<String>() { "#99cc00" };
                this.Icon = BraceIcons.fa_brain;
                this.IconColor = "#99cc00";
            }
            else if (item.Position == Positions.Forward)
            {
                this.BannerColors = new List<String>() { "#a82424" };
                this.Icon = BraceIcons.fa_crosshairs;
                this.IconColor = "#a82424";
            }

            this.IconVisible = true;
            this.ImageVisible = false;
        }
    }

    public class GameEventLayout : ItemLayout<GameEventItem>
    {
        /// <summary>
        /// Every event gets the minute circle. The rest of the row is chosen by the item's runtime
        /// type in the chain below, and the first `is` test that matches wins.
        /// </summary>
        public GameEventLayout(GameEventItem item)
        {
            // Set before the type chain, so even an item matching no branch shows its minute. Such
            // an item ends with an empty Title, no banners and only IconVisible turned on.
            this.CircleVisible = true;
            this.CircleText = item.GetMinuteString();
            this.CircleColor = "#00665a";
            
            this.IconVisible = true;
            // Branches that set no banners (cards, penalties, substitutions, switches, formation
            // changes) leave both lists empty here.
            this.Banners = new List<String>();
            this.BannerColors = new List<String>();

            if (item is GoalScoredItem)
            {
                GoalScoredItem gs = (GoalScoredItem)item;
                // A null or empty scorer name falls back to the localized generic goal label, so
                // the title is never left blank.
                if (String.IsNullOrEmpty(gs.ScorerName))
                    this.Title = Localization.GetText("GameHistoryPage.goal_scored", true, false, null);
                else
                    this.Title = gs.ScorerName;

                this.Icon = BraceIcons.fa_soccer_ball_o;
                this.IconColor = "#61b861";

                // Banner 0 is the localized name of the goal type, and the chain below adds its
                // color at index 0. A GoalOn value not listed gets "#FFFFFF".
                this.Banners = new List<String>() { Localization.GetEnumeratorValue(gs.GoalOn) };
                this.BannerColors = new List<String>();
                if (gs.GoalOn == GoalOn.Corner)
                    this.BannerColors.Add("#61b861");
                else if (gs.GoalOn == GoalOn.Action)
                    this.BannerColors.Add("#b79640");
                else if (gs.GoalOn == GoalOn.Autogoal)
                    this.BannerColors.Add("#a82424");
                else if (gs.GoalOn == GoalOn.Penalty)
                    this.BannerColors.Add("#ba4040");
                else
                    this.BannerColors.Add("#FFFFFF");

                // The assist is appended as banner 1, with its color at index 1. For example, a
                // penalty goal with an assist ends with two banners (goal type, assist) and two
                // colors ("#ba4040", "#00665a").
                if (!String.IsNullOrEmpty(gs.AssistmanName))
                {
                    this.Banners.Add(Localization.GetText("GameHistoryPage.assist", true, false, null) + ": " + gs.AssistmanName);
                    this.BannerColors.Add("#00665a");
                }

            }
            else if (item is GoalConcededItem)
            {
                // Follows the same pattern as a scored goal, but with a different icon color and
                // no assist banner.
                GoalConcededItem gc = (GoalConcededItem)item;
                if (String.IsNullOrEmpty(gc.ScorerName))
                    this.Title = Localization.GetText("GameHistoryPage.goal_conceded", true, false, null);
                else
                    this.Title = gc.ScorerName;

                this.Icon = BraceIcons.fa_soccer_ball_o;
                this.IconColor = "#ba4040";

                
                    this.Banners = new List<String>(){ Localization.GetEnumeratorValue(gc.GoalOn) };
                    this.BannerColors = new List<String>();
                if (gc.GoalOn == GoalOn.Corner)
                    this.BannerColors.Add("#61b861");
                else if (gc.GoalOn == GoalOn.Action)
                    this.BannerColors.Add("#b79640");
                else if (gc.GoalOn == GoalOn.Autogoal)
                    this.BannerColors.Add("#a82424");
                else if (gc.GoalOn == GoalOn.Penalty)
                    this.BannerColors.Add("#ba4040");
                else
                    this.BannerColors.Add("#FFFFFF");
            }
            else if (item is CardItem)
            {
                CardItem c = (CardItem)item;
                this.Title = c.BookedName;
                this.Icon = BraceIcons.fa_square_o;
                this.Title2Visible = true;
                // IsRed is tested first, so a card flagged both red and double shows the red-card
                // text. Red and double yellow share the same icon color.
                if (c.IsRed)
                {
                    this.IconColor = "#e63900";
                    this.Title2 = Localization.GetText("GamePage.red_card", true, false, null);
                }
                else if (c.IsDouble)
                {
                    this.IconColor = "#e63900";
                    this.Title2 = Localization.GetText("GamePage.double_yellow_card", true, false, null);
                }
                else
                {
                    this.IconColor = "#cccc00";
                    this.Title2 = Localization.GetText("GamePage.yellow_card", true, false, null);
                }

            }
            else if (item is PenaltyMissedItem)
            {
                PenaltyMissedItem pm = (PenaltyMissedItem)item;
                this.Title = pm.PlayerName;
                this.Title2Visible = true;
                this.Title2 = Localization.GetText("GamePage.penalty_missed", true, false, null);
                this.Icon = BraceIcons.fa_user_xmark;
                this.IconColor = "#ba4040";
            }
            else if (item is PenaltyKilledItem)
            {
                PenaltyKilledItem pk = (PenaltyKilledItem)item;
                this.Title = pk.GoalkeeperName;
                this.Title2Visible = true;
                this.Title2 = Localization.GetText("GamePage.penalty_killed", true, false, null);
                this.Icon = BraceIcons.fa_ban;
                this.IconColor = "#61b861";
            }
            else if (item is SubstitutionItem)
            {
                SubstitutionItem s = (SubstitutionItem)item;
                this.Title = Localization.GetText("GameHistoryPage.in", true, false, null) + ": " + s.PlayerInName;
                this.Title2Visible = true;
                this.Title2 = Localization.GetText("GameHistoryPage.out", true, false, null) + ": " + s.PlayerOutName;
                this.Icon = BraceIcons.fa_rotate;
                this.IconColor = "#ffffff";
            }
            else if (item is SwitchItem)
            {
                SwitchItem sw = (SwitchItem)item;
                // A switch carries only player ids, so the names are looked up in the current
                // squad through the AppInstance singleton. A player not found there leaves that
                // line empty instead of failing.
                PlayerItem? p1 = AppInstance.Instance.GetPlayerInSquadById(sw.Player1Id);
                PlayerItem? p2 = AppInstance.Instance.GetPlayerInSquadById(sw.Player2Id);
                this.Title = p1 == null ? String.Empty : p1.NameSurname;
                this.Title2Visible = true;
                this.Title2 = p2 == null ? String.Empty : p2.NameSurname;
                this.Icon = BraceIcons.fa_arrow_right_arrow_left;
                this.IconColor = "#ffffff";
            }
            else if(item is PatternChangedItem) {
                PatternChangedItem pc = (PatternChangedItem)item;
                this.Title = Localization.GetText("GameHistoryPage.formation_changed", true, false, null);
                this.Title2Visible = true;
                // The two formations are shown on one line, joined by "  =>  " (two spaces on each
                // side).
                this.Title2 = pc.OldPattern + "  =>  " + pc.NewPattern;
                this.Icon = BraceIcons.fa_shuffle;
                this.IconColor = "#ffffff";
            }
            
        }
    }
}
