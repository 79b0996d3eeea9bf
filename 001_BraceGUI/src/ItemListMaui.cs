/*
 * Shows a list of items as a single-column grid of card rows, each 120 high, with one cell per
 * item built from an ItemLayout that a caller-supplied function makes from the item. The first
 * SetList call builds every cell. Later calls reuse the existing cells by position, updating them
 * and trimming or appending so the cell count matches the new list. Cells raise Tapped and
 * LeftSwiped. The list maps the sender back to its position in cells and reads the item at that
 * same position in actualList, so the two lists must stay parallel. The setters return this for
 * chaining, and SetLayoutBuilder must be called before SetList or Update, since both invoke the
 * generator.
 */
using BraceVisualConcept;
using BraceUtils;
using Microsoft.Maui.Layouts;

namespace BraceGUI
{
	public class ItemListMaui<T> : ViewElementMaui, IItemList<T> where T : Item
	{
		/// <summary>
		/// Has a single column; one 120-high row is added or removed in step with each cell.
		/// </summary>
		private Grid tableView;
		/// <summary>
		/// Holds a copy of the last list given to SetList, so later changes to the caller's list
		/// cannot shift indices. It stays null until the first SetList, and that null is how
		/// SetList tells a first build from a resync.
		/// </summary>
		private List<T> actualList;
		private Func<T, ItemLayout<T>> layoutGenerator;
		/// <summary>
		/// cells[i] always displays actualList[i]; the tap and swipe handlers rely on this pairing.
		/// </summary>
		private List<MyCell> cells;
		private Action<T> onItemTapped;
		private Action<T> onItemLeftSwipedHandler;

		public ItemListMaui()
		{
			SemanticProperties.SetDescription(this, "Scrolling list");
			AutomationProperties.SetName(this, "Scrolling list");
			BackgroundColor = Colors.Transparent;
			Padding = new Thickness(5, 10);

			tableView = new Grid
			{
				ColumnDefinitions = new ColumnDefinitionCollection()
				{
					new ColumnDefinition()
				},
				RowDefinitions = new RowDefinitionCollection()
			};
			tableView.HorizontalOptions = LayoutOptions.Fill;
			tableView.VerticalOptions = LayoutOptions.Fill;
			Content = tableView;
		}

		public IItemList<T> SetList(List<T> list)
		{
			// On the first call, every cell and row is built from scratch.
			if (actualList == null)
			{
				actualList = new List<T>(list);

				cells = new List<MyCell>();
				foreach (T item in list)
				{
					MyCell cell = new MyCell(layoutGenerator(item));
					cell.LeftSwiped += OnLeftSwiped;
					cell.Tapped += OnTapped;
					cells.Add(cell);
				}

				// Rows are added in a second pass. IndexOf returns each distinct cell's position,
				// so cell i lands in row i.
				foreach (MyCell cell in cells)
				{
					tableView.RowDefinitions.Add(new RowDefinition(120));
					tableView.Add(cell, 0, cells.IndexOf(cell));
				}
			}
			else
			{
				// Shrinking, e.g. 5 items to 3: cells 0–2 get new layouts, cells 3 and 4 leave the
				// grid, the last two row definitions are dropped, and RemoveRange(3, 2) trims
				// cells.
				if (actualList.Count > list.Count)
				{
					for (int i = 0; i < list.Count; i++)
					{
						cells[i].Update(layoutGenerator(list[i]));
					}

					for (int i = list.Count; i < actualList.Count; i++)
					{
						tableView.Remove(cells[i]);
					}
					// Rows are removed from the end because the surviving cells occupy rows 0 to
					// list.Count - 1.
					for (int i = list.Count; i < actualList.Count; i++)
					{
						tableView.RowDefinitions.RemoveAt(tableView.RowDefinitions.Count - 1);
					}

					cells.RemoveRange(list.Count, (actualList.Count - list.Count));
					actualList = new List<T>(list);
				}
				else if (actualList.Count < list.Count)
				{
					// Growing, e.g. 2 items to 4: cells 0 and 1 are updated, then new cells are
					// created and placed in rows 2 and 3.
					for (int i = 0; i < actualList.Count; i++)
					{
						cells[i].Update(layoutGenerator(list[i]));
					}

					for (int i = actualList.Count; i < list.Count; i++)
					{
						MyCell newCell = new MyCell(layoutGenerator(list[i]));
						newCell.LeftSwiped += OnLeftSwiped;
						newCell.Tapped += OnTapped;
						cells.Add(newCell);
						cells[i].Update(layoutGenerator(list[i]));
						tableView.RowDefinitions.Add(new RowDefinition(120));
						tableView.Add(newCell, 0, i);
					}

					actualList = new List<T>(list);
				}
				else
				{
					// Same count: actualList must be replaced before Update, because Update reads
					// it to regenerate every cell's layout.
					actualList = new List<T>(list);
					Update();
				}
			}

			return this;
		}

