/*
 * Supplies a page title and a fixed four-slide carousel about the benefits of drinking water. It
 * uses Arabic text when the thread culture is ar-SA and English otherwise. All content is built
 * once in the constructor; nothing is fetched, and no change notifications are raised afterwards.
 */
namespace DravaRex.ViewModel
{
    using DravaRex.Models;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    using Plugin.Connectivity;

    using Xamarin.Forms;

    internal class WaterBenefitViewModel
    {
        /// <summary>
        /// Set at declaration, before the constructor body runs, so the list exists even if the
        /// body fails partway and its exception is swallowed.
        /// </summary>
        public List<SlideShow> slideShow { get; set; } = new List<SlideShow>();
        public string Title { get; set; }
        /// <summary>
        /// Label_WaterBenefit_Welcome1 to 4 and HorizontalAlignment are never set in this class and
        /// keep their defaults unless a caller assigns them.
        /// </summary>
        public string Label_WaterBenefit_Welcome1 { get; set; }
        public string Label_WaterBenefit_Welcome2 { get; set; }
        public string Label_WaterBenefit_Welcome3 { get; set; }
        public string Label_WaterBenefit_Welcome4 { get; set; }
        public TextAlignment HorizontalAlignment { get; set; }

        public WaterBenefitViewModel ()
        {
            try
            {
                // Each slide gets its image name before the language branch, so both languages
                // show the same images in the same order: yoga, fitness, swimming, volleyball.
                SlideShow sd1 = new SlideShow();
                SlideShow sd2 = new SlideShow();
                SlideShow sd3 = new SlideShow();
                SlideShow sd4 = new SlideShow();

                sd1.Photo_url = "yoga.svg";
                sd2.Photo_url = "fitness.svg";
                sd3.Photo_url = "swimming.svg";
                sd4.Photo_url = "volleyball.svg";
               

                // Each slide gets only one text field: Text_en under any culture other than ar-SA,
                // Text_ar under ar-SA. A view must therefore read the field that matches the
                // culture. Each text is a heading, a blank line, then the body.
                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    Title = "Water Benefits";
                    sd1.Text_en = "HELPS IMPROVE THE WORKING MOOD OF THE PERSON\n\nResearch shows that mild droughts(less than 1 % to 2 % water level) can negatively affect mood and ability to think. A small study of 25 women published in nutrition journal found that dryness of the body can negatively affect the mood of a person";                   
                    slideShow.Add(sd1);
                    sd2.Text_en = "GETTING RID OF DIFFERENT TYPES OF HEADACHES\n\nIf you have a headache or migraine the first you can do is get some rest and drink plenty of water.Headaches and migraines are often caused by dehydration.";
                    slideShow.Add(sd2);
                    sd3.Text_en = "MAINTAINS HEALTHY SKIN\n\nThe water maintains the body and improves the flow of blood, which makes the appearance younger and healthier skin and helps to renew skin tissue";
                    slideShow.Add(sd3);
                    sd4.Text_en = "MAINTAIN KIDNEYS\n\nDrinking water helps to relax the kidneys from fatigue and make them perform their functions to the fullest";
                    slideShow.Add(sd4);
                }
                else
                {
                    Title = "فوائد شرب الماء";
                    sd1.Text_ar = "يساعد فى تحسين المزاج العامل للشخص\n\nتشير الأبحاث إلى أن الجفاف الخفيف(أقل من 1 الى 2 % من مستوى الماء عن المستوى الأمثل) يمكن أن يؤثر سلبا على المزاج العام والقدرة على التفكيركما وجدت دراسة صغيرة أجريت على 25 امرأة ونشرت في مجلة التغذية أن جفاف الجسم يمكنه أن يؤثر سلبا على المزاج العام";
                    slideShow.Add(sd1);
                    sd2.Text_ar = "التخلص من الصداع بانواعة المختلفة\n\nإذا كان لديك صداع أو الصداع النصفي وأول ما يمكنك القيام به للحصول على بعض الراحة وشرب الكثير من الماء. وغالبا ما تسبب الصداع والصداع النصفي بسبب الجفاف .";
                    slideShow.Add(sd2);
                    sd3.Text_ar = "يحافظ على بشرة صحية\n\nالماء يحافظ على الجسم ويحسن من تدفق الدم والذي يجعل المظهر أصغر سنا وأكثر صحة للجلد و يساعد على تجديد أنسجة الجلد";
                    slideShow.Add(sd3);
                    sd4.Text_ar = "الحفاظ على الكلى\n\nيساعد شرب الماء فى اراحة الكلى من التعب وجعلها تقوم بوظائفها على اكمل وجه";
                    slideShow.Add(sd4);
                }




            }
            catch(Exception _Ex)
            {

            }

       }
    }
}
