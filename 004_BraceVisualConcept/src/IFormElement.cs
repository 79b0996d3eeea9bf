/*
 * Defines the form-field contract: a post key, data retrieval, error display, clearing, and an
 * Ignore flag.
 */
using System;

namespace BraceVisualConcept
{
    public interface IFormElement : IViewElement
    {
        bool Ignore { get; set; }
        String PostKey { get; set; }
        Object GetData();
        void ShowError();
        void HideError();
        void ClearData();
    }
}
