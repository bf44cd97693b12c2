// Stand-in for the Plugin.Share package (not served here): a phone opens its share sheet; this
// prints the message, with only the members the app calls.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }
}

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static ShareImplementation Current { get; } = new ShareImplementation();
    }

    public class ShareImplementation
    {
        public Task Share(ShareMessage message)
        {
            Console.WriteLine("[share] " + message.Title + ": " + message.Text + " " + message.Url);
            return Task.CompletedTask;
        }
    }
}
