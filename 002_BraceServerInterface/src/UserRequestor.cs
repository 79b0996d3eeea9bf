/*
 * Handles the account side of the app (user info download, sign-up, logout, account deletion,
 * password and name changes, password reset), each as one request on the shared PostRequestor
 * singleton with a short string scope. Input is checked locally in a fixed field order, and the
 * first failure records one form error and returns before any request is built. AppInstance caches
 * the credentials, the user name and the server limits; the team limit set here feeds the checks
 * in TeamRequestor. A successful logout or account deletion clears the whole AppInstance through
 * ClearInstance.
 */
using BraceUtils;
using Newtonsoft.Json.Linq;
using System.Globalization;
using System.Net.Mail;

namespace BraceServerInterface
{
    public class UserRequestor : DedicatedRequestor
    {
        /// <summary>
        /// With a null form, the checks and the credential update are skipped and only the request
        /// below is made.
        /// </summary>
        public UserRequestor DownloadUserinfo(MyDictionary? form = null)
        {
            if(form != null)
            {
                if (form.IsNullOrEmpty("EMAIL"))
                {
                    AddFormError("EMAIL", "");
                    return this;
                }

                if (form.IsNullOrEmpty("PWD"))
                {
                    AddFormError("PWD", "");
                    return this;
                }

                string? mail = form.Get<string>("EMAIL");
                if (mail == null)
                    mail = string.Empty;
                // The trimmed address is what gets validated and stored.
                mail = mail.Trim();

                if (!IsValidEmail(mail))
                {
                    AddFormError("EMAIL", "Auth.invalid_email");
                    return this;
                }

                string? password = form.Get<string>("PWD");

                // Credentials are stored before the request is built, so they stay set even when
                // the request fails; the request itself adds no form data.
                AppInstance.Instance.UserMail = mail;
                AppInstance.Instance.UserPassword = password == null ? string.Empty : password;
            }

            PostRequestor.Instance.CreateRequest(typeof(UserRequestor));
            PostRequestor.Instance.AddScope("UD");

            PostRequestor.Instance.OnSuccess((response) =>
            {
                // A limit of 0 from the server is replaced by a default: 2 teams and 50 players.
                AppInstance.Instance.TeamsMaxNumber = response.GetValue<int>("TeamsLimit");
                if (AppInstance.Instance.TeamsMaxNumber == 0)
                    AppInstance.Instance.TeamsMaxNumber = 2;

                AppInstance.Instance.MaxPlayerNumber = response.GetValue<int>("PlayersLimit");
                if (AppInstance.Instance.MaxPlayerNumber == 0)
                    AppInstance.Instance.MaxPlayerNumber = 50;

                string? name = response.GetValue<string>("UserName");
                AppInstance.Instance.UserName = name == null ? string.Empty : name;
            });

            PostRequestor.Instance.OnError((response) =>
            {
                AddCodeServerError(response.ErrorCode);
            });

            PostRequestor.Instance.CloseRequest();

            return this;
        }

        public UserRequestor TrySubscription(MyDictionary form)
        {
            if (form.IsNullOrEmpty("EMAIL"))
            {
                AddFormError("EMAIL", "Auth.subscription_form_fail");
                return this;
            }

            if (form.IsNullOrEmpty("PWD"))
            {
                AddFormError("PWD", "Auth.subscription_form_fail");
                return this;
            }

            if (form.IsNullOrEmpty("NAME"))
            {
                AddFormError("NAME", "Auth.subscription_form_fail");
                return this;
            }

            string? mail = form.Get<string>("EMAIL");
            if (mail == null)
                mail = string.Empty;
            mail = mail.Trim();

            if (!IsValidEmail(mail))
            {
                AddFormError("EMAIL", "Auth.invalid_email");
                return this;
            }
            // The trimmed address is written back so the trimmed value is what gets sent.
            form.Set("EMAIL", mail);

            string? password = form.Get<string>("PWD");

            if (password == null)
                password = string.Empty;

            // Length must be 8 to 30 inclusive: 7 or 31 characters are rejected, 8 and 30
            // accepted.
            if (password.Length < 8 || password.Length > 30)
            {
                AddFormError("PWD", "Auth.password_lenght");
                return this;
            }

            // A missing confirmation becomes an empty string, which never equals a password that
            // passed the length check.
            string? password2 = form.Get<string>("PWD2");
            if (password2 == null)
                password2 = string.Empty;

            if (!password.Equals(password2))
            {
                AddFormError("PWD2", "Auth.different_passwords");
                return this;
            }

            // The terms-of-use flag must be true.
            if (!form.Get<bool>("TU"))
            {
                AddFormError("TU", "Auth.term_of_use_fail");
                return this;
            }

            // The parent of the UI culture drops the region, so it-IT sends it.
            string locale = CultureInfo.CurrentUICulture.Parent.ToString();
            form.Add("LOC", locale);
            // The confirmation is removed so only one copy of the password is sent.
            form.Remove("PWD2");

            PostRequestor.Instance.CreateRequest(typeof(UserRequestor));
            PostRequestor.Instance.AddScope("SUB");

            PostRequestor.Instance.AddFormDictionary(form);

            PostRequestor.Instance.OnSuccess((response) =>
            {
                // A successful response with SubDone 0 means no account was made and is shown as
                // an error on the email field.
                if (response.GetValue<int>("SubDone") == 0)
                    AddFormError("EMAIL", "Auth.subscription_fail_string");
            });

            PostRequestor.Instance.OnError((response) =>
            {
                AddCodeServerError(response.ErrorCode);
            });

            PostRequestor.Instance.CloseRequest();

            return this;
        }

