/*
 * Asks the user to confirm account deletion and then carries it out. The bottom button only opens
 * a confirmation popup. The popup's OK handler sends DeleteAccount, waits for the server, and then
 * either navigates away or shows the server error as a toast.
 */
using System;
using BraceServerInterface;
using BraceUtils;

namespace BraceVisualConcept
{
    public class UserRemovalPage : BasePage
    {
        private IBinaryPopup? confirmationPopup;

        protected override string PageName => "RemovalPage.title";
        protected override string BottomButtonTitle => "RemovalPage.bottom_button";
        public UserRemovalPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform)
        {

        }

        protected override void DefinePage()
        {
            base.DefinePage();

            // On success with exactly one previous page, the stack is replaced by LoginPage. With
            // more previous pages, the page goes back two steps. Pending mode is left after either
            // outcome.
            this.confirmationPopup = this.AddPopup<IBinaryPopup>().SetOkMessage("RemovalPage.proceed").
                OnOkClicked(async () =>
                {
                    this.EnterOnPending(1);
                    UserRequestor req = new UserRequestor().DeleteAccount();

                    await PostRequestor.Instance.FetchResponse();



                    if (req.ServerError == null)
                    {
                        if (this.Navigator.PreviousPagesNumber() == 1)
                            await this.Navigator.GoBackToNewPage(typeof(LoginPage), 1);

                        else
                            await this.Navigator.GoBack(2);
                    }
                    else
                        this.Toast.SetText(req.ServerError).Show();

                    this.ExitFromPending();
                });

            // The disclaimer label is added as a child of this section block, so its lines appear
            // inside the section under its title and icon.
            ISectionBlock section = this.AddViewElement<ISectionBlock>()
                .SetTitle("RemovalPage.disclaimer_title")
                .SetIcon(BraceIcons.fa_info_circle);

            ITextLabel disclaimer = this.AddViewElement<ITextLabel>()
                .AddLine("RemovalPage.disclaimer1")
                .AddLine("RemovalPage.disclaimer2")
                .AddLine("RemovalPage.disclaimer3")
                .AddLine("#")
                .AddLine("RemovalPage.disclaimer4");

            section.AddChild(disclaimer);

        }

        protected override void OnBottomButtonClick()
        {
            base.OnBottomButtonClick();
            this.confirmationPopup?.Show();
        }
    }
}
