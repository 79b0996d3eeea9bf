using BraceServerInterface;
using BraceUtils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace BraceVisualConcept
{
    /// <summary>
    /// Shows the training attendance for the selected session; tapping a player cycles their
    /// status, and the bottom button saves it.
    /// </summary>
    public class TrainingPage:ListPage<TrainingPresenceItem>
    {
        private IToolbarFilter<int> filter;

        protected override string PageName
        {
            get { return "TrainingPage.title"; }
        }

        protected override string BottomButtonTitle
        {
            get { return "TrainingPage.bottom_button"; }
        }

        protected override string InfoMessage
        {
            get { return "TrainingPage.info_message"; }
        }

        public TrainingPage(ViewElementCreator creator, INavigator navigator, Platforms platform):
            base( creator, navigator, platform )
        {

        }

        protected override void DefinePage()
        {
            // call the base page
            base.DefinePage();

            // define the filter
            filter = AddViewElement<IToolbarFilter<int>>().AddTitle("TrainingPage.options").
                           SetList( new List<int>{1,2}, 
                                    new List<string>{ Localization.GetText("TrainingPage.presences"), 
                                                      Localization.GetText("TrainingPage.notes") } ).
                    OnItemSelected( async (item)=>{
                        // check if the notes page was chosen
                        if(item == 2)
                        {
                            // reset it to presences
                            filter?.SetValue(1);

                            // save the reference item
                            AppInstance.Instance.ReferenceItem = AppInstance.Instance.SelectedEvent;

                            // move to the note list page
                            EnterOnPending( 2 );
                            await Navigator.GoToPage( typeof(NoteListPage)  );
                            ExitFromPending();
                        }
                    } );
            toolbar?.AddFilter( filter );

        }

        protected override ItemLayout<TrainingPresenceItem> DefineLayout( TrainingPresenceItem item )
        {
            // define the layout
            ItemLayout<TrainingPresenceItem> layout = base.DefineLayout( item );

            // define its content
            layout.Title = item.NameSurname;
            layout.IconVisible = true; 
            // The banner text and its color both come from the status; a status not handled below
            // gets white.
            layout.Banners = new List<string>{ Localization.GetEnumeratorValue( item.Status ) };
            layout.BannerColors = new List<string>();

            // set the icon
            layout.Icon = BraceIcons.fa_user_check;

            // define the colors
            if(item.Status == PresenceStatus.Present)
            {
                layout.BannerColors.Add( "#61b861" );
            }
            else if(item.Status == PresenceStatus.OnDelay)
            {
                layout.BannerColors.Add( "#b79640" );
            }
            else if(item.Status == PresenceStatus.Absent)
            {
                layout.BannerColors.Add( "#ba4040" );
            }
            else
            {
                layout.BannerColors.Add( "#FFFFFF" );
            }

            // return the personalized layout
            return layout;
        }

        protected override void OnItemSelected( TrainingPresenceItem item )
        {
            // call the base behaviour
            base.OnItemSelected( item );

            // change the status 
            item.ChangeStatus();

            // update the list
            List?.Update();
        }

        protected override async void OnBottomButtonClick()
        {
            // call the base behaviour
            base.OnBottomButtonClick();

            // check if the training is not set
            if(AppInstance.Instance.SelectedEvent == null || List == null )
            {
                return;
            }

            // check if the date is too much in the future
            if(AppInstance.Instance.SelectedEvent.DateTime.CompareTo( DateTime.Today.AddDays(1) ) > 0 )
            {
                Toast?.SetText( "#" + Localization.GetText( "TrainingPage.wrong_date", true, false,
                                      AppInstance.Instance.SelectedEvent.DateTime.ToString("d", CultureInfo.CurrentUICulture) ) ).Show();
                return;
            }

            // try to convert the event into a training
            TrainingSession session = AppInstance.Instance.SelectedEvent as TrainingSession;
            if(session == null)
            {
                return;
            }

            // define and build the request
            TrainingRequestor req = new TrainingRequestor();
            // The whole current list is sent, together with the session it belongs to.
            req.SavePresences( List.GetList(), session );

            // send the request
            EnterOnPending( 1 );
            await PostRequestor.Instance.FetchResponse( true );
            ExitFromPending();

            // check if there is an error
            if(req.ServerError != null)
            {
                // show the error
                Toast?.SetText( req.ServerError.ToString() ).Show();
                return;
            }

            // show a toast to confirm the operation
            Toast?.SetText( "TrainingPage.save_success" ).Show();
        }

        protected override async Task FetchData()
        {
            // fetch the base data
            await base.FetchData();

            // depending if the selected event is a training
            TrainingSession training = AppInstance.Instance.SelectedEvent as TrainingSession;
            if(training != null)
            {
                // build the request
                TrainingRequestor req = new TrainingRequestor();
                req.DownloadItems( training );

                // send the request
                await PostRequestor.Instance.FetchResponse( true );

                // check if there is an error
                if(req.ServerError != null)
                {
                    // show the error
                    Toast?.SetText( req.ServerError.ToString() ).Show();
                }

                // create the list to show
                List?.SetList( req.Presences );

                // check if the training date is too much in the future, as the save refuses it
                bool future = training.DateTime.CompareTo( DateTime.Today.AddDays(1) ) > 0;

                // check the date
                if( future )
                {
                    // show a message to warn the user
                    Toast?.SetText( "#" + Localization.GetText( "TrainingPage.wrong_date", true, false,
                                          training.DateTime.ToString("d", CultureInfo.CurrentUICulture) ) ).Show();
                }
            }
        }
    }
}
