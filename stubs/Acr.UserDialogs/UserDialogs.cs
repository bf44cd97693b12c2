// Stand-in for the Acr.UserDialogs package (not served here). A phone shows these dialogs over
// the app; this prints them, with only the members the app calls.
using System;

namespace Acr.UserDialogs
{
    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public void ShowLoading(string title = null, object maskType = null)
        {
            Console.WriteLine("[loading] " + title);
        }

        public void HideLoading()
        {
        }

        public void Toast(string message, TimeSpan? dismissTimer = null)
        {
            Console.WriteLine("[toast] " + message);
        }
    }
}
