/*
 * Builds the content of an about screen as five SlideShow pages. The language is picked once, in
 * the constructor, from the current thread culture. The constructor creates the five page objects
 * and fills either their English or their Arabic title and text fields. It then adds them to
 * slideShow in a fixed order and sets Title and HorizontalAlignment to match. Nothing changes
 * after construction and the class raises no change notifications, so a bound view sees whatever
 * the constructor left in place.
 */
using DravaRex.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using Xamarin.Forms;

namespace DravaRex.ViewModel
{
    /// <summary>
    /// Plain holder for bindable values. Because it does not implement INotifyPropertyChanged,
    /// setting a property after a view has bound it would not update the screen.
    /// </summary>
    class AboutUsViewModel
    {
        /// <summary>
        /// Page heading, set in the same culture branch that fills the pages, so it always matches
        /// their language.
        /// </summary>
        public String Title { get; set; }
        /// <summary>
        /// Initialized here so the constructor can call Add at once. After construction it holds
        /// the pages in order, first to fifth.
        /// </summary>
        public List<SlideShow> slideShow { get; set; } = new List<SlideShow>();

        public String Label_AboutUs_Welcome1 { get; set; }
        public String Label_AboutUs_Welcome2 { get; set; }
        public String Label_AboutUs_Welcome3 { get; set; }
        public String Label_AboutUs_Welcome4 { get; set; }
        public String Label_AboutUs_Welcome5 { get; set; }
        /// <summary>
        /// Start for every culture except ar-SA and End for ar-SA, so the text lines up with the
        /// reading direction of the language that was filled in.
        /// </summary>
        public TextAlignment HorizontalAlignment { get; set; }