		public List<T> GetList()
		{
			return actualList;
		}

		/// <summary>
		/// Regenerates each item's layout; cells whose layout compares equal skip redrawing in
		/// MyCell.Update.
		/// </summary>
		public IItemList<T> Update()
		{
			for (int i = 0; i < actualList.Count; i++)
			{
				cells[i].Update(layoutGenerator(actualList[i]));
			}
			return this;
		}

		public IItemList<T> SetLayoutBuilder(Func<T, ItemLayout<T>> generator)
		{
			layoutGenerator = generator;
			return this;
		}

		public IItemList<T> OnItemSelected(Action<T> handler)
		{
			onItemTapped = handler;
			return this;
		}

		public IItemList<T> OnItemLeftSwiped(Action<T> handler)
		{
			onItemLeftSwipedHandler = handler;
			return this;
		}

		private void OnLeftSwiped(object obj, EventArgs e)
		{
			// Acts only while handlersEnabled is true; the sender's position in cells picks the
			// matching item in actualList.
			if (handlersEnabled)
			{
				MyCell c = (MyCell)obj;
				int index = cells.IndexOf(c);
				T item = actualList[index];
				onItemLeftSwipedHandler(item);
			}
		}

		private void OnTapped(object obj, EventArgs e)
		{
			// Same lookup as OnLeftSwiped, but forwards the item to the tap handler.
			if (handlersEnabled)
			{
				MyCell c = (MyCell)obj;
				int index = cells.IndexOf(c);
				T item = actualList[index];
				onItemTapped(item);
			}
		}


		/// <summary>
		/// A 120-high absolute layout holding a card with an 80-wide image or icon column spanning
		/// two rows, the title in row 0, and either a second title or a banner strip in row 1. A
		/// count circle and an optional side button sit in the top-right corner.
		/// </summary>
		private class MyCell: AbsoluteLayout
		{
			private Label title1;
			private Label title2;
			private Border alert;
			private MyRoundImage roundImage;
			private Grid bannersStack;
			private Grid innerGrid;
			private MyRoundImage roundSwipeImage;

			/// <summary>
			/// Last layout applied; NoNeedToUpdate compares against it, and Update compares old and
			/// new values before replacing it.
			/// </summary>
			private ItemLayout<T> actualLayout;

			/// <summary>
			/// Raised when the side button is tapped; the code attaches no swipe gesture.
			/// </summary>
			public EventHandler LeftSwiped { get; set; }

			public EventHandler Tapped { get; set; }

			public MyCell(ItemLayout<T> layout)
			{
				actualLayout = layout;

				HeightRequest = 120;
				HorizontalOptions = LayoutOptions.Fill;

				Border card = GuiUtils.CreateCardView();
				innerGrid = new Grid()
				{
					ColumnDefinitions = new ColumnDefinitionCollection()
					{
						new ColumnDefinition() { Width = 80 },
						new ColumnDefinition()
					},
					RowDefinitions = new RowDefinitionCollection()
					{
						new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
						new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) }
					}
				};
				card.Content = innerGrid;

