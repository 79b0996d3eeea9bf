/*
 * Turns a formation string such as "4-2-3-1" and a team size into a list of abstract slots, then
 * maps each slot to fractional field coordinates. GeneratePositions calls TranslateFormation to
 * split the formation into two or three group strings. It then adds the goalkeeper and hands each
 * group to BuildDefense, BuildMidfield and BuildForward in that order. Each slot holds a block
 * plus a coarse vertical and horizontal position. A caller passes each slot, with the team size,
 * to GetXY, which sizes the marker through GetWidth and GetHeight. All members are static and keep
 * no shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraceVisualConcept;

public static class PlayerFieldPlacement
{
    /// <summary>
    /// Returns the static width of the "player" placeholder filed-object
    /// </summary>
    /// <param name="playerNumber"></param>
    /// <returns></returns>
    public static float GetWidth(int playerNumber) => 
        playerNumber <= 7 ? 0.3f : 0.2f;
    /// <summary>
    /// Returns the static height of the "player" placeholder filed-object
    /// </summary>
    /// <param name="playerNumber"></param>
    /// <returns></returns>
    public static float GetHeight(int playerNumber) => 
        playerNumber <= 7 ? 0.2f : 0.12f;
    
    /// <summary>
    /// Slots come out goalkeeper first, then in the order each builder emits them. The builders
    /// match exact strings, so a group string that no builder knows adds no slots instead of
    /// failing. For example, "4-4-2" with 11 players yields 1 + 4 + 4 + 2 = 11 slots.
    /// </summary>
    public static List<FieldPosition> GeneratePositions(string formation, int playerNumber)
    {
        List<FieldPosition> fieldPosition = new List<FieldPosition>();

        // The array has length two when the formation has two parts and length three otherwise,
        // and the index reads below rely on that length.
        string[] blocksPattern = TranslateFormation(formation);

        fieldPosition.Add(BuildGoalkeeping());
        
        // Five-a-side has no midfield group. blocksPattern[0] goes to BuildDefense, whose
        // five-player branches for "1" to "3" tag their slots as Midfield so GetXY draws them in
        // the midfield band. blocksPattern[1] becomes the forwards, so "3-1" gives three
        // Midfield-block slots and one forward.
        if (playerNumber == 5)
        {
            fieldPosition.AddRange(BuildDefense(blocksPattern[0], playerNumber));
            fieldPosition.AddRange(BuildForward(blocksPattern[1]));
            return fieldPosition;
        }

        // With three groups each one feeds its own builder. For example, "3-4-1-2" arrives here as
        // "3", "4-1" and "2".
        fieldPosition.AddRange(BuildDefense(blocksPattern[0], playerNumber));
        fieldPosition.AddRange(BuildMidfield(blocksPattern[1], playerNumber));
        fieldPosition.AddRange(BuildForward(blocksPattern[2]));

        return fieldPosition;
    }

    /// <summary>
    /// The first part is always the defence. With four or more parts, the interior groups are
    /// rebuilt as one dash-joined string by trimming characters off the raw pattern. That trimming
    /// counts two characters as one digit plus its dash, so it relies on each count being a single
    /// character.
    /// </summary>
    private static string[] TranslateFormation(string pattern)
    {
        // RemoveEmptyEntries drops empty pieces, so a doubled dash as in "4--4-2" still yields
        // three parts.
        string[] arr = pattern.Split('-', StringSplitOptions.RemoveEmptyEntries);
        string[] visualPattern = new string[3];

        // translate 
        if (arr.Length < 3)
        {
            // 1 array item is not possible here, in worst case it is 2 like 4-4
            visualPattern = new string[2];
        }

        visualPattern[0] = arr[0]; // always exist
        
        // A two-part formation such as "3-1" copies its second part directly.
        if (arr.Length < 3)
        {
            // 1 array item is not possible here
            visualPattern[1] = arr[1];
        } 
        else if (arr.Length == 3) 
        {
            // Three parts are copied as they are, e.g. "4-3-3" gives defence "4", midfield "3" and
            // forward "3".
            visualPattern[1] = arr[1];
            visualPattern[2] = arr[2];
        } 
        else if (arr.Last().Equals("1"))
        {
            // When the group before a trailing "1" is "3", only the final 1 is the forward line.
            // Trace for "4-2-3-1": dropping the last two characters "-1" leaves "4-2-3", and
            // dropping the first two "4-" leaves midfield "2-3", with forward "1".
            if (arr[arr.Length-2].Equals("3"))
            {
                // e.g. 3-1-3-1 translation. find [1-3] pattern
                
                // cut off first and last chars (2)
                visualPattern[1] = pattern.Remove(pattern.Length-2, 2).Remove(0, 2);
                //last element is forward position. It is always 1
                visualPattern[2] = arr.Last();
            }
            else
            {
                // e.g. 4-3-2-1. Find [2-1] pattern
                visualPattern[1] = pattern.Remove(pattern.Length - 4, 4).Remove(0, 2);
                // Otherwise the last two groups form the forward line and the middle part is what
                // lies between. For "4-4-1-1": removing the last four characters "-1-1" and the
                // first two "4-" leaves midfield "4", and the last three characters give forward
                // "1-1". For "4-3-2-1" the result is "3" and "2-1".
                visualPattern[2] = pattern.Substring(pattern.Length - 3, 3);
            }

        }
        else
        {
            // several items in middle
            visualPattern[1] = pattern.Remove(pattern.Length - 2, 2).Remove(0, 2);
            //last element is forward position.
            visualPattern[2] = arr.Last();
        }
        
        // For four or more parts that do not end in 1, the middle groups are joined and the last
        // group is the forward, e.g. "4-1-2-1-2" gives "1-2-1" and "2". Every string returned here
        // must equal a builder branch exactly, or that line gets no slots.
        return visualPattern;
    }
    
    /// <summary>
    /// High places the keeper 2% into the goalkeeper band from its top border, at the 50% column.
    /// </summary>
    private static FieldPosition BuildGoalkeeping()
    {
        return new FieldPosition {
            Block = FieldBlock.Goalkeeper,
            VerPos = VerticalPos.High,
            HorPos = HorizontalPos.Middle
        };
    }
    
    /// <summary>
    /// A line count with no matching branch, such as "6", returns an empty list and draws no
    /// markers.
    /// </summary>
    private static List<FieldPosition> BuildDefense(string pattern, int playerNumber)
    {
        // Each branch is a separate if on exact string equality, so at most one of them matches.
        List<FieldPosition> result = new List<FieldPosition>();

        if (pattern.Equals("1"))
        {
            // The lone five-a-side defender is drawn in the midfield band at the 75% row, not in
            // the defence band.
            if (playerNumber == 5)
            {
                // 5-vs-5 mode. central defence as block
                result.Add(new FieldPosition {
                    Block = FieldBlock.Midfield,
                    VerPos = VerticalPos.MiddleBottom,
                    HorPos = HorizontalPos.Middle
                });
            }
            else
            {
                // With other team sizes the single defender stays in the defence band, at the 25%
                // row.
                result.Add(new FieldPosition {
                    Block = FieldBlock.Defense,
                    VerPos = VerticalPos.MiddleHigh,
                    HorPos = HorizontalPos.Middle
                });
            }
        }

        if (pattern.Equals("2"))
        {
            // The five-a-side pair sits in the midfield band at the 25% and 75% columns.
            if (playerNumber == 5)
            {
                result.Add(new FieldPosition {
                    Block = FieldBlock.Midfield,
                    VerPos = VerticalPos.MiddleBottom,
                    HorPos = HorizontalPos.MiddleLeft
                });
                result.Add(new FieldPosition {
                    Block = FieldBlock.Midfield,
                    VerPos = VerticalPos.MiddleBottom,
                    HorPos = HorizontalPos.MiddleRight
                });
            }
            else
            {
                // The pair uses the same 25% and 75% columns, but in the defence band.
                result.Add(new FieldPosition {
                    Block = FieldBlock.Defense,
                    VerPos = VerticalPos.MiddleHigh,
                    HorPos = HorizontalPos.MiddleLeft
                });
                result.Add(new FieldPosition {
                    Block = FieldBlock.Defense,
                    VerPos = VerticalPos.MiddleHigh,
                    HorPos = HorizontalPos.MiddleRight
                });
            }
        }
        
        if (pattern.Equals("3"))
        {
            // With 7 to 11 players the centre back sits lower (MiddleBottom) and the wide backs sit
            // higher, spread to the 18% and 83% columns.
            if (playerNumber != 5)
            {
                result.Add(new FieldPosition {
                    Block = FieldBlock.Defense,
                    VerPos = VerticalPos.MiddleHigh,
                    HorPos = HorizontalPos.MiddleLeftLeft
                });
                result.Add(new FieldPosition {
                    Block = FieldBlock.Defense,
                    VerPos = VerticalPos.MiddleBottom,
                    HorPos = HorizontalPos.Middle
                });
                result.Add(new FieldPosition {
                    Block = FieldBlock.Defense,
                    VerPos = VerticalPos.MiddleHigh,
                    HorPos = HorizontalPos.MiddleRightRight
                });
            }
            else if (playerNumber == 5)
            {
                // 5-vs-5 mode. midfield as block
                result.Add(new FieldPosition {
                    Block = FieldBlock.Midfield,
                    VerPos = VerticalPos.Middle,
                    HorPos = HorizontalPos.Left
                });
                // The centre slot sits at the 98% row of the midfield band and the wide slots at
                // 50%, at x = 0 and x = rootWidth, forming a triangle.
                result.Add(new FieldPosition {
                    Block = FieldBlock.Midfield,
                    VerPos = VerticalPos.Bottom,
                    HorPos = HorizontalPos.Middle
                });
                result.Add(new FieldPosition {
                    Block = FieldBlock.Midfield,
                    VerPos = VerticalPos.Middle,
                    HorPos = HorizontalPos.Right
                });
            }
        }
        
        // The "4" layout ignores playerNumber. The full backs sit at the 25% row at x = 0 and x =
        // rootWidth, and the centre pair sits lower at the 33% and 66% columns.
        if (pattern.Equals("4"))
        {
            result.Add(new FieldPosition {
                Block = FieldBlock.Defense,
                VerPos = VerticalPos.MiddleHigh,
                HorPos = HorizontalPos.Left
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Defense,
                VerPos = VerticalPos.MiddleBottom,
                HorPos = HorizontalPos.MiddleMiddleLeft
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Defense,
                VerPos = VerticalPos.MiddleBottom,
                HorPos = HorizontalPos.MiddleMiddleRight
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Defense,
                VerPos = VerticalPos.MiddleHigh,
                HorPos = HorizontalPos.Right
            });
        }
        
        // The "5" layout also ignores playerNumber. Its three central slots share the 50% row, and
        // the wide slots sit at the 25% row.
        if (pattern.Equals("5"))
        {
            result.Add(new FieldPosition {
                Block = FieldBlock.Defense,
                VerPos = VerticalPos.MiddleHigh,
                HorPos = HorizontalPos.Left
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Defense,
                VerPos = VerticalPos.Middle,
                HorPos = HorizontalPos.MiddleLeft
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Defense,
                VerPos = VerticalPos.Middle,
                HorPos = HorizontalPos.Middle
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Defense,
                VerPos = VerticalPos.Middle,
                HorPos = HorizontalPos.MiddleRight
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Defense,
                VerPos = VerticalPos.MiddleHigh,
                HorPos = HorizontalPos.Right
            });
        }

        // The list is empty when no branch matched.
        return result;
    }
        
    /// <summary>
    /// Handles single-line counts and the split strings such as "2-3" or "1-2-1" that
    /// TranslateFormation builds. Only the "3" branch reads playerNumber.
    /// </summary>
    private static List<FieldPosition> BuildMidfield(string pattern, int playerNumber)
    {
        List<FieldPosition> result = new List<FieldPosition>();
        
        if (pattern.Equals("1"))
        {
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.Middle,
                HorPos = HorizontalPos.Middle
            });
        }

        if (pattern.Equals("2"))
        {
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.Middle,
                HorPos = HorizontalPos.MiddleLeft
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.Middle,
                HorPos = HorizontalPos.MiddleRight
            });
        }

        if (pattern.Equals("3"))
        {
            // With 11 players a three-man midfield narrows to the 18% and 83% columns. With any
            // other size the wide men move to the edges at the 25% row.
            if (playerNumber == 11)
            {
                result.Add(new FieldPosition {
                    Block = FieldBlock.Midfield,
                    VerPos = VerticalPos.Middle,
                    HorPos = HorizontalPos.MiddleLeftLeft
                });
                result.Add(new FieldPosition {
                    Block = FieldBlock.Midfield,
                    VerPos = VerticalPos.MiddleBottom,
                    HorPos = HorizontalPos.Middle
                });
                result.Add(new FieldPosition {
                    Block = FieldBlock.Midfield,
                    VerPos = VerticalPos.Middle,
                    HorPos = HorizontalPos.MiddleRightRight
                });
            }
            else
            {
                result.Add(new FieldPosition {
                    Block = FieldBlock.Midfield,
                    VerPos = VerticalPos.MiddleHigh,
                    HorPos = HorizontalPos.Left
                });
                result.Add(new FieldPosition {
                    Block = FieldBlock.Midfield,
                    VerPos = VerticalPos.MiddleBottom,
                    HorPos = HorizontalPos.Middle
                });
                result.Add(new FieldPosition {
                    Block = FieldBlock.Midfield,
                    VerPos = VerticalPos.MiddleHigh,
                    HorPos = HorizontalPos.Right
                });
            }
        }
        
        // The wide players share the 50% row, and the centre pair sits lower at the 75% row, at
        // 33% and 66%.
        if (pattern.Equals("4"))
        {
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.Middle,
                HorPos = HorizontalPos.Left
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.MiddleBottom,
                HorPos = HorizontalPos.MiddleMiddleLeft
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.MiddleBottom,
                HorPos = HorizontalPos.MiddleMiddleRight
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.Middle,
                HorPos = HorizontalPos.Right
            });
        }
        
        if (pattern.Equals("5"))
        {
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.MiddleHigh,
                HorPos = HorizontalPos.Left
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.Middle,
                HorPos = HorizontalPos.MiddleLeft
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.Middle,
                HorPos = HorizontalPos.Middle
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.Middle,
                HorPos = HorizontalPos.MiddleRight
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.MiddleHigh,
                HorPos = HorizontalPos.Right
            });
        }
        
        // for case when midfield line is splitted in two blocks
        // formation 4-3-1-2
        if (pattern.Equals("3-1"))
        {
            // For "3-1", three players stand across the 75% row. The fourth is at High, 2% from
            // the top border, which is the edge the midfield band shares with the forward band.
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.MiddleBottom,
                HorPos = HorizontalPos.Left
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.MiddleBottom,
                HorPos = HorizontalPos.Middle
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.MiddleBottom,
                HorPos = HorizontalPos.Right
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.High,
                HorPos = HorizontalPos.Middle
            });
        }
        
        // for case when midfield line is splitted in two blocks
        // formation 3-1-3-1
        if (pattern.Equals("1-3"))
        {
            // For "1-3", the holding player is at Bottom, the 98% row next to the defence band,
            // and the three ahead sit at the 25% row at 18%, 50% and 83%.
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.Bottom,
                HorPos = HorizontalPos.Middle
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.MiddleHigh,
                HorPos = HorizontalPos.MiddleLeftLeft
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.MiddleHigh,
                HorPos = HorizontalPos.Middle
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.MiddleHigh,
                HorPos = HorizontalPos.MiddleRightRight
            });
        }
        
        // formation 4-2-3-1
        if (pattern.Equals("2-3"))
        {
            // For "2-3", the pair sits at the 98% row at 25% and 75%, and the three at the 25% row
            // span x = 0 to rootWidth.
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.Bottom,
                HorPos = HorizontalPos.MiddleLeft
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.Bottom,
                HorPos = HorizontalPos.MiddleRight
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.MiddleHigh,
                HorPos = HorizontalPos.Left
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.MiddleHigh,
                HorPos = HorizontalPos.Middle
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.MiddleHigh,
                HorPos = HorizontalPos.Right
            });
        }
        
        // formation 3-4-1-2
        if (pattern.Equals("4-1"))
        {
            // For "4-1", the central pair of the four sits deepest, at the 98% row, the wide pair
            // at 75%, and the fifth player at the 2% row, next to the forward band.
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.MiddleBottom,
                HorPos = HorizontalPos.Left
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.Bottom,
                HorPos = HorizontalPos.MiddleMiddleLeft
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.Bottom,
                HorPos = HorizontalPos.MiddleMiddleRight
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.MiddleBottom,
                HorPos = HorizontalPos.Right
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.High,
                HorPos = HorizontalPos.Middle
            });
        }

        // formation 4-1-2-1-2
        if (pattern.Equals("1-2-1"))
        {
            // For "1-2-1", a diamond runs from the 98% row through the two wide players at 50% to
            // the top player at 2%.
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.Bottom,
                HorPos = HorizontalPos.Middle
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.Middle,
                HorPos = HorizontalPos.Left
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.Middle,
                HorPos = HorizontalPos.Right
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.High,
                HorPos = HorizontalPos.Middle
            });
        }
        
        // formation 3-2-1-2
        if (pattern.Equals("2-1"))
        {
            // For "2-1", two wide players sit at the 75% row with one central player ahead of them
            // at 25%.
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.MiddleBottom,
                HorPos = HorizontalPos.Left
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.MiddleBottom,
                HorPos = HorizontalPos.Right
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Midfield,
                VerPos = VerticalPos.MiddleHigh,
                HorPos = HorizontalPos.Middle
            });
        }
        
        // The list is empty for any string not listed above.
        return result;
    }
        
    // dedicated method to build forward players by pattern of formation
    private static List<FieldPosition> BuildForward(string pattern)
    {
        // The layout does not depend on team size. The split forms "2-1" and "1-1" arrive only
        // from TranslateFormation's branch for formations ending in 1.
        List<FieldPosition> result = new List<FieldPosition>();
        
        if (pattern.Equals("1"))
        {
            result.Add(new FieldPosition {
                Block = FieldBlock.Forward,
                VerPos = VerticalPos.Middle,
                HorPos = HorizontalPos.Middle
            });
        }

        if (pattern.Equals("2"))
        {
            result.Add(new FieldPosition {
                Block = FieldBlock.Forward,
                VerPos = VerticalPos.Middle,
                HorPos = HorizontalPos.MiddleLeft
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Forward,
                VerPos = VerticalPos.Middle,
                HorPos = HorizontalPos.MiddleRight
            });
        }

        if (pattern.Equals("3"))
        {
            result.Add(new FieldPosition {
                Block = FieldBlock.Forward,
                VerPos = VerticalPos.MiddleBottom,
                HorPos = HorizontalPos.Left
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Forward,
                VerPos = VerticalPos.MiddleHigh,
                HorPos = HorizontalPos.Middle
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Forward,
                VerPos = VerticalPos.MiddleBottom,
                HorPos = HorizontalPos.Right
            });
        }
        
        if (pattern.Equals("4"))
        {
            result.Add(new FieldPosition {
                Block = FieldBlock.Forward,
                VerPos = VerticalPos.Bottom,
                HorPos = HorizontalPos.Left
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Forward,
                VerPos = VerticalPos.Middle,
                HorPos = HorizontalPos.MiddleMiddleLeft
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Forward,
                VerPos = VerticalPos.Middle,
                HorPos = HorizontalPos.MiddleMiddleRight
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Forward,
                VerPos = VerticalPos.Bottom,
                HorPos = HorizontalPos.Right
            });
        }
        
        if (pattern.Equals("2-1"))
        {
            result.Add(new FieldPosition {
                Block = FieldBlock.Forward,
                VerPos = VerticalPos.Bottom,
                HorPos = HorizontalPos.MiddleLeft
            });
            result.Add(new FieldPosition {
                Block = FieldBlock.Forward,
                VerPos = VerticalPos.Bottom,
                HorPos = HorizontalPos.MiddleRight
            });
            // The single striker sits at the 2% row, ahead of the pair at the 98% row.
            result.Add(new FieldPosition {
                Block = FieldBlock.Forward,
                VerPos = VerticalPos.High,
                HorPos = HorizontalPos.Middle
            });
        }
        
        if (pattern.Equals("1-1"))
        {
            result.Add(new FieldPosition {
                Block = FieldBlock.Forward,
                VerPos = VerticalPos.Bottom,
                HorPos = HorizontalPos.Middle
            });
            // For "1-1", the two strikers stack in the 50% column, at the 98% and 2% rows.
            result.Add(new FieldPosition {
                Block = FieldBlock.Forward,
                VerPos = VerticalPos.High,
                HorPos = HorizontalPos.Middle
            });
        }

        return result;
    }
    
    /// <summary>
    /// The struct is a value type, and default(FieldPosition) holds each enum's first member:
    /// Goalkeeper, Left and Bottom.
    /// </summary>
    public struct FieldPosition
    {
        public FieldBlock Block;
        public HorizontalPos HorPos;
        public VerticalPos VerPos;
    }

    /// <summary>
    /// Returns fractions of the field for the smaller-coordinate corner of a marker that is
    /// GetWidth wide and GetHeight tall. x is capped at 1 − width so the marker's right edge stays
    /// at or below 1. y comes from the slot's block band and then from its row inside that band.
    /// </summary>
    public static float[] GetXY(FieldPosition pos, int playersNumber)
    {
        FieldBlock block = pos.Block;
        HorizontalPos hor = pos.HorPos;
        VerticalPos ver = pos.VerPos;
        
        float x = 0;
        float y = 0;

        // Atom size for "5-vs-5" can't be extended to the "7-vs-7" width
        float width = GetWidth(playersNumber);
        float height = GetHeight(playersNumber);

        // Width used in x position calculation as a common width.
        // So "width" atom won't be bigger than team of 5 atom in 7 or 11 team
        float rootWidth = 1 - width;
        
        // both teams has to have place for their goalkeepers
        float rootHeight = 1 - height; 
        
        // goalkeeper area is 2% of height
        float fullHeight = rootHeight - 2 * rootHeight / 100;
        
        // 1 block is 24% of height
        float blockHeight = fullHeight - 24 * rootHeight / 100;
        
        // 2 blocks is 40% of height
        float linedHeight = blockHeight - 40 * rootHeight / 100;
        
        // 3 blocks is 32% of height
        float triHeight = linedHeight - 32 * rootHeight / 100;

        // Each height step subtracts a further share of rootHeight, so the bands stack downward
        // from y = 1. The shares add up to 2% + 24% + 40% + 32% = 98%, which leaves triHeight at
        // 2% of rootHeight. For 11 players (height 0.12, rootHeight 0.88) the borders are 0.8624,
        // 0.6512, 0.2992 and 0.0176. The initial values equal the goalkeeper band.
        var topBlockBorder = fullHeight;
        var bottomBlockBorder = 1f;
        
        // define vertical boundaries for the given block
        if (block == FieldBlock.Goalkeeper)
        {
            topBlockBorder = fullHeight;
            bottomBlockBorder = 1f;
        }
        else if (block == FieldBlock.Defense)
        {
            // The defence band lies between blockHeight and fullHeight, just above the goalkeeper
            // band.
            topBlockBorder = blockHeight;
            bottomBlockBorder = fullHeight;
        }
        else if (block == FieldBlock.Midfield)
        {
            topBlockBorder = linedHeight; 
            bottomBlockBorder = blockHeight;
        }
        else
        {
            // The else covers Forward and any other value, placing it in the band with the
            // smallest y.
            topBlockBorder = triHeight; 
            bottomBlockBorder = linedHeight;
        }
        
        // block height
        var boundHeight = bottomBlockBorder - height - topBlockBorder;
        
        // boundHeight removes the marker height so that rows are measured from the top border. For
        // the 11-player defence band, boundHeight = 0.8624 − 0.12 − 0.6512 = 0.0912. A Bottom slot
        // then gets y = 0.6512 + 0.0894 ≈ 0.7406 and ends at 0.8606, just inside 0.8624.
        if (ver == VerticalPos.High)
        {
            y = topBlockBorder + boundHeight * 2/100;
        }
        else if (ver == VerticalPos.MiddleHigh)
        {
            y = topBlockBorder + boundHeight * 25/100;
        }
        else if (ver == VerticalPos.Middle)
        {
            y = topBlockBorder + boundHeight / 2;
        }
        else if (ver == VerticalPos.MiddleBottom)
        {
            y = topBlockBorder + boundHeight * 75/100;
        }
        else
        {
            // Bottom is reached through this else, giving the largest y in the band.
            y = topBlockBorder + boundHeight * 98/100;
        }
        
        // horPos 
        if (hor == HorizontalPos.Left)
        {
            // Columns are percentages of rootWidth, and Right sits at rootWidth so that x + width
            // = 1. With 11 players (rootWidth 0.8), Middle gives 0.4 and MiddleMiddleLeft gives
            // 0.264.
            x = 0f;
        }
        else if (hor == HorizontalPos.MiddleLeftLeft)
        {
            x = rootWidth * 18/100;
        }
        else if (hor == HorizontalPos.MiddleLeft)
        {
            x = rootWidth * 25/100;
        }
        else if (hor == HorizontalPos.MiddleMiddleLeft)
        {
            x = rootWidth * 33/100;
        }
        else if (hor == HorizontalPos.Middle)
        {
            x = rootWidth * 50/100;
        }
        else if (hor == HorizontalPos.MiddleMiddleRight)
        {
            x = rootWidth * 66/100;
        }
        else if (hor == HorizontalPos.MiddleRight)
        {
            x = rootWidth * 75/100;
        }
        else if (hor == HorizontalPos.MiddleRightRight)
        {
            x = rootWidth * 83/100;
        }
        else
        {
            // Right, and any value not matched above, lands at the rightmost column.
            x = rootWidth;
        }
        
        // The collection expression builds a new two-element array, with x first and y second.
        return [x, y];
    }
    
    /// <summary>
    /// GetXY tests Goalkeeper, Defense and Midfield in turn, and every other value falls through to
    /// the forward band.
    /// </summary>
    public enum FieldBlock
    {
        Goalkeeper, Defense, Midfield, Forward
    }

    /// <summary>
    /// The members are listed in order of increasing x: 0, 18%, 25%, 33%, 50%, 66%, 75%, 83% and
    /// 100% of rootWidth.
    /// </summary>
    public enum HorizontalPos
    {
        Left, MiddleLeftLeft, MiddleLeft, MiddleMiddleLeft, Middle, MiddleMiddleRight, MiddleRight, MiddleRightRight, Right
    }

    /// <summary>
    /// GetXY maps High to 2%, MiddleHigh to 25%, Middle to 50%, MiddleBottom to 75% and Bottom to
    /// 98% of boundHeight from the top border. Each member is compared by value, so their order
    /// here does not matter.
    /// </summary>
    public enum VerticalPos
    {
        Bottom, MiddleBottom, Middle, MiddleHigh, High
    }
}
