using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DravaRex.Generic;
using DravaRex.User;
using DravaRex.Views.Personal;
using DravaRex.BaseEntity;
using DravaRex.Api;
using DravaRex.Database.ViewModel;
using DravaRex.Database.Table;
using DravaRex.CustomControls;
using Xamarin.Forms.GoogleMaps;
using Acr.UserDialogs;

namespace DravaRex.Views.Registration
{
    // Страница авторизации
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        // Список пользовательских ответов на вопросы
        List<List<Question_List>> asks = new List<List<Question_List>>();

        /// <summary>
        /// Question lists of a second kind, filled in the constructor and completed with answers
        /// when registering.
        /// </summary>
        List<List<Qestion2_ListView>> asks2 = new List<List<Qestion2_ListView>>();

        DravaRex_Api api = new DravaRex_Api();

        // Список указанных результатов на данный момент
        ListResult listResult = new ListResult();

        /// <summary>
        /// Holds the chosen region and city ids and supplies the city list for a region.
        /// </summary>
        Questions_ViewModel vm = new Questions_ViewModel();

        /// <summary>
        /// Outcome of the last geocoding attempt, either "true" or "error".
        /// </summary>
        String result;

        // Элементы разметки страницы
        AbsoluteLayout absoluteLayout;
        StackLayout logInStackLayout;
        Frame frame;
        Label loginLableToRegist;
        Label loginLableSkip;
        StackLayout RegistStackLayout;
        Frame frame1;
        Picker p_list;
        Picker c_list;
        Map MyMap;


        // Конструктор страницы авторизации
        public Login()
        {
            // Добавление компонентов страницы
            InitializeComponent();

           
            
            // Начало загрузки данных для страницы
            LoadData();

            // Добавление данных по указанным результатам
            asks.Add(listResult._list1);
            // Each list sits in asks at the position it is added, so changing this order changes
            // what RegistrationUser receives. asks holds the seven Question_List lists.
            asks.Add(listResult._list2);
            asks.Add(listResult._list3);
            asks.Add(listResult._list4);
            asks.Add(listResult._list5);
            asks.Add(listResult._list6);
            asks.Add(listResult._list7);

            // asks2 holds the sixteen Qestion2_ListView lists, added in the same fixed order.
            asks2.Add(listResult._list8);
            asks2.Add(listResult._list9);
            asks2.Add(listResult._list10);
            asks2.Add(listResult._list11);
            asks2.Add(listResult._list12);
            asks2.Add(listResult._list13);
            asks2.Add(listResult._list14);
            asks2.Add(listResult._list15);
            asks2.Add(listResult._list16);
            asks2.Add(listResult._list17);
            asks2.Add(listResult._list18);
            asks2.Add(listResult._list19);
            asks2.Add(listResult._list20);
            asks2.Add(listResult._list21);
            asks2.Add(listResult._list22);
            asks2.Add(listResult._list23);
        }

        // Загрузка данных
        private void LoadData()
        {
            // Отображение индикатора загрузки
            UserDialogs.Instance.ShowLoading();

            // LoadCountry uses p_list, so InitializeComponent must run before LoadData to create
            // it. The loading indicator is hidden whether or not loading failed.
            try
            {
                // Загрузка страны проживания страницы регистрации
                LoadCountry();
            }
            catch
            {
                DisplayAlert("Сообщение", "Произошла ошибка при загрузке данных.", "OК");
            }

            // Скрытие индикатора загрузки
            UserDialogs.Instance.HideLoading();
        }

        // Загрузка страны проживания страницы регистрации
        public void LoadCountry()
        {
            // Получение списка стран из БД
            p_list.ItemsSource = ModelView.Instance.Question.OrderBy(x => x.id).ToList();
        }

        async Task ShowAlert1()
        { 
        await UserDialogs.Instance.AlertAsync("Превышен лимит обращений к геокодеру", "Сообщение", "ОК");
    }

      

        async Task ShowAlert()
        {
            // Проверка на постоение поданного адреса на карте
            if (result == "error")
            {
                // Вывод сообщения
                await UserDialogs.Instance.AlertAsync("Для вашего адреса не может быть построен на карте", "", "ОК");

                // Установка значения адреса в строке пустым
                UserRegistration.GeocodeGoogle = "";
            }
        }
               

