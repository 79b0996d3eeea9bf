/*
 * Named value sets shared across the library for player details, event types, game timing,
 * rankings and on-screen click purposes; several enums pin explicit integer values, so their
 * stored numbers do not follow the order they are declared in.
 */
using System;
namespace BraceUtils {
    /*
    ENUMS
    */

    public enum Sex {Male, Female};

    /// <summary>
    /// Na is -1 and Away (0) is declared after Home (1), so casting an int gives Away for 0 and Na
    /// for -1.
    /// </summary>
    public enum Locations {Na=-1, Home=1, Away=0};

    public enum Rankings {GoalsScored, Assists, Autogoals, GoalsConceded, CleanSheets, YellowCards, 
        RedCards, Presences, MinutesPlayed, MinutesOnSummonsPerc, MinutesOnPotentialSummonsPerc, TrainingPresences, 
        AverageGrade, MOMelections}

    public enum Results {Win, Draw, Lost, NoPlayed};

    public enum EventTypes {Generic, FriendlyGame, CompetitiveGame, TrainingSession}

    public enum DisqStatus {None, Warning, Disqualification}

    public enum Positions {Goalkeeper=0, Defender=1, Midfielder=2, Forward=3}

    public enum BMIcomments {Underweight=0, OK=1, Overweight=2, Obese=3}

    public enum GameTimes {FirstTime=0, SecondTime=1, ThirdTime=2, FourthTime=3, ExtraTime=4}

    public enum GoalOn {Action, Penalty, Corner, FreeKick, Autogoal}
    
    public enum PresenceStatus {Present, OnDelay, Absent, NoConsiderable}

    public enum ClickPurposes {PlayerSelection, YellowAnnotation, RedAnnotation, Change}



}
