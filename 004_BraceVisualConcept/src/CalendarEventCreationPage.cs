/*
 * Builds a form for creating a calendar event whose visible fields depend on the event type chosen
 * in the toolbar filter. DefinePage creates the filter and the fields, gives each field a PostKey,
 * and registers a handler that shows or hides fields by type. PageLoaded puts the form back into
 * the type 1 layout. On the bottom button the chosen type picks which CalendarRequestor method
 * reads the form dictionary. Any form errors are shown; otherwise the shared PostRequestor sends
 * the request and the page goes back one step unless the server reports an error.
 */
using BraceServerInterface;
using BraceUtils;
using System.Collections.Generic;

namespace BraceVisualConcept
{
    public class CalendarEventCreationPage:FormPage
    {
        /// <summary>
        /// Event type values: 1 is a generic event, 2 a friendly game, 3 a competitive game, and
        /// any other value (4 in the list) a training session, matching the branches in
        /// OnBottomButtonClick.
        /// </summary>
        private IToolbarFilter<int> typeSel;
        private IDateTimePicker timePicker;
        /// <summary>
        /// Shared by two meanings: the event name for types 1 and 4, and the opposing team for
        /// types 2 and 3, with its title and placeholder swapped by the type handler.
        /// </summary>
        private ITextInput nameEd;
        private ISelector<int> minutesSel;
        private ISelector<int> timesSel;
        private ISelector<Locations> locationsSel;   
        private ISelector<TournamentItem> tournamentSel;

        protected override string PageName
        {
            get { return "CalendarEventCreationPage.title"; }
        }

        protected override string BottomButtonTitle
        {
            get { return "CalendarEventCreationPage.button_text"; }
        }

        protected override string InfoMessage
        {
            get { return "CalendarEventCreationPage.info_dialog"; }
        }

        public CalendarEventCreationPage( ViewElementCreator creator, INavigator navigator, Platforms platform ):
               base( creator, navigator, platform )
        {

        }

        protected override void DefinePage()
        {
            // call the base method
            base.DefinePage();

            // the filter for the type of event
            typeSel = AddViewElement<IToolbarFilter<int>>().
                      AddTitle("CalendarEventCreationPage.type").
                      SetList(new List<int>{1,2,3,4}, Localization.GetEventTypes());
            // The filter is added to the toolbar rather than to the form section, so it stays
            // outside StartSection and EndSection.
            toolbar?.AddFilter(typeSel);

            // start the information section
            StartSection( "CalendarEventCreationPage.section", BraceIcons.fa_info_circle );

            // the picker
            timePicker = AddViewElement<IDateTimePicker>().
                        SetTitle( "CalendarEventCreationPage.time" ).
                        SetTimePickering();

            // the name entry
            nameEd = AddViewElement<ITextInput>().
                        SetTitle( "CalendarEventCreationPage.name" ).
                        SetPlaceholder( "CalendarEventCreationPage.name_hint" );

            // the location
            List<string> locationStrings = Localization.GetEnumerator<Locations>();
            // The first label is replaced with the neutral text; it goes with Locations.Na, the
            // first value in the list passed to SetList below.
            locationStrings[0] = Localization.GetText( "CalendarEventCreationPage.neutral" );
            locationsSel = AddViewElement<ISelector<Locations>>().
                        SetTitle( "CalendarEventCreationPage.location" ).
                        SetPlaceholder( "Common.select" ).
                        SetList( new List<Locations>{Locations.Na, Locations.Home, Locations.Away }, locationStrings );
            // the times
            timesSel = AddViewElement<ISelector<int>>().
                        SetTitle( "CalendarEventCreationPage.times" ).
                        SetPlaceholder( "Common.select" ).
                        SetList( new List<int>( AppConfig.GameEnv.TIMES ), 
                                 new List<string>( AppConfig.GameEnv.TIMES_STRING ) );

            // the minutes
            minutesSel = AddViewElement<ISelector<int>>().
                        SetTitle( "CalendarEventCreationPage.minutes" ).
                        SetPlaceholder( "Common.select" ).
                        SetList( new List<int>( AppConfig.GameEnv.MINUTES_PER_TIME ), 
                                 new List<string>( AppConfig.GameEnv.MINUTES_PER_TIME_STRING ) );

            // the tournament
            tournamentSel = AddViewElement<ISelector<TournamentItem>>().
                        SetTitle( "CalendarEventCreationPage.tournament" ).
                        SetPlaceholder( "Common.select" ).
                        SetList( AppInstance.Instance.GetTournaments( false, false ),
                                 AppInstance.Instance.GetTournamentNames(false, false ) );

            // end the section
            EndSection();

            // set the post keys
            timePicker.PostKey = "DT";
            // These keys name the entries of GetFormDictionary that the CalendarRequestor Create
            // methods receive; the fields are read only through these keys.
            nameEd.PostKey = "TITLE";
            locationsSel.PostKey = "LOC";
            timesSel.PostKey = "TIMES";
            minutesSel.PostKey = "MIN";
            tournamentSel.PostKey = "TOU_ID";

            // personalize the form based on the type
            typeSel.OnItemSelected( (item)=>
            {
                // set the value
                typeSel.SetValue(item);

                // Type 1 shows only the name field.
                if(item == 1)
                {
                    nameEd.SetTitle( "CalendarEventCreationPage.name" ).
                           SetPlaceholder( "CalendarEventCreationPage.name_hint" ).ShowContent();
                    locationsSel.HideContent();
                    timesSel.HideContent();
                    minutesSel.HideContent();
                    tournamentSel.HideContent();
                }
                else if(item == 2)
                {
                    // Type 2 shows the opposing team together with location, number of periods and
                    // minutes per period, but no tournament.
                    nameEd.SetTitle( "CalendarEventCreationPage.opposing_team" ).
                           SetPlaceholder( "CalendarEventCreationPage.opposing_team_hint" ).ShowContent();
                    locationsSel.ShowContent();
                    timesSel.ShowContent();
                    minutesSel.ShowContent();
                    tournamentSel.HideContent();
                }
                else if(item == 3)
                {
                    // Type 3 shows opposing team, location and tournament; periods and minutes
                    // stay hidden.
                    nameEd.SetTitle( "CalendarEventCreationPage.opposing_team" ).
                           SetPlaceholder( "CalendarEventCreationPage.opposing_team_hint" ).ShowContent();
                    locationsSel.ShowContent();
                    timesSel.HideContent();
                    minutesSel.HideContent();
                    tournamentSel.ShowContent();
                }
                else
                {
                    // For any other type the title is still reset, but every field, including the
                    // name, is hidden.
                    nameEd.SetTitle( "CalendarEventCreationPage.name" ).
                           SetPlaceholder( "CalendarEventCreationPage.name_hint" ).HideContent();
                    locationsSel.HideContent();
                    timesSel.HideContent();
                    minutesSel.HideContent();
                    tournamentSel.HideContent();
                }
            } );
            
        }

