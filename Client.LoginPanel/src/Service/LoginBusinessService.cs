/*
 * Holds login state that the client shares: the user, the domain list, the current and selected
 * domains, and the typed credentials. Changes to the user and to either domain raise their events
 * synchronously, after the new value is stored. Handlers therefore read the new state through the
 * properties. The credential properties are plain storage and raise nothing.
 */
using System;
using System.Collections.ObjectModel;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;

namespace Client.LoginPanel.Service
{
    /// <summary>
    /// The logged-in user, the teaching domains and the one chosen, and the user name and password
    /// typed in the login panel.
    /// </summary>
    public class LoginBusinessService : ILoginBusinessService
    {
        /// <summary>
        /// Two separate slots. Nothing here copies one to the other, so the current and selected
        /// domains can differ.
        /// </summary>
        private ReignViewModel _currentRegin;
        private ReignViewModel _selectedReign;

        public LoginBusinessService()
        {
            // Created once, and the setter is private. Callers fill or clear this same collection
            // rather than replacing it, so anything holding the collection keeps seeing the live
            // list.
            Reigns = new ObservableCollection<ReignViewModel>();
        }

        public event EventHandler NewUserLogIn;
        public event EventHandler UserLogOut;
        public event EventHandler CurrentReignChanged;
        public event EventHandler SelectedReignChanged;

        public UserInfoViewModel CurrentUser { get; private set; }

        public ObservableCollection<ReignViewModel> Reigns { get; private set; }

        public string InputUserName { get; set; }

        public string InputPassword { get; set; }

        /// <summary>
        /// A user raises NewUserLogIn; null logs the current user out and raises UserLogOut.
        /// </summary>
        public void SetCurrentUser(UserInfoViewModel user)
        {
            CurrentUser = user;
            // The single argument decides which event fires: a non-null user raises NewUserLogIn
            // and null raises UserLogOut. Copying the delegate to a local means the null check and
            // the call use the same value.
            var handler = user != null ? NewUserLogIn : UserLogOut;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public ReignViewModel CurrentRegin
        {
            get { return _currentRegin; }
            set
            {
                // There is no equality check, so assigning the domain already held still raises
                // CurrentReignChanged.
                _currentRegin = value;
                if (CurrentReignChanged != null)
                {
                    CurrentReignChanged(this, EventArgs.Empty);
                }
            }
        }

        public ReignViewModel SelectedReign
        {
            get { return _selectedReign; }
            set
            {
                // Like CurrentRegin, every assignment raises SelectedReignChanged, including one
                // of the same value or of null.
                _selectedReign = value;
                if (SelectedReignChanged != null)
                {
                    SelectedReignChanged(this, EventArgs.Empty);
                }
            }
        }
    }
}
