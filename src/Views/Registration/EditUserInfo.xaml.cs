/*
 * Shows a form where the user whose ID is UserData.Id_User edits profile fields, region, city and
 * a map location. The constructor drops a default pin, binds a LoginViewModel to the user object,
 * then starts getData, which loads the regions and after them the user's stored record. The chosen
 * latitude, longitude, region ID and city ID are written as strings onto the view model's user,
 * and a long press on the map, the region and city pickers and the GPS lookup all update those
 * same fields. list_Data must be loaded before a region is selected, and cities_Data is filled
 * only by the region picker's handler.
 */
using Acr.UserDialogs;
using DravaRex.Models;
using DravaRex.Services;
using DravaRex.ViewModel;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using Position = Xamarin.Forms.GoogleMaps.Position;
using Region = DravaRex.Models.Region;

namespace DravaRex.Views.Registration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditUserInfo : ContentPage
    {
        /// <summary>
        /// Regions from the Places endpoint. p_list's items are built from this list in the same
        /// order, so a picker index maps straight back to a Region.
        /// </summary>
        List<Region> list_Data;
        /// <summary>
        /// Cities of the currently selected region, in the same order as c_list's items.
        /// </summary>
        List<City> cities_Data;
        /// <summary>
        /// Once getUserData reassigns this field, it no longer refers to the object passed to
        /// LoginViewModel, so values reach the form only through
        /// ((LoginViewModel)BindingContext).user.
        /// </summary>
        User user = new User();
        public EditUserInfo()
        {
            try
            {
                InitializeComponent();
                // Places a default pin and centres the map before any user data arrives.
                getLoc(24.739143, 46.8842807);
                BindingContext = new LoginViewModel(user);
               
                frame.BackgroundColor = Color.FromRgba(256, 256, 256, 0.59);
                // The Arabic text is used only when the culture name is exactly ar-SA; any other
                // culture, Arabic or not, gets English.
                UserDialogs.Instance.ShowLoading(Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? "Please Wait ..." : "إنتظر من فضلك");
                // getData is async void, so it returns at its first await and its remaining steps
                // run after the constructor has returned.
                getData();
                UserDialogs.Instance.HideLoading();
                MyMap.MapLongClicked += MyMap_MapLongClicked;

            }
            catch (Exception e)
            {
                UserDialogs.Instance.HideLoading();
            }
        }
        /// <summary>
        /// Moves the single pin and a 50 m view to the given point and stores it on the bound user.
        /// The numbers become strings in the current culture, which is also the culture
        /// double.Parse uses when getUserData reads them back.
        /// </summary>
        void getLoc(double lat, double lng)
        {

            try
            {
                // Clearing first keeps at most one pin on the map.
                MyMap.Pins.Clear();
                MyMap.Pins.Add(new Pin { Position = new Position(lat, lng), Label = "Location", Type = PinType.Place });
                MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(lat, lng), Distance.FromMeters(50)));
                ((LoginViewModel)BindingContext).user.map_lat = lat + "";
                ((LoginViewModel)BindingContext).user.map_lng = lng + "";
            }
            catch (Exception e) { }
        }
        /// <summary>
        /// A long press sets the location by hand, replacing whatever pin is shown.
        /// </summary>
        void MyMap_MapLongClicked(object sender, MapLongClickedEventArgs e)
        {
            getLoc(e.Point.Latitude, e.Point.Longitude);
        }
        /// <summary>
        /// Does nothing but show a toast and leave the page when the device reports no connection;
        /// any exception only hides the loading dialog.
        /// </summary>
        async void getData()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    // The regions are loaded first, so the user's region and city can be selected.
                    await getCitysData();
                    getUserData();
                }
                else
                {
                    UserDialogs.Instance.Toast(Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? "Make sure you have an Internet connection" : "تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                    // This runs in the constructor, so the page is popped once it has been pushed.
                    Device.BeginInvokeOnMainThread(() => Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync());
                }
            }
            catch (Exception e)
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Posts the user ID to the user/data endpoint and fills the form from the reply. A
        /// returned UserId of zero or less counts as a failed lookup: an error toast is shown and
        /// the page pops itself.
        /// </summary>
        async void getUserData()
        {
            try
            {
                ApiService _apiService = new ApiService();
                user.UserId = UserData.Id_User;
                // From here on, user is the returned object, not the one bound at construction.
                user = await _apiService.GetOneWithPost<User, User>(user, "user", "data");
                if (user.UserId > 0)
                {
                    fullname.Text = user.fullname;
                    phone.Text = user.phone;
                    phone_2.Text = user.phone_2;
                    address.Text = user.address;
                    ((LoginViewModel)BindingContext).user.email = user.email;
                    // A stored location needs both coordinates; if either is null or empty, the
                    // device's GPS is tried instead.
                    if (!string.IsNullOrEmpty(user.map_lat) && !string.IsNullOrEmpty(user.map_lng))
                    {
                        ((LoginViewModel)BindingContext).user.map_lat = user.map_lat;
                        ((LoginViewModel)BindingContext).user.map_lng = user.map_lng;
                        // double.Parse throws on text it cannot read, which lands in the catch
                        // below and shows the generic error toast.
                        MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(double.Parse(user.map_lat), double.Parse(user.map_lng)), Distance.FromMeters(50)));
                        // Replaces the pin from the constructor.
                        MyMap.Pins.Clear();
                        MyMap.Pins.Add(new Pin { Position = new Position(double.Parse(user.map_lat), double.Parse(user.map_lng)), Label = "Current", Type = PinType.Place });
                        MyMap.IsVisible = true;
                    }
                    else
                    {
                        // The map stays hidden unless a GPS fix succeeds.
                        MyMap.IsVisible = false;
                        if (!CrossGeolocator.Current.IsGeolocationEnabled)
                        {
                            UserDialogs.Instance.Toast(Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? "Make sure you have an GPS connection" : "تاكد من وجود اتصال GPS", TimeSpan.FromSeconds(5));

                        }
                        else if (CrossConnectivity.Current.IsConnected)
                        {

                            IGeolocator locator = CrossGeolocator.Current;
                            locator.DesiredAccuracy = 50;
                            // Waits up to 10 seconds for a fix with a desired accuracy of 50
                            // metres; if the call throws, the catch below shows the error toast.
                            Plugin.Geolocator.Abstractions.Position position = await locator.GetPositionAsync(TimeSpan.FromMilliseconds(10000));
                            MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(position.Latitude, position.Longitude), Distance.FromMeters(50)));
                            MyMap.Pins.Clear();
                            MyMap.Pins.Add(new Pin { Position = new Position(position.Latitude, position.Longitude), Label = "Current", Type = PinType.Place });
                            ((LoginViewModel)BindingContext).user.map_lat = position.Latitude + "";
                            ((LoginViewModel)BindingContext).user.map_lng = position.Longitude + "";
                            MyMap.HasZoomEnabled = true;
                            MyMap.IsShowingUser = true;

                            MyMap.MapType = MapType.Street;

                            MyMap.IsVisible = true;
                        }
                        else
                        {
                            UserDialogs.Instance.Toast(Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? "Make sure you have an Internet connection" : "تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                        }
                    }

                    // getData fills list_Data before this runs. Setting p_list here raises
                    // pickQuestion_SelectedIndexChanged, which fills cities_Data before the next
                    // line reads it.
                    p_list.SelectedIndex = list_Data.IndexOf(list_Data.SingleOrDefault(x => x.ID == int.Parse(user.place_Id)));
                    // SingleOrDefault returns null when no city matches, and IndexOf(null) gives
                    // -1, which leaves the picker with no selection; duplicate IDs make
                    // SingleOrDefault throw. For example, a cityId of "7" that belongs to the
                    // third city gives SelectedIndex 2. int.Parse throws on a missing or empty ID.
                    c_list.SelectedIndex = cities_Data.IndexOf(cities_Data.SingleOrDefault(x => x.cityId == int.Parse(user.cityId)));
                    ((LoginViewModel)BindingContext).user.place_Id = user.place_Id;
                    ((LoginViewModel)BindingContext).user.cityId = user.cityId;
                }
                else
                {
                    // Reached when the server answers but finds no user.
                    UserDialogs.Instance.Toast(Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? "Error : Try again later" : "حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                    UserDialogs.Instance.HideLoading();
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
                }
            }
            catch (Exception e)
            {
                UserDialogs.Instance.Toast(Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? "Error : Try again later" : "حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Fetches the regions together with their nested city lists. If the call fails, list_Data
        /// stays null, so the region selection in getUserData throws and ends in that method's
        /// catch.
        /// </summary>
        async System.Threading.Tasks.Task getCitysData()
        {
            try
            {
                ApiService _apiService = new ApiService();

                list_Data = await _apiService.GetList<Region>("Places", "");
                // The picker shows names only; because the order matches list_Data, an index can
                // be mapped back to its Region.
                p_list.ItemsSource = list_Data.Select(x => x.Name).ToList();
            }
            catch (Exception e)
            {
                UserDialogs.Instance.Toast(Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? "Error : Try again later" : "حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Runs whenever p_list's selection changes, including when getUserData sets it in code. An
        /// index of -1 makes list_Data[-1] throw, and that exception is swallowed, so cities_Data
        /// and the city picker keep their old contents.
        /// </summary>
        private void pickQuestion_SelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            try
            {
                var selected = (sender as Picker);
                cities_Data = list_Data[selected.SelectedIndex].Cities;
                // Rebuilding c_list's items makes the city list follow the region. The cityId
                // already on the view model is not cleared here.
                c_list.ItemsSource = cities_Data.Select(x => x.cityName).ToList();
                ((LoginViewModel)BindingContext).user.place_Id = list_Data[p_list.SelectedIndex].ID + "";
            }
            catch (Exception e) { }
        }
        /// <summary>
        /// Stores the picked city's ID as a string, so cities_Data must already hold the current
        /// region's cities. An index of -1 throws and is ignored, which keeps the previous cityId.
        /// </summary>
        private void pickCity_SelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            try
            {
                ((LoginViewModel)BindingContext).user.cityId = cities_Data[c_list.SelectedIndex].cityId + "";
            }
            catch (Exception e) { }
        }
        /// <summary>
        /// Runs the same GPS lookup as getUserData but leaves map visibility, zoom and the
        /// user-location marker unchanged. Exceptions are dropped without any message.
        /// </summary>
        async void getLocation()
        {
            try
            {
                if (!CrossGeolocator.Current.IsGeolocationEnabled)
                {
                    UserDialogs.Instance.Toast(Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? "Make sure you have an GPS connection" : "تاكد من وجود اتصال GPS", TimeSpan.FromSeconds(5));

                }
                else if (CrossConnectivity.Current.IsConnected)
                {

                    IGeolocator locator = CrossGeolocator.Current;
                    locator.DesiredAccuracy = 50;
                    Plugin.Geolocator.Abstractions.Position position = await locator.GetPositionAsync(TimeSpan.FromMilliseconds(10000));
                    MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(position.Latitude, position.Longitude), Distance.FromMeters(50)));
                    MyMap.Pins.Clear();
                    MyMap.Pins.Add(new Pin { Position = new Position(position.Latitude, position.Longitude), Label = "Current", Type = PinType.Place });
                    ((LoginViewModel)BindingContext).user.map_lat = position.Latitude + "";
                    ((LoginViewModel)BindingContext).user.map_lng = position.Longitude + "";
                    MyMap.MapType = MapType.Street;

                }
                else
                {
                    UserDialogs.Instance.Toast(Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? "Make sure you have an Internet connection" : "تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                }
            }
            catch (Exception e) { }
        }
    }
}