        public UserRequestor TryLogout()
        {
            PostRequestor.Instance.CreateRequest(typeof(UserRequestor));
            PostRequestor.Instance.AddScope("LO");

            // Local state is cleared on both success and error, so a logout always ends the
            // session locally.
            PostRequestor.Instance.OnSuccess((response) =>
            {
                AppInstance.ClearInstance();
            });

            PostRequestor.Instance.OnError((response) =>
            {
                AppInstance.ClearInstance();
            });

            PostRequestor.Instance.CloseRequest();

            return this;
        }

        public UserRequestor DeleteAccount()
        {
            PostRequestor.Instance.CreateRequest(typeof(UserRequestor));
            PostRequestor.Instance.AddScope("D");

            PostRequestor.Instance.OnSuccess((response) =>
            {
                AppInstance.ClearInstance();
            });

            // Unlike logout, a failed deletion keeps the session and records the error.
            PostRequestor.Instance.OnError((response) =>
            {
                AddCodeServerError(response.ErrorCode);
            });

            PostRequestor.Instance.CloseRequest();

            return this;
        }

        public UserRequestor ChangePassword(MyDictionary form)
        {
            if (form.IsNullOrEmpty("PWD"))
            {
                AddFormError("PWD", "Auth.subscription_form_fail");
                return this;
            }

            string? password1 = form.Get<string>("PWD");
            string? password2 = form.Get<string>("PWD2");

            if (password1 == null)
                password1 = string.Empty;

            if (password2 == null)
                password2 = string.Empty;

            // Same length rule as sign-up: 8 to 30 characters inclusive.
            if (password1.Length < 8 || password1.Length > 30)
            {
                AddFormError("PWD", "Auth.password_lenght");
                return this;
            }

            if (!password1.Equals(password2))
            {
                AddFormError("PWD2", "Auth.different_passwords");
                return this;
            }

            // A new password equal to the stored one needs no request and records no error.
            if (!password1.Equals(AppInstance.Instance.UserPassword))
            {
                // Keys are renamed so the form sent carries the new password only under NEW_PWD,
                // with PWD and PWD2 removed.
                form.Remove("PWD2");
                form.Add("NEW_PWD", form["PWD"]);
                form.Remove("PWD");

                PostRequestor.Instance.CreateRequest(typeof(UserRequestor));
                PostRequestor.Instance.AddScope("EP");

                PostRequestor.Instance.AddFormDictionary(form);

                PostRequestor.Instance.OnSuccess((response) =>
                {
                    // The stored password changes only after the server confirms, using the value
                    // captured before the keys were renamed.
                    AppInstance.Instance.UserPassword = password1;
                });

                PostRequestor.Instance.OnError((response) =>
                {
                    AddCodeServerError(response.ErrorCode);
                });

                PostRequestor.Instance.CloseRequest();
            }

            return this;
        }

        public UserRequestor ChangeUserName(MyDictionary form)
        {
            if (form.IsNullOrEmpty("NAME"))
            {
                AddFormError("NAME", "Auth.name_void");
                return this;
            }

            string? name = form.Get<string>("NAME");
            if (name == null)
                name = string.Empty;

            // An unchanged name sends nothing.
            if (!name.Equals(AppInstance.Instance.UserName))
            {
                PostRequestor.Instance.CreateRequest(typeof(UserRequestor));
                PostRequestor.Instance.AddScope("EN");

                PostRequestor.Instance.AddFormDictionary(form);
                PostRequestor.Instance.OnSuccess((response) =>
                {
                    // The name is read again from the form when the callback runs.
                    name = form.Get<string>("NAME");
                    if (name == null)
                        name = string.Empty;
                    AppInstance.Instance.UserName = name;
                });

                PostRequestor.Instance.OnError((response) =>
                {
                    AddCodeServerError(response.ErrorCode);
                });

                PostRequestor.Instance.CloseRequest();
            }

            return this;
        }

        public UserRequestor ResetPassword(MyDictionary form)
        {
            // No separate empty check is needed: a null mail becomes an empty string, which fails
            // IsValidEmail.
            string? mail = form.Get<string>("EMAIL");
            if (mail == null)
                mail = string.Empty;
            mail = mail.Trim();

            if (!IsValidEmail(mail))
            {
                AddFormError("EMAIL", "Auth.invalid_email");
                return this;
            }
            form.Set("EMAIL", mail);

            string locale = CultureInfo.CurrentUICulture.Parent.ToString();
            form.Add("LOC", locale);

            PostRequestor.Instance.CreateRequest(typeof(UserRequestor));
            PostRequestor.Instance.AddScope("PF");

            PostRequestor.Instance.AddFormDictionary(form);

            // No success callback is registered, so nothing changes locally.
            PostRequestor.Instance.OnError((response) =>
            {
                AddCodeServerError(response.ErrorCode);
            });

            PostRequestor.Instance.CloseRequest();

            return this;
        }

        private static bool IsValidEmail(string email)
        {
            if (email == null)
                return false;

            email = email.Trim();
            try
            {
                MailAddress addr = new(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }
    }
}