				roundImage = new MyRoundImage(60, 0, "#4d4d4d");

				// An image takes precedence over an icon; when neither is visible, the round slot
				// stays empty.
				if(layout.ImageVisible)
				{
					roundImage.SetImage(GuiUtils.GetImageSourceFromByteArray(layout.Image));
					roundImage.HideIcon();
					roundImage.HideBorder();
				}
				else if(layout.IconVisible)
				{
					var icon = GuiUtils.CreateIcon(layout.Icon, Dimensions.LIST_ITEM_ICON_SIZE);
					icon.Color = Color.FromArgb(layout.IconColor);
					roundImage.SetIcon(icon);
					roundImage.ShowIcon();
					roundImage.ClearImage();
				}

				roundImage.VerticalOptions = LayoutOptions.Center;
				roundImage.HorizontalOptions = LayoutOptions.Start;
				Grid.SetRowSpan(roundImage, 2);
				Grid.SetColumn(roundImage, 0);
				innerGrid.Add(roundImage);

				title1 = GuiUtils.CreateBaseLabel(true, false, false);
				title1.HorizontalOptions = LayoutOptions.Fill;
				title1.VerticalOptions = LayoutOptions.Fill;
				title1.VerticalTextAlignment = TextAlignment.Center;
				title1.HorizontalTextAlignment = TextAlignment.Start;
				title1.MaxLines = 1;
				title1.Text = layout.Title;
				innerGrid.Add(title1, 1, 0);

				// Row 1 shows either the second title or the banners, never both.
				if(layout.Title2Visible)
				{
					CreateTitle2(layout);
				}
				else if (layout.Banners.Count > 0)
				{
					CreateBannerStack(layout);
				}

				Add(card);
				// With All flags every value is proportional, so x 0 and width 1 span the full
				// width and y 0.5 centres the card vertically.
				SetLayoutBounds((IView)card, new Rect(0, 0.5, 1, 100));
				SetLayoutFlags((IView)card, AbsoluteLayoutFlags.All);

				alert = GuiUtils.CreateAlert(layout.CircleText, layout.CircleColor);
				Add(alert);
				// Only the position is proportional: (1, 0) puts the 40 by 40 circle in the
				// top-right corner.
				SetLayoutBounds((IView)alert, new Rect(1, 0, 40, 40));
				SetLayoutFlags((IView)alert, AbsoluteLayoutFlags.PositionProportional);

				alert.IsVisible = false;

				if (layout.CircleVisible)
				{
					alert.IsVisible = true;
				}

				if(layout.WithLeftSwipe)
				{
					CreateSwipeImage(layout);
				}

				// A tap anywhere on the cell raises Tapped.
				TapGestureRecognizer t = new TapGestureRecognizer();
				t.Tapped += (sender, e) =>
				{
					Tapped?.Invoke(this, e);
				};
				GestureRecognizers.Add(t);
			}

			private void CreateSwipeImage(ItemLayout<T> layout)
			{
				roundSwipeImage = new MyRoundImage(40, 0, layout.BottomBackgroudColor);
				roundSwipeImage.SetIcon(GuiUtils.CreateIcon(layout.BottomIcon, 40));
				roundSwipeImage.ShowIcon();
				roundSwipeImage.HideBorder();
				TapGestureRecognizer r = new TapGestureRecognizer();
				r.Tapped += (sender, e) =>
				{
					LeftSwiped?.Invoke(this,e);
				};
				roundSwipeImage.GestureRecognizers.Add(r);
				Add(roundSwipeImage);
				// Uses the same bounds as the alert circle, so both share the top-right corner.
				SetLayoutBounds((IView)roundSwipeImage, new Rect(1, 0, 40, 40));
				SetLayoutFlags((IView)roundSwipeImage, AbsoluteLayoutFlags.PositionProportional);
			}

