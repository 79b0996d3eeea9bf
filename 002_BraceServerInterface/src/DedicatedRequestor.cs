/*
 * Base for request helpers that record errors. It keeps per-field form errors keyed by field name
 * and a single server error string that later error calls replace. Server error codes become
 * localization keys such as "Errors.database_error" rather than final text, while limit errors are
 * localized at once and stored with a leading "#".
 */
using BraceUtils;
using System.Collections.Generic;

namespace BraceServerInterface {
    public class DedicatedRequestor {
        public DedicatedRequestor() {
            FormErrors = new Dictionary<string, string>();
            ServerError = null;
        }

        public Dictionary<string, string> FormErrors { get; set; }
        public string ServerError { get; set; }

        /// <summary>
        /// Dictionary.Add throws when the key is already present, so a second error for the same
        /// field fails; the null-conditional only skips the call when FormErrors has been set to
        /// null.
        /// </summary>
        protected void AddFormError(string key, string message = "") {
            FormErrors?.Add(key, message);
        }

        /// <summary>
        /// A null code leaves ServerError unchanged; an unrecognized code sets it to string.Empty
        /// through GetErrorMessageFromCode.
        /// </summary>
        protected void AddCodeServerError(string code) {
            if(code != null) {
                ServerError = GetErrorMessageFromCode(code);
            }
        }

        protected void AddCustomServerError(string message) {
            ServerError = message;
        }

        /// <summary>
        /// The key is localized here with the limit as its argument (limit 10 is passed as "10"),
        /// and the "#" prefix sets the result apart from the plain keys stored by
        /// AddCodeServerError.
        /// </summary>
        protected void AddLimitError(string message, int limit) {
            ServerError = "#" + Localization.GetText(message, true, false, limit.ToString());
        }

        /// <summary>
        /// Compares by string equality against each AppConfig code in turn; any code not listed
        /// yields string.Empty.
        /// </summary>
        protected string GetErrorMessageFromCode(string code) {
            if (code == AppConfig.CONNECTION_ERROR) {
                return "Errors.connection_error";
            }
            if (code == AppConfig.JSON_MALFORMED) {
                return "Errors.json_malformed_error";
            }
            if (code == AppConfig.INVALID_INPUT_ERROR) {
                return "Errors.invalid_input_error";
            }
            if (code == AppConfig.DATABASE_ERROR) {
                return "Errors.database_error";
            }
            if (code == AppConfig.ACCESS_DENIED_ERROR) {
                return "Errors.access_denied_error";
            }
            if (code == AppConfig.UNKNOWN_ERROR) {
                return "Errors.unknown_error";
            }
            if (code == AppConfig.ITEM_LIMIT_REACHED) {
                return "Errors.limit_reached_error";
            }
            if (code == AppConfig.FILE_LOADING_ERROR) {
                return "Errors.file_loading_error";
            }
            if (code == AppConfig.FILE_SIZE_ERROR) {
                return "Errors.file_size_error";
            }
            if (code == AppConfig.WRONG_FILE_TYPE) {
                return "Errors.file_format_error";
            }
            return string.Empty;
        }
    }
}