        /// <summary>
        /// Each time the page loads, the filter goes back to type 1 and the field visibility is set
        /// here directly to match the type 1 branch of the handler; the null checks keep this from
        /// failing if DefinePage has not created the elements.
        /// </summary>
        public override void PageLoaded()
        {
            // call the base method
            base.PageLoaded();

            // set the value
            typeSel?.SetValue(1);

            // show only the fields of a generic event
            nameEd?.SetTitle( "CalendarEventCreationPage.name" ).
                   SetPlaceholder( "CalendarEventCreationPage.name_hint" ).ShowContent();
            locationsSel?.HideContent();
            timesSel?.HideContent();
            minutesSel?.HideContent();
            tournamentSel?.HideContent();
        }

        protected override async void OnBottomButtonClick()
        {
            // call the base method
            base.OnBottomButtonClick();

            // clear the errors
            ClearErrors();

            // check the type
            int type = 1;
            // If the filter was never created, the form is sent as a generic event.
            if(typeSel != null)
            {
                type = typeSel.GetValue();
            }

            // define the request based on the type
            CalendarRequestor req = new CalendarRequestor();
            if(type == 1)
            {
                req.CreateGenericEvent( GetFormDictionary() );
            }
            else if( type == 2 )
            {
                req.CreateFriendlyGame( GetFormDictionary() );
            }
            else if( type == 3 )
            {
                req.CreateCompetitiveGame( GetFormDictionary() );
            }
            else
            {
                // Any value other than 1, 2 or 3, such as 4, builds a training session request.
                req.CreateTrainingSession( GetFormDictionary() );
            }

            // check if there are some errors
            if( req.FormErrors.Count > 0 )
            {
                // Validation happens while the Create call builds the request, so errors are shown
                // without contacting the server.
                ShowErrors( req.FormErrors );
            }
            else
            {
                // send the request
                EnterOnPending( 2 );
                // req is not passed to this call; its result is read from req afterwards, so the
                // Create call above has to come first.
                await PostRequestor.Instance.FetchResponse( true );
                ExitFromPending();

                // check if there is an error
                if(req.ServerError != null )
                {
                    // show the error
                    Toast?.SetText( req.ServerError.ToString() ).Show();
                    ExitFromPending();
                    return;
                }

                // go back to the previous page
                await Navigator.GoBack(1);
                ExitFromPending();
            }
        }

    }
}
