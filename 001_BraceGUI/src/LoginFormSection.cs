/*
 * Builds a width-capped login card: a dark header band holding a logo sits above a padded content
 * stack, and callers fill that stack through AddChild. SetTitle and SetIcon change nothing and
 * just return the section, so fluent call chains still compile and run.
 */
using System.Collections.Generic;
using BraceVisualConcept;
using BraceUtils;
using BraceServerInterface;
using Microsoft.Maui.Controls;
using static Microsoft.Maui.ApplicationModel.Permissions;
using Microsoft.Maui.Graphics;

namespace BraceGUI
{
    public class LoginFormSection : ViewElementMaui, ISectionBlock
    {
        /// <summary>
        /// Every child passed to AddChild, in the order it was added.
        /// </summary>
        private List<IViewElement> children;
        private VerticalStackLayout stack;
        private VerticalStackLayout contentStack;
        public LoginFormSection()
        {
            SemanticProperties.SetDescription(this, "Login form");
            AutomationProperties.SetName(this, "Login form");
            BackgroundColor = Colors.Transparent;
            MaximumWidthRequest = Dimensions.LOGIN_FORM_MAX_WIDTH;

            var card = GuiUtils.CreateCardView();
            card.HorizontalOptions = LayoutOptions.Fill;
            card.Padding = 0;
            // The card's 340 cap is below the section's 400 cap, so the card's limit is the width
            // that shows.
            card.MaximumWidthRequest = 340;


            var mainSection = new VerticalStackLayout();
            mainSection.HorizontalOptions = LayoutOptions.Fill;
            // 180 is the 140-high logo plus 20 of padding above and below.
            mainSection.HeightRequest = 180;
            mainSection.Padding = 20;
            mainSection.BackgroundColor = Color.FromArgb("#004d44");

            var logo = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 140,
                Source = ImageSource.FromFile("brace_icon_2_dark.png")
            };          
            mainSection.Add(logo);
            contentStack = new VerticalStackLayout 
            { 
                HorizontalOptions = LayoutOptions.Fill, 
                Padding=20,
                BackgroundColor=Colors.Transparent
            };
            stack = new VerticalStackLayout();
            stack.Add(mainSection);
            stack.Add(contentStack);
           
            card.Content = stack;
            children = new List<IViewElement>();            
            
            
            Content = card;
        }

        public ISectionBlock SetTitle(string title)
        {
            return this;
        }

        public ISectionBlock SetIcon(BraceIcons icon)
        {
            return this;
        }

        public ISectionBlock AddChild(IViewElement child)
        {
            // The child is listed before the cast below, so a child that is not a ViewElementMaui
            // ends up in the list but not on screen when the cast throws.
            children.Add(child);
            contentStack.Add((ViewElementMaui)child);
            ((ViewElementMaui)child).HorizontalOptions = LayoutOptions.Fill;
            return this;
        }


    }
}
