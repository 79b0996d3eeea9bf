/*
 * Page base for grouped read-only data. StartSection opens an IDataSection, each IDataBlock
 * created while it is open is attached to it, and EndSection closes it. Get finds a block by its
 * Key.
 */
using System;
using BraceServerInterface;

namespace BraceVisualConcept
{
    public class DataPage : BasePage
    {
        protected IDataSection? sectionInUse;
        public DataPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform)
        {
        }

        protected IDataSection StartSection(string title, BraceIcons icon)
        {
            sectionInUse = base.AddViewElement<IDataSection>().SetTitle(title).SetIcon(icon);
            return sectionInUse;
        }

        protected override T AddViewElement<T>()
        {
            T element = base.AddViewElement<T>();

            // The check is on the exact type argument IDataBlock, so blocks are attached only when
            // requested as IDataBlock while a section is open. StartSection calls the base method
            // directly and bypasses this.
            if (typeof(T) == typeof(IDataBlock) && sectionInUse != null)
            {
                IDataBlock? block = element as IDataBlock;
                sectionInUse?.AddDataBlock(block!);
            }

            return element;
        }

        protected IDataBlock AddBlock(string key)
        {
            IDataBlock block = AddViewElement<IDataBlock>();
            block.Key = key;

            return block;
        }

        protected void EndSection()
        {
            sectionInUse = null;
        }

        /// <summary>
        /// Linear search of ViewElements in creation order: with duplicate keys the first block
        /// added wins, and a missing key returns null.
        /// </summary>
        protected IDataBlock? Get(string key)
        {
            foreach (IViewElement view in ViewElements)
            {
                if(view is IDataBlock block) 
                {
                    if (block.Key.Equals(key)) 
                    {
                        return block;
                    }
                }
            }

            return default;
        }
    }
}
