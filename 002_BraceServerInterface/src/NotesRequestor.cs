/*
 * Sends note requests through the shared PostRequestor.Instance and keeps
 * AppInstance.Instance.Notes in step with the replies. Each request method builds its request in
 * the same order: CreateRequest, a scope, form fields or an id, the OnSuccess and OnError
 * handlers, then CloseRequest. Only the success handlers change local notes, apart from
 * DownloadNotes, which also empties the list on failure. DownloadNotes and CreateNote tag the
 * request with the reference item's id and a one-letter type. GetContent fills in one note's body
 * and image, while EditNote and DeleteNote change or drop an existing note.
 */
using System;
using BraceUtils;
using System.Collections.Generic;

namespace BraceServerInterface
{
    public sealed class NotesRequestor : DedicatedRequestor
    {
        /// <summary>
        /// Replaces AppInstance.Instance.Notes with the notes attached to ReferenceItem, which the
        /// GET request names through REF and TYPE.
        /// </summary>
        public void DownloadNotes(ItemWithId ReferenceItem)
        {
            // Only players and calendar events can own notes, so any other item returns at once
            // and no request is started.
            if (ReferenceItem is not (PlayerItem or CalendarEventItem)) 
                return;
           
            MyDictionary form = new();
            PostRequestor.Instance.CreateRequest(typeof(NotesRequestor));
            PostRequestor.Instance.SetGetScope();

            form.Add("REF", ReferenceItem.Id);
            // TYPE tells the server what REF points at. A player gives P. Inside the calendar
            // event branch GameItem is tested before TrainingSession, and any other calendar event
            // is sent as C, so a GameItem with Id 7 gives REF 7 and TYPE G.
            if (ReferenceItem is PlayerItem)
            {
                form.Add("TYPE", "P");
            } 
            else if (ReferenceItem is CalendarEventItem)
            {
                if (ReferenceItem is GameItem)
                {
                    form.Add("TYPE", "G");
                }
                else if (ReferenceItem is TrainingSession)
                {
                    form.Add("TYPE", "T");
                }
                else
                {
                    form.Add("TYPE", "C");
                }
            }
            PostRequestor.Instance.AddFormDictionary(form);

            PostRequestor.Instance.OnSuccess((PostRequestor.Response response) =>
            {
                AppInstance.Instance.Notes = response.GetItemsFromJson<NoteItem>();

                // A reply that yields no list leaves Notes as an empty list, so code reading Notes
                // after a successful download does not get null.
                if (AppInstance.Instance.Notes == null)
                {
                    AppInstance.Instance.Notes = new List<NoteItem>();
                }
            });
            PostRequestor.Instance.OnError((PostRequestor.Response response) =>
            {
                // After a failed download Notes is emptied rather than left holding the earlier
                // list.
                AppInstance.Instance.Notes = new List<NoteItem>();
                AddCodeServerError(response.ErrorCode);
            });
            PostRequestor.Instance.CloseRequest();
        }

        /// <summary>
        /// Loads the body and image of one note under scope U and writes them onto the SelectedNote
        /// object itself.
        /// </summary>
        public void GetContent(NoteItem SelectedNote)
        {
            if (SelectedNote == null)
            {
                return;
            }
            PostRequestor.Instance.CreateRequest(typeof(NotesRequestor));
            PostRequestor.Instance.AddScope("U");

            MyDictionary form = new MyDictionary();
            form.Add("Id", SelectedNote.Id);
            PostRequestor.Instance.AddFormDictionary(form);

            PostRequestor.Instance.OnSuccess((PostRequestor.Response response) =>
            {
                var newContent = response.GetValue<string>("Content");
                var newImageString = response.GetValue<string>("Image");

                if (newContent == null)
                    newContent = String.Empty;

                SelectedNote.Content = newContent;

                // A missing image and text that is not valid base64 both end as an empty array, so
                // every path through this handler sets Image to an array.
                if (newImageString == null)
                {
                    SelectedNote.Image = new byte[0];
                    return;
                }
                try
                {
                    SelectedNote.Image = Convert.FromBase64String(newImageString);
                }
                catch (Exception)
                {
                    SelectedNote.Image = new byte[0];
                }
            });
            PostRequestor.Instance.OnError((PostRequestor.Response response) =>
            {
                AddCodeServerError(response.ErrorCode);
            });
            PostRequestor.Instance.CloseRequest();
        }

