/*
 * Draws a styled text label on top of an element as an adorner. The constructor builds one
 * TextBlock and registers it as the adorner's visual child. Layout measures the label at its
 * desired size, then stretches it over the whole final area the adorner layer grants.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace RENSAVIK.UI.Behaviors
{
    public class TextBlockAdorner : Adorner
    {
        private readonly TextBlock _textBlock;

        public TextBlockAdorner(UIElement adornedElement, string label, Style labelStyle)
            : base(adornedElement)
        {
            _textBlock = new TextBlock {Style = labelStyle, Text =label};
            // Without this registration the TextBlock would not be part of the visual tree.
            // GetVisualChild and VisualChildrenCount then report it as the one child.
            AddVisualChild(_textBlock);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _textBlock.Measure(constraint);
            return _textBlock.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _textBlock.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            return _textBlock;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }
    }
}
