// Stand-in for Xceed.Wpf.Toolkit.Zoombox.Zoombox: a content control whose content the user zooms with the
// mouse wheel (around the pointer), pans by dragging, and resets with a double click.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.Zoombox
{
    /// <summary>
    /// The stub puts a ScaleTransform followed by a TranslateTransform on its content as the
    /// RenderTransform, so a content point p is drawn at p*s + t. The wheel multiplies or divides s
    /// by 1.2, clamped to 0.1..20, and shifts t by p*(old-new) so that the point under the pointer
    /// holds still: from s = 1 at p = (100, 50), one notch up gives s = 1.2 and t = (-20, -10). A
    /// left drag under mouse capture pans. A double click or new content restores s = 1 and t = 0.
    /// </summary>
    public class Zoombox : ContentControl
    {
        private const double MinScale = 0.1;
        private const double MaxScale = 20.0;
        private const double WheelStep = 1.2;

        private readonly ScaleTransform _scale = new ScaleTransform();
        private readonly TranslateTransform _translate = new TranslateTransform();
        private readonly TransformGroup _transform = new TransformGroup();
        private Point? _dragStart;

        public Zoombox()
        {
            _transform.Children.Add(_scale);
            _transform.Children.Add(_translate);
            ClipToBounds = true;
            Background = Brushes.Transparent; // so wheel and drag reach the box outside the content too
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            var oldElement = oldContent as UIElement;
            if (oldElement != null && oldElement.RenderTransform == _transform)
            {
                oldElement.RenderTransform = Transform.Identity;
            }

            var newElement = newContent as UIElement;
            if (newElement != null)
            {
                newElement.RenderTransform = _transform;
            }

            Reset();
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            var content = Content as UIElement;
            if (content == null || e.Handled)
            {
                return;
            }

            var oldScale = _scale.ScaleX;
            var newScale = e.Delta > 0 ? oldScale * WheelStep : oldScale / WheelStep;
            newScale = Math.Max(MinScale, Math.Min(MaxScale, newScale));

            // Keep the content point under the pointer where it is: p*s + t stays the same.
            var p = e.GetPosition(content);
            _translate.X += p.X * (oldScale - newScale);
            _translate.Y += p.Y * (oldScale - newScale);
            _scale.ScaleX = newScale;
            _scale.ScaleY = newScale;
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.ClickCount == 2)
            {
                Reset();
                e.Handled = true;
                return;
            }

            if (CaptureMouse())
            {
                _dragStart = e.GetPosition(this);
                e.Handled = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragStart == null)
            {
                return;
            }

            var now = e.GetPosition(this);
            _translate.X += now.X - _dragStart.Value.X;
            _translate.Y += now.Y - _dragStart.Value.Y;
            _dragStart = now;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            EndDrag();
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            _dragStart = null;
        }

        private void EndDrag()
        {
            if (_dragStart != null)
            {
                _dragStart = null;
                ReleaseMouseCapture();
            }
        }

        private void Reset()
        {
            _scale.ScaleX = 1;
            _scale.ScaleY = 1;
            _translate.X = 0;
            _translate.Y = 0;
        }
    }
}
