using BraceUtils;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BraceVisualConcept
{
    /// <summary>
    /// Lists the games that are still to be played; while a game is in progress, only that game is
    /// shown so it can be resumed.
    /// </summary>
    public class ToBePlayedGamesPage:ListPage<GameItem>
    {
        protected override string PageName
        {
             get { return "ToBePlayedGames.title"; }
        }

        public ToBePlayedGamesPage(ViewElementCreator creator, INavigator navigator, Platforms platform):
            base( creator, navigator, platform )
        {

        }

        protected override void DefinePage()
        {
            // call the base 
            base.DefinePage();
        }

        protected override ItemLayout<GameItem> DefineLayout( GameItem item )
        {
            // define the layout
            ItemLayout<GameItem> layout = base.DefineLayout( item );

            // define its content
            layout.Title = item.Title;

            // set the icon
            layout.ImageVisible = false;
            layout.IconVisible = true;

            // depending on the game location
            if(item.Location == Locations.Home)
            {
                layout.Icon = BraceIcons.fa_home;
            }
            else if(item.Location == Locations.Away)
            {
                layout.Icon = BraceIcons.fa_plane;
            }
            else
            {
                // Any location other than home or away, including none, shows the neutral icon.
                layout.Icon = BraceIcons.fa_earth_europe;
            }

            // depending on the type of game
            if (item.IsFriendly)
            {
                layout.IconColor = "#C0C0C0";
            }
            else
            {
                layout.IconColor = "#D4AF37";
            }

            // records the banners
            layout.Banners = new List<string>();
            layout.BannerColors = new List<string>();

            // check if there is no game on going
            if(AppInstance.Instance.NoGameOnGoing())
            {
                // bind the tournament name
                TournamentItem tou = AppInstance.Instance.GetTournamentById( item.TournamentID, false );
                if(tou != null)
                {
                    layout.Banners.Add( tou.Name );
                    layout.BannerColors.Add( "#00665a" );
                }
            }
            else
            {
                // When a game is ongoing, the single row is labeled "in progress" instead of
                // showing its tournament.
                layout.Banners.Add( Localization.GetText( "Common.in_progress") );
                layout.BannerColors.Add( "#00665a" );
            }

            // bind the day
            layout.CircleVisible = true;
            // The date is drawn as day/month with no zero padding, e.g. 5/3 for March 5.
            layout.CircleText = item.DateTime.Day.ToString() + "/" + item.DateTime.Month.ToString();
            layout.CircleColor = "#00665a";

            // return the personalized layout
            return layout;
        }

        /// <summary>
        /// Picking a game starts a new game when none is ongoing; otherwise it resumes the ongoing
        /// game, whichever row was tapped.
        /// </summary>
        protected override async void OnItemSelected( GameItem item )
        {
            // call the base item
            base.OnItemSelected( item );

            // move to the selected game page
            EnterOnPending(2);

            // check if there is a game on going
            if(AppInstance.Instance.NoGameOnGoing())
            {
                // save the item in the project
                AppInstance.Instance.StartNewGame( item );

                // move to the new game page
                await Navigator.GoToPage( typeof( FormationSelectionPage ) );
            }
            else
            {
                // resume the game
                AppInstance.Instance.RestartGame();

                // move to the game page
                await Navigator.GoToPage( typeof( GamePage ) );
            }
            
            ExitFromPending();
        }

        protected override async Task FetchData()
        {
            // wait the base behaviour
            await base.FetchData();

            // check if there is no game on going
            if(AppInstance.Instance.NoGameOnGoing())
            {
                // create the list from the content in the app
                List?.SetList( AppInstance.Instance.GetToDoGames() );
            }
            else if( AppInstance.Instance.GameOngoing?.Game == null )
            {
                // create the list from the content in the app
                List?.SetList( AppInstance.Instance.GetToDoGames() );
            }
            else if(AppInstance.Instance.GameOngoing != null)
            {
                List?.SetList( new List<GameItem>{ AppInstance.Instance.GameOngoing.Game } );
            }
        }

        protected override async Task RefetchData()
        {
            // wait the base behaviour
            await base.RefetchData();

            // check if there is no game on going
            if(AppInstance.Instance.NoGameOnGoing())
            {
                // create the list from the content in the app
                List?.SetList( AppInstance.Instance.GetToDoGames() );
            }
            else if(AppInstance.Instance.GameOngoing?.Game == null )
            {
                // create the list from the content in the app
                List?.SetList( AppInstance.Instance.GetToDoGames() );
            }
            else if(AppInstance.Instance.GameOngoing != null)
            {
                List?.SetList( new List<GameItem>{ AppInstance.Instance.GameOngoing.Game } );
            }
        }
    }
}