			private void CreateTitle2(ItemLayout<T> layout)
			{
				title2 = GuiUtils.CreateBaseLabel(false, false, false);
				title2.HorizontalOptions = LayoutOptions.Fill;
				title2.VerticalOptions = LayoutOptions.Fill;
				title2.VerticalTextAlignment = TextAlignment.Center;
				title2.HorizontalTextAlignment = TextAlignment.Start;
				title2.MaxLines = 1;
				title2.Text = layout.Title2;
				innerGrid.Add(title2, 1, 1);
			}

			private void CreateBannerStack(ItemLayout<T> layout)
			{
				bannersStack = new Grid()
				{
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					ColumnDefinitions = new ColumnDefinitionCollection(),
					RowDefinitions = new RowDefinitionCollection()
					{
						new RowDefinition()
					}
				};

				innerGrid.Add(bannersStack, 1, 1);

				// Each banner gets an equal star-width column. BannerColors[i] colours Banners[i],
				// so BannerColors needs at least as many entries as Banners.
				for (int i = 0; i < layout.Banners.Count; i++)
				{
					var banner = GuiUtils.CreateBanner(layout.Banners[i], layout.BannerColors[i]);
					bannersStack.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
					banner.VerticalOptions = LayoutOptions.Fill;
					banner.HorizontalOptions = LayoutOptions.Fill;
					banner.Margin = new Thickness(2, 0);
					bannersStack.Add(banner, i, 0);
				}
			}

			/// <summary>
			/// Returns true only when every displayed property matches. The first difference
			/// returns false, banner lists are compared element by element, and a null list equals
			/// only another null.
			/// </summary>
			private bool NoNeedToUpdate(ItemLayout<T> layout)
			{
				if(actualLayout.Title != layout.Title)
				{
					return false;
				}

				if (actualLayout.Title2 != layout.Title2)
				{
					return false;
				}

				if (!actualLayout.Title2Visible.Equals(layout.Title2Visible))
				{
					return false;
				}

				if (actualLayout.Banners == null)
				{
					if (layout.Banners != null)
					{
						return false;
					}
				}
				else if (layout.Banners == null)
				{
					return false;
				}
				else
				{
					if (actualLayout.Banners.Count != layout.Banners.Count)
					{
						return false;
					}
					for (int i = 0; i < actualLayout.Banners.Count; i++)
					{
						if (actualLayout.Banners[i] != layout.Banners[i])
						{
							return false;
						}
					}
				}

				if (actualLayout.BannerColors == null)
				{
					if(layout.BannerColors != null)
					{
						return false;
					}
				}
				else if (layout.BannerColors == null)
				{
					return false;
				}
				else
				{
					if (actualLayout.BannerColors.Count != layout.BannerColors.Count)
					{
						return false;
					}
					for (int i = 0; i < actualLayout.BannerColors.Count; i++)
					{
						if (actualLayout.BannerColors[i] != layout.BannerColors[i])
						{
							return false;
						}
					}
				}

				if (!actualLayout.Icon.Equals(layout.Icon))
				{
					return false;
				}

				if (actualLayout.IconColor != layout.IconColor)
				{
					return false;
				}

				if (!actualLayout.IconVisible.Equals(layout.IconVisible))
				{
					return false;
				}

				if (actualLayout.Image == null)
				{
					if (layout.Image != null)
					{
						return false;
					}
				}
				else if (!actualLayout.Image.Equals(layout.Image))
				{
					return false;
				}

				if (!actualLayout.ImageVisible.Equals(layout.ImageVisible))
				{
					return false;
				}

				if (!actualLayout.WithLeftSwipe.Equals(layout.WithLeftSwipe))
				{
					return false;
				}

				if (actualLayout.BottomBackgroudColor != layout.BottomBackgroudColor)
				{
					return false;
				}

				if (!actualLayout.BottomIcon.Equals(layout.BottomIcon))
				{
					return false;
				}

				if (actualLayout.BottomIconColor != layout.BottomIconColor)
				{
					return false;
				}

				if (!actualLayout.CircleVisible.Equals(layout.CircleVisible))
				{
					return false;
				}

				if (actualLayout.CircleText != layout.CircleText)
				{
					return false;
				}
				if (actualLayout.CircleColor != layout.CircleColor)
				{
					return false;
				}

				return true;
			}