        /// <summary>
        /// All work happens here, once. A culture change after construction is not reflected until
        /// a new instance is created.
        /// </summary>
        public AboutUsViewModel()
        {
            try
            {
                // All five pages are created before the branch, so both branches fill the same
                // objects and add them in the same order.
                SlideShow firstpage = new SlideShow();
                SlideShow secondpage = new SlideShow();
                SlideShow thirdpage = new SlideShow();
                SlideShow fourthpage = new SlideShow();
                SlideShow fifthpage = new SlideShow();
                // The test is an exact name match. ar-SA takes the Arabic branch, and any other
                // culture, including another Arabic one such as ar-EG, takes the English branch.
                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    Title = "About Nova";
                    // Only the _en title and text fields are set on this branch. The _ar fields of
                    // each page stay as the SlideShow constructor left them.
                    firstpage.Title_en = " Nova ";
                    firstpage.Text_en = "Located in Sudair Industrial City, Nova factory has an area of more than 45,000 square meters. It is equipped with state - of - the - art equipment that is innovative in the bottling water industry.\nNova water, which is characterized by its sweetness, is free of impurities.It contains all the elements needed by the body and a unique balance of important elements such as calcium, magnesium, sodium, potassium and other essential elements.\n";
                    // Each page is added right after it is filled, so the list order is the order
                    // in which a bound view receives the slides.
                    slideShow.Add(firstpage);

                    secondpage.Title_en = "Products \n";
                    secondpage.Text_en = "LEARN ABOUT OUR PRODUCTSNova water is currently produced in two containers: 200ml and 330ml, respectively.The plant has the future plan to expand the production to more packages and sizes to suit all segments and needs. \nThe factory’s advanced equipment enables to produce all the sizes required by the market, in various forms of packaging.\n";
                    slideShow.Add(secondpage);

                    thirdpage.Title_en = "Delivery Service \n";
                    thirdpage.Text_en = "WE MEET YOUR REQUIREMENTSDelegates are doing their utmost to meet your requirements in a timely manner.Just call 90000000 and you will find all the interest in your requests and delivery to you in your place and in a timely manner. \nThe capacity of the Nova fleet makes this service smooth and convenient for our customers. The fleet is spread throughout the Kingdom in order to serve you in a way that suits you.The Nova cars are equipped with hoods without access to sunlight. \nYou can apply for a permanent subscription which allows you to get our products at preferential prices and in the places you want.";
                    slideShow.Add(thirdpage);

                    fourthpage.Title_en = "QUALITY ";
                    fourthpage.Text_en = "Quality is a fundamental principle\nNova Factory is based on quality as a fundamental principle. The factory is committed to conducting strict tests on the water source and the packing equipment, as well as the various technical and administrative procedures that enable the acquisition of products according to the highest international standards in this field. \nNova water is safe and has undergone through all stages, from extraction to packaging, without any human interference. Nova water is safe and has undergone through all stages, from extraction to packaging, without any human interference. The most important procedures for water safety are the verification of applicable safety standards, the safety of equipment and various preventive measures, the application of quality control systems and programs, as well as adherence to market standards, namely the safety of transport, storage and delivery. \nNova is proud of the established safety procedures it ";
                    slideShow.Add(fourthpage);

                    fifthpage.Title_en = "COMMUNITY PROGRAMS";
                    fifthpage.Text_en = "Community responsibility \nBased on social responsibility, we are keen to participate in all programs and events of interest to our society \nWe firmly believe that we are an integral part of society, interacting with all its issues. And therefore we are keen to be an original partner within the programs that benefit our community, and reflect positively on its members.";
                    slideShow.Add(fifthpage);


                    // Start pairs with the left-to-right English text.
                    HorizontalAlignment = TextAlignment.Start;
                }
                else
                {
                    // Mirrors the English branch: the same five pages in the same order, but only
                    // the _ar title and text fields are filled.
                    Title = "عن نوفا";

                    firstpage.Title_ar = "عن نوفا";
                    firstpage.Text_ar = "تأسس مصنع مياه نوفا في منتصف العام 2015م، وبدأ إنتاجه الفعلي في أكتوبر 2016م.يقع المصنع بمدينة سدير للصناعة والأعمال التي تبعد عن الرياض حوالي 145 كيلو متر بإتجاه الشمال.\nتتميز مياه مصنع نوفا بعذوبتها وإحتوائها على كافة العناصر التي يحتاجها الجسم، بجانب خلوها من الشوائب حيث أن مياه نوفا تتميز بتوازن العناصر المهمة مثل الكالسيوم والمغنيسيوم والصوديوم والبوتاسيوم وغيرها من العناصر الهامة لجسم الإنسان.ويتوفر المصنع على أحدث الأجهزة والمعدات المستخدمة في صناعة المياه والتي تعتمد اعتماداً كليا على تقنيات متقدمة تعد الأحدث من نوعها في العالم.يتم إنتاج مياه نوفا في مصنع حديث يعتبر أحدث ما توصلت إليه التقنيات العالمية في هذا المجال والتي تلبي كافة معايير الصناعة وتدار من قبل أفراد ذوي مهارات عالية.إن ثقتنا المطلقة في إدارة عمليات تنقية المياه, اضافة إلى مصادر المياه التي تحتوي على كافة العناصر التي يجب توفرها جعلتنا نفتخر بمنتجنا الذي سيكون خيار عملائنا الأول...المنتجات";
                    slideShow.Add(firstpage);

                    secondpage.Title_ar = "المنتجات";
                    secondpage.Text_ar = "تعرف على منتجاتنا\nتنتج مياه نوفا في الوقت الراهن في عبوتين وهما: 200مل، 330مل ولدى المصنع الخطة المستقبلية للتوسع في إنتاج المزيد من العبوات والأحجام لتناسب كافة الشرائح والاحتياجات.\nوتساعد الأجهزة المتطورة التي يمتلكها المصنع في انتاج كل الأحجام التي تتطلبها حاجة السوق وبمختلف أشكال العبوات.";
                    slideShow.Add(secondpage);

                    thirdpage.Title_ar = "خدمة التوصيل";
                    thirdpage.Text_ar = "نلبى جميع أحتياجاتكم\nيبذل المندوبون قصارى جهدهم من أجل الوفاء بمتطلباتكم في الوقت المناسب. فقط تواصل مع الرقم 90000000 وسوف تجدون كل الاهتمام بطلباتكم وتوصيلها لكم في مكانكم وفي وقت مناسب.\nإن سعة اسطول نوفا تجعل من هذه الخدمة أمراً سلساً ومريحاً لعملائنا حيث ينتشر الأسطول الكبير في كافة مناطق المملكة من أجل خدمتكم بالطريقة التي تليق بكم.إن سيارات نوفا مجهزة ومزودة بأغطية للحيلونة دون وصول أشعة الشمس للمياه.\nويمكنكم طلب قسيمة الاشتراك الدائم والتي تخولكم للحصول على منتجاتنا بأسعار تفضيلية وفي الأماكن التي تريدونها.";
                    slideShow.Add(thirdpage);

                    fourthpage.Title_ar = "الجودة مبدأ أساسى";
                    fourthpage.Text_ar = "الجودة\nيعتمد مصنع مياه نوفا على الجودة كمبدأ أساسي، حيث يلتزم المصنع بإجراء اختبارات صارمة على مصدر المياه وعلى معدات التعبئة بجانب الإجراءات الفنية والإدارية المختلفة التي تخول الحصول على منتجات متميزة وفق أعلى المعايير العالمية المتبعة في هذا المجال.\nمما يميز مياه نوفا أنها مياه آمنة لا تتدخل فيها اليد البشرية في كل مراحلها وحتى وصولها للمستهلكين. وتتمثل أهم الإجراءات المتبعة في سلامة المياه من خلال التحقق من معايير السلامة المطبقة وسلامة المعدات والإجراءات الوقائية المختلفة، وتطبيق نظم وبرامج مراقبة الجودة، بجنب الالتزام بمعايير السوق والتي تتلخص في سلامة النقل والتخزين والتسليم والحفظ والمراقبة..\nوتفخر نوفا بسلامة اجراتها المتبعة والتي خولتها للحصول على شهادات الآيزو.";
                    slideShow.Add(fourthpage);


                    fifthpage.Title_ar = "المسئولية المجتمعية";
                    fifthpage.Text_ar = "برامج المجتمع\nانطلاقاً من المسئولية الاجتماعية، فإننا نحرص على المشاركة في كافة البرامج والفعاليات التي تهم مجتمعنا\nنؤمن ايماناً راسخاً أننا جزء لا يتجزأ من المجتمع، يتفاعل مع كافة قضاياه. ولذا نحرص أن نكون شريكاً أصيلاً ضمن البرامج المتميزة التي يستفيد منها مجتمعنا، وتنعكس ايجاباً على أفراده.";
                    slideShow.Add(fifthpage);


                    // End instead of Start, so the Arabic text lines up at the opposite edge from
                    // the English case.
                    HorizontalAlignment = TextAlignment.End;

                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
