/*
 * Picks grid column indices and a text alignment once, at construction, from the current thread
 * culture, for a page to bind to.
 */
using System;
using System.Threading;
using Xamarin.Forms;

namespace DravaRex.ViewModel
{
    class ItemsPageViewModel
    {

        public int Grid_C0 { get; set; }
        public int Grid_C1 { get; set; }
        public TextAlignment HorizontalAlignment { get; set; }

        public ItemsPageViewModel()
        {
            try
            {

                // Cultures other than ar-SA put C0 in column 1 and C1 in column 0 with Start
                // alignment. ar-SA swaps the columns and uses End alignment.
                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    Grid_C0 = 1;
                    Grid_C1 = 0;
                    HorizontalAlignment = TextAlignment.Start;

                }
                else
                {

                    Grid_C0 = 0;
                    Grid_C1 = 1;
                    HorizontalAlignment = TextAlignment.End;

                }
            }
            catch (Exception ex)
            {
            }
        }

    }
}
