/*
 * Declares a view over a List of Item-derived entries, where SetLayoutBuilder maps each entry to
 * an ItemLayout, with callbacks for selection and left swipe.
 */
using BraceUtils;
using System;
using System.Collections.Generic;

namespace BraceVisualConcept
{
    public interface IItemList<T> : IViewElement where T : Item
    {
        IItemList<T> SetList(List<T> list);
        List<T> GetList();
        IItemList<T> Update();
        IItemList<T> SetLayoutBuilder(Func<T, ItemLayout<T>> generator);
        IItemList<T> OnItemSelected(Action<T> handler);
        IItemList<T> OnItemLeftSwiped(Action<T> handler);
    }
}
