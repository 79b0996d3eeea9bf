/*
 * Page base for editable forms. Elements created while a section is open become its children.
 * GetFormDictionary gathers posted values keyed by each element's PostKey, and ClearErrors and
 * ShowErrors map a server error dictionary back onto the matching fields. Elements marked Ignore
 * are left out of all three.
 */
using System.Collections.Generic;
using BraceServerInterface;

namespace BraceVisualConcept
{
    public class FormPage : BasePage
    {
        protected ISectionBlock? sectionInUse;
        public FormPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform)
        {
        }

        protected MyDictionary GetFormDictionary()
        {
            MyDictionary data = new MyDictionary();

            foreach (IViewElement view in ViewElements)
            {
                if (view is IFormElement element)
                {
                    // Elements without a PostKey still exist on the page but add nothing to the
                    // posted dictionary.
                    if (element.PostKey != null && !element.Ignore)
                    {
                        data.Add(element.PostKey, element.GetData());
                    }
                }
            }

            return data;
        }

        protected void ClearErrors()
        {
            foreach (IViewElement view in ViewElements)
            {
                if (view is IFormElement element)
                {
                    if (!element.Ignore)
                    {
                        element.HideError();
                    }
                }
            }
        }

        protected void ShowErrors(Dictionary<string, string>? formErrors)
        {
            if (formErrors == null)
            {
                return;
            }

            int counter = 0;
            foreach (IViewElement view in ViewElements)
            {
                if (view is IFormElement element)
                {
                    // Every field whose PostKey appears in formErrors is marked, but only the
                    // first non-empty message in creation order goes to the toast. For example,
                    // with errors for keys a and b, both fields are marked and the toast shows a's
                    // text.
                    if (element.PostKey != null && !element.Ignore && formErrors.TryGetValue(element.PostKey, out string? error)) 
                    {
                        element.ShowError();

                        if(counter == 0 && !string.IsNullOrEmpty(error))
                        {
                            Toast?.SetText(error);
                            Toast?.Show();
                            counter += 1;
                        }
                    }
                }
            }
        }

        protected void StartSection(string title, BraceIcons icon)
        {
            // Uses BasePage's AddViewElement so that a new section is not made a child of a
            // still-open previous one; elements added after this call go into the new section.
            sectionInUse = base.AddViewElement<ISectionBlock>().SetTitle(title).SetIcon(icon);
        }

        protected override T AddViewElement<T>()
        {
            T element = base.AddViewElement<T>();

            // Applies to every element type, so anything added while a section is open becomes a
            // child, even non-form elements. Elements from BasePage.DefinePage are added before
            // any section opens and stay outside.
            if (sectionInUse != null) 
            {
                sectionInUse.AddChild(element);
            }

            return element;
        }

        protected void EndSection()
        {
            sectionInUse = null;
        }
    }
}
