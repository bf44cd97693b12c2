/*
 * Switches one page between a login panel and a registration panel, and fills in the view model's
 * user for registration. Region and city pickers are fed from an API list, and the map location
 * comes from a GPS fix or a long press on the map. Each picker index is used directly as an index
 * into list_Data or cities_Data, so those lists must stay in the same order as the picker items.
 * Showing the registration panel is what starts the region request and the GPS lookup. The
 * collected values are then written as strings onto the user before Regist_Command runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravaRex.Models;
using DravaRex.Services;
using DravaRex.ViewModel;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using Region = DravaRex.Models.Region;

namespace DravaRex.Views.Registration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        /// <summary>
        /// Regions from the "Places" request, in the same order as the names in p_list, so a
        /// selected index maps straight to its Region.
        /// </summary>
        private List<Region> list_Data;
        /// <summary>
        /// Cities of the currently selected region, in the same order as the names in c_list; it is
        /// replaced each time the region changes.
        /// </summary>
        private List<City> cities_Data;
        private User user { get; set; }
        private double lat { get; set; }
        private double lng { get; set; }

        public Login()
        {
            try
            {
                InitializeComponent();

                frame.BackgroundColor = Color.FromRgba(256, 256, 256, 0.59);
                frame1.BackgroundColor = Color.FromRgba(256, 256, 256, 0.59);

                // Every handler below casts BindingContext to LoginViewModel and writes to its
                // user, so the binding context has to stay this type.
                BindingContext = new LoginViewModel();

                // A long press lets the user choose the location by hand, and it replaces any pin
                // placed by GPS.
                MyMap.MapLongClicked += MyMap_MapLongClicked;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears the pins so only one marker is shown, then centers the map on the point with a 50
        /// m radius. The coordinates are stored on the user as text, made by joining each double
        /// with an empty string, which uses the current culture's number format.
        /// </summary>
        private void getLoc(double lat, double lng)
        {
            try
            {
                MyMap.Pins.Clear();
                //Adding New Pin
                MyMap.Pins.Add(new Pin
                {
                    Position = new Position(lat, lng),
                    Label = "Location",
                    Type = PinType.Place
                });
                MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(lat, lng), Distance.FromMeters(50)));

                ((LoginViewModel)BindingContext).user.map_lat = lat + "";
                ((LoginViewModel)BindingContext).user.map_lng = lng + "";
            }
            catch (Exception)
            {

            }
        }

        private void MyMap_MapLongClicked(object sender, MapLongClickedEventArgs e)
        {
            getLoc(e.Point.Latitude, e.Point.Longitude);
        }

        /// <summary>
        /// Requests regions only while a connection is reported. With no connection, list_Data
        /// stays unset and the region picker stays empty.
        /// </summary>
        private async void getCitysData()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    list_Data = await new ApiService().GetList<Region>("Places", "", null);

                    // Only the names go to the picker, so later code gets the Region back by its
                    // index in list_Data.
                    p_list.ItemsSource = list_Data.Select(x => x.Name).ToList();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads the chosen region's cities into the city picker and records the region id. For
        /// example, picking the third region loads list_Data[2].Cities. cityId is cleared because a
        /// city picked earlier belonged to the previous region.
        /// </summary>
        private void pickQuestion_SelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            try
            {
                Picker picker = (Picker)sender;

                cities_Data = list_Data[picker.SelectedIndex].Cities;

                c_list.ItemsSource = cities_Data.Select(x => x.cityName).ToList();

                ((LoginViewModel)BindingContext).user.place_Id = list_Data[p_list.SelectedIndex].ID + "";
                ((LoginViewModel)BindingContext).user.cityId = "";
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies the current picker choices onto the user, then runs the view model's registration
        /// command, which reads them.
        /// </summary>
        private void But_Reg_Click(object sender, EventArgs eventArgs)
        {
            try
            {
                if (p_list.SelectedIndex > 0)
                {
                    ((LoginViewModel)BindingContext).user.place_Id = list_Data[p_list.SelectedIndex].ID + "";
                }
                if (c_list.SelectedIndex > 0)
                {
                    ((LoginViewModel)BindingContext).user.cityId = cities_Data[c_list.SelectedIndex].cityId + "";
                }

                ((LoginViewModel)BindingContext).Regist_Command.Execute(null);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Checks that location services are on before checking for internet, and shows a
        /// five-second toast in Arabic for the ar-SA culture or in English otherwise.
        /// </summary>
        private async void getLocation()
        {
            try
            {
                if (!CrossGeolocator.Current.IsGeolocationEnabled)
                {
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    {
                        Acr.UserDialogs.UserDialogs.Instance.Toast("Make sure you have an GPS connection", TimeSpan.FromSeconds(5));
                    }
                    else
                    {
                        Acr.UserDialogs.UserDialogs.Instance.Toast("تاكد من وجود اتصال GPS", TimeSpan.FromSeconds(5));
                    }
                }
                else
                {
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        var locator = CrossGeolocator.Current;
                        // Desired accuracy is in meters, so a fix within about 50 m is asked for.
                        locator.DesiredAccuracy = 50;

                        // Waits up to 10,000 ms (10 seconds) for a fix, and this replaces the
                        // default starting pin set by getLoc.
                        var position = await locator.GetPositionAsync(TimeSpan.FromMilliseconds(10000));

                        MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(position.Latitude, position.Longitude), Distance.FromMeters(50)));
                        //Adding New Pin
                        MyMap.Pins.Clear();
                        MyMap.Pins.Add(new Pin
                        {
                            Position = new Position(position.Latitude, position.Longitude),
                            Label = "Current",
                            Type = PinType.Place
                        });

                        ((LoginViewModel)BindingContext).user.map_lat = position.Latitude + "";
                        ((LoginViewModel)BindingContext).user.map_lng = position.Longitude + "";
                       
                    	MyMap.MapType = MapType.Street;
                    }
                    else
                    {
                        if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        {
                            Acr.UserDialogs.UserDialogs.Instance.Toast("Make sure you have an Internet connection", TimeSpan.FromSeconds(5));
                        }
                        else
                        {
                            Acr.UserDialogs.UserDialogs.Instance.Toast("تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the registration panel and starts loading the data it needs.
        /// </summary>
        private void loginLableToRegistClick(object sender, EventArgs e)
        {

            try
            {
                logInStackLayout.IsVisible = false;
                RegistStackLayout.IsVisible = true;
                // A fixed starting pin and view are shown at once. getLocation and getCitysData are
                // async void and are not awaited, so they run on after this method returns. The
                // GPS fix moves the map later, and the region list fills in when the request
                // finishes.
                getLoc(24.739143, 46.8842807);

                getLocation();

                getCitysData();

                // The page title follows the thread culture, with ar-SA getting the Arabic title.
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    Title = "Registration";

                }
                else
                {
				    Title = "التسجيل";

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns to the login panel, setting the title in the same culture-dependent way.
        /// </summary>
        private void RegistLableToLoginClick(object sender, EventArgs e)
        {
            try
            {
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    Title = "Login";

                }
                else
                {
				    Title = "تسجيل الدخول";

                }
                logInStackLayout.IsVisible = true;
                RegistStackLayout.IsVisible = false;
            }
            catch (Exception)
            {
            }
        }

        private void ResetClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A picker reports -1 when nothing is selected, so both ids are written only once a region
        /// and a city are both chosen.
        /// </summary>
        private void c_list_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (p_list.SelectedIndex < 0 || c_list.SelectedIndex < 0)
                return;

            ((LoginViewModel)BindingContext).user.place_Id = list_Data[p_list.SelectedIndex].ID + "";
            ((LoginViewModel)BindingContext).user.cityId = cities_Data[c_list.SelectedIndex].cityId + "";
        }
    }
}
