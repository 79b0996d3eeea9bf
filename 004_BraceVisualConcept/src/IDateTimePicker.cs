/*
 * Declares a titled form field holding a DateTime, with two setters that choose date picking or
 * time picking.
 */
using System;

namespace BraceVisualConcept
{
    public interface IDateTimePicker : IFormElement, IViewElement
    {
        IDateTimePicker SetTitle(string title);
        IDateTimePicker SetDateTime(DateTime dateTime);
        IDateTimePicker SetDatePickering();
        IDateTimePicker SetTimePickering();
    }
}
