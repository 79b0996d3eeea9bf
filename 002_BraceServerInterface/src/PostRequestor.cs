/*
 * Batches several server requests into one HTTP POST and hands each reply back to the callbacks of
 * the request it answers. A caller opens a pending request with CreateRequest, fills it with the
 * scope, id, form, file and callback methods, and moves it into the shared batch with
 * CloseRequest; only closed requests are sent. FetchResponse serialises the whole batch as a JSON
 * array, optionally with the stored credentials, and posts it as a url-encoded form or, when files
 * were marked, as multipart data. ReadResponses then parses the reply list, handles the
 * authentication entry, matches each reply to a request by its responder string and clears the
 * batch. All of this state lives on the single shared instance, so every caller adds to the same
 * batch.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace BraceServerInterface
{
    public sealed class PostRequestor
    {
        /// <summary>
        /// Only properties marked with JsonProperty are read from or written to JSON, so the helper
        /// methods below are never treated as data.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class Response
        {
            [JsonProperty(PropertyName = "success")]
            public bool IsSuccess { get; set; }

            [JsonProperty(PropertyName = "responder")]
            public string Responder { get; set; }

            [JsonProperty(PropertyName = "error_code")]
            public string ErrorCode { get; set; }
            /// <summary>
            /// Holds whatever the server sent under data: a JObject for a JSON object, a JArray for
            /// an array, or a plain value such as a long, string or bool.
            /// </summary>
            [JsonProperty(PropertyName = "data")]
            public object Data { get; set; }

            /// <summary>
            /// With no key, Data itself must be a JSON array; with a key, Data must be an object
            /// whose entry under that key is an array, e.g. Data {"players":[...]} read with key
            /// "players". A Data of the wrong shape or a missing key gives an empty list, while a
            /// conversion failure also marks this response as failed with JSON_MALFORMED.
            /// </summary>
            public List<T> GetItemsFromJson<T>(string key = null) where T : BraceUtils.Item
            {
                List<T> items = new List<T>();

                try
                {
                    List<T>? newItems;
                    if (key == null)
                    {
                        newItems = (Data as Newtonsoft.Json.Linq.JArray)?.ToObject<List<T>>();
                    }
                    else
                    {
                        newItems = (Data as Newtonsoft.Json.Linq.JObject)?[key]?.ToObject<List<T>>();
                    }

                    if (newItems == null)
                    {
                        items = new List<T>();
                    }
                    else
                    {
                        items = newItems;
                    }
                }
                catch (Exception e)
                {
                    IsSuccess = false;
                    ErrorCode = BraceUtils.AppConfig.JSON_MALFORMED;
                    items = new List<T>();
                }

                return items;
            }
            /// <summary>
            /// Returns default(T) when Data is null, the key is absent, or any conversion throws,
            /// so callers cannot tell a missing value from a failed one.
            /// </summary>
            public T? GetValue<T>(string key = null)
            {
                if (Data == null) return default;

                try
                {
                    // With no key, Data is converted directly, e.g. a long 5 read as int gives 5;
                    // a JObject or JArray Data is not IConvertible and ends in default.
                    if (key == null)
                    {
                        return (T)Convert.ChangeType(Data, typeof(T));
                    }

                    Newtonsoft.Json.Linq.JToken? token = (Data as Newtonsoft.Json.Linq.JObject)?[key];

                    if(token == null)
                    {
                        return default;
                    }

                    // Convert.ChangeType hands back a non-IConvertible value unchanged only when
                    // it already has the target type, so a token that is an array or a plain value
                    // throws here and the method returns default.
                    if(typeof(T) == typeof(Newtonsoft.Json.Linq.JObject))
                    {
                        return (T?)Convert.ChangeType(token, typeof(T));
                    }

                    if (typeof(T) == typeof(Newtonsoft.Json.Linq.JArray))
                    {
                        return token.ToObject<T>();
                    }
                    if (typeof(T) == typeof(Newtonsoft.Json.Linq.JContainer))
                    {
                        // An object or an array is already a JContainer, so it is cast, not converted.
                        return (T?)(object)token;
                    }

                    // Every other type goes through the token's text, e.g. a token 42 becomes "42"
                    // and then the int 42, and a JSON true becomes "True" and then the bool true.
                    string? value = (Data as Newtonsoft.Json.Linq.JObject)?[key]?.ToString();

                    if (value == null)
                    {
                        return default;
                    }

                    return (T?)Convert.ChangeType(value, typeof(T));
                }
                catch(Exception e)
                {
                    return default;
                }
            }

            /// <summary>
            /// True only for the code ReadResponses puts on every reply when no HTTP response came
            /// back at all.
            /// </summary>
            public bool IsOffline()
            {
                if (this.ErrorCode == null) return false;

                return this.ErrorCode == BraceUtils.AppConfig.CONNECTION_ERROR;
            }
        }
          
        /// <summary>
        /// One entry of the batch: ContentList carries the fields that are serialised for the
        /// server, and responder is the key used to pair this entry with its reply.
        /// </summary>
        private class Request
        {
            public MyDictionary ContentList;
            public string responder;
            public Action<Response>? successAction;
            public Action<Response>? errorAction;

            public Dictionary<string, string> errorMessages;

            public Request()
            {
                ContentList = new MyDictionary();
                errorMessages = new Dictionary<string, string>();
            }
            /// <summary>
            /// The responder is kept both as a field, for matching replies, and inside the content,
            /// so the server receives it as part of the request.
            /// </summary>
            public void SetResponder(string responder)
            {
                this.responder = responder;
                ContentList.Add("responder", responder);
            }
        }

        /// <summary>
        /// Created on first access through Instance and then reused, which is why requests added
        /// from different places end up in the same batch.
        /// </summary>
        private static PostRequestor? _instance;
        List<Request>? requestList;
        /// <summary>
        /// Keys and bytes of the files to upload with the next post; an empty or null list makes
        /// FetchResponse use a plain url-encoded post.
        /// </summary>
        List<KeyValuePair<string, byte[]>>? fileList;
        /// <summary>
        /// The request currently being filled in; the builder methods act on it and do nothing
        /// while it is null.
        /// </summary>
        Request? _request;
        private PostRequestor()
        {
        }
        public static PostRequestor Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PostRequestor();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Create an empty request and set the responder accordingly with the provided type.
        /// </summary>
        public void CreateRequest(Type type)
        {
            // The batch list is created here so that CloseRequest has a list to add to.
            if (requestList == null)
            {
                requestList = new List<Request>();
            }
            // A new pending request replaces any one not yet closed, and that earlier one is never
            // sent.
            _request = new Request();
            if (type == typeof(CalendarRequestor))
            {
                _request.SetResponder("calendar");
                return;
            }
            if (type == typeof(FormationRequestor))
            {
                _request.SetResponder("formations");
                return;
            }
            if (type == typeof(GameRequestor))
            {
                _request.SetResponder("game");
                return;
            }
            if (type == typeof(NotesRequestor))
            {
                _request.SetResponder("notes");
                return;
            }
            if (type == typeof(PlayersRequestor))
            {
                _request.SetResponder("players");
                return;
            }
            if (type == typeof(TeamRequestor))
            {
                _request.SetResponder("teams");
                return;
            }
            if (type == typeof(TournamentRequestor))
            {
                _request.SetResponder("tour");
                return;
            }
            if (type == typeof(TrainingRequestor))
            {
                _request.SetResponder("train");
                return;
            }
            if (type == typeof(UserRequestor))
            {
                _request.SetResponder("users");
                return;
            }
            if (type == typeof(TeamStatsRequestor))
            {
                _request.SetResponder("team_stats");
                return;
            }
            // A type not matched above still leaves a pending request, but with no responder, so
            // no reply can ever be paired with it.
            if(type == typeof(PlayerStatsRequestor))
            {
                _request.SetResponder("player_stats");
                return;
            }
        }
        /// <summary>
        /// Close a request. This is necessary before sending a new request to the server.
        /// </summary>
        public void CloseRequest()
        {
            // Closing with nothing pending adds nothing, so calling it twice does not duplicate a
            // request.
            if (_request != null)
            {
                requestList?.Add(_request);
            }
            _request = null;
        }
        /// <summary>
        /// Reset the list of requests and files.
        /// </summary>
        public void Reset()
        {
            // Unlike CloseRequest, this also drops the pending request and every marked file.
            requestList = new List<Request>();
            fileList = new List<KeyValuePair<string, byte[]>>();
            _request = null;
        }
        /// <summary>
        /// Adds a scope in the request with the provided value.
        /// </summary>
        public void AddScope(string scope)
        {
            _request?.ContentList.Add("SCOPE", scope);
        }
        /// <summary>
        /// Adds a "Get" scope in the request .
        /// </summary>
        public void SetGetScope()
        {
            _request?.ContentList.Add("SCOPE", "G");
        }
        /// <summary>
        /// Adds a "Edit" scope in the request .
        /// </summary>
        public void SetEditScope()
        {
            _request?.ContentList.Add("SCOPE", "E");
        }
        /// <summary>
        /// Adds a "Create" scope in the request .
        /// </summary>
        public void SetCreateScope()
        {
            _request?.ContentList.Add("SCOPE", "C");
        }
        /// <summary>
        /// Adds a "Delete" scope in the request .
        /// </summary>
        public void SetDeleteScope()
        {
            _request?.ContentList.Add("SCOPE", "D");
        }
        /// <summary>
        /// Adds the items from the dictionary's to the request.
        /// </summary>
        public void AddFormDictionary(MyDictionary dictionary)
        {
            // Form fields, including file bytes that AddFile marks later, reach the request
            // through this method.
            _request?.ContentList.AddDictonary(dictionary);
        }
        /// <summary>
        /// Adds a file from a content with the provided key to the request and mark it as a file for the request.
        /// </summary>
        public void AddFile(string key)
        {
            if(fileList == null)
            {
                fileList = new List<KeyValuePair<string, byte[]>>();
            }

            byte[]? fileData;
            // A key is only marked as a file when the pending request already holds a non-null
            // byte array under it, so the dictionary carrying the bytes has to be added before
            // this call.
            if (_request?.ContentList.TryGetValue(key, out fileData) == true && fileData != null)
            {
                fileList.Add(new KeyValuePair<string, byte[]>(key, fileData));
            }
        }
        /// <summary>
        /// Gets the key list of files.
        /// </summary>
        private List<string> GetFileKeys()
        {
            // Keys come out in the order the files were marked; an empty list is returned when no
            // file was marked.
            List<string> keys = new List<string>();
            if(fileList == null)
            {
                fileList = new List<KeyValuePair<string, byte[]>>();
            }

            foreach (KeyValuePair<string, byte[]> file in fileList)
            {
                keys.Add(file.Key);
            }
            return keys;
        }
        /// <summary>
        /// Adds an "Id" in the request list with the provided value.
        /// </summary>
        public void AddId(int id)
        {
            _request?.ContentList.Add("Id", Convert.ToString(id));
        }
        /// <summary>
        /// Adds an action in the request to be excecuted on success.
        /// </summary>
        public void OnSuccess(Action<Response> action)
        {
            if(_request != null)
            {
                _request.successAction = action;
            }
        }
        /// <summary>
        /// Adds an action in the request to be excecuted on failure.
        /// </summary>
        public void OnError(Action<Response> action)
        {
            if (_request != null)
            {
                _request.errorAction = action;
            }
        }

        /// <summary>
        /// Builds the request list to be send with the requestor.
        /// </summary>
        /// <param name="withCredentials">Add the user's email and password to the request.</param>
        private List<KeyValuePair<string, string>> BuildPostRequest(bool withCredentials)
        {
            List<KeyValuePair<string, string>> formContent = new List<KeyValuePair<string, string>>();

            // Credentials travel as separate form fields next to the batch, not inside any
            // request's JSON.
            if (withCredentials)
            {
                formContent.Add(new KeyValuePair<string, string>("EMAIL", BraceUtils.AppInstance.Instance.UserMail));
                formContent.Add(new KeyValuePair<string, string>("PWD", BraceUtils.AppInstance.Instance.UserPassword));
            }

            // Each closed request contributes one JSON object followed by a comma, and the final
            // comma is cut off, e.g. two requests give "[{...},{...}]" and an empty batch gives
            // "[]".
            string requests = "[";
            if (requestList != null)
            {
                foreach (Request req in requestList)
                {
                    // Every request receives the same list of file keys, whichever request the
                    // files were added to.
                    requests += req.ContentList.ToJson(GetFileKeys()) + ",";
                }
            }
            if (requests.EndsWith(","))
            {
                requests = requests.Substring(0, requests.Length - 1);
            }
            requests += "]";

            formContent.Add(new KeyValuePair<string, string>("requests", requests));

            return formContent;
        }
        /// <summary>
        /// Make a http post request with the current request list and wait until the response to call the actions of each response.
        /// </summary>
        /// <param name="withAuth">Add the user's email and password to the requests. </param>
        public async Task FetchResponse(bool withAuth = true)
        {
            List<KeyValuePair<string, string>> postArray = BuildPostRequest(withAuth);

            // Authenticated batches and anonymous ones are posted to two separate addresses from
            // the configuration.
            string refUrl = withAuth ? BraceUtils.AppConfig.MOBILE_URL : BraceUtils.AppConfig.MOBILE_FREE_URL;

            HttpResponseMessage? response = null;
            if (this.fileList == null || this.fileList.Count == 0)
            {
                response = await PostResponse(refUrl, postArray);
            }
            else
            {
                response = await MultipartPostResponse(refUrl, postArray, this.fileList);
                // The marked files are cleared once the multipart post returns, so they are not
                // uploaded again with the next batch.
                this.fileList = new List<KeyValuePair<string, byte[]>>();
            }
            // Whatever happened during the post, the batch is reset by ReadResponses, so every
            // sent request either gets its callback or is dropped.
            await ReadResponses(response);
        }
        private async Task<HttpResponseMessage?> PostResponse(string address, List<KeyValuePair<string,string>> postArray)
        {
            // The form is built before the file list is cleared, and the file list is emptied even
            // when the post later fails.
            FormUrlEncodedContent formContent = new FormUrlEncodedContent(postArray);
            this.fileList = new List<KeyValuePair<string, byte[]>>();
            HttpClient httpClient = new HttpClient();
            try
            {
                // A non-success status throws from EnsureSuccessStatusCode and, like a network
                // failure, yields null, which ReadResponses treats as a lost connection.
                HttpResponseMessage httpResponse = await httpClient.PostAsync(address, formContent);
                httpResponse.EnsureSuccessStatusCode();
                return httpResponse;
            }
            catch (Exception e)
            {
                return null;
            }
        }
        private async Task<HttpResponseMessage?> MultipartPostResponse(string address, List<KeyValuePair<string, string>> postArray, List<KeyValuePair<string, byte[]>> fileList)
        {
            HttpClient httpClient = new HttpClient();

            // The content is disposed when this block exits, which only happens after the awaited
            // post has finished.
            using (MultipartFormDataContent multiFormData = new MultipartFormDataContent())
            {
                // MultipartFormDataContent normally sets its own content type with a boundary when
                // constructed; only the media type is changed below, so that boundary is kept.
                if (multiFormData.Headers.ContentType == null)
                {
                    return null;
                }

                multiFormData.Headers.ContentType.MediaType = "multipart/form-data";
                if (postArray != null)
                {
                    foreach (KeyValuePair<string, string> item in postArray)
                    {
                        HttpContent formItem = new StringContent(item.Value);
                        multiFormData.Add(formItem, item.Key);
                    }
                }

                // Each file becomes its own part named by its key, and every part carries the file
                // name "image.png" whatever its content.
                foreach (KeyValuePair<string, byte[]> file in fileList)
                {
                    HttpContent content = new ByteArrayContent(file.Value);
                    multiFormData.Add(content, file.Key, "image.png");
                }

                try
                {
                    HttpResponseMessage httpResponse = await httpClient.PostAsync(address, multiFormData);
                    httpResponse.EnsureSuccessStatusCode();
                    return httpResponse;
                }
                catch (Exception e)
                {
                    return null;
                }
            }
        }
        private async Task ReadResponses(HttpResponseMessage? response)
        {
            // With no batch ever created there are no callbacks to run, so the reply is not read.
            if (requestList == null)
            {
                requestList = new List<Request>();
                return;
            }

            if (response == null)  // There are no output in the response or an undhandled error.
            {
                // A null response means the post failed, so the app is flagged offline and each
                // request's error callback gets a CONNECTION_ERROR reply with no data.
                BraceUtils.AppInstance.Instance.Online = false;

                foreach (Request req in requestList)
                {
                    Response resp = new Response
                    {
                        ErrorCode = BraceUtils.AppConfig.CONNECTION_ERROR,
                        IsSuccess = false,
                        Responder = req.responder,
                        Data = null
                    };

                    if (req.errorAction != null)
                    {
                        req.errorAction(resp);
                    }
                }
                requestList = new List<Request>();
                return;
            }


            BraceUtils.AppInstance.Instance.Online = true;

            try
            {
                string outPut = await response.Content.ReadAsStringAsync();

                // The server is expected to return a JSON array with one reply per request; a null
                // result is treated as an empty list.
                List<Response>? responseList = JsonConvert.DeserializeObject<List<Response>>(outPut);

                bool accessDenied = false;

                if (responseList == null)
                {
                    responseList = new List<Response>();
                }

                foreach (Response res in responseList)
                {
                    // A failed authentication clears the stored email and password and sets
                    // LoginOk to false, so later authenticated posts send empty credentials until
                    // new ones are stored.
                    if (res.Responder == "auth")  // Check for authentication
                    {
                        if (res.IsSuccess)
                        {
                            BraceUtils.AppInstance.Instance.LoginOk = true;
                        }
                        else
                        {
                            BraceUtils.AppInstance.Instance.LoginOk = false;

                            BraceUtils.AppInstance.Instance.UserMail = string.Empty;
                            BraceUtils.AppInstance.Instance.UserPassword = string.Empty;

                            res.ErrorCode = BraceUtils.AppConfig.ACCESS_DENIED_ERROR;
                            accessDenied = true;
                        }
                    }
                }

                // On a denied login no real reply is delivered: every request in the batch,
                // matched or not, gets an ACCESS_DENIED_ERROR reply instead.
                if (accessDenied)
                {
                    foreach (Request req in requestList)
                    {
                        Response resp = new Response
                        {
                            ErrorCode = BraceUtils.AppConfig.ACCESS_DENIED_ERROR,
                            IsSuccess = false,
                            Responder = req.responder,
                            Data = null
                        };

                        if (req.errorAction != null)
                        {
                            req.errorAction(resp);
                        }
                    }

                    requestList = new List<Request>();
                    return;
                }

                foreach (Response res in responseList) // Loop through all the response and execute the requested action from each see because of responder
                {
                    // Each reply goes to the first remaining request with the same responder, and
                    // that request is removed before its callback runs, so two requests with one
                    // responder receive replies in order. No request built here has the responder
                    // "auth", so the authentication entry finds no match, and requests left
                    // without a reply get no callback.
                    Request? req = requestList?.Find(x => x.responder == res.Responder);
                    if (req != null)
                    {
                        requestList?.Remove(req);

                        if (res.IsSuccess)
                        {
                            if (req.successAction != null)
                            {
                                req.successAction(res);
                            }
                        }
                        else
                        {
                            if (req.errorAction != null)
                            {
                                req.errorAction(res);
                            }
                        }
                    }
                }
                // Requests that received no reply are dropped here together with the answered
                // ones.
                requestList = new List<Request>();
            }
            catch (Exception e)
            {
                // Reached on a malformed reply or when a callback throws; because matched requests
                // were already removed from the list, only the requests not yet answered get the
                // JSON_MALFORMED error.
                if (requestList != null)
                {
                    foreach (Request req in requestList)
                    {
                        Response resp = new Response
                        {
                            IsSuccess = false,
                            ErrorCode = BraceUtils.AppConfig.JSON_MALFORMED,
                            Responder = req.responder
                        };

                        if (req.errorAction != null)
                        {
                            req.errorAction(resp);
                        }
                    }
                }
                requestList = new List<Request>();
            }
        }
    }
}
