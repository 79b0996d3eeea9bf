/*
 * Lets a signed-in user change either the nickname or the password through one form. A toolbar
 * filter with values 1 and 2 switches which inputs are visible, and PageLoaded hides the password
 * pair so the first view matches value 1. On the bottom button, the filter value picks
 * ChangeUserName or ChangePassword; both receive the whole form dictionary. The result is reported
 * with a toast.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using BraceServerInterface;
using BraceUtils;

namespace BraceVisualConcept
{
    public class UserEditPage : FormPage
    {
        /// <summary>
        /// The filter and the inputs are fields because both the selection handler and
        /// OnBottomButtonClick reach them after DefinePage returns.
        /// </summary>
        private IToolbarFilter<int>? filter;
        private ITextInput? nicknameTextInput;
        private ITextInput? pwdTextInput;
        private ITextInput? pwd2TextInput;


        protected override string PageName => "Auth.user_edit_page_title";
        protected override string BottomButtonTitle => "Auth.user_edit_button_text";

        public UserEditPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform)
        {

        }
        protected override void DefinePage()
        {
            base.DefinePage();

            this.filter = this.AddViewElement<IToolbarFilter<int>>()
                            .AddTitle("Auth.options")
                            .SetList(new List<int>() { 1, 2 }, new List<String>() { Localization.GetText("Auth.nickname", true, false, null), Localization.GetText("Auth.password", true, false, null) })
                            .OnItemSelected(t =>
                            {
                                // The selection is written back into the filter so that GetValue
                                // later returns it. Any value other than 1 shows the two password
                                // inputs and hides the nickname input.
                                this.filter?.SetValue(t);
                                if (t == 1)
                                {
                                    this.nicknameTextInput?.ShowContent();
                                    this.pwdTextInput?.HideContent();
                                    this.pwd2TextInput?.HideContent();
                                }
                                else
                                {
                                    this.nicknameTextInput?.HideContent();
                                    this.pwdTextInput?.ShowContent();
                                    this.pwd2TextInput?.ShowContent();
                                }
                            });
            // The filter is attached to the page toolbar only when a toolbar exists; the filter
            // itself is built either way.
            this.toolbar?.AddFilter(filter);
            this.StartSection("Auth.section", BraceIcons.fa_user);

            this.nicknameTextInput = this.AddViewElement<ITextInput>()
                .SetTitle("Auth.nickname")
                .SetPlaceholder("Auth.nickname_hint")
                .SetLimit(30);
            nicknameTextInput.PostKey = "NAME";

            this.pwdTextInput = this.AddViewElement<ITextInput>()
                .SetTitle("Auth.password")
                .SetPlaceholder("Auth.your_password_string")
                .SetPasswordTyping()
                .SetLimit(30);
            pwdTextInput.PostKey = "PWD";

            this.pwd2TextInput = this.AddViewElement<ITextInput>()
                .SetTitle("Auth.password2")
                .SetPlaceholder("Auth.password2_hint")
                .SetPasswordTyping()
                .SetLimit(30);
            pwd2TextInput.PostKey = "PWD2";


            this.EndSection();

        }

        /// <summary>
        /// Runs the base loading first and then hides the password pair, leaving only the nickname
        /// input visible to match the first filter value.
        /// </summary>
        public override void PageLoaded()
        {
            base.PageLoaded();
            this.pwdTextInput?.HideContent();
            this.pwd2TextInput?.HideContent();
        }

        protected override async void OnBottomButtonClick()
        {
            base.OnBottomButtonClick();

            this.ClearErrors();

            // If filter is null, the lifted comparison null == 1 is false, so the password change
            // is requested.
            UserRequestor req;
            // If no value has been selected yet, GetValue gives the first item, 1, and the nickname
            // change is requested.
            if(this.filter?.GetValue() == 1)
                req = new UserRequestor().ChangeUserName(this.GetFormDictionary());
            else
                req = new UserRequestor().ChangePassword(this.GetFormDictionary());

            // Same two-stage check as on the sign-up page: errors raised while building the
            // request stop the flow before any network wait.
            if (req.FormErrors.Count > 0)
                this.ShowErrors(req.FormErrors);
            else if (!String.IsNullOrEmpty(req.ServerError))
                this.Toast.SetText(req.ServerError.ToString()).Show();
            else
            {
                this.EnterOnPending(1);

                await PostRequestor.Instance.FetchResponse(true);

                this.ExitFromPending();

                // After the fetch, a null ServerError counts as success, and a toast with the
                // edit-done key is shown.
                if (req.ServerError != null)
                    this.Toast.SetText(req.ServerError.ToString()).Show();
                else
                    this.Toast.SetText("Auth.user_edit_toast").Show();
            }


        }
    }
}