        /// <summary>
        /// Checks the title, then creates a note for ReferenceItem. REF, TYPE and DATE are added to
        /// the caller's own form, so that dictionary still carries them afterwards.
        /// </summary>
        public void CreateNote(MyDictionary form, ItemWithId ReferenceItem)
        {
            if (ReferenceItem is not (PlayerItem or CalendarEventItem))
                return;

            if (form.IsNullOrEmpty("TITLE"))
            {
                AddFormError("TITLE", "NoteCreationPage.title_error");
                return;
            }

            PostRequestor.Instance.CreateRequest(typeof(NotesRequestor));
            PostRequestor.Instance.SetCreateScope();

            form.Add("REF", ReferenceItem.Id);
            if (ReferenceItem is PlayerItem)
            {
                form.Add("TYPE", "P");
            }
            else if (ReferenceItem is CalendarEventItem)
            {
                if (ReferenceItem is GameItem)
                {
                    form.Add("TYPE", "G");
                }
                else if (ReferenceItem is TrainingSession)
                {
                    form.Add("TYPE", "T");
                }
                else
                {
                    form.Add("TYPE", "C");
                }
            }

            // The date is stored in the form so that the success handler reads back the same value
            // that was sent.
            form.Add("DATE", DateTime.Today);
            PostRequestor.Instance.AddFormDictionary(form);
            if (!form.IsNullOrEmpty("IMAGE"))
                PostRequestor.Instance.AddFile("IMAGE");

            PostRequestor.Instance.OnSuccess((PostRequestor.Response response) =>
            {
                // Only the id comes from the reply. The local note takes its date and title from
                // the form, and content and image are not set here.
                var newId = response.GetValue<int>("Id");
                NoteItem newNote = new NoteItem()
                {
                    Id = newId,
                    DateTime = form.Get<DateTime>("DATE"),
                    Title = form.Get<string>("TITLE") ?? string.Empty
                };
                AppInstance.Instance.Notes.Add(newNote);
            });
            PostRequestor.Instance.OnError((PostRequestor.Response response) =>
            {
                AddCodeServerError(response.ErrorCode);
            });
            PostRequestor.Instance.CloseRequest();
        }

        /// <summary>
        /// Updates the title, date and optional image of SelectedNote. The title check runs before
        /// any request, so a blank title is never sent.
        /// </summary>
        public void EditNote(MyDictionary form, NoteItem SelectedNote)
        {
            if (SelectedNote == null)
            {
                return;
            }

            if (form.IsNullOrEmpty("TITLE"))
            {
                AddFormError("TITLE", "NoteCreationPage.title_error");
                return;
            }

            // DATE is set to today before the request, and the success handler copies that same
            // value onto the note.
            form.Add("DATE", DateTime.Today);
            PostRequestor.Instance.CreateRequest(typeof(NotesRequestor));
            PostRequestor.Instance.SetEditScope();
            PostRequestor.Instance.AddId(SelectedNote.Id);

            PostRequestor.Instance.AddFormDictionary(form);
            if (!form.IsNullOrEmpty("IMAGE"))
                PostRequestor.Instance.AddFile("IMAGE");

            PostRequestor.Instance.OnSuccess((PostRequestor.Response response) =>
            {
                SelectedNote.Title = form.Get<string>("TITLE") ?? string.Empty;
                SelectedNote.DateTime = form.Get<DateTime>("DATE");
                SelectedNote.Image = new byte[0];
            });
            PostRequestor.Instance.OnError((PostRequestor.Response response) =>
            {
                AddCodeServerError(response.ErrorCode);
            });

            PostRequestor.Instance.CloseRequest();
        }

        /// <summary>
        /// Deletes one note by id and, on success, removes that same object from Notes.
        /// </summary>
        public void DeleteNote(NoteItem item)
        {
            if (item == null)
            {
                return;
            }
            PostRequestor.Instance.CreateRequest(typeof(NotesRequestor));
            PostRequestor.Instance.SetDeleteScope();
            PostRequestor.Instance.AddId(item.Id);

            PostRequestor.Instance.OnSuccess((PostRequestor.Response response) =>
            {
                AppInstance.Instance.Notes.Remove(item);
            });
            PostRequestor.Instance.OnError((PostRequestor.Response response) =>
            {
                AddCodeServerError(response.ErrorCode);
            });
            PostRequestor.Instance.CloseRequest();
        }

    }
}
