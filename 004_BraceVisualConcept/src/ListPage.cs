/*
 * Generic page that holds one item list. DefinePage adds the list after the base elements unless
 * AddListAutomatically is overridden to false. AddList wires selection, left swipe and row layout
 * to the virtual hooks that subclasses override.
 */
using System.Collections.Generic;
using BraceUtils;

namespace BraceVisualConcept
{
    public class ListPage<T> : BasePage where T : Item
    {
        protected IItemList<T>? List { get; set; }
        protected virtual bool AddListAutomatically { get { return true; } }

        protected override void DefinePage()
        {
            base.DefinePage();

            // When this is false, List stays null until a subclass calls AddList itself, which
            // lets that subclass place the list after other elements.
            if (AddListAutomatically) 
            {
                AddList();
            }
        }

        public ListPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform)
        {
        }

        protected virtual ItemLayout<T> DefineLayout(T item)
        {
            // The default layout is empty; subclasses start from it and fill in its fields.
            return new ItemLayout<T>();
        }

        protected virtual void OnItemSelected(T item)
        {

        }

        protected virtual void OnItemLeftSwiped(T item)
        {

        }

        protected void AddList()
        {
            List = AddViewElement<IItemList<T>>();
            List.OnItemSelected(OnItemSelected);
            List.OnItemLeftSwiped(OnItemLeftSwiped);
            List.SetLayoutBuilder(DefineLayout);
        }
    }
}
