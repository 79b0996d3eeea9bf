/*
 * Declares a view of a ConcreteFormation that reports selected players as FormationPlayerItem;
 * selections are cleared one at a time by player id or all together.
 */
using BraceUtils;
using System;

namespace BraceVisualConcept
{
    public interface IFieldView : IViewElement
    {
        IFieldView SetFormation(ConcreteFormation f);
        IFieldView OnPlayerSelected(Action<FormationPlayerItem> handler);
        IFieldView RemoveSelection(int playerId);
        IFieldView RemoveSelections();
        IFieldView SetClickIcon(BraceIcons icon);
    }
}
