// Stand-in for AxShockwaveFlashObjects.AxShockwaveFlash, the Windows Forms wrapper of the Flash ActiveX player.
// It cannot play Flash: it is a plain control that shows which movie it was given, so the presenter that
// hosts it works without the ActiveX control.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    public class AxShockwaveFlash : UserControl, ISupportInitialize
    {
        private readonly Label _text;
        private string _movie;
        private bool _initializing;
        private bool _stopped;

        public AxShockwaveFlash()
        {
            _text = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                AutoSize = false
            };
            Controls.Add(_text);
            UpdateText();
        }

        /// <summary>The path or URL of the movie; setting it "loads" it (shows it), null clears it.</summary>
        [DefaultValue(null)]
        public string Movie
        {
            get { return _movie; }
            set
            {
                _movie = value;
                _stopped = false;
                UpdateText();
            }
        }

        /// <summary>Stops the movie (here: marks it as stopped).</summary>
        public void Stop()
        {
            _stopped = true;
            UpdateText();
        }

        public void BeginInit()
        {
            _initializing = true;
        }

        public void EndInit()
        {
            _initializing = false;
            UpdateText();
        }

        private void UpdateText()
        {
            if (_initializing || _text.IsDisposed)
            {
                return;
            }

            if (string.IsNullOrEmpty(_movie))
            {
                _text.Text = "Flash Player (stand-in): no movie";
            }
            else
            {
                _text.Text = "Flash Player (stand-in) cannot play Flash here." + "\r\n"
                             + (_stopped ? "Stopped: " : "Movie: ") + _movie;
            }
        }
    }
}
