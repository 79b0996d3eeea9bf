using BraceServerInterface;
using BraceUtils;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace BraceVisualConcept
{
    /// <summary>
    /// Lists the calendar events of the selected day; player birthdays are shown but can be neither
    /// opened nor deleted.
    /// </summary>
    public class DayEventsPage:ListPage<CalendarEventItem>
    {
        private IBinaryPopup deletePopup;

        protected override string PageName
        {
            // The leading "#" marks the title as literal text, so the formatted date is not looked
            // up as a localization key.
            get { return "#" + AppInstance.Instance.SelectedDay.ToString("d", CultureInfo.CurrentUICulture ); }
        }

        protected override string BottomButtonTitle
        {
            get { return "DayEventsPage.bottom_button"; }
        }

        public DayEventsPage( ViewElementCreator creator, INavigator navigator, Platforms platform ):
            base( creator, navigator, platform )
        {

        }

        /// <summary>
        /// The delete popup is built before the base page is defined, and is shown later only by a
        /// left swipe on a deletable item.
        /// </summary>
        protected override void DefinePage()
        {
            // show a popup to warn the user about the delete of an event
            deletePopup = AddPopup<IBinaryPopup>().
                          SetOkMessage("DayEventsPage.delete_ok").
                          SetCancelMessage("DayEventsPage.delete_no").
                          OnOkClicked( async () =>
                          {
                              // check if something has been selected
                              if(AppInstance.Instance.SelectedEvent == null)
                              {
                                  return;
                              }

                              // define the request
                              CalendarRequestor req = new CalendarRequestor();
                              // The event to delete is read from the shared selection that the
                              // swipe handler set before showing the popup.
                              req.DeleteCalendarEvent( AppInstance.Instance.SelectedEvent );

                              // send the request
                              EnterOnPending( 1 );
                              // The request only runs when the shared requestor is flushed, so the
                              // requestor must be built before this await.
                              await PostRequestor.Instance.FetchResponse( true );
                              ExitFromPending();

                              // check if there is an error
                              if(req.ServerError != null)
                              {
                                  // reset the selected obj
                                  AppInstance.Instance.SelectedEvent = null;

                                  // show the error
                                  Toast?.SetText( req.ServerError.ToString() ).Show();
                                  // The selection is cleared on the error path too, so a failed
                                  // delete leaves no stale event behind for the next swipe.
                                  return;
                              }

                              // reset the selected obj
                              AppInstance.Instance.SelectedEvent = null;

                              // refresh the list of the day events
                              List?.SetList(AppInstance.Instance.GetDayCalendarEvents());
                          } );
            base.DefinePage();
        }

        /// <summary>
        /// Every item gets a time banner, and games can add a score banner and a tournament banner
        /// after it.
        /// </summary>
        protected override ItemLayout<CalendarEventItem> DefineLayout( CalendarEventItem item )
        {
            // define the layout
            ItemLayout<CalendarEventItem> layout = base.DefineLayout( item );

            // define its content
            layout.Title = item.Title;

            // define the banners
            layout.Banners = new List<string>{ item.DateTime.ToString( "HH:mm", CultureInfo.CurrentUICulture ) };
            // Banners and their colors are parallel lists, so every Banners.Add below is paired
            // with a BannerColors.Add.
            layout.BannerColors = new List<string>{ "#00665a" };

            // set the icon instead of an image
            layout.ImageVisible = false;
            layout.IconVisible = true;

            // personalize the icon and colors
            if (item is GameItem)
            {
                // cast
                GameItem game = (GameItem)item;

                // depending on the game location
                if(game.Location == Locations.Home)
                {
                    layout.Icon = BraceIcons.fa_home;
                }
                else if(game.Location == Locations.Na)
                {
                    // Here a game with no location counts as neutral ground; any value other than
                    // home or none shows the away icon.
                    layout.Icon = BraceIcons.fa_earth_europe;
                }
                else
                {
                    layout.Icon = BraceIcons.fa_plane;
                }

                // depending on the type of game
                if (game.IsFriendly)
                {
                    layout.IconColor = "#C0C0C0";
                }
                else
                {
                    layout.IconColor = "#D4AF37";
                }

                // check if the game has been played
                if(game.WasPlayed)
                {
                    // The score is written home first, but the color compares our own score with
                    // the opponent's, so a 1-2 away win is shown green.
                    layout.Banners.Add( game.HomeTeamScore.ToString() + "-" + game.AwayTeamScore.ToString() );
                    
                    // depending on the result
                    if(game.OwnTeamScore > game.OpposingTeamScore)
                    {
                        layout.BannerColors.Add( "#61b861" );
                    }
                    else if( game.OwnTeamScore == game.OpposingTeamScore )
                    {
                        layout.BannerColors.Add( "#b79640" );
                    }
                    else
                    {
                        layout.BannerColors.Add( "#ba4040" );
                    }
                }
                
                // bind the tournament name
                TournamentItem tou = AppInstance.Instance.GetTournamentById( game.TournamentID, false );
                // Passing false to the lookup can return null, and then the tournament banner and
                // its color are both skipped together.
                if(tou != null)
                {
                    layout.Banners.Add( tou.Name );
                    layout.BannerColors.Add( "#00665a" );
                }
            }
            else if(item is TrainingSession)
            {
                layout.Title = Localization.GetText("Calendar.training_session");
                layout.Icon = BraceIcons.fa_dumbbell;
                layout.IconColor = "#cd7f32";
            }
            else if( item is PlayerBirthday )
            {
                layout.Icon = BraceIcons.fa_cake_candles;
                layout.IconColor = "#FFC0CB";
            }
            else
            {
                layout.Icon = BraceIcons.fa_calendar;
                layout.IconColor = "#ffffff";
            }

            // only for not birthday events
            if(!(item is PlayerBirthday))
            {
                // Only items that can be deleted get the swipe; this matches the birthday check in
                // OnItemLeftSwiped.
                layout.WithLeftSwipe = true;
                layout.BottomBackgroudColor = "#e63900";
                layout.BottomIcon = BraceIcons.fa_trash;
                layout.BottomIconColor = "#ffffff";
            }

            // return the personalized layout
            return layout;
        }

        /// <summary>
        /// This is async void, so an exception after an await is not caught by the caller; every
        /// branch pairs EnterOnPending with ExitFromPending.
        /// </summary>
        protected override async void OnItemSelected( CalendarEventItem item )
        {
            // call the base item
            base.OnItemSelected( item );

            // depending on the type of event
            if(item is GameItem)
            {
                // save the item
                AppInstance.Instance.SelectedEvent = item;

                // move to the game page
                EnterOnPending(2);
                await Navigator.GoToPage( typeof( GameResumePage ) );
                ExitFromPending();
            }
            else if( item is TrainingSession )
            {
                // save the item
                AppInstance.Instance.SelectedEvent = item;

                // move to the training page
                EnterOnPending(2);
                await Navigator.GoToPage( typeof( TrainingPage ) );
                ExitFromPending();
            }
            else if(!(item is PlayerBirthday) )
            {
                // save the reference and the selected items 
                AppInstance.Instance.SelectedEvent = item;
                // Generic events are set as the note reference too, because the note list page
                // reads ReferenceItem.
                AppInstance.Instance.ReferenceItem = item;

                // move to the note list page
                EnterOnPending(2);
                await Navigator.GoToPage( typeof( NoteListPage ) );
                ExitFromPending();
            }
        }

        protected override void OnItemLeftSwiped( CalendarEventItem item )
        {
            // call the base class
            base.OnItemLeftSwiped( item );

            // depending on the type of item
            if(!(item is PlayerBirthday) )
            {
                // save the item
                AppInstance.Instance.SelectedEvent = item;
                
                // show the delete popup
                deletePopup?.Show();
            }

        }

        protected override async void OnBottomButtonClick()
        {
            // call the base class
            base.OnBottomButtonClick();

            // move to the event creation page
            EnterOnPending(2);
            await Navigator.GoToPage( typeof( CalendarEventCreationPage ) );
            ExitFromPending();
        }

        /// <summary>
        /// Both fetch paths rebuild the list from the app's day cache, so deletes and creations
        /// show up after a refetch.
        /// </summary>
        protected override async Task FetchData()
        {
            // fetch the base data
            await base.FetchData();

            // create the list to show
            List?.SetList(AppInstance.Instance.GetDayCalendarEvents());
        }

        protected override async Task RefetchData()
        {
            // fetch the base data
            await base.RefetchData();

            // create the list to show
            List?.SetList(AppInstance.Instance.GetDayCalendarEvents());
        }
    }
}