        // Отображение страницы
        protected override void OnAppearing()
        {
       
          
        }

        // Событие изменения страны проживания на странице
        private void pickQuestion_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Проверка выбранной страны проживания
            if (p_list.SelectedIndex != -1)
            {
                // Установка ID страны проживания
                vm.CountryIndex = p_list.SelectedIndex + 1;


                // Отображение городов выбранной страны
                c_list.ItemsSource = vm.GetCityList(vm.CountryIndex);
            }
        }

        // Событие изменения города проживания на странице
        private void c_list_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Проверка выбранного города проживания
            if (c_list.SelectedIndex != -1)
            {
                // Установка ID города проживания
                vm.CityIndex = c_list.SelectedIndex + 1;
            }

            // Geocoding waits until a city is chosen and an address has been entered. The city
            // name from the current region's list is used as the start of the address.
            if (c_list.SelectedIndex != -1 && UserRegistration.Address != null)
                GeocodeAdress(vm.GetCityList(vm.CountryIndex)[c_list.SelectedIndex], UserRegistration.Address);
        }

        // Определение координат карты по введённому адресу
        public async void GeocodeAdress(string baseStr, string str)
        {
            // Запрос к api Google map
            var geocoder = new Xamarin.Forms.GoogleMaps.Geocoder();

            // Определение координат по объединённому адресу
            var possiblePositions =
              await geocoder.GetPositionsForAddressAsync(baseStr + ", " + str);

            // First throws when there is no position with both coordinates non-zero. That also
            // covers an empty result, and the catch then records "error".
            try
            {
                // Проверка координат по определённым параметрам
                var AddPos = possiblePositions.First(((pos) => pos.Latitude !=
                0 && pos.Longitude != 0));

                // The map is centred on the first usable match and shows a 10-mile radius around
                // it.
                Position position = new Position(AddPos.Latitude, AddPos.Longitude);

                // Установка новых координат карты
                MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(position,
                  Distance.FromMiles(10)));

                // ShowAlert reads this field: "true" means the map was moved, and "error" means
                // the address could not be placed.
                result = "true";
            }
            catch (Exception)
            {
                result = "error";
            }
        }

        async void But_Reg_Click(System.Object sender, System.EventArgs e)
        {
            // Before sending, every non-null question gets a _listView. It holds the first entry
            // of each answer with the same someId and a non-empty Question_List.
            for (int i = 0; i < asks2.Count; i++)
            {
                foreach (var quest in asks2[i])
                {
                    if (quest != null)
                    {
                        if (ModelView.Instance.All_Answer.Where(x => x.someId == quest.someId && x.Question_List.Count() > 0)?.Count() > 0)
                        {
                            quest._listView = ModelView.Instance.All_Answer.Where(x => x.someId == quest.someId
                            && x.Question_List.Count() > 0).Select(x => x.Question_List.FirstOrDefault()).ToList();
                        }
                        else
                        {
                            // With no such answers, one empty Question_List is stored, so
                            // _listView is never left empty.
                            quest._listView = new List<DravaRex.Database.Table.Question_List>();
                            quest._listView.Add(new DravaRex.Database.Table.Question_List());
                        }

                    }
                }
            }

            //Регистрация пользователя
            var result = await api.RegistrationUser(asks, ModelView.Instance.All_Answer, asks2, p_list.SelectedIndex + 1, c_list.SelectedIndex + 1);
            // The API reports success with the string "true". Any other value is shown to the user
            // as the message.
            if (result == "true")
                await DisplayAlert("Ваш запрос успешно добавлен", "", "ОК");
            else
                await DisplayAlert(result, "", "ОК");
        }

        // Событие изменения результатов на странице
        private void lableResult_Click(object sender, EventArgs e)
        {
            // Отображение страницы с указанными результатами
            Application.Current.MainPage = new Result(listResult);
        }

        //Переход на страницу регистрации
        void loginLableToRegistClick(System.Object sender, System.EventArgs e)
        {
            // Both layouts share the same grid cell, so exactly one of them is kept visible at a
            // time.
            logInStackLayout.IsVisible = false;
            RegistStackLayout.IsVisible = true;
        }

        //Переход на страницу входа
        void RegistLableToLoginClick(System.Object sender, System.EventArgs e)
        {
            // This switches back to the login form, the reverse of the registration switch.
            RegistStackLayout.IsVisible = false;
            logInStackLayout.IsVisible = true;
        }

        // Построение разметки страницы
        private void InitializeComponent()
        {
            SetBinding(FlowDirectionProperty, new Binding("FlowDirections"));
            Title = Translate("LoginTitle");

            // Фоновое изображение
            var background = new Image
            {
                Source = "BackGroundContact.png",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill
            };
            AbsoluteLayout.SetLayoutBounds(background, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(background, AbsoluteLayoutFlags.All);

            // Форма входа
            var loginLayout = new StackLayout();
            loginLayout.Children.Add(new Image { Source = "logo.png" });
            loginLayout.Children.Add(CreateCaption("Email"));
            loginLayout.Children.Add(CreateEntry("userLogin.email", Keyboard.Email, false));
            loginLayout.Children.Add(CreateCaption("Password"));
            loginLayout.Children.Add(CreateEntry("userLogin.password", null, true));
            loginLayout.Children.Add(CreateRequiredLabel());

            var loginButton = new Button
            {
                Text = Translate("Login"),
                BackgroundColor = Color.Green,
                TextColor = Color.White,
                CornerRadius = 5,
                Margin = new Thickness(0, 10, 0, 0),
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Button)),
                BorderColor = Color.White
            };
            loginButton.SetBinding(Button.CommandProperty, new Binding("login_Command"));
            loginLayout.Children.Add(loginButton);

            loginLableToRegist = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = Translate("Registration"),
                TextColor = Color.Green,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Margin = new Thickness(10)
            };
            var toRegistTap = new TapGestureRecognizer();
            toRegistTap.Tapped += loginLableToRegistClick;
            loginLableToRegist.GestureRecognizers.Add(toRegistTap);

            var registLinkLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            registLinkLayout.Children.Add(loginLableToRegist);
            loginLayout.Children.Add(registLinkLayout);

            loginLableSkip = CreateSkipLabel(false);
            loginLayout.Children.Add(loginLableSkip);

            frame = new Frame
            {
                CornerRadius = 15,
                Opacity = 0.8,
                Margin = new Thickness(10),
                Content = loginLayout
            };

            logInStackLayout = new StackLayout { IsVisible = true };
            logInStackLayout.Children.Add(CreateScrollView(frame));

            // Форма регистрации
            var registLayout = new StackLayout();

            p_list = new Picker { Title = Translate("Region") };
            p_list.SelectedIndexChanged += pickQuestion_SelectedIndexChanged;
            registLayout.Children.Add(p_list);

            c_list = new Picker { Title = Translate("City") };
            c_list.SelectedIndexChanged += c_list_SelectedIndexChanged;
            registLayout.Children.Add(c_list);

            registLayout.Children.Add(CreateCaption("Name"));
            registLayout.Children.Add(CreateEntry("user.fullname", null, false));
            registLayout.Children.Add(CreateCaption("Password"));
            registLayout.Children.Add(CreateEntry("user.password", null, true));
            registLayout.Children.Add(CreateCaption("Phone"));
            registLayout.Children.Add(CreateEntry("user.phone", Keyboard.Numeric, false));
            registLayout.Children.Add(CreateCaption("Phone2"));
            registLayout.Children.Add(CreateEntry("user.phone_2", Keyboard.Numeric, false));
            registLayout.Children.Add(CreateCaption("Email"));
            registLayout.Children.Add(CreateEntry("user.email", Keyboard.Email, false));
            registLayout.Children.Add(CreateCaption("Address"));
            registLayout.Children.Add(CreateEntry("user.address", null, false));
            registLayout.Children.Add(CreateRequiredLabel());

            var registButton = new Button
            {
                Text = Translate("Registration"),
                BorderColor = Color.White,
                Margin = new Thickness(0, 10, 0, 0),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Button)),
                BackgroundColor = Color.Green,
                TextColor = Color.White,
                CornerRadius = 5
            };
            registButton.Clicked += But_Reg_Click;
            registLayout.Children.Add(registButton);

            var toLoginLabel = new Label
            {
                TextColor = Color.Green,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = Translate("Login"),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
            var toLoginTap = new TapGestureRecognizer();
            toLoginTap.Tapped += RegistLableToLoginClick;
            toLoginLabel.GestureRecognizers.Add(toLoginTap);
            registLayout.Children.Add(toLoginLabel);

            registLayout.Children.Add(CreateSkipLabel(true));

            frame1 = new Frame
            {
                CornerRadius = 15,
                Opacity = 0.8,
                Margin = new Thickness(10),
                Content = registLayout
            };

            var registFrameLayout = new StackLayout();
            registFrameLayout.Children.Add(frame1);

            MyMap = new Map
            {
                HeightRequest = 150,
                Margin = new Thickness(5)
            };

            RegistStackLayout = new StackLayout { IsVisible = false };
            RegistStackLayout.Children.Add(CreateScrollView(registFrameLayout));
            RegistStackLayout.Children.Add(MyMap);

            // Основная сетка страницы
            var grid = new Grid
            {
                Padding = new Thickness(0),
                RowSpacing = 0,
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(grid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(grid, AbsoluteLayoutFlags.All);
            grid.Children.Add(logInStackLayout);
            grid.Children.Add(RegistStackLayout);

            absoluteLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            absoluteLayout.Children.Add(background);
            absoluteLayout.Children.Add(grid);

            Content = absoluteLayout;
        }

        // Получение перевода строки по ключу
        string Translate(string key)
        {
            // The translation is resolved directly with no service provider, because the page is
            // built in code rather than XAML.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        // Подпись поля ввода
        Label CreateCaption(string key)
        {
            // Captions share one style and take their text from the translation key.
            return new Label
            {
                Text = Translate(key),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Green,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
        }

        // Поле ввода с привязкой к данным
        CustomEntry CreateEntry(string path, Keyboard keyboard, bool isPassword)
        {
            var entry = new CustomEntry
            {
                IsPassword = isPassword,
                PlaceholderColor = Color.Green,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Entry)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.Green
            };
            // A null keyboard keeps the entry's default keyboard.
            if (keyboard != null)
                entry.Keyboard = keyboard;
            // The corner radius is set as a double literal (5d) to match the value type of the
            // bindable property.
            entry.SetValue(CustomEntry.CornerRadiusProperty, 5d);
            entry.SetValue(CustomEntry.BorderColorProperty, Color.Green);
            // Each field binds to the given path on the page's binding context, so the path must
            // match a property there.
            entry.SetBinding(Entry.TextProperty, new Binding(path));
            return entry;
        }

        // Надпись об обязательных полях
        Label CreateRequiredLabel()
        {
            return new Label
            {
                TextColor = Color.Red,
                Margin = new Thickness(2),
                FontAttributes = FontAttributes.Bold,
                Text = Translate("Required"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
        }

        // Надпись для пропуска авторизации
        Label CreateSkipLabel(bool bold)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = Translate("LoginSkip"),
                TextColor = Color.Blue,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Margin = new Thickness(10)
            };
            // Only the registration form's skip label is bold.
            if (bold)
                label.FontAttributes = FontAttributes.Bold;

            var tap = new TapGestureRecognizer();
            // Skipping is handled by the Skip_Command of the binding context, not by this page.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("Skip_Command"));
            label.GestureRecognizers.Add(tap);
            return label;
        }

        // Прокручиваемая область без полос прокрутки
        BloopyScrollView CreateScrollView(View content)
        {
            var scroll = new BloopyScrollView { Content = content };
            // Scroll bars are turned off in both directions.
            scroll.SetValue(BloopyScrollView.IsVerticalScrollbarEnabledProperty, false);
            scroll.SetValue(BloopyScrollView.IsHorizontalScrollbarEnabledProperty, false);
            return scroll;
        }
    }
}
