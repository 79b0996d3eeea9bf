/*
 * Draws a football pitch image and lays player markers over it in an absolute layout, based on a
 * formation's pattern. Eleven PlayerView objects are built once and reused. SetFormation places
 * and adds them only when the pattern changes, and otherwise just refreshes their icons and player
 * info. It keeps its own formation so a tapped view's index can be mapped back to the player. A
 * tap shows the click icon and passes the player to the registered handler. RemoveSelection and
 * RemoveSelections put the plain circle back. PlayerView stacks an icon over a surname, colours it
 * by position and can show a card marker.
 */
using BraceVisualConcept;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraceGUI
{
    public class FieldViewMaui : ViewElementMaui, IFieldView
    {
        /// <summary>
        /// Holds whatever SetClickIcon last set. Until that is called, it holds the enum's default
        /// value.
        /// </summary>
        private BraceIcons clickIcon;

        private Action<BraceUtils.FormationPlayerItem> onPlayerSelected;

        private AbsoluteLayout fieldLayout;
        private List<PlayerView> playerViews;

        private BraceUtils.ConcreteFormation concreteFormation;


        public FieldViewMaui()
        {
            fieldLayout = new AbsoluteLayout
            {
                HeightRequest = Dimensions.FIELD_HEIGHT,
                HorizontalOptions = LayoutOptions.Fill
            };

            Content = fieldLayout;

            Image soccerField = new Image
            {
                Source = ImageSource.FromFile("football_field.png"),
                Aspect = Aspect.Fill,
            };

            fieldLayout.SetLayoutFlags(soccerField, AbsoluteLayoutFlags.All);
            fieldLayout.SetLayoutBounds(
                soccerField, new Microsoft.Maui.Graphics.Rect(0.5, 0.5, 1, 1)
                );

            fieldLayout.Add(soccerField);

            playerViews = new List<PlayerView>();
            // Exactly eleven views are made, so SetFormation can place at most eleven positions
            // before playerViews[i] goes out of range.
            for (int i = 1; i <= 11; ++i)
            {
                playerViews.Add(new PlayerView());
                playerViews[i - 1].TapGesture.Tapped += OnPlayerViewTapped;
            }
        }

        public IFieldView SetFormation(BraceUtils.ConcreteFormation f)
        {
            // A full re-layout runs only on the first call or when the pattern differs. A
            // formation with the same pattern keeps the current placements.
            if (concreteFormation == null ||
                concreteFormation.Pattern != f.Pattern)
            {
                // Every view is removed first so that views from the old pattern do not stay on
                // the pitch.
                foreach (PlayerView pv in playerViews)
                {
                    fieldLayout.Remove(pv);
                }

                int onFieldPlayersNum = f.OnFieldPlayers.Count;


                List<PlayerFieldPlacement.FieldPosition> playerPositions =
                    PlayerFieldPlacement.GeneratePositions(f.Pattern,
                                                           onFieldPlayersNum);
                float width = PlayerFieldPlacement.GetWidth(onFieldPlayersNum);
                float height = PlayerFieldPlacement.GetHeight(onFieldPlayersNum);


                for (int i = 0; i < playerPositions.Count; ++i)
                {
                    float[] xy = PlayerFieldPlacement.GetXY(playerPositions[i],
                                                            onFieldPlayersNum);
                    // In AbsoluteLayout, a proportional X of p puts the left edge at p·(W − w·W).
                    // Dividing by (1 − width) turns xy into that form. For example, width 0.2 and
                    // x 0.4 give 0.5, which puts the left edge at 0.4·W.
                    float realX = xy[0] / (1 - width);
                    float realY = xy[1] / (1 - height);

                    PlayerView pv = playerViews[i];

                    // SetIcon must run before SetInfo. On a fresh view the icon Source is null,
                    // and SetInfo reads it as a FontImageSource.
                    pv.SetIcon(BraceIcons.fa_circle);
                    pv.SetInfo(f.OnFieldPlayers[i]);

                    fieldLayout.SetLayoutFlags(pv, AbsoluteLayoutFlags.All);
                    fieldLayout.SetLayoutBounds(pv,
                        new Microsoft.Maui.Graphics.Rect(realX, realY, width, height)
                        );

                    fieldLayout.Add(pv);
                }

                // Taps and RemoveSelection look players up in this stored formation, so view i
                // must match OnFieldPlayers[i].
                concreteFormation = f.Copy();
            }
            else
            {
                if (concreteFormation != null &&
                    concreteFormation.Pattern == f.Pattern)
                {
                    // Setting every icon back to the circle also clears any tap selection while
                    // the new player info is written.
                    int onFieldPlayersNum = f.OnFieldPlayers.Count;
                    for (int i = 0; i < onFieldPlayersNum; ++i)
                    {
                        PlayerView pv = playerViews[i];
                        pv.SetIcon(BraceIcons.fa_circle);
                        pv.SetInfo(f.OnFieldPlayers[i]);
                    }

                    concreteFormation = f.Copy();
                }
            }

            return this;
        }

        private void OnPlayerViewTapped(object sender, TappedEventArgs e)
        {
            // handlersEnabled is the flag shared with the base view element; when it is false,
            // taps are ignored.
            if (handlersEnabled)
            {
                PlayerView pv = (PlayerView)sender;

                pv.SetIcon(clickIcon);

                // The view's index in playerViews matches its index in OnFieldPlayers, because
                // SetFormation filled view i from player i.
                int pvI = playerViews.IndexOf(pv);
                var player = concreteFormation.OnFieldPlayers[pvI];

                onPlayerSelected?.Invoke(player);
            }
        }

        public IFieldView OnPlayerSelected(Action<BraceUtils.FormationPlayerItem> handler)
        {
            onPlayerSelected = handler;

            return this;
        }

        public IFieldView RemoveSelection(int playerId)
        {
            // An id that is not found among the on-field players leaves all icons unchanged.
            if (concreteFormation.TryGetPlayer(playerId, out var player,
                                               onlyOnField: true))
            {
                int i = concreteFormation.OnFieldPlayers.IndexOf(player);
                playerViews[i].SetIcon(BraceIcons.fa_circle);
            }

            return this;
        }

        public IFieldView RemoveSelections()
        {
            // All eleven views are reset, including any not placed by the current formation.
            foreach (PlayerView pv in playerViews)
                pv.SetIcon(BraceIcons.fa_circle);

            return this;
        }

        public IFieldView SetClickIcon(BraceIcons icon)
        {
            clickIcon = icon;

            return this;
        }
    }


    /// <summary>
    /// An absolute layout with a grid covering the whole view, holding the icon above the surname,
    /// plus a small card marker on top.
    /// </summary>
    public class PlayerView : AbsoluteLayout
    {
        private Image icon;
        private BraceIcons currentIcon;
        private string iconColor;

        public TapGestureRecognizer TapGesture
        {
            get; set;
        }

        private Label nameLabel;

        private Image cardIcon;


        public PlayerView()
        {
            Padding = Dimensions.PLAYER_VIEW_PADDING;

            Grid grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(),
                    new RowDefinition(),
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(),
                }
            };

            Add(grid);

            // The All flags with a size of 1 by 1 make the grid fill the whole player view.
            SetLayoutFlags((IView)grid, AbsoluteLayoutFlags.All);
            SetLayoutBounds((IView)grid, new Microsoft.Maui.Graphics.Rect(1, 1, 1, 1));

            icon = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill
            };

            grid.Add(icon,
                column: 0,
                row: 0
                );

            nameLabel = GuiUtils.CreateBaseLabel();
            nameLabel.HorizontalTextAlignment = TextAlignment.Center;
            nameLabel.FontSize = Dimensions.PLAYER_VIEW_TEXT_SIZE;
            nameLabel.LineBreakMode = LineBreakMode.NoWrap;
            nameLabel.HorizontalOptions = LayoutOptions.Center;
            nameLabel.MaxLines = 1;
            nameLabel.VerticalOptions = LayoutOptions.Fill;
            // Fill replaces the Center set earlier, so the name is centred by
            // HorizontalTextAlignment.
            nameLabel.HorizontalOptions = LayoutOptions.Fill;

            grid.Add(nameLabel,
                column: 0,
                row: 1
                );

            cardIcon = new Image
            {
                Source = GuiUtils.CreateIcon(BraceIcons.fa_square, 30),
                IsVisible = false,
            };
            Add(cardIcon);
            SetLayoutFlags((IView)cardIcon, AbsoluteLayoutFlags.PositionProportional);
            // The marker's position is proportional (near the top right), but its 20 by 20 size is
            // in absolute units.
            SetLayoutBounds((IView)cardIcon, new Microsoft.Maui.Graphics.Rect(0.9, 0.2, 20, 20));

            TapGesture = new TapGestureRecognizer();

            GestureRecognizers.Add(TapGesture);
        }

        public void SetInfo(BraceUtils.FormationPlayerItem p)
        {
            // A position outside these four keeps the colour from the previous call.
            if (p.Position == BraceUtils.Positions.Goalkeeper)
                iconColor = "#3377ff";
            else if (p.Position == BraceUtils.Positions.Defender)
                iconColor = "#cccc00";
            else if (p.Position == BraceUtils.Positions.Midfielder)
                iconColor = "#99cc00";
            else if (p.Position == BraceUtils.Positions.Forward)
                iconColor = "#a82424";

            // The colour is assigned only when it differs, which avoids needless updates to the
            // image source.
            if ((icon.Source as FontImageSource).Color !=
                Microsoft.Maui.Graphics.Color.FromArgb(iconColor))
            {
                (icon.Source as FontImageSource).Color = Microsoft.Maui.Graphics.Color.FromArgb(
                    iconColor);
            }

            // Red takes precedence, so a player booked both red and yellow shows the red card
            // colour.
            if (p.IsRedBooked)
            {
                cardIcon.IsVisible = true;
                (cardIcon.Source as FontImageSource).Color = Microsoft.Maui.Graphics.Color.FromArgb(
                    "#e63900");
            }
            else if (p.IsYellowBooked)
            {
                cardIcon.IsVisible = true;
                (cardIcon.Source as FontImageSource).Color = Microsoft.Maui.Graphics.Color.FromArgb(
                    "#cccc00");
            }
            else
                cardIcon.IsVisible = false;

            if (nameLabel.Text != p.Surname)
                nameLabel.Text = p.Surname;
        }

        public void SetIcon(BraceIcons icon)
        {
            // The first call creates a source at size 40 but does not set a colour; SetInfo adds
            // the colour afterwards.
            if (this.icon.Source == null)
            {
                this.icon.Source = GuiUtils.CreateIcon(icon, 40);
                currentIcon = icon;
                return;
            }

            if (currentIcon != icon)
            {
                // A new image source would lose the position colour, so it is copied across. This
                // lets the click icon keep the player's colour, and passing the current icon again
                // does nothing.
                var iconColor = (this.icon.Source as FontImageSource).Color;

                this.icon.Source = GuiUtils.CreateIcon(icon, 40);
                (this.icon.Source as FontImageSource).Color = iconColor;

                currentIcon = icon;
            }
        }
    }
}
