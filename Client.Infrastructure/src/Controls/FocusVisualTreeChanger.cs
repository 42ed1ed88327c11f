/*
 * Adds an attached boolean, IsChanged, that clears focus visual styles. The property inherits down
 * the element tree, so setting it on a container also reaches its descendants. The change callback
 * sets FocusVisualStyle to null on every element or content element that gets the value true.
 */
namespace Client.Infrastructure.Controls
{
    using System.Windows;

    public class FocusVisualTreeChanger
    {
        public static bool GetIsChanged(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsChangedProperty);
        }

        public static void SetIsChanged(DependencyObject obj, bool value)
        {
            obj.SetValue(IsChangedProperty, value);
        }

        public static readonly DependencyProperty IsChangedProperty =
            DependencyProperty.RegisterAttached("IsChanged", typeof(bool), typeof(FocusVisualTreeChanger),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits,
            new PropertyChangedCallback(IsChangedCallback)));

        private static void IsChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Comparing against boxed true skips false and null; setting the value back to false
            // does not restore any focus style.
            if (true.Equals(e.NewValue))
            {
                // Content elements are tried first and return early; anything that is neither kind
                // is left unchanged.
                FrameworkContentElement fce = d as FrameworkContentElement;

                if (fce != null)
                {
                    fce.FocusVisualStyle = null;
                    return;
                }

                FrameworkElement fe = d as FrameworkElement;

                if (fe != null)
                {
                    fe.FocusVisualStyle = null;
                }
            }
        }
    }
}
