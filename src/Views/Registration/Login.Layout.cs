/*
 * Builds the login page's layout in code. A full-screen background image sits under a grid that
 * holds two panels in the same cell: a login form, visible at first, and a hidden registration
 * form with region and city pickers and a map. Every field is two-way bound by path to the binding
 * context, and every visible text comes from Translate. Buttons and labels reach the view model
 * through bound commands or through handlers of this partial class.
 */
using Xamarin.Forms;
using DravaRex.CustomControls;
using Xamarin.Forms.GoogleMaps;

namespace DravaRex.Views.Registration
{
    // Страница авторизации
    public partial class Login : ContentPage
    {
        // Элементы разметки страницы
        AbsoluteLayout absoluteLayout;
        /// <summary>
        /// The login and registration panels share the grid's default cell, so IsVisible alone
        /// decides which one shows.
        /// </summary>
        StackLayout logInStackLayout;
        Frame frame;
        Label loginLableToRegist;
        Label loginLableSkip;
        StackLayout RegistStackLayout;
        Frame frame1;
        /// <summary>
        /// Region and city pickers; their selection handlers are wired in InitializeComponent.
        /// </summary>
        Picker p_list;
        Picker c_list;
        Map MyMap;


        // Отображение страницы
        protected override void OnAppearing()
        {
       
          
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
            // ProvideValue gets a null service provider, and the cast expects a string back.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        // Подпись поля ввода
        Label CreateCaption(string key)
        {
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
            // A null keyboard keeps the default keyboard, as for the name, password and address
            // fields.
            if (keyboard != null)
                entry.Keyboard = keyboard;
            entry.SetValue(CustomEntry.CornerRadiusProperty, 5d);
            entry.SetValue(CustomEntry.BorderColorProperty, Color.Green);
            // The path is resolved against the BindingContext, for example "user.phone" or
            // "userLogin.email".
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
            // Both skip labels run the same Skip_Command from the binding context.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("Skip_Command"));
            label.GestureRecognizers.Add(tap);
            return label;
        }

        // Прокручиваемая область без полос прокрутки
        BloopyScrollView CreateScrollView(View content)
        {
            var scroll = new BloopyScrollView { Content = content };
            // Scrollbars are hidden through BloopyScrollView's bindable properties.
            scroll.SetValue(BloopyScrollView.IsVerticalScrollbarEnabledProperty, false);
            scroll.SetValue(BloopyScrollView.IsHorizontalScrollbarEnabledProperty, false);
            return scroll;
        }
    }
}