			/// <summary>
			/// Skips all work when nothing changed. Otherwise it reapplies each part of the cell,
			/// and actualLayout is replaced only at the end because several branches compare old
			/// against new values.
			/// </summary>
			public void Update(ItemLayout<T> layout)
			{
				if (NoNeedToUpdate(layout))
				{
					return;
				}

				title1.Text = layout.Title;

				// The circle's text and colour are refreshed only when it is shown; a hidden
				// circle keeps its old values.
				if (layout.CircleVisible)
				{
					alert.IsVisible = true;
					(alert.Content as Label).Text = layout.CircleText;
					alert.BackgroundColor = Color.FromArgb(layout.CircleColor);
				}
				else
				{
					alert.IsVisible = false;
				}

				if(layout.ImageVisible)
				{
					roundImage.HideIcon();
					roundImage.HideBorder();
					// actualLayout still holds the previous layout here, because it is replaced
					// only at the end of Update. This lets the image be reloaded only when it
					// changed or was not shown.
					if (actualLayout.Image != layout.Image || !actualLayout.ImageVisible)
					{
						roundImage.SetImage(GuiUtils.GetImageSourceFromByteArray(layout.Image));
					}
				}
				else if (layout.IconVisible)
				{
					roundImage.ShowIcon();
					roundImage.ClearImage();
					// A cell that has shown no icon yet has none to recolour.
					if (layout.Icon != actualLayout.Icon || roundImage.GetIconColor() == null)
					{
						var icon = GuiUtils.CreateIcon(layout.Icon, Dimensions.LIST_ITEM_ICON_SIZE);
						icon.Color = Color.FromArgb(layout.IconColor);
						roundImage.SetIcon(icon);
					}
					else
					{
						roundImage.SetIconColor(layout.IconColor);
					}
				}
				else
				{
					// Neither an image nor an icon is visible, so the slot is emptied.
					roundImage.HideIcon();
					roundImage.HideBorder();
				}

				// Swaps row 1 between the second title and the banner strip, removing whichever of
				// them no longer applies.
				if (layout.Title2Visible)
				{
					if(bannersStack != null)
					{
						innerGrid.Children.Remove(bannersStack);
						bannersStack = null;
					}
					if(title2 == null)
					{
						CreateTitle2(layout);
					}
					title2.Text = layout.Title2;

				}
				else 
				{
					if (title2 != null)
					{
						innerGrid.Children.Remove(title2);
						title2 = null;
					}
					if (bannersStack != null)
					{
						innerGrid.Remove(bannersStack);
					}
					// When the second title is hidden, the banner strip is rebuilt on every update
					// that reaches this point.
					CreateBannerStack(layout);
				}

				// The side button is rebuilt when it comes, goes or changes its look.
				if (layout.WithLeftSwipe != actualLayout.WithLeftSwipe || layout.BottomIcon != actualLayout.BottomIcon || layout.BottomBackgroudColor != actualLayout.BottomBackgroudColor)
				{
					if (roundSwipeImage != null)
						Remove(roundSwipeImage);
					roundSwipeImage = null;
					if (layout.WithLeftSwipe)
						CreateSwipeImage(layout);
				}

				// Stored last so the next NoNeedToUpdate call compares against what is now
				// displayed.
				actualLayout = layout;
			}
		}
	}
}
