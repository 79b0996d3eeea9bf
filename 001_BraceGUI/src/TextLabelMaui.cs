/*
 * Shows localized lines of white text, one per line, growing as AddLine is called.
 */
using BraceUtils;
using BraceVisualConcept;
using System;

namespace BraceGUI
{
    public class TextLabelMaui : ViewElementMaui, ITextLabel
    {
        private Label label;

        public TextLabelMaui()
        {
            label = new Label()
            {
                Padding = 5,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                Text = string.Empty,
                TextColor = Color.FromArgb("#ffffff")
            };


            Content = label;
        }

        /// <summary>
        /// The first line sets the text directly, and later lines are appended after a newline.
        /// Each line is a localization key.
        /// </summary>
        public ITextLabel AddLine (string line)
        {
            if (String.IsNullOrEmpty(label.Text))
                label.Text = Localization.GetText(line);
            else
                label.Text += "\n" + Localization.GetText(line);

            return this;
        }
    }
}
