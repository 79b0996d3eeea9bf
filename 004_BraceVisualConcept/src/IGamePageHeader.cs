/*
 * Declares a match page header showing tournament, teams, scores, date, minute and time, with
 * navigation callbacks that carry icons and with toolbar filters; each setter returns the header
 * for chaining.
 */
using System;

namespace BraceVisualConcept
{
    public interface IGamePageHeader : IViewElement
    {
        IGamePageHeader SetTournament(String tournament);
        IGamePageHeader SetHomeScore(String score);
        IGamePageHeader SetHomeTeamName(String name);
        IGamePageHeader SetAwayScore(String score);
        IGamePageHeader SetAwayTeamName(String name);
        IGamePageHeader SetDate(DateTime date);
        IGamePageHeader AddTimer();
        /// <summary>
        /// Each navigation method pairs the icon to draw with the action to run on click.
        /// </summary>
        IGamePageHeader OnDoubleBackClick(BraceIcons icon, Action action);
        IGamePageHeader OnBackClick(BraceIcons icon, Action action);
        IGamePageHeader OnForwardClick(BraceIcons icon, Action action);
        IGamePageHeader OnDoubleForwardClick(BraceIcons icon, Action action);
        IGamePageHeader OnStepForward(BraceIcons icon, Action action);
        IGamePageHeader OnStepBack(BraceIcons icon, Action action);
        IGamePageHeader SetMinute(string minute);
        IGamePageHeader SetTime(String time);
        IGamePageHeader AddTopLeftIcon(BraceIcons icon, Action onClick);
        /// <summary>
        /// AddFilter is generic per call, so filters with different item types can be passed to the
        /// same header.
        /// </summary>
        IGamePageHeader AddFilter<T>(IToolbarFilter<T> filter);
    }
}
