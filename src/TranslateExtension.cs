using System;
using System.Reflection;
using System.Resources;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DravaRex
{
    /// <summary>
    /// {resource:Translate Key}: the text of Key in Resources/AppResources for the thread's
    /// culture, Arabic for "ar-SA" and English otherwise.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        private static readonly ResourceManager resources =
            new ResourceManager("DravaRex.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return resources.GetString(Text, Thread.CurrentThread.CurrentCulture);
        }
    }
}
